/*
 * A charged shot whose charge time sets a gear from 1 to 10, which scales its length, its damage
 * and, for the chaining kind, how many times it can jump. The serialized type picks the behaviour:
 * type 1 flies straight and explodes on its first hit, type 2 chains from enemy to enemy by
 * retargeting toward the first enemy or turret found near the one it just hit, and type 3 spawns a
 * BulletExplosion for splash damage. Every kind flies for at most m_LiveTime seconds, which a
 * chain jump resets, before exploding in place.
 */
using UnityEngine;
using System;

public class Bullet6 : BulletBase
{
    /// <summary>
    /// Behaviour selector set in the inspector: 1 plain, 2 chaining, 3 splash. Any other value
    /// moves like 2 but ignores hits.
    /// </summary>
    [SerializeField]
    private int type;
    [SerializeField]
    private float chargeTime;
    /// <summary>
    /// Charge step from 1 to 10. The damage factor is gear / 10, so gear 3 deals 30 percent of the
    /// player's computed hit.
    /// </summary>
    [SerializeField]
    private int chargeGear;
    /// <summary>
    /// Remaining redirects for type 2; each enemy hit uses one, and the shot ends when the count
    /// falls below zero.
    /// </summary>
    [SerializeField]
    private int jumpCount;
    [SerializeField]
    private Transform target;
    /// <summary>
    /// Enemy the chain last bounced from; hits on it are ignored, and the next target search skips
    /// it.
    /// </summary>
    [SerializeField]
    private Transform lastTarget;
    [SerializeField]
    protected float bulletAngle;

    [SerializeField] private float m_LiveTime;
    /// <summary>
    /// Radius around the hit enemy in which the next chain target is searched.
    /// </summary>
    [SerializeField]
    private float distance = 3f;



    public override void Initialize(float angle, string explosionName, float time)
    {
        base.Initialize(angle, explosionName, time);

        // Charge time is capped at 2 s, then cut into 0.2 s steps plus one. For example, 0.5 s
        // gives 0.5 / 0.2 = 2.5, truncated to 2, so gear 3; long charges are clamped to gear 10.
        chargeTime = time > 2f ? 2f : time;
        chargeGear = (int)(chargeTime / 0.2f) + 1;
        chargeGear = chargeGear > 10 ? 10 : chargeGear;

        RotateByDirection();
        // Length along local y grows with gear: gear 1 gives 0.325, and gear 10 gives 1.0.
        transform.localScale = new Vector3(1f, 0.25f + (chargeGear * 0.075f), 1f);

        m_LiveTime = 0.5f;

        // Chain state is cleared for the new shot. By integer division, jumpCount is 2 at gear 1
        // or 2 and 6 at gear 10.
        if (type == 2)
        {
            target = null;
            lastTarget = null;
            jumpCount = 2 + (chargeGear - 1) / 2;
        }

        GameAudioManager.PlayBGM("attack6");
    }

    protected override void OnUpdate(float at)
    {
        if (type == 1 || type == 3)
        {
            // Decrementing and testing in one step ends the shot on the frame its 0.5 s runs out,
            // and it explodes where it stands.
            if ((m_LiveTime -= Time.deltaTime) <= 0)
            {
                ShowExplosionAndDestory(null);
                return;
            }
            transform.position += dir * at * speed;
        }
        else
        {
            // A chaining shot goes out when its lifetime runs out, with a target set or not;
            // m_LiveTime is reset on each jump.
            if ((m_LiveTime -= Time.deltaTime) <= 0)
            {
                ShowExplosionAndDestory(null);
                return;
            }
            transform.position += dir * at * speed;
        }
    }

