/*
 * Holds a boss's stats and state flags, plus the left and right wall distances that BossControll
 * writes. Build loads the stats and then collects the unique shared materials once. OnHurt flashes
 * their emission, and Damage applies clamped damage or healing and returns how much it actually
 * applied.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class BossAIData : MonoBehaviour
{

    public Boss_Type_Enum bossIndex;
    public GameDataEnemy Data;
    public bool isCreate;
    public bool isDeadEffect;
    public bool isDead;
    //boss身上的粒子
    public List<SkinnedMeshRenderer> skinnedMeshRenderers;
    public List<MeshRenderer> meshRenderers;
    //敵方中心座標
    public Transform center;
    public bool invincible;
    public float distance;
    public float leftDistance;
    public float rightDistance;
    public GameObject aim;
    List<Material> materials = new List<Material>();
    /// <summary>
    /// A black emission colour, which shows no glow.
    /// </summary>
    Color normalColor = new Color(0f, 0f, 0f);
    Color hurtColor = new Color(0.75f, 0.75f, 0.75f);

    public void Build(StEnemy stEnemy)
    {
        Data.SetEnemyData(stEnemy, 10);
        OnInit();
    }

    void OnInit()
    {
        // Materials are collected only while the list is empty, so calling Build again adds no
        // duplicates. Only the first shared material of each skinned renderer is taken, but every
        // shared material of each mesh renderer. Because these are shared materials, the flash
        // also changes every other object that uses them.
        if (materials.Count <= 0)
        {
            foreach (var smr in skinnedMeshRenderers)
            {
                if (!materials.Contains(smr.sharedMaterial))
                {
                    materials.Add(smr.sharedMaterial);
                }
            }
            foreach (var mr in meshRenderers)
            {
                foreach (var m in mr.sharedMaterials)
                {
                    if (!materials.Contains(m))
                    {
                        materials.Add(m);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Sets both emission properties to grey for 0.2 s and then back to black. If hits come less
    /// than 0.2 s apart, each coroutine resets the colour 0.2 s after its own hit, which can cut
    /// short the glow from a later hit.
    /// </summary>
    public IEnumerator OnHurt()
    {
        foreach (var m in materials)
        {
            m.SetColor("_Emission", hurtColor);
            m.SetColor("_EmissionColor", hurtColor);
        }
        yield return new WaitForSeconds(0.2f);
        foreach (var m in materials)
        {
            m.SetColor("_Emission", normalColor);
            m.SetColor("_EmissionColor", normalColor);
        }
    }

    public void OnTarget()
    {
        aim.gameObject.SetActive(true);
    }

    public void OnTargetLost()
    {
        aim.gameObject.SetActive(false);
    }

    /// <summary>
    /// Returns the amount actually applied. Example: Hp 30 and damage 50 give Hp 0 and return 30;
    /// Hp 30 and damage 10 give Hp 20 and return 10. Healing example: Hp 90, MaxHp 100 and damage
    /// -20 give Hp 100 and return -10.
    /// </summary>
    public int Damage(int damage)
    {
        if (damage >= 0)
        {//傷害
            if (damage > Data.Hp)
            {
                int temp = Data.Hp;
                Data.Hp = 0;
                return temp;
            }
            else
            {
                Data.Hp -= damage;
                return damage;
            }
        }
        else {//治療
            // Healing is capped at MaxHp, and the heal actually given is returned, negative like
            // the value passed in. Subtracting a negative damage value adds to Hp.
            if ((Data.Hp - damage) >= Data.MaxHp)
            {
                int temp = Data.Hp - Data.MaxHp;
                Data.Hp = Data.MaxHp;
                return temp;
            }
            else
            {
                Data.Hp -= damage;
                return damage;
            }
        }
    }
}
