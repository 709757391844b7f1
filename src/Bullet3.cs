/*
 * Turns to its direction at a random local height within 0.05 either way and plays a sound. After
 * base damage it removes itself on an Enemy, Wall or Target tag.
 */
using UnityEngine;

public class Bullet3 : BulletBase
{

    public override void Initialize(float angle, string explosionName)
    {
        base.Initialize(angle, explosionName);
        RotateByDirection();
		transform.localPosition =  Vector3.up * Random.Range(-0.05f,0.05f);
		GameAudioManager.PlayBGM ("attack3");
    }
    protected override void ColliderTakeDamage(Collider collider)
    {
        base.ColliderTakeDamage(collider);
        if (collider.gameObject.tag.Equals("Enemy") ||collider.gameObject.tag.Equals("Wall")||collider.gameObject.tag.Equals("Target"))
        {
            Destory();
        }
    }
}