    protected override void ColliderTakeDamage(Collider collider)
    {
        switch (type)
        {
            case 1:
                if (collider.tag.Equals("Enemy"))
                {
                    var data = collider.GetComponent<EnemyAIData>();

                    bool isCritical = false;
                    // Each damage figure is the player's hit against the target's defense and
                    // dodge, scaled by the gear factor; the critical flag comes from the unscaled
                    // roll.
                    float damage = PlayerController.curPlayer.GetRealAttackDamage(DAMAGE_TYPE_ENUM.damage_type_normal, data.Data.Defense, data.Data.Dodge, out isCritical) * (chargeGear / 10f);
                    collider.GetComponent<ITakeDamage>().TakeDamage(damage, isCritical ? DAMAGE_TYPE_ENUM.damage_type_critical : DAMAGE_TYPE_ENUM.damage_type_normal);
                    // Type 1 ends on its first qualifying hit. Any wall ends it, though only the
                    // core and named turrets take damage.
                    ShowExplosionAndDestory(collider);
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
                        float damage = PlayerController.curPlayer.GetRealAttackDamage(DAMAGE_TYPE_ENUM.damage_type_normal, 0, 0, out isCritical) * (chargeGear / 10f);
                        collider.GetComponent<ITakeDamage>().TakeDamage(damage, isCritical ? DAMAGE_TYPE_ENUM.damage_type_critical : DAMAGE_TYPE_ENUM.damage_type_normal);
                    }
                    ShowExplosionAndDestory(collider);
                }
                else if (collider.tag.Equals("Target"))
                {
                    var part = collider.GetComponent<BossHurtPart>();

                    bool isCritical = false;
                    float damage = PlayerController.curPlayer.GetRealAttackDamage(DAMAGE_TYPE_ENUM.damage_type_normal, part.bossAIData.Data.Defense, part.bossAIData.Data.Dodge, out isCritical) * (chargeGear / 10f);
                    part.takeDamage.TakeDamage(damage, isCritical ? DAMAGE_TYPE_ENUM.damage_type_critical : DAMAGE_TYPE_ENUM.damage_type_normal);
                    ShowExplosionAndDestory(null);
                }
                break;

            case 2:
                //上一次是同一个攻击对象，跳过
                if (collider.transform == lastTarget)
                    return;
                //碰撞到目标，展示爆炸动画，损失生命，计算角度
                if (collider.tag.Equals("Enemy"))
                {
                    var data = collider.GetComponent<EnemyAIData>();

                    bool isCritical = false;
                    float damage = PlayerController.curPlayer.GetRealAttackDamage(DAMAGE_TYPE_ENUM.damage_type_normal, data.Data.Defense, data.Data.Dodge, out isCritical) * (chargeGear / 10f);
                    collider.GetComponent<ITakeDamage>().TakeDamage(damage, isCritical ? DAMAGE_TYPE_ENUM.damage_type_critical : DAMAGE_TYPE_ENUM.damage_type_normal);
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
                        float damage = PlayerController.curPlayer.GetRealAttackDamage(DAMAGE_TYPE_ENUM.damage_type_normal, 0, 0, out isCritical) * (chargeGear / 10f);
                        collider.GetComponent<ITakeDamage>().TakeDamage(damage, isCritical ? DAMAGE_TYPE_ENUM.damage_type_critical : DAMAGE_TYPE_ENUM.damage_type_normal);
                    }
                    ShowExplosion(collider);
                }
                else if (collider.tag.Equals("Target"))
                {
                    var part = collider.GetComponent<BossHurtPart>();

                    bool isCritical = false;
                    float damage = PlayerController.curPlayer.GetRealAttackDamage(DAMAGE_TYPE_ENUM.damage_type_normal, part.bossAIData.Data.Defense, part.bossAIData.Data.Dodge, out isCritical) * (chargeGear / 10f); ;
                    part.takeDamage.TakeDamage(damage, isCritical ? DAMAGE_TYPE_ENUM.damage_type_critical : DAMAGE_TYPE_ENUM.damage_type_normal);

                    ShowExplosion(null);
                }

                // Walls and boss parts take damage but neither count as a jump nor stop the shot,
                // which flies on in its current direction.
                if (!collider.tag.Equals("Enemy"))
                    return;

                lastTarget = collider.transform;
                jumpCount--;

                // With jumpCount 2, the first and second enemy hits redirect the shot, and the
                // third takes the count below zero and ends it.
                if (jumpCount < 0)
                {
                    ShowExplosionAndDestory(null);
                    return;
                }

                //寻找下一个进行重定向的目标
                target = null;
                // The first enemy in list order within distance of the hit enemy is taken, not the
                // nearest. Turrets are tried only when no enemy qualifies.
                for (int i = 0; i < LevelManager.Instance.enemies.Count; i++)
                {
                    if (LevelManager.Instance.enemies[i].transform == lastTarget)
                        continue;
                    if (Vector3.Distance(collider.transform.position, LevelManager.Instance.enemies[i].transform.position) <= distance)
                    {
                        target = LevelManager.Instance.enemies[i].transform;
                        break;
                    }
                }

                if (target == null)
                {
                    for (int i = 0; i < LevelManager.Instance.turrets.Count; i++)
                    {
                        if (LevelManager.Instance.turrets[i].transform == lastTarget)
                            continue;
                        if (Vector3.Distance(collider.transform.position, LevelManager.Instance.turrets[i].transform.position) <= distance)
                        {
                            target = LevelManager.Instance.turrets[i].transform;
                            break;
                        }
                    }
                }

