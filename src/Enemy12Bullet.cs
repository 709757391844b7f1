/*
 * Fires a straight shot aimed at where the player's center was at launch. It flies for up to 2 s
 * and explodes on timeout or on any collision, and it hurts the player only if the player is not
 * invincible.
 */
using UnityEngine;

public class Enemy12Bullet : EnemyBullet
{
    [SerializeField]
    private Vector3 dir;

    protected Vector3 m_TargetPosition;     //目标的位置

    public override void Initialze(Enemy_Direction direction, float damage, Vector3 eulerAngles, string _explosion)
    {
        m_Direction = direction;
        m_Damage = damage;
        m_LiveTime = 2f;
        explosion = _explosion;

        m_TargetPosition = PlayerController.curPlayer.center.position;

        // The aim is fixed here; the shot does not follow the player afterwards.
        dir = (m_TargetPosition - transform.position).normalized;

        float angle = Mathf.Atan2(Mathf.Abs(m_TargetPosition.y - transform.position.y), Mathf.Abs(m_TargetPosition.x - transform.position.x)) * Mathf.Rad2Deg;
        // The four quadrant cases together set z to the travel angle plus 180, so the object's
        // negative X axis points along the path; e.g. aiming up-right at 45 degrees gives 225, and
        // aiming down-left at 45 degrees gives 45.
        if (dir.x >= 0)
        {
            if (dir.y >= 0)
            {
                transform.localEulerAngles = new Vector3(0, 0, angle * 1 + 180);
            }
            else
            {
                transform.localEulerAngles = new Vector3(0, 0, angle * -1 + 180);
            }
        }
        else
        {
            if (dir.y >= 0)
            {
                transform.localEulerAngles = new Vector3(0, 0, (180 - angle) * 1 + 180);
            }
            else
            {
                transform.localEulerAngles = new Vector3(0, 0, (180 - angle) * -1 + 180);
            }
        }
    }

    // Update is called once per frame
    void Update()
    {
        

        if ((m_LiveTime -= Time.deltaTime) <= 0f)
        {
            Explosion();
            DestorySelf();
        }
        else
        {
            transform.Translate(dir * Time.deltaTime * moveSpeed, Space.World);
        }


    }

    protected override void OnColliderTakeDamage(Collider collider, float damage)
    {
        if (collider.tag == "Player" && !PlayerController.curPlayer.invincible)
        {
            PlayerController.curPlayer.TakeDamage(damage, DAMAGE_TYPE_ENUM.damage_type_normal);
        }

        Explosion();
        DestorySelf();
    }
}
