/*
 * Damage zone spawned by Boss7Skill2 when a bullet hits it. It damages a player inside it at most
 * every 0.25 seconds for 5 seconds. Then it turns off its collider and particle emission and
 * despawns half a second later.
 */
using UnityEngine;
using System.Collections;

public class Boss7Skill4 : MonoBehaviour
{
    public ParticleSystem[] particleSystems;
    public Collider curCollider;

    private float damageTime;
    private float damageCDTime = 0.25f;
    private float releaseTime = 5;

    public void Build()
    {
        // Build restores what Release switched off, since Release leaves the collider and emission
        // disabled before the instance returns to the pool.
        curCollider.enabled = true;

        damageTime = 0;
        releaseTime = 5;
        for (int i = 0; i < particleSystems.Length; i++)
        {
            // EmissionModule is a struct that refers back to its particle system, so setting
            // enabled on this copy changes the system itself.
            ParticleSystem.EmissionModule p = particleSystems[i].emission;
            p.enabled = true;
        }
    }

    void Update()
    {
        // Counting only while positive makes Release start once per Build; afterwards releaseTime
        // stays at or below zero.
        if (releaseTime > 0)
        {
            releaseTime -= Time.deltaTime;

            if (releaseTime <= 0)
            {
                StartCoroutine(Release());
            }
        }
    }

    void OnTriggerStay(Collider collider)
    {
        if (collider.tag.Equals("Player"))
        {
            if (!PlayerController.curPlayer.invincible)
            {
                if (Time.time - damageTime >= damageCDTime)
                {
                    PlayerController.curPlayer.TakeDamage(LevelManager.Instance.boss.Data.AttackDamage, DAMAGE_TYPE_ENUM.damage_type_normal);
                    damageTime = Time.time;
                }
            }
        }
    }

    private IEnumerator Release()
    {
        curCollider.enabled = false;

        for (int i = 0; i < particleSystems.Length; i++)
        {
            ParticleSystem.EmissionModule p = particleSystems[i].emission;
            p.enabled =false;
        }

        // Emission has stopped, but live particles keep playing for the 0.5 s before despawn.
        yield return new WaitForSeconds(0.5f);

        LevelManager.Instance.enemySpawnPool.Despawn(this.transform);
    }
}
