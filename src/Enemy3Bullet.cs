/*
 * Aims a bullet once, at the player's center at the moment of Initialze, ignoring the passed
 * eulerAngles, and flies it straight at moveSpeed for 2 seconds. Any collision explodes it and
 * removes it, and it damages the player only when tagged Player and not invincible.
 */
using UnityEngine;

public class Enemy3Bullet : EnemyBullet
{
    [SerializeField]
    private Vector3 dir;
    protected Vector3 m_TargetPosition;

    public override void Initialze(Enemy_Direction direction, float damage, Vector3 eulerAngles, string _explosion)
    {
        m_Direction = direction;
        m_Damage = damage;

        m_LiveTime = 2f;

        explosion = _explosion;

        m_TargetPosition = PlayerController.curPlayer.center.position;
        // If the bullet starts on the target point, dir normalizes to zero and the bullet stays
        // put until its lifetime ends.
        dir = (m_TargetPosition - transform.position).normalized;

        // The angle is the acute angle to the horizontal, from 0 to 90 degrees.
        float angle = Mathf.Atan2(Mathf.Abs(m_TargetPosition.y - transform.position.y), Mathf.Abs(m_TargetPosition.x - transform.position.x)) * Mathf.Rad2Deg;

        // z ends up as the aim heading plus 180. For example, up-right at 45 gives 225, up-left at
        // 45 gives 315, and down-left at 45 gives 45.
        if (dir.x >= 0)
            transform.localEulerAngles = new Vector3(0, 0, angle * (dir.y >= 0 ? 1 : -1) + 180);
        else
            transform.localEulerAngles = new Vector3(0, 0, -(180 - angle) * (dir.y >= 0 ? -1 : 1) + 180);
    }
    private void Update()
    {
        if ((m_LiveTime -= Time.deltaTime) <= 0)
        {
            Explosion();
            DestorySelf();
            return;
        }

        // Movement follows dir fixed at Initialze, not the rotation, so the bullet does not home.
        transform.Translate(dir * Time.deltaTime * moveSpeed, Space.World);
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
