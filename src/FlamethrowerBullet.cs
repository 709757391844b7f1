/*
 * Deals the flamethrower's damage to the player while they stay inside its fire collider. The
 * first hit comes data.damageDelayTime after entering, later hits come every data.damageCDTime,
 * and leaving resets both timers. No hit is dealt while the player is invincible.
 */
using System;
using UnityEngine;

public class FlamethrowerBullet : MonoBehaviour
{
    [SerializeField] private Flamethrower flamethrower;

    [SerializeField] private float damageStartTime;

    [SerializeField] private float startTime;

    private void OnTriggerEnter(Collider collider)
    {
        if (collider.tag.Equals("Player"))
        {
            startTime = Time.time;
        }
    }

    private void OnTriggerStay(Collider collider)
    {
        if (collider.tag.Equals("Player") && !PlayerController.curPlayer.invincible
                                          && Time.time - startTime >= flamethrower.data.damageDelayTime)
        {
            // damageStartTime 0 marks that no hit has landed since entering. Example: with delay
            // 0.5 and cooldown 1, entering at t=10 gives hits from about 10.5, 11.5 and so on
            // while the player stays.
            if (damageStartTime == 0 || Time.time - damageStartTime >= flamethrower.data.damageCDTime)
            {
                PlayerController.curPlayer.TakeDamage(flamethrower.data.damage, DAMAGE_TYPE_ENUM.damage_type_normal);
                damageStartTime = Time.time;
            }
        }
    }

    private void OnTriggerExit(Collider collider)
    {
        if (collider.tag.Equals("Player"))
        {
            startTime = 0;
            damageStartTime = 0;
        }
    }
}
