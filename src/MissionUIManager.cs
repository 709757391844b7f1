/*
 * Builds the detail panel for one chapter: title, the three star conditions, up to four reward
 * slots, mission text and map icon. Each reward comes from a drop string whose first
 * comma-separated field is an id. Ids up to 100 are materials, and larger ids are experience cards
 * looked up as id - 100. Empty drops or the text "null" hide that slot. OnEffectFinished activates
 * the root widget.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 关卡任务界面控制类。
/// </summary>
public class MissionUIManager : GameCtrlBase
{
    private StMap stMap;
    /// <summary>
    /// Holds drop1 to drop4 in order; list position i fills the widgets whose names end in i + 1.
    /// </summary>
    private List<String> mapReward = new List<string>();

    /// <summary>
    /// 打开关卡界面。
    /// </summary>
    public static void OpenMissionPanel(StMap _stMap)
    {
        GameObject obj = NGUITools.AddChild(UIManager.uiRoot, Resources.Load<GameObject>("UIPrefabs/MainMenu/MissionPanel"));
        obj.name = "MissionPanel";
        MissionUIManager ctrl = obj.GetComponent<MissionUIManager>();
        // stMap must be set before Init, because InitUI reads it.
        ctrl.stMap = _stMap;
        ctrl.Init();
    }

    protected override void Init()
    {
        InitUI();
        base.Init();
    }

    private void InitUI()
    {
        mapReward = new List<string> { stMap.drop1, stMap.drop2, stMap.drop3, stMap.drop4 };
        this["chapter"].Set(string.Format("第{0}章", stMap.id));
        this["star1"].Set(stMap.star1);
        // star2 is a time in seconds, shown through Tools.FormatSecondsToMMSS.
        this["star2"].Set(Tools.FormatSecondsToMMSS(stMap.star2) + "内完成关卡");
        this["star3"].Set("过关时血量保持在" + stMap.star3 + "%以上");
        for (int i = 0; i < mapReward.Count; i++)
        {
            // The literal text "null" counts as no drop, the same as an empty string.
            if (string.IsNullOrEmpty(mapReward[i]) || mapReward[i].Equals("null"))
            {
                this["reward" + (i + 1)].target.gameObject.SetActive(false);
            }
            else
            {
                // Only the first field is used; int.Parse throws if it is not a number.
                string[] rewards = mapReward[i].Split(new char[] { ',' });
                // E.g. "37,…" shows material 37, and "105,…" shows experience card 5.
                if (int.Parse(rewards[0]) <= 100)
                {
                    //枪械掉落
                    StMaterial stMaterial = LocalDataService.GetStMaterialById(int.Parse(rewards[0]));
                    this["rewardicon" + (i + 1)].Set("WeaponPart_" + stMaterial.id);
                    this["rewardname" + (i + 1)].Set(stMaterial.name_cn);
                    this["rewardquality" + (i + 1)].Set(stMaterial.qualityType);
                    this["rewardqualitycolor" + (i + 1)].Set(UIManager.LabelQualityColorList[stMaterial.quality - 1]);
                    // x is half the name label's width plus 5; y is fixed at -113.
                    this["rewardqualitypos" + (i + 1)].Set(new Vector3(this["rewardname" + (i + 1)].target.GetComponent<UILabel>().width / 2 + 5, -113, 0));
                    this["rewardtype" + (i + 1)].Set(stMaterial.partType);
                }
                else
                {
                    //经验卡掉落
                    StExpCard stExpCard = LocalDataService.GetStExpCardById(int.Parse(rewards[0]) - 100);
                    this["rewardicon" + (i + 1)].Set("EXP" + stExpCard.id);
                    this["rewardname" + (i + 1)].Set(stExpCard.name);
                    // Cards take their quality text from UIQualityLabelList, while materials use
                    // their own qualityType.
                    this["rewardquality" + (i + 1)].Set(UIManager.UIQualityLabelList[stExpCard.quality - 1]);
                    this["rewardqualitycolor" + (i + 1)].Set(UIManager.LabelQualityColorList[stExpCard.quality - 1]);
                    this["rewardqualitypos" + (i + 1)].Set(new Vector3(this["rewardname" + (i + 1)].target.GetComponent<UILabel>().width / 2 + 5, -113, 0));
                    this["rewardtype" + (i + 1)].Set("经验卡");
                }
            }
        }
        // Two full-width spaces indent the first line of the mission text.
        this["missioninfo"].Set("　　" + stMap.target_cn);
        this["icon"].Set("map" + stMap.id);
    }

    public void OnEffectFinished()
    {
        this["root"].target.gameObject.SetActive(true);
    }
}
