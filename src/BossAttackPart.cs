/*
 * A trigger hitbox that deals the boss's AttackDamage to a player who is not invincible, at most
 * once each time the object is enabled.
 */
using UnityEngine;

public class BossAttackPart : MonoBehaviour
{
    public BossAIData bossAIData;
    [SerializeField]
    private bool damageIsDone;

    private void OnEnable()
    {
        // Re-enabling the object allows one more hit.
        damageIsDone = false;
    }

    private void OnTriggerEnter(Collider collider)
    {
        if (collider.tag.Equals("Player"))
        {
            // The flag is set only when the player is actually hurt. If the player was invincible
            // on contact, a later entry can still hit.
            if (!damageIsDone)
            {
                if (!PlayerController.curPlayer.invincible)
                {
                    damageIsDone = true;
                    PlayerController.curPlayer.TakeDamage(bossAIData.Data.AttackDamage, DAMAGE_TYPE_ENUM.damage_type_normal);
                }
            }
        }
    }
}
