/*
 * Damage trigger on a child of the pooled Boss8 attack 4 object: a player hit or a wall despawns
 * the whole parent.
 */
using UnityEngine;

public class Boss8Skill4 : MonoBehaviour
{
    void OnTriggerEnter(Collider collider)
    {
        if (collider.tag.Equals("Player"))
        {
            if (!PlayerController.curPlayer.invincible)
            {
                PlayerController.curPlayer.TakeDamage(LevelManager.Instance.boss.Data.AttackDamage, DAMAGE_TYPE_ENUM.damage_type_normal);
                // An invincible player is ignored, and the object stays.
                LevelManager.Instance.enemySpawnPool.Despawn(this.transform.parent);
            }
        }
        else if (collider.tag.Equals("Wall"))
        {
            LevelManager.Instance.enemySpawnPool.Despawn(this.transform.parent);
        }
    }
}
