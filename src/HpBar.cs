/*
 * Creates a health bar from a resource prefab under a parent and shows a fraction from 0 to 1
 * through the material's _HP float. ShowHpBar creates and initialises the bar. InitHpBar takes the
 * renderer's material, tints it green for players and starts it full.
 */
using UnityEngine;

public class HpBar : MonoBehaviour {

    public enum HpBar_Type
    {
        Nothing,
        Player,
        Enemy,
    }

    [SerializeField]
    private GameObject hpBar;
    [SerializeField]
    private Material hpBarMat;
    [SerializeField]
    private float rate;

    public static HpBar ShowHpBar(GameObject parent,HpBar_Type hpBarType = HpBar_Type.Enemy)
    {
        GameObject go = NGUITools.AddChild(parent, Resources.Load<GameObject>("New/SceneObject/HpBar"));
        go.name = "HpBar";

        HpBar mono = go.GetComponent<HpBar>();
        mono.InitHpBar(hpBarType);
        return mono;
    }
    void InitHpBar(HpBar_Type hpBarType = HpBar_Type.Enemy)
    {
        // Reading .material gives this renderer its own material instance, so each bar keeps its
        // own fill value.
        hpBarMat = hpBar.GetComponent<MeshRenderer>().material;
        if (hpBarType == HpBar_Type.Player)
        {
            hpBarMat.SetColor("_Color", new Color(40f / 255f, 1, 0));
        }
        UpdateHp(1);
    }
    public void UpdateHp(float _rate)
    {
        rate = _rate;
        hpBarMat.SetFloat("_HP", rate);
    }

    void OnDestroy()
    {
        // The material copy made in InitHpBar is not destroyed with the renderer.
        Destroy(hpBarMat);
    }
}
