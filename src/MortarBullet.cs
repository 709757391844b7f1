/*
 * Mortar shell launched by Build with an upward force of 500 and a sideways force scaled by the
 * turret's facing and the shell's index. It stops on touching the player, terrain or a wall whose
 * name lacks "Turret". It then hides the ball, damages the player once on a direct hit, spawns a
 * pooled explosion with the turret's damage, the radius and the damage flag, and destroys itself.
 */
using UnityEngine;

public class MortarBullet : MonoBehaviour
{
    private MortarTurret mortarTurret;
    [SerializeField]
    private SphereCollider curCollider;
    [SerializeField]
    private Rigidbody curRigidbody;
    [SerializeField]
    private GameObject ball;
    [SerializeField]
    private Transform explosion;
    [SerializeField]
    private float explosionRadius;

    private bool damageIsDone;

    public void Build(MortarTurret _mortarTurret, int index,float _explosionRadius)
    {
        this.mortarTurret = _mortarTurret;
        // index spreads shells sideways: facing 1 and index 2 give a sideways force of 300, and
        // index 0 fires straight up.
        curRigidbody.AddForce(new Vector3((int)_mortarTurret.curDirection * 150f * index, 500, 0));
        this.explosionRadius = _explosionRadius;
        damageIsDone = false;
    }

    void OnTriggerEnter(Collider collider)
    {
        if (collider.tag.Equals("Player") || collider.tag.Equals("Terrain") || collider.tag.Equals("Wall"))
        {
            // Colliders whose name contains "Turret" are ignored, so the shell passes through
            // them.
            if (!collider.name.Contains("Turret"))
            {
                if (curRigidbody != null)
                {
                    // Velocity is zeroed before the Rigidbody is removed, because Destroy takes
                    // effect only at the end of the frame.
                    curRigidbody.velocity = Vector3.zero;
                    Destroy(curRigidbody);
                }

                curCollider.enabled = false;
                ball.SetActive(false);
                if (collider.tag.Equals("Player") && !damageIsDone)
                {
                    damageIsDone = true;
                    PlayerController.curPlayer.TakeDamage(mortarTurret.data.damage, DAMAGE_TYPE_ENUM.damage_type_normal);
                }

                explosion = LevelManager.Instance.enemySpawnPool.Spawn("Effect_Explosion");
                explosion.position = this.transform.position;
                explosion.GetComponent<ExplosionEffect>().Build(mortarTurret.data.damage, explosionRadius, damageIsDone, 0.4f, false);

                Destroy(this.gameObject);
            }
        }
    }
}
