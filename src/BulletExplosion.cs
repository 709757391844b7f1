/*
 * A splash area spawned by a charged shot. Build sets its damage and scales the trigger radius and
 * particle sizes by the charge gear. OnTriggerStay then damages each overlapping target by tag at
 * most once every damageCDTime seconds.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System;

public class BulletExplosion : MonoBehaviour {

    [SerializeField] private float damage;
    [SerializeField] private SphereCollider curCollider;
    [SerializeField] private int chargeGear;
    public ParticleSystem[] particles;
    public float[] particleMaxSize;

    private Dictionary<Collider, float> enemyList = new Dictionary<Collider, float>();
    private float damageCDTime = 0.2f;

    public void Build(float _damage, int _chargeGear)
    {
        damage = _damage;
        chargeGear = _chargeGear;

        // Gear 10 gives radius 1 and full particle size; gear 5 gives radius 0.5 and half size.
        curCollider.radius = 1f * (chargeGear / 10f);
        for(int i = 0; i < particles.Length; i++)
        {
            ParticleSystem.MainModule main = particles[i].main;
            main.startSizeMultiplier = particleMaxSize[i] * (chargeGear / 10f);
        }
    }


    /// <summary>
    /// There is no layer filter and no critical roll: tags alone decide, and walls take damage only
    /// when named as the core or a turret.
    /// </summary>
    private void ColliderTakeDamage(Collider collider)
    {
        if (collider.tag.Equals("Enemy"))
        {
            collider.GetComponent<ITakeDamage>().TakeDamage(damage, DAMAGE_TYPE_ENUM.damage_type_normal);
        }
        else if (collider.tag.Equals("Wall"))
        {
            if (collider.name.StartsWith("Core") ||
                collider.name.StartsWith("MortarTurret") ||
                collider.name.StartsWith("LaserTurret") ||
                collider.name.StartsWith("CannonTurret") ||
                collider.name.StartsWith("SpreadTurret"))
            {
                collider.GetComponent<ITakeDamage>().TakeDamage(damage, DAMAGE_TYPE_ENUM.damage_type_normal);
            }
        }
        else if (collider.tag.Equals("Target"))
        {
            var part = collider.GetComponent<BossHurtPart>();
            part.takeDamage.TakeDamage(damage, DAMAGE_TYPE_ENUM.damage_type_normal);
        }
    }

    private void OnTriggerStay(Collider collider)
    {
        if (enemyList.ContainsKey(collider))
        {
            //判断cd中还是cd外
            float time = 0f;
            enemyList.TryGetValue(collider, out time);
            // A target staying inside is hit again every 0.2 s, for example at 1.0 s and then at
            // 1.2 s.
            if (Time.time - time >= damageCDTime)
            {
                ColliderTakeDamage(collider);
                enemyList[collider] = Time.time;
            }
        }
        else//投掷物第一次碰到受伤物体，在CD外
        {
            ColliderTakeDamage(collider);
            enemyList[collider] = Time.time;
        }
    }

    private void OnDisable()
    {
        // Reset on disable, so a pooled instance deals no damage and has radius 0.5 until Build
        // runs again.
        damage = 0;
        curCollider.radius = 0.5f;
    }
}
