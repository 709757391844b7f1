/*
 * Builds the chapter map screen. It loads the role with static id 1 and every static chapter, then
 * creates one MapItem per chapter with its progress and reward records, and scrolls the panel to
 * the last chapter reached. While the panel exists it listens to the weapon and equipment screens'
 * static role-update events and passes each new role to every item. Three-star reward callbacks
 * from items are re-raised as the static UpdateMaterialEvent. Each item is told when the opening
 * tween finishes.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 章节进行界面控制类。
/// </summary>
public class MapUIManager : GameCtrlBase
{
    /// <summary>
    /// Loaded in ShowMapList and given to every item; UpdateDyRole's parameter shadows this field,
    /// so the field keeps the first loaded value.
    /// </summary>
    private DyRole dyRole;
    /// <summary>
    /// One entry per static chapter, in the order GetAllStMaps returns them.
    /// </summary>
    private List<MapItem> mapList = new List<MapItem>();

    public delegate void UpdateMaterialDelegate(StMaterial stMaterial, DyMaterial dyMaterial);
    public static event UpdateMaterialDelegate UpdateMaterialEvent;

    public static GameCtrlBase OpenMapPanel()
    {
        GameObject obj = NGUITools.AddChild(UIManager.uiRoot, Resources.Load<GameObject>("UIPrefabs/MainMenu/MapPanel"));
        obj.name = "MapPanel";
        MapUIManager ctrl = obj.GetComponent<MapUIManager>();
        // Init must run here, since it builds the list and subscribes to events before the caller
        // gets the controller.
        ctrl.Init();
        return ctrl;
    }

    protected override void Init()
    {
        ShowMapList();
        WeaponUIManager.UpdateDyRoleEvent += UpdateDyRole;
        EquipmentUIManager.UpdateDyRoleEvent += UpdateDyRole;
        // Items get OnMapPanelOpen only after the open tween has finished, not when the panel is
        // created.
        tweenPos.AddOnFinished(new EventDelegate(OnMapPanelOpen));
        base.Init();
    }

    private void ShowMapList()
    {
        //获取角色数据
        dyRole = LocalDataService.GetDyRoleByStId(1);
        //获取章节数据数据。
        StMap[] stMaps = LocalDataService.GetAllStMaps();
        for (int i = 0; i < stMaps.Length; i++)
        {
            //获取玩家动态章节数据
            DyMap dyMap = LocalDataService.GetDyMapById(stMaps[i].id);
            //获取玩家静态章节奖励数据
            StChapterReward stChapterReward = LocalDataService.GetStChapterRewardById(stMaps[i].id);
            //获取玩家动态章节奖励数据
            DyChapterReward dyChapterReward = LocalDataService.GetDyChapterRewardById(stMaps[i].id);
            // Each item is parented under the mapGrid widget and gets OnGain3StarsReward as its
            // reward callback.
            mapList.Add(MapItem.ShowMapItem(this["mapGrid"].target.gameObject, dyRole, stMaps[i],dyMap, stChapterReward, dyChapterReward, OnGain3StarsReward));
        }
        DyMap lastMap = LocalDataService.GetLastDyMap();
        // Scrolls by 550 per chapter up to chapter 17, then clamps; e.g. last id 5 gives offset
        // (2200, 0) and position (-2200, 0, 0), and any id above 17 gives 9068.
        this["mapPanelOffset"].Set(lastMap.id <= 17 ? new Vector2(550 * (lastMap.id - 1), 0) : new Vector2(9068, 0));
        this["mapPanelPos"].Set(lastMap.id <= 17 ? new Vector3(-550 * (lastMap.id - 1), 0, 0) : new Vector3(-9068, 0, 0));
    }

    private void UpdateDyRole(DyRole dyRole)
    {
        for (int i = 0; i < mapList.Count; i++)
        {
            mapList[i].UpdateUI(dyRole);
        }
    }

    private void OnGain3StarsReward(StMaterial stMaterial, DyMaterial dyMaterial)
    {
        // Passed on to the screens subscribed to the static event, if any.
        UpdateMaterialEvent?.Invoke(stMaterial, dyMaterial);
    }

    private void OnMapPanelOpen()
    {
        if (mapList.Count > 0)
        {
            for (int i = 0; i < mapList.Count; i++)
            {
                mapList[i].OnMapPanelOpen();
            }
        }
    }

    /// <summary>
    /// The events are static and would keep calling a destroyed panel, so both subscriptions must
    /// be removed here.
    /// </summary>
    void OnDestroy()
    {
        WeaponUIManager.UpdateDyRoleEvent -= UpdateDyRole;
        EquipmentUIManager.UpdateDyRoleEvent -= UpdateDyRole;
    }
}
