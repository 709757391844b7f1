/*
 * A homing enemy bullet that flies straight at the player's center and explodes on its first
 * collision or after two seconds, whichever comes first.
 */
using UnityEngine;

public class Enemy6Bullet : EnemyBullet
{
    Vector3 dir;

    public override void Initialze(Enemy_Direction direction, float damage, Vector3 eulerAngles, string _explosion)
    {
        this.m_Direction = direction;
        this.m_Damage = damage;
        this.m_LiveTime = 2f;
        explosion = _explosion;
    }

    void Update()
    {
        if ((m_LiveTime -= Time.deltaTime) <= 0f)
        {
            Explosion();
            DestorySelf();
            return;
        }

        // The direction is recomputed every frame, so the bullet curves after a moving player at
        // moveSpeed units per second.
        dir = (PlayerController.curPlayer.center.position - transform.position).normalized;
        transform.Translate(dir * Time.deltaTime * moveSpeed, Space.World);
    }

    protected override void OnColliderTakeDamage(Collider collider, float damage)
    {
        if (collider.tag.Equals("Player") && !PlayerController.curPlayer.invincible)
        {
            PlayerController.curPlayer.TakeDamage(this.m_Damage, DAMAGE_TYPE_ENUM.damage_type_normal);
        }
        // Any collider ends the bullet; only the player also takes damage.
        Explosion();
        DestorySelf();
    }
}
