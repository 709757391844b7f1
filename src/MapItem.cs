/*
 * Draws one chapter entry on the map screen and handles its buttons. ShowMapItem instantiates the
 * prefab and stores the role, the static and played map records, the chapter reward records and an
 * onGain callback. Init then draws the stars, icon, chapter, difficulty and mission. Difficulty
 * compares the role's fight point with the map's, and UpdateUI reruns that comparison when the
 * role changes. Gain3StarsReward grants the chapter reward listed in parallel comma-separated
 * strings and marks it as gained. StartGame and OpenMissionPanel hand the map on to the game scene
 * or the mission panel.
 */
using UnityEngine;
using System;

/// <summary>
/// Handlers how to interact with MapItem
/// </summary>
public class MapItem : GameCtrlBase
{
    private DyRole dyRole;

    private StMap stMap;

    /// <summary>
    /// Null when the player has no record for this map; InitUI then hides the stars and the enter
    /// button.
    /// </summary>
    private DyMap dyMap;

    private StChapterReward stChapterReward;
    private DyChapterReward dyChapterReward;

    /// <summary>
    /// Called for each material granted by Gain3StarsReward so the owner can refresh its material
    /// displays.
    /// </summary>
    private Action<StMaterial, DyMaterial> onGain;

    public TweenRotation tr;//用来旋转显示星星的动画

    //Show a map item (Map icon, Map name, Map chapter, star, 3-star record, reward, difficulty)
    public static MapItem ShowMapItem(GameObject parent,DyRole _dyRole, StMap _stMap, DyMap _dyMap,StChapterReward _stChapterReward,DyChapterReward _dyChapterReward,Action<StMaterial,DyMaterial> _onGain)
    {
		GameObject mapItem = NGUITools.AddChild(parent,Resources.Load<GameObject>("UIPrefabs/MainMenu/MapItem"));
        mapItem.name = "MapItem";
        MapItem mapItemCtrl = mapItem.GetComponent<MapItem>();
        mapItemCtrl.dyRole = _dyRole;
        mapItemCtrl.stMap = _stMap;
        mapItemCtrl.dyMap = _dyMap;
        mapItemCtrl.stChapterReward = _stChapterReward;
        mapItemCtrl.dyChapterReward = _dyChapterReward;
        mapItemCtrl.onGain = _onGain;
        // The fields are filled before Init because InitUI reads every one of them.
        mapItemCtrl.Init();
        return mapItemCtrl;
    }

    protected override void Init()
    {
        InitUI();
        base.Init();
    }
    /// <summary>
    /// Initialize Map item
    /// </summary>
    private void InitUI()
    {
        if (dyMap == null)
        {
            this["stars"].target.gameObject.SetActive(false);
        }
        else
        {
            for (int i = 0; i < this["stargrid"].target.transform.childCount; i++)
            {
                // Child i is shown while i < star_normal, so a record with 2 stars shows the first
                // two children. The background is shown only when at least one star exists.
                this["stargrid"].target.transform.GetChild(i).gameObject.SetActive(i < dyMap.star_normal);
            }
            this["stargrid"].Set(true);
            this["starbg"].target.gameObject.SetActive(dyMap.star_normal > 0);
        }

        this["icon"].Set("map" + stMap.id);
        this["chapter"].Set(string.Format("第{0}章", stMap.id));
        this["name"].Set(stMap.chapterName_cn);


        // The cast makes this a float division. The label uses difficultyHardColor below 0.8,
        // difficultyNormalColor from 0.8 to 1.2 inclusive, and difficultyEasyColor above 1.2. For
        // example, 900 against 1000 gives 0.9, which takes the normal branch.
        float fightPointRatio = dyRole.fightpoint / (float)stMap.fightpoint;
        if (fightPointRatio < 0.8f)
        {
            this["difficulty"].Set("困难");
            this["difficultycolor"].Set(UIManager.difficultyHardColor);
        }
        else if (fightPointRatio >= 0.8f && fightPointRatio <= 1.2f)
        {
            this["difficulty"].Set("普通");
            this["difficultycolor"].Set(UIManager.difficultyNormalColor);
        }
        else
        {
            this["difficulty"].Set("简单");
            this["difficultycolor"].Set(UIManager.difficultyEasyColor);
        }
        this["btn_enter"].target.gameObject.SetActive(dyMap != null);
        this["mission"].Set(stMap.mission);

    }

