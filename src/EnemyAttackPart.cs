/*
 * A hitbox that damages the player at most once each time it is enabled and spawns an explosion
 * effect near the player's center. OnEnable clears the flag for the next activation.
 */
using UnityEngine;

public class EnemyAttackPart : MonoBehaviour
{
    public EnemyAIData enemyAIData;
    [SerializeField]
    private bool damageIsDone = false;

    private void OnEnable()
    {
        damageIsDone = false;
    }

    private void OnTriggerEnter(Collider collider)
    {
        // An invincible player is skipped without setting the flag, so a later contact in the same
        // activation can still hit.
        if (collider.tag.Equals("Player") && !damageIsDone && !PlayerController.curPlayer.invincible)
        {
            damageIsDone = true;

            PlayerController.curPlayer.TakeDamage(enemyAIData.Data.AttackDamage, DAMAGE_TYPE_ENUM.damage_type_normal);

            Transform explosionTransform = LevelManager.Instance.enemySpawnPool.Spawn(enemyAIData.m_Explosion);
            explosionTransform.position = PlayerController.curPlayer.center.position + new Vector3(Random.Range(-0.1f, 0.1f), Random.Range(-0.1f, 0.1f), 0);
        }
    }

    
}
