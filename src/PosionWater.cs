/*
 * Hurts the player at a fixed interval while they stay inside this trigger. The damage is MaxHp /
 * damageRate per tick; for example, MaxHp 100 and damageRate 10 remove 10 hp every damageTime
 * seconds.
 */
using UnityEngine;

public class PosionWater : MonoBehaviour
{
    [SerializeField]
    private float damageRate;
    /// <summary>
    /// Zero means the player is not being timed; OnTriggerExit puts it back to zero.
    /// </summary>
    [SerializeField]
    private float damageStartTime;
    [SerializeField]
    private float damageTime = 2f;

    void OnTriggerStay(Collider collider)
    {
        if (collider.gameObject.tag.Equals("Player") && !PlayerController.curPlayer.invincible)
        {
            // The first hit comes only after a full damageTime of contact, not on entry.
            if (damageStartTime == 0)
            {
                damageStartTime = Time.time;
            }

            if (Time.time - damageStartTime >= damageTime)
            {
                damageStartTime = Time.time;
                PlayerController.curPlayer.TakeDamage(PlayerController.curPlayer.Data.MaxHp / damageRate, DAMAGE_TYPE_ENUM.damage_type_normal);
            }
        }
    }

    void OnTriggerExit(Collider collider)
    {
        if (collider.gameObject.tag.Equals("Player"))
        {
            damageStartTime = 0;
        }
    }
}
