/*
 * Shows an upgrade-success popup at local z -1000 under PopupUIParent, with a background sprite
 * chosen by effect name. The popup is destroyed after 1.25 seconds, or as soon as it is disabled.
 */
using UnityEngine;

public class UIUpgradeEffect : GameCtrlBase
{
    string effectName;

    public static GameObject ShowUIUpgradeEffect(GameObject parent, string _effectName)
    {
        GameObject panelObj = NGUITools.AddChild(GameObject.Find("PopupUIParent"), (GameObject)Resources.Load("Effects/Effect_EquipmentSuccess"));
        panelObj.name = "UIUpgradeEffect";
        panelObj.transform.localPosition = new Vector3(0, 0, -1000);
        UIUpgradeEffect panel = panelObj.GetComponent<UIUpgradeEffect>();
        panel.effectName = _effectName;
        panel.Init();
        return panelObj;
    }

    protected override void Init()
    {
        InitUI();
        base.Init();
    }

    void InitUI()
    {
        // The sprite path is built as Effects/Effect_ + name + Success, so the name Weapon loads
        // Effects/Effect_WeaponSuccess.
        this["bg"].Set(Resources.Load<Sprite>("Effects/Effect_" + effectName + "Success"));
        this["bg"].target.GetComponent<UI2DSprite>().MakePixelPerfect();
        Destroy(gameObject, 1.25f);
    }

    void OnDisable()
    {
        Destroy(gameObject);
    }
}
