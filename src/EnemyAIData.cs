/*
 * Holds one enemy's stats, hp bar, resource names, distances to the player and shader tint state,
 * and starts its AI. Build loads Data, resets materials and the hp bar, then builds whichever
 * ground or air AI component is present. Ground AIs read Data values such as the warning distance
 * in their own Build. Damage applies hits and heals to Data.Hp and mirrors the fraction on the hp
 * bar. Update counts down the short window after a lost target.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class EnemyAIData : MonoBehaviour
{
    public Enemy_Type_Enum enemyIndex;
    public GameDataEnemy Data;
    public bool isDead;

    private EnemyGroundAI groundAI;
    private EnemyAirAI airAI;
    private List<Material> materials = new List<Material>();

    public List<SkinnedMeshRenderer> skinnedMeshRenderers;
    public Transform center;
    public GameObject hpPos;
    public HpBar hpBar;
    public bool invincible;

    //Audio
    public string m_AttackAudio;
    public string m_Bullet;
    public string m_Explosion;
    public string m_DeadEffect;
    public string m_DeadAudio;

    //distance
    public float distance;
    public float distanceX;
    public float distanceY;

    //target
    public bool isIngoreTarget;
    /// <summary>
    /// Length of the window in which isIngoreTarget stays true after OnTargetLost.
    /// </summary>
    private float ingoreTargetTime = 0.5f;
    private Color normalColor = new Color(0, 0, 0);
    private Color hurtColor = new Color(0.75f, 0.75f, 0.75f);
    public GameObject aim;

    public Enemy_AttackType_Enum attackType = Enemy_AttackType_Enum.enemy_attacktype_remote;

    public void Build(StEnemy stEnemy)
    {
        // Data is filled before the AI Build calls, because they read values from it.
        Data.SetEnemyData(stEnemy,1);

        OnInit();

        BuildHpBar();

        groundAI = GetComponent<EnemyGroundAI>();
        if (groundAI)
        {
            groundAI.Build();
        }

        airAI = GetComponent<EnemyAirAI>();
        if (airAI)
        {
            airAI.Build();
        }
        isIngoreTarget = false;
    }

    public void BuildHpBar()
    {
        if (hpBar != null)
        {
            hpBar.gameObject.SetActive(true);
        }
        else
        {
            hpBar = HpBar.ShowHpBar(hpPos, HpBar.HpBar_Type.Enemy);
        }
        hpBar.UpdateHp(1);
    }

    private void OnInit()
    {
        // Materials are gathered only on the first Build, so reuse does not add duplicates.
        // Reading renderer.materials gives per-renderer instances.
        if (materials.Count <= 0)
        {
            foreach (SkinnedMeshRenderer skinnedMeshRenderer in skinnedMeshRenderers)
            {
                for (int i = 0; i < skinnedMeshRenderer.materials.Length; i++)
                {
                    materials.Add(skinnedMeshRenderer.materials[i]);
                }
            }
        }
        foreach (Material material in materials)
        {
            // Clears any hurt tint and the dead flag left from a previous use.
            material.SetColor("_Emission", normalColor);
            material.SetFloat("_Dead", 0);
        }
    }

    /// <summary>
    /// Flashes every material with the hurt tint for 0.2 s, then restores it. It must be started as
    /// a coroutine.
    /// </summary>
    public IEnumerator OnHurt()
    {
        foreach (Material material in materials)
        {
            material.SetColor("_Emission", hurtColor);
        }
        yield return new WaitForSeconds(0.2f);
        foreach (Material material in materials)
        {
            material.SetColor("_Emission", normalColor);
        }
    }

    public void OnDead()
    {
        foreach (Material material in materials)
        {
            material.SetFloat("_Dead", 1);
        }
    }

    public void OnTarget()
    {
        aim.gameObject.SetActive(true);
    }

    public void OnTargetLost()
    {
        aim.gameObject.SetActive(false);
        // Starts a 0.5 s window that OnIngoreTarget counts down each frame.
        isIngoreTarget = true;
        ingoreTargetTime = 0.5f;
    }

    public void OnIngoreTarget()
    {
        if (isIngoreTarget)
        {
            ingoreTargetTime -= Time.deltaTime;
            if (ingoreTargetTime <= 0)
            {
                isIngoreTarget = false;
            }
        }
    }

    void Update()
    {
        OnIngoreTarget();
    }

    public int Damage(int damage)
    {
        // A hit larger than the remaining Hp is capped. With Hp 30 and damage 50, Hp becomes 0 and
        // 30 is returned.
        if (damage >= 0)
        {       
            if (damage > Data.Hp)
            {
                int Damage = Data.Hp;
                Data.Hp = 0;

                return Damage;
            }
            Data.Hp -= damage;
            hpBar.UpdateHp(Data.Hp * 1f / Data.MaxHp);
            return damage;
        }

        // A negative value heals, capped at MaxHp. With Hp 90, MaxHp 100 and damage -20, Hp
        // becomes 100 and -10 is returned.
        if (Data.Hp - damage >= Data.MaxHp)
        {
            damage = Data.Hp - Data.MaxHp;
            Data.Hp = Data.MaxHp;
            hpBar.UpdateHp(1);
            return damage;
        }
        Data.Hp -= damage;
        hpBar.UpdateHp(Data.Hp * 1f / Data.MaxHp);
        return damage;
    }
}
