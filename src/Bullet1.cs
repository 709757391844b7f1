/*
 * On Initialize it turns to its direction and plays a sound; after the base damage step it removes
 * itself on touching an Enemy, Wall or Target tag.
 */
using UnityEngine;

public class Bullet1 : BulletBase
{

    public override void Initialize(float angle, string explosionName)
    {
        base.Initialize(angle, explosionName);
        RotateByDirection();
		GameAudioManager.PlayBGM ("attack1");
    }

    protected override void ColliderTakeDamage(Collider collider)
    {
        base.ColliderTakeDamage(collider);
        if (collider.gameObject.tag.Equals("Enemy") ||collider.gameObject.tag.Equals("Wall")|| collider.gameObject.tag.Equals("Target"))
        {
            Destory();
        }
    }
}