                // With no candidate in range, the chain ends at once, whatever jumpCount remains.
                if (target == null)
                {
                    ShowExplosionAndDestory(null);
                    return;
                }

                // Lifetime restarts for the new leg. The heading runs from the enemy just hit to
                // the new target, not from the shot's own position.
                m_LiveTime = 0.5f;
                dir = (target.position - lastTarget.position).normalized;
                // bulletAngle is the 0 to 90 degree slope of that heading, and the branches below
                // turn it into a full angle. For example, dir (-1, 1) gives 45, so the angle is
                // 180 - 45 = 135.
                bulletAngle = Mathf.Atan2(Mathf.Abs(target.position.y - lastTarget.position.y), Mathf.Abs(target.position.x - lastTarget.position.x)) * Mathf.Rad2Deg;
                if (dir.x >= 0)
                {
                    transform.localEulerAngles = new Vector3(0, 0, bulletAngle * (dir.y >= 0 ? 1 : -1));
                }
                else
                {
                    // For leftward travel the angle is taken from 180, signed by dir.y as above.
                    transform.localEulerAngles = new Vector3(0, 0, (180 - bulletAngle) * (dir.y >= 0 ? 1 : -1));
                }
                break;

            case 3:
                if (collider.tag.Equals("Enemy"))
                {
                    var data = collider.GetComponent<EnemyAIData>();

                    bool isCritical = false;
                    float damage = PlayerController.curPlayer.GetRealAttackDamage(DAMAGE_TYPE_ENUM.damage_type_normal, data.Data.Defense, data.Data.Dodge, out isCritical) * (chargeGear / 10f);
                    collider.GetComponent<ITakeDamage>().TakeDamage(damage, isCritical ? DAMAGE_TYPE_ENUM.damage_type_critical : DAMAGE_TYPE_ENUM.damage_type_normal);
                    // Type 3 passes 40 percent of the direct damage to the splash, so a 50-damage
                    // hit adds a 20-damage explosion.
                    ShowBulletExplosionAndDestory(damage * 0.4f, collider);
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
                        float damage = PlayerController.curPlayer.GetRealAttackDamage(DAMAGE_TYPE_ENUM.damage_type_normal, 0, 0, out isCritical) * (chargeGear / 10f);
                        collider.GetComponent<ITakeDamage>().TakeDamage(damage, isCritical ? DAMAGE_TYPE_ENUM.damage_type_critical : DAMAGE_TYPE_ENUM.damage_type_normal);

                        ShowBulletExplosionAndDestory(damage * 0.4f, collider);
                    }
                    else
                    {
                        // A plain wall gets a fixed splash damage of 100 instead of a share of a
                        // hit.
                        ShowBulletExplosionAndDestory(50 * 2f, collider);
                    }
                }
                else if (collider.tag.Equals("Target"))
                {
                    var part = collider.GetComponent<BossHurtPart>();

                    bool isCritical = false;
                    float damage = PlayerController.curPlayer.GetRealAttackDamage(DAMAGE_TYPE_ENUM.damage_type_normal, part.bossAIData.Data.Defense, part.bossAIData.Data.Dodge, out isCritical) * (chargeGear / 10f);
                    part.takeDamage.TakeDamage(damage, isCritical ? DAMAGE_TYPE_ENUM.damage_type_critical : DAMAGE_TYPE_ENUM.damage_type_normal);
                    ShowBulletExplosionAndDestory(damage * 0.4f, collider);
                }
                else if (collider.tag.Equals("Terrain"))
                {
                    // Terrain takes no direct damage; the hit is still computed against zero
                    // defense and dodge, only to size the splash.
                    bool isCritical = false;
                    float damage = PlayerController.curPlayer.GetRealAttackDamage(DAMAGE_TYPE_ENUM.damage_type_normal, 0, 0, out isCritical) * (chargeGear / 10f);
                    ShowBulletExplosionAndDestory(damage * 0.4f, collider);
                }
                break;
        }

    }

    /// <summary>
    /// Like ShowExplosion, but the spawned effect must carry a BulletExplosion. That explosion is
    /// built with the splash damage and gear before the shot despawns.
    /// </summary>
    private void ShowBulletExplosionAndDestory(float damage, Collider collider)
    {
        Transform tran = PlayerController.playerSpawnPool.Spawn(explosionName);
        if (collider == null || collider.GetComponent<EnemyAIData>() == null)
            tran.position = transform.position;
        else
            tran.position = collider.GetComponent<EnemyAIData>().center.position;
        BulletExplosion explosion = tran.GetComponent<BulletExplosion>();
        explosion.Build(damage, chargeGear);

        Destory();
    }
}
