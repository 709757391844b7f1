/*
 * A damage area that Build attaches to the boss. It lasts 5 seconds and is then moved back under
 * the pool and despawned. While the player stays inside it and is not invincible, it deals damage
 * at most once every 0.15 s.
 */
using UnityEngine;

/// <summary>
/// boss9技能4
/// </summary>
public class Boss9Skill4 : MonoBehaviour
{
    public Transform childLight;
    float damageTime;
    float damageCDTime = 0.15f;
    float releaseTime = 5f;

    public void Build(Transform parent, Boss_Direction_Enum direction)
    {
        // The light's x offset is -0.31 times the direction's integer value, so it sits on the
        // side opposite to that sign.
        childLight.localPosition = new Vector3(-(int)direction * 0.31f, 0.76f, 0.126f);
        transform.parent = parent;
        transform.localPosition = Vector3.zero;
        // The timer is reset because a reused pooled instance ended its last run at 0 or below,
        // and Update would otherwise never count again.
        releaseTime = 5;
    }

    private void Update()
    {
        if (releaseTime > 0)
        {
            releaseTime -= Time.deltaTime;
            if (releaseTime <= 0)
            {
                // The object is put back under the pool before despawning so that it leaves the
                // boss's hierarchy.
                transform.parent = LevelManager.Instance.enemySpawnPool.transform;
                LevelManager.Instance.enemySpawnPool.Despawn(this.transform);
            }
        }
    }

    private void OnTriggerStay(Collider collider)
    {
        if (collider.tag.Equals("Player"))
        {
            if (!PlayerController.curPlayer.invincible)
            {
                // damageTime starts at 0. With contact every 0.02 s physics step, hits land about
                // every 8th step (0.16 s).
                if (Time.time - damageTime < damageCDTime)
                {
                    return;
                }
                PlayerController.curPlayer.TakeDamage(LevelManager.Instance.boss.Data.AttackDamage, DAMAGE_TYPE_ENUM.damage_type_normal);
                damageTime = Time.time;
            }
        }
    }
}
