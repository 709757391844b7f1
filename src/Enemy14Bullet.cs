/*
 * Flies an enemy bullet for up to 2 seconds and then explodes it. On any collision it damages the
 * player if not invincible and explodes at once. Type 1 heads toward the player's centre as it
 * stood at Initialze, and type 2 flies along its own right axis.
 */
using UnityEngine;

public class Enemy14Bullet : EnemyBullet
{
    public int type;

    /// <summary>
    /// 高射炮子弹方向
    /// </summary>
    [SerializeField]
    private Vector3 dir;

    protected Vector3 m_TargetPosition;

    public override void Initialze(Enemy_Direction direction, float damage, Vector3 eulerAngles, string _explosion)
    {
        m_Direction = direction;
        m_Damage = damage;
        transform.localEulerAngles = eulerAngles;
        // Each Initialze resets the lifetime and fixes the target point for this flight.
        m_LiveTime = 2;
        m_TargetPosition = PlayerController.curPlayer.center.position;
        explosion = _explosion;


        if (type == 1)
        {
            dir = (m_TargetPosition - transform.position).normalized;
            // The angle lies between 0 and 90 degrees because it uses absolute offsets, and the
            // branches add the quadrant sign plus 180. For example, a level target to the right
            // gives Z 180, and one 45 degrees up-right gives 225.
            float angle = Mathf.Atan2(Mathf.Abs(m_TargetPosition.y - transform.position.y), Mathf.Abs(m_TargetPosition.x - transform.position.x)) * Mathf.Rad2Deg;
            if (dir.x >= 0)
                transform.localEulerAngles = new Vector3(0, 0, angle * (dir.y >= 0 ? 1 : -1) + 180);
            else
                transform.localEulerAngles = new Vector3(0, 0, -(180 - angle) * (dir.y >= 0 ? -1 : 1) + 180);
        }
    }

    private void Update()
    {
        if ((m_LiveTime -= Time.deltaTime) <= 0)
        {
            Explosion();
            DestorySelf();
        }
        else
        {
            if (type == 1)
            {
                transform.Translate(dir * Time.deltaTime * moveSpeed, Space.World);
            }
            else if (type == 2)
            {
                transform.Translate(transform.right * Time.deltaTime * moveSpeed, Space.World);
            }

        }
    }

    protected override void OnColliderTakeDamage(Collider collider, float damage)
    {
        // Explosion and removal follow any collider, not only the player.
        if (collider.gameObject.tag == "Player" && !PlayerController.curPlayer.invincible)
        {
            PlayerController.curPlayer.TakeDamage(damage, DAMAGE_TYPE_ENUM.damage_type_normal);
        }
        Explosion();
        DestorySelf();
    }

    protected override void Explosion()
    {
        Transform explosion = LevelManager.Instance.enemySpawnPool.Spawn(this.explosion);
        // The explosion is jittered by up to 0.1 on X and Y around the bullet.
        explosion.position = transform.position + new Vector3(Random.Range(-0.1f, 0.1f), Random.Range(-0.1f, 0.1f), 0);

        LevelManager.Instance.sceneCamera.StartShake(0.25f, 0.1f);
    }

}
