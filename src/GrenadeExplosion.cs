/*
 * On each trigger entry, plays the "grenade" sound, then picks a damage path by the collider's
 * tag. Each path asks the current player for skill damage, reduced or dodged by the target's
 * stats, and applies it through ITakeDamage. A critical roll switches the damage type to critical.
 */
using UnityEngine;

public class GrenadeExplosion : MonoBehaviour
{

    private void OnTriggerEnter(Collider collider)
    {
        // The sound plays for every collider that enters, including ones that take no damage.
        GameAudioManager.PlayBGM("grenade");
        if (collider.tag.Equals("Enemy"))
        {
            EnemyAIData enemyData = collider.GetComponent<EnemyAIData>();
            bool isCriticalStrike = false;
            float damage = PlayerController.curPlayer.GetRealAttackDamage(DAMAGE_TYPE_ENUM.damage_type_skill, enemyData.Data.Defense, enemyData.Data.Dodge, out isCriticalStrike);
            collider.GetComponent<ITakeDamage>().TakeDamage(damage, isCriticalStrike?DAMAGE_TYPE_ENUM.damage_type_critical: DAMAGE_TYPE_ENUM.damage_type_skill);
        }
        else if (collider.tag.Equals("Wall"))
        {
            // Wall-tagged colliders are damaged only when their name starts with one of these
            // prefixes; any other wall is ignored.
            if (collider.name.StartsWith("Core") || collider.name.StartsWith("MortarTurret") || collider.name.StartsWith("LaserTurret") || collider.name.StartsWith("CannonTurret")|| collider.name.StartsWith("SpreadTurret"))
            {
                bool isCriticalStrike = false;
                // Zero is passed for defense and dodge, since these targets supply no stats.
                float damage = PlayerController.curPlayer.GetRealAttackDamage(DAMAGE_TYPE_ENUM.damage_type_skill, 0, 0, out isCriticalStrike);
                collider.GetComponent<ITakeDamage>().TakeDamage(damage, isCriticalStrike ? DAMAGE_TYPE_ENUM.damage_type_critical : DAMAGE_TYPE_ENUM.damage_type_skill);
            }
        }
        else if (collider.tag.Equals("Target"))
        {
            // Target-tagged colliders are boss hurt parts, so the damage uses the owning boss's
            // stats.
            BossHurtPart bossHurtPart = collider.GetComponent<BossHurtPart>();
            bool isCriticalStrike = false;
            float damage = PlayerController.curPlayer.GetRealAttackDamage(DAMAGE_TYPE_ENUM.damage_type_skill, bossHurtPart.bossAIData.Data.Defense, bossHurtPart.bossAIData.Data.Dodge, out isCriticalStrike);
            bossHurtPart.takeDamage.TakeDamage(damage, isCriticalStrike ? DAMAGE_TYPE_ENUM.damage_type_critical : DAMAGE_TYPE_ENUM.damage_type_skill);
        }
    }
}
