/*
 * Opens the gift panel under the UI root without calling Init; Close spawns an upgrade-success UI
 * effect before running the base close.
 */
using UnityEngine;

public class NoobGift : GameCtrlBase
{
    public static GameCtrlBase OpenNoobGift()
    {
        GameObject obj = NGUITools.AddChild(UIManager.uiRoot, Resources.Load<GameObject>("UIPrefabs/MainMenu/NoobGift"));
        obj.name = "NoobGift";
        NoobGift ctrl = obj.GetComponent<NoobGift>();
        return ctrl;
    }

    public override void Close()
    {
        NGUITools.AddChild(UIManager.uiRoot, Resources.Load<GameObject>(PathTool.GetPathByResType(Resource_Type_Enum.E_UIEffect, "Effect_UpgradeSuccess")));
        base.Close();
    }
}
