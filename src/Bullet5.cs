/*
 * A straight shot aimed by the given angle. It deals base damage and despawns on hitting an enemy,
 * wall or boss part; other colliders on layerMask take no damage, and the shot flies on.
 */
using UnityEngine;

public class Bullet5 : BulletBase
{
    public override void Initialize(float angle, string explosionName)
    {
        base.Initialize(angle, explosionName);
        RotateByDirection();
        GameAudioManager.PlayBGM("attack5");
    }

    protected override void ColliderTakeDamage(Collider collider)
    {
        base.ColliderTakeDamage(collider);
        if (collider.gameObject.tag.Equals("Enemy") || collider.gameObject.tag.Equals("Wall") || collider.gameObject.tag.Equals("Target"))
        {
            Destory();
        }
    }
}