    /// <summary>
    /// Update the difficulty shown for the given role
    /// </summary>
    /// <param name="dyRole">Current dyRole</param>
    public void UpdateUI(DyRole dyRole)
    {
        // Stores the new role and repeats the thresholds from InitUI; only the difficulty label
        // and colour change.
        this.dyRole = dyRole;
        float fightPointRatio = dyRole.fightpoint / (float)stMap.fightpoint;
        if (fightPointRatio < 0.8f)
        {
            this["difficulty"].Set("困难");
            this["difficultycolor"].Set(UIManager.difficultyHardColor);
        }
        else if (fightPointRatio >= 0.8f && fightPointRatio <= 1.2f)
        {
            this["difficulty"].Set("普通");
            this["difficultycolor"].Set(UIManager.difficultyNormalColor);
        }
        else
        {
            this["difficulty"].Set("简单");
            this["difficultycolor"].Set(UIManager.difficultyEasyColor);
        }
    }

    /// <summary>
    /// Enter the selected map stage/customs
    /// </summary>
    public void StartGame()
    {
        GameAudioManager.PlayBGM("ui_start");
        UIManager.gameData.GameMode = PLAY_MODE_ENUM.play_mode_customs;
        UIManager.gameData.Difficulty = Difficulty_Type_Enum.E_Normal;
        // The shared game data is set before the loading scene starts, so the shooting scene loads
        // this map at normal difficulty.
        UIManager.gameData.CurrentLevel = stMap.id;
        Loading.NextScene = "Shooting2D";
        Loading.EnterLoadingScene();
    }

    /// <summary>
    /// Condition required to fulfill to unlock the 3-star reward for the chosen chapter
    /// </summary>
    public void Gain3StarsReward()
    {
        // The three strings are parallel lists read by position, so entry i of each describes one
        // reward. For example, types "Material,Coin" with counts "10,500" add 10 of the listed
        // material and 500 coins. Types the switch does not recognise are skipped.
        string[] rewardTypes = stChapterReward.rewardtype.Split(',');
        string[] rewardIds = stChapterReward.rewardid.Split(',');
        string[] rewardCounts = stChapterReward.rewardcount.Split(',');
        for (int i = 0; i < rewardTypes.Length; i++)
        {
            switch (rewardTypes[i])
            {
                case "Material":
                    StMaterial stMaterial = LocalDataService.GetStMaterialById(int.Parse(rewardIds[i]));
                    DyMaterial dyMaterial = LocalDataService.GetDyMaterialByStId(stMaterial.id);
                    // A new material record is created at the reward count when none exists;
                    // otherwise the count is added to the owned amount and saved.
                    if (dyMaterial == null)
                    {
                        dyMaterial = new DyMaterial();
                        dyMaterial.st_id = stMaterial.id;
                        dyMaterial.num = int.Parse(rewardCounts[i]);
                        LocalDataService.InsertDyMaterial(dyMaterial);
                    }
                    else
                    {
                        dyMaterial.num += int.Parse(rewardCounts[i]);
                        LocalDataService.UpdateDyMaterial(dyMaterial);
                    }
                    onGain(stMaterial, dyMaterial);
                    break;
                case "Coin":
                    // Coin rewards use only the count, and the id entry at that position is not
                    // read.
                    UIManager.playerInfo.coin += int.Parse(rewardCounts[i]);
                    LocalDataService.UpdatePlayerInfo(UIManager.playerInfo);
                    UIManager.currentCommonPanel.UpdateMoney();
                    break;
            }
        }
        // The reward is marked gained and saved after all grants. The enter button then replaces
        // the gift button.
        dyChapterReward.gain = true;
        LocalDataService.UpdateDyChapterReward(dyChapterReward);
        this["btn_enter"].target.gameObject.SetActive(true);
        this["gift"].target.gameObject.SetActive(false);
    }

    /// <summary>
    /// Open the Missions for this Chapter/Map
    /// </summary>
    public void OpenMissionPanel()
    {
        MissionUIManager.OpenMissionPanel(stMap);
    }

    /// <summary>
    /// Rotate the effect that shows the 3-star record for this chapter
    /// </summary>
    public void OnMapPanelOpen()
    {
        // Restarts the star rotation tween from its beginning each time the map panel opens.
        tr.ResetToBeginning();
        tr.PlayForward();
    }


}
