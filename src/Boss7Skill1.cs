/*
 * Pooled projectile fired in fans of five by Boss7's attack 1. It flies straight along its own
 * negative Y axis and hurts a non-invincible player once before despawning, or it sticks in a wall
 * and despawns 1.5 seconds later.
 */
using UnityEngine;

public class Boss7Skill1 : MonoBehaviour
{
    public Collider curCollider;

    private float moveSpeed = 10;
    private bool isFreeze = false;
    private float releaseTime = 1.5f;

    /// <summary>
    /// Resets all per-flight state because pooled instances are reused; Boss7.Attack1CallBack
    /// traces the angle formula.
    /// </summary>
    public void Build(int index,int direction)
    {
        curCollider.enabled = true;

        isFreeze = false;
        releaseTime = 1.5f;
        transform.localEulerAngles = Vector3.forward * (-30f + 15 * index + -30f * direction);
    }

    void Update()
    {
        if (!isFreeze)
        {
            transform.Translate(-transform.up * Time.deltaTime * moveSpeed, Space.World);
        }
        else
        {
            releaseTime -= Time.deltaTime;
            if (releaseTime <= 0)
            {
                LevelManager.Instance.enemySpawnPool.Despawn(this.transform);
            }
        }
    }

    void OnTriggerEnter(Collider collider)
    {
        if (collider.tag.Equals("Player"))
        {
            // An invincible player is passed through, and the projectile keeps flying.
            if (!PlayerController.curPlayer.invincible )
            {
                PlayerController.curPlayer.TakeDamage(LevelManager.Instance.boss.Data.AttackDamage, DAMAGE_TYPE_ENUM.damage_type_normal);
                LevelManager.Instance.enemySpawnPool.Despawn(this.transform);
            }
        }
        else if(collider.tag.Equals("Wall"))
        {
            isFreeze = true;
            // Disabling the collider stops a stuck projectile from hurting anyone while it
            // lingers.
            curCollider.enabled = false;
        }
    }
}
