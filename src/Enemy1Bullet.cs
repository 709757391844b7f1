/*
 * Moves a bullet along its negative local x axis in world space at moveSpeed. It explodes and
 * removes itself after 2 seconds or on its first collision, and it damages the player only when
 * the collider is tagged Player and the player is not invincible. Each explosion spawns a pooled
 * effect with a small random offset and shakes the scene camera.
 */
using UnityEngine;

public class Enemy1Bullet : EnemyBullet
{
    public override void Initialze(Enemy_Direction direction, float damage, Vector3 eulerAngles, string _explosion)
    {
        m_Direction = direction;
        m_Damage = damage;

        transform.localEulerAngles = eulerAngles;
        // Lifetime is fixed at 2 seconds, whatever the caller passes.
        m_LiveTime = 2f;

        explosion = _explosion;
    }
    private void Update()
    {
        if ((m_LiveTime -= Time.deltaTime) <= 0)
        {
            Explosion();
            DestorySelf();
            return;
        }

        // Because the direction is taken from -transform.right, the eulerAngles passed to
        // Initialze set the heading. A y rotation of 180 reverses it.
        transform.Translate(-transform.right * Time.deltaTime * moveSpeed, Space.World);
    }

    protected override void OnColliderTakeDamage(Collider collider, float damage)
    {

        if (collider.gameObject.tag == "Player" && !PlayerController.curPlayer.invincible)
        {
            PlayerController.curPlayer.TakeDamage(damage, DAMAGE_TYPE_ENUM.damage_type_normal);
        }
        // Any collider ends the bullet, not just the player.
        Explosion();
        DestorySelf();
    }

    protected override void Explosion()
    {
        Transform effect = LevelManager.Instance.enemySpawnPool.Spawn(explosion);
        // The jitter is up to 0.1 units on x and y, so repeated hits do not stack the effect on
        // one spot.
        effect.position = transform.position + new Vector3(Random.Range(-0.1f, 0.1f), Random.Range(-0.1f, 0.1f), 0);
        LevelManager.Instance.sceneCamera.StartShake(0.25f, 0.1f);
    }
}
