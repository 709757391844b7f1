/*
 * Projectile fired by SpreadTurret. Build sets both the position tween's duration and the
 * auto-destroy delay to the turret's bulletSpeed, so a larger value means a slower, longer-lived
 * bullet. On its first trigger with a Player, Terrain or Wall collider it damages the player if
 * hit, using the turret's current damage, then destroys itself.
 */
using UnityEngine;

public class SpreadBullet : MonoBehaviour
{
    private SpreadTurret spreadTurret;

    [SerializeField] BoxCollider curCollider;

    [SerializeField] TweenPosition tp;

    [SerializeField] AutoDestroy ad;

    public void Build(SpreadTurret _spreadTurret, float _bulletSpeed)
    {
        spreadTurret = _spreadTurret;

        tp.duration = _bulletSpeed;
        tp.PlayForward();

        ad.delayTime = _bulletSpeed;
        ad.enabled = true;
    }

    void OnTriggerEnter(Collider collider)
    {
        if (collider.tag.Equals("Player") || collider.tag.Equals("Terrain") || collider.tag.Equals("Wall"))
        {
            // Disabling the collider first stops a second hit in the same frame, since Destroy
            // only takes effect at the end of the frame.
            curCollider.enabled = false;

            if (collider.tag.Equals("Player"))
            {
                PlayerController.curPlayer.TakeDamage(spreadTurret.data.damage, DAMAGE_TYPE_ENUM.damage_type_normal);
            }

            Destroy(gameObject);
        }
    }
}
