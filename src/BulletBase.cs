/*
 * A shared base for pooled player projectiles. Initialize stores the angle and the explosion
 * effect name, and RotateByDirection turns that angle into a rotation and a unit heading. Update
 * forwards to OnUpdate, which moves along dir at speed, and OnTriggerEnter sends colliders on
 * layerMask to ColliderTakeDamage. Destory hands transform.parent back to the pool, so each bullet
 * sits under a pooled parent.
 */
using UnityEngine;

public class BulletBase : MonoBehaviour
{
    [SerializeField] protected LayerMask layerMask;
    [SerializeField] protected GameObject owner;
    [SerializeField] protected float angle;
    [SerializeField] protected float speed = 15f;
    [SerializeField] protected Vector3 dir = Vector3.zero;

    protected string explosionName = string.Empty;

    public virtual void Initialize(float angle, string explosionName)
    {
        this.angle = angle;
        this.explosionName = explosionName;
    }

    /// <summary>
    /// The time argument is ignored here; subclasses such as the charged shot read it.
    /// </summary>
    public virtual void Initialize(float angle, string explosionName, float time)
    {
        this.angle = angle;
        this.explosionName = explosionName;
    }

    /// <summary>
    /// Converts degrees to a unit vector in the XY plane: 90 gives (0, 1, 0), and 180 gives (-1, 0,
    /// 0).
    /// </summary>
    protected Vector3 GetVector3ByAngle(float angle)
    {
        float radAngle = angle * Mathf.PI / 180;
        return new Vector3(Mathf.Cos(radAngle), Mathf.Sin(radAngle), 0);
    }

    protected void RotateByDirection()
    {
        transform.localRotation = Quaternion.Euler(0, 0, angle);
        dir = GetVector3ByAngle(angle);
    }

    private void Update()
    {
        OnUpdate(Time.deltaTime);
    }

    protected virtual void OnUpdate(float at)
    {
        transform.position += dir * at * speed;
    }

    protected virtual void OnTriggerEnter(Collider collider)
    {
        // A collider on layer 8 passes only when bit 1 << 8 = 256 is set in layerMask. Anything
        // else goes to NotColliderWithOther, which does nothing here.
        if ((layerMask.value & (1 << collider.gameObject.layer)) == 0)
        {
            //不是受伤目标
            NotColliderWithOther(collider);
            return;
        }
        ColliderTakeDamage(collider);
    }

    protected virtual void NotColliderWithOther(Collider collider) { }
    protected virtual void ColliderOwner() { }

    /// <summary>
    /// Applies damage by tag. Enemies use their own defense and dodge; walls take damage only when
    /// named as the core or a turret, and then with zero defense and dodge; boss parts take it
    /// through their BossHurtPart owner. The bullet is not destroyed here, and subclasses decide.
    /// </summary>
    protected virtual void ColliderTakeDamage(Collider collider)
    {
        if (collider.tag.Equals("Enemy"))
        {
            var data = collider.GetComponent<EnemyAIData>();

            bool isCritical = false;
            float damage = PlayerController.curPlayer.GetRealAttackDamage(DAMAGE_TYPE_ENUM.damage_type_normal, data.Data.Defense, data.Data.Dodge, out isCritical);
            collider.GetComponent<ITakeDamage>().TakeDamage(damage, isCritical ? DAMAGE_TYPE_ENUM.damage_type_critical : DAMAGE_TYPE_ENUM.damage_type_normal);
            //展示子弹爆炸
            ShowExplosion(collider);
        }
        else if (collider.tag.Equals("Wall"))
        {
            if (collider.name.StartsWith("Core") ||
                collider.name.StartsWith("MortarTurret") ||
                collider.name.StartsWith("LaserTurret") ||
                collider.name.StartsWith("CannonTurret") ||
                collider.name.StartsWith("SpreadTurret"))
            {
                bool isCritical = false;
                float damage = PlayerController.curPlayer.GetRealAttackDamage(DAMAGE_TYPE_ENUM.damage_type_normal, 0, 0, out isCritical);
                collider.GetComponent<ITakeDamage>().TakeDamage(damage, isCritical ? DAMAGE_TYPE_ENUM.damage_type_critical : DAMAGE_TYPE_ENUM.damage_type_normal);
            }

            ShowExplosion(collider);
        }
        else if (collider.tag.Equals("Target"))
        {
            var part = collider.GetComponent<BossHurtPart>();

            bool isCritical = false;
            float damage = PlayerController.curPlayer.GetRealAttackDamage(DAMAGE_TYPE_ENUM.damage_type_normal, part.bossAIData.Data.Defense, part.bossAIData.Data.Dodge, out isCritical);
            part.takeDamage.TakeDamage(damage, isCritical ? DAMAGE_TYPE_ENUM.damage_type_critical : DAMAGE_TYPE_ENUM.damage_type_normal);
            //展示子弹爆炸
            ShowExplosion(null);
        }
    }

    /// <summary>
    /// Effects appear at an enemy's center when the collider has EnemyAIData, otherwise at the
    /// bullet's own position.
    /// </summary>
    protected virtual void ShowExplosion(Collider collider)
    {
        Transform tran = PlayerController.playerSpawnPool.Spawn(explosionName);
        if (collider == null || collider.GetComponent<EnemyAIData>() == null)
            tran.position = transform.position;
        else
            tran.position = collider.GetComponent<EnemyAIData>().center.position;
    }

    protected virtual void ShowExplosionAndDestory(Collider collider)
    {
        ShowExplosion(collider);
        Destory();
    }

    protected virtual void Destory()
    {
        PlayerController.playerSpawnPool.Despawn(transform.parent);
    }
}
