/*
 * Spawns the level-up effect prefab under a given parent. Init schedules the object's own
 * destruction 0.75 seconds later, so callers need not remove it.
 */
using UnityEngine;

public class LevelUpEffectCtrl : GameCtrlBase
{
    public static GameObject ShowLevelUpEffect(GameObject parent)
    {
        GameObject go =
           NGUITools.AddChild(parent, Resources.Load<GameObject>("UIPrefabs/MainGame/LevelUpEffect"));
        go.name = "LevelUpEffect";
        LevelUpEffectCtrl ctrl = go.GetComponent<LevelUpEffectCtrl>();
        ctrl.Init();
        return go;
    }

    protected override void Init()
    {
        Destroy(this.gameObject, 0.75f);
        base.Init();
    }
}
