/*
 * Base for player skill bullets, with movement and wall handling left to overrides. On touching an
 * "Enemy" or "Target" collider, it asks the current player for damage against the hit's defense
 * and dodge. It delivers that damage as critical or normal and then calls ShowExplosionAndDestory.
 * That method spawns an explosion from the player pool only when the current player's name matches
 * playerName, and despawns the bullet if the pool still tracks it.
 */
using UnityEngine;

public class PlayerSkillBulletBase : MonoBehaviour
{
    protected string playerName;
    protected string tempExplosionName;
    protected float startTime;

    [SerializeField]
    protected float bulletSpeed;
    protected float despawnTime = 2f;
    protected float distance = 0.4f;

    [SerializeField]
    protected LayerMask layerMask;

    protected Vector3 origin;
    protected RaycastHit castHit;

    public virtual void Build()
    {
    }


    protected virtual void Update()
    {
    }


    protected virtual void TouchWallOrTerrain(GameObject gameObject)
    {
    }

    protected virtual void OnTriggerEnter(Collider collider)
    {
        if (collider.tag.Equals("Enemy"))
        {
            // Overwritten by the out parameter and used to pick a critical or normal damage type.
            bool isCrit = false;
            EnemyAIData enemy = collider.GetComponent<EnemyAIData>();
            float damage = PlayerController.curPlayer.GetRealAttackDamage(DAMAGE_TYPE_ENUM.damage_type_normal, enemy.Data.Defense, enemy.Data.Dodge, out isCrit);
            collider.GetComponent<ITakeDamage>().TakeDamage(damage, isCrit ? DAMAGE_TYPE_ENUM.damage_type_critical : DAMAGE_TYPE_ENUM.damage_type_normal);
            ShowExplosionAndDestory();
        }
        else if (collider.tag.Equals("Target"))
        {
            bool isCrit = false;
            // "Target" colliders must carry a BossHurtPart, which supplies the boss stats and
            // forwards the hit to its takeDamage.
            BossHurtPart bossHurtPart = collider.GetComponent<BossHurtPart>();
            float damage = PlayerController.curPlayer.GetRealAttackDamage(DAMAGE_TYPE_ENUM.damage_type_normal, bossHurtPart.bossAIData.Data.Defense, bossHurtPart.bossAIData.Data.Dodge, out isCrit);
            bossHurtPart.takeDamage.TakeDamage(damage, isCrit ? DAMAGE_TYPE_ENUM.damage_type_critical : DAMAGE_TYPE_ENUM.damage_type_normal);
            ShowExplosionAndDestory();
        }
    }

    protected virtual void ShowExplosionAndDestory()
    {
        // playerName must match the current player's object name, or no explosion is shown.
        if (PlayerController.curPlayer != null && PlayerController.curPlayer.name.Equals(playerName))
        {
            Transform explosion = PlayerController.playerSpawnPool.Spawn(tempExplosionName);
            explosion.position = transform.position;
        }

        // The check avoids a second Despawn when, for example, two triggers hit in the same frame.
        if (PlayerController.playerSpawnPool.IsSpawned(transform))
        {
            PlayerController.playerSpawnPool.Despawn(transform);
        }
    }
}
