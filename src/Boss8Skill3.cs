/*
 * Laser for Boss8's attack 3. It tracks its muzzle's position each frame and damages the player at
 * most every 0.15 seconds. After 0.75 seconds it shrinks its Z scale to zero and despawns.
 */
using UnityEngine;
using System.Collections;

public class Boss8Skill3 : MonoBehaviour
{
    public Transform laser;

    private float damageTime;
    private float damageCDTime = 0.15f;
    private Transform root;

    public void Build(Transform _root)
    {

        // Full length is restored because Release leaves the pooled laser at zero scale.
        laser.localScale = Vector3.one;

        damageTime = 0;
        root = _root;
        StartCoroutine(Release());
    }

    void Update()
    {
        // Only position is followed; rotation stays as it was set at spawn.
        transform.position = root.position;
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
        yield return new WaitForSeconds(0.75f);

        float tempZ = 1;
        // Shrinks by 0.1 every 0.025 s, about ten steps or a quarter second; the clamp keeps the
        // final scale from going negative.
        while (tempZ > 0)
        {
            tempZ -= 0.1f;
            laser.localScale = new Vector3(1, 1, tempZ);
            yield return new WaitForSeconds(0.025f);

            if (tempZ < 0)
                tempZ = 0;
        }

        LevelManager.Instance.enemySpawnPool.Despawn(this.transform);
    }
}
