/*
 * A short-lived claw hitbox: it damages the player at most once per Initialze, spawns an explosion
 * at the player on every collision, and after 1.5 seconds moves itself back under the spawn pool's
 * transform before the base cleanup.
 */
using UnityEngine;

public class Enemy7Bullet : EnemyBullet
{
    public override void Initialze(Enemy_Direction direction, float damage, Vector3 eulerAngles, string _explosion)
    {
        // Faces 0 or 180 degrees about Y depending on direction.
        this.transform.eulerAngles = (direction == Enemy_Direction.enemy_dir_right) ? Vector3.zero : Vector3.up * 180f;
        this.m_Damage = damage;
        this.m_LiveTime = 1.5f;
        this.explosion = _explosion;
        // Cleared here so each reuse from the pool can deal damage again.
        this.damageIsDone = false;

    }

    void Update()
    {
        if ((m_LiveTime -= Time.deltaTime) <= 0f)
        {
            DestorySelf();
            return;
        }
    }

    protected override void OnColliderTakeDamage(Collider collider, float damage)
    {
        if (collider.tag.Equals("Player") && !PlayerController.curPlayer.invincible && !damageIsDone)
        {
            PlayerController.curPlayer.TakeDamage(this.m_Damage, DAMAGE_TYPE_ENUM.damage_type_normal);
            damageIsDone = true;
        }
        // The explosion spawns on every collision, whether or not damage was dealt.
        Explosion();
    }

    protected override void DestorySelf()
    {
        // Moving back from the claw to the pool's transform before the base cleanup stops the
        // hitbox from following the enemy.
        this.transform.parent = LevelManager.Instance.enemySpawnPool.transform;
        base.DestorySelf();
    }


    protected override void Explosion()
    {
        Transform t = LevelManager.Instance.enemySpawnPool.Spawn(explosion);
        t.position = PlayerController.curPlayer.center.position + new Vector3(UnityEngine.Random.Range(-0.1f, 0.1f), UnityEngine.Random.Range(-0.1f, 0.1f), 0f);
    }
}
