/*
 * Boss7's attack 3 effect. It drops to the player's ground height and Z, then sweeps 12.5 units in
 * X toward the player's side, damaging the player on contact at most once every 0.25 seconds.
 */
using UnityEngine;
using System.Collections;

public class Boss7Skill3 : MonoBehaviour
{
    public TweenPosition tp;

    private float damageTime;
    private float damageCDTime = 0.25f;

    public void Build()
    {
        // Resetting to 0 keeps a cooldown left over from an earlier use of this pooled instance
        // from delaying the first hit.
        damageTime = 0;
        StartCoroutine(Move());
    }

    private IEnumerator Move()
    {
        tp.from = transform.position;
        tp.to = new Vector3(transform.position.x,PlayerController.curPlayer .terrainHeight , PlayerController.curPlayer .transform.position .z);
        tp.duration = 0.75f;
        tp.ResetToBeginning();
        tp.PlayForward();
        yield return new WaitForSeconds(1);

        tp.from = transform.position;
        // Direction is chosen from positions after the drop: left of the player moves +12.5,
        // otherwise -12.5.
        float tempX = transform.position.x < PlayerController.curPlayer.transform.position.x ? 12.5f : -12.5f;
        tp.to = new Vector3(transform.position.x + tempX, transform.position.y, transform.position.z);
        tp.duration = 2f;
        tp.ResetToBeginning();
        tp.PlayForward();
    }

    void OnTriggerStay(Collider collider)
    {
        if (collider.tag.Equals("Player"))
        {
            if (!PlayerController.curPlayer.invincible )
            {
                // OnTriggerStay fires every physics step while overlapping, so this check caps
                // damage at one hit per 0.25 s.
                if (Time.time - damageTime >= damageCDTime)
                {
                    PlayerController.curPlayer.TakeDamage(LevelManager.Instance.boss.Data.AttackDamage, DAMAGE_TYPE_ENUM.damage_type_normal);
                    damageTime = Time.time;
                }
            }
        }
    }
}
