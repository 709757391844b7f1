/*
 * Hitbox spawned by Boss8's attack 2 that damages a non-invincible player on entry; it never
 * despawns itself.
 */
using UnityEngine;

public class Boss8Skill2 : MonoBehaviour
{
    void OnTriggerEnter(Collider collider)
    {
        if (collider.tag.Equals("Player"))
        {
            if (!PlayerController.curPlayer.invincible)
            {
                PlayerController.curPlayer.TakeDamage(LevelManager.Instance.boss.Data.AttackDamage, DAMAGE_TYPE_ENUM.damage_type_normal);
            }
        }
    }
}
