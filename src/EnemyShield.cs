/*
 * Child trigger that hurts the player with the parent enemy's AttackDamage on contact, unless the
 * player is invincible or the enemy is dead.
 */
using UnityEngine;

public class EnemyShield : MonoBehaviour
{
    private EnemyAIData enemyAIData;

    void Start()
    {
        enemyAIData = transform.parent.GetComponent<EnemyAIData>();
    }

    void OnTriggerEnter(Collider collider)
    {
        if(collider.tag.Equals("Player") && !PlayerController.curPlayer.invincible && !enemyAIData.isDead)
        {
            PlayerController.curPlayer.TakeDamage(enemyAIData.Data.AttackDamage, DAMAGE_TYPE_ENUM.damage_type_normal);
        }
    }

}
