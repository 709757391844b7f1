/*
 * Builds the end-of-level result panel. On opening it saves the player's two bullet records. On a
 * win it grants the map's coin and drops plus enemy drops, rates up to three stars, persists
 * progress and unlocks the next map. On a loss it adds 4 sp, capped at 99. InitUI also calls
 * GameFinish on the current Android activity through JNI. The buttons leave through the Loading
 * scene: to the menu, or a restart costing 6 sp.
 */
using System.Collections.Generic;
using UnityEngine;
using System;

public class MainGameResultUIManager : GameCtrlBase
{
    /// <summary>
    /// Points at the panel most recently initialised, and is exposed read-only through Instance.
    /// </summary>
    private static MainGameResultUIManager _instance = null;

    public static MainGameResultUIManager Instance
    {
        get{ return _instance; }
    }

    /// <summary>
    /// On a win coin is set to the map's coin value, and SaveProgress adds it to the player.
    /// </summary>
    public SettlementData settlementData = new SettlementData();


    private StMap stMap;

    /// <summary>
    /// Counts stars earned this run, from 0 to 3. SaveProgress stores it only if it beats the saved
    /// best.
    /// </summary>
    private int starCount = 0;

    /// <summary>
    /// Each entry is an "id,count" string; ids up to 100 are materials and higher ids are exp
    /// cards.
    /// </summary>
    private List<string> mapReward = new List<string>();

    private static Action hl;

    [Serializable]
    public class SettlementData
    {
        public int coin
        {
            get; set;
        }

        public int exp
        {
            get; set;
        }
    }

    /// <summary>
    /// Instantiates the result prefab under parent and runs Init at once, so the settlement happens
    /// as soon as the panel opens.
    /// </summary>
    public static GameObject OpenMainGameResultPanel(GameObject parent)
    {
        GameObject go =
           NGUITools.AddChild(parent, Resources.Load<GameObject>("UIPrefabs/MainGame/MainGameResultPanel"));
        go.name = "MainGameResultPanel";
        MainGameResultUIManager ctrl = go.GetComponent<MainGameResultUIManager>();
        ctrl.Init();
        return go;
    }

    protected override void Init()
    {
        _instance = this;
        InitUI();
        base.Init();
    }

    private void InitUI()
    {
        // IsGame is cleared before the settlement and the Android call.
        UIManager.IsGame = false;
        LevelSettelment();
        using (AndroidJavaClass baseClass = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
        {
            using (AndroidJavaObject androidJavaObject = baseClass.GetStatic<AndroidJavaObject>("currentActivity"))
            {
                androidJavaObject.Call("GameFinish");
            }
        }
    }

    private void LevelSettelment()
    {
        // Only bullet records with an id above 3 are written back to local data.
        if(PlayerController.curPlayer.dyBullet_primary.id > 3)
        {
            LocalDataService.UpdateDyBullet(PlayerController.curPlayer.dyBullet_primary);
        }
        if (PlayerController.curPlayer.dyBullet_assistant.id > 3)
        {
            LocalDataService.UpdateDyBullet(PlayerController.curPlayer.dyBullet_assistant);
        }

        // The static map row is looked up by the level just played, and it supplies rewards, star
        // targets and chapter texts.
        stMap = LocalDataService.GetStMapById(LevelManager.Instance.MCurrentLevel);
        if(LevelManager.IsWin)
        {
            this["victory"].target.gameObject.SetActive(true);
            settlementData.coin = stMap.coin;
            // The four fixed drops can be empty or "null"; those are removed before rewards are
            // granted.
            mapReward = new List<string>() { stMap.drop1, stMap.drop2, stMap.drop3, stMap.drop4};
            if(LevelManager.Instance.enemyDropDic.Count > 0)
            {
                foreach (KeyValuePair<int,int> drop in LevelManager.Instance.enemyDropDic)
                {
                    // Enemy drops use the same "id,count" form, for example key 12 and value 3
                    // give "12,3".
                    mapReward.Add(drop.Key + "," + drop.Value);
                }
            }
            // The count is capped at 10 and taken before empty drops are removed. For example, 4
            // entries give 4 * 0.05 + 0.45 = 0.65, and 10 or more give 0.95.
            this["btn_continuetp"].Set((mapReward.Count >= 10 ? 10 : mapReward.Count) * 0.05f + 0.45f);
            this["btn_continuetp"].target.GetComponent<TweenPosition>().PlayForward();
            this["chapter"].Set(string.Format("第{0}章", stMap.id));
            this["chaptername"].Set(stMap.chapterName_cn);
            SettleData settleData = LevelManager.Instance.GetResultData();
            this["target1"].Set(stMap.star1);
            this["target2"].Set(Tools.FormatSecondsToMMSS(stMap.star2) + "内完成关卡");
            this["target3"].Set("过关时血量保持在" + stMap.star3 + "%以上");
            // The first star is granted on every win; the other two depend on time and health.
            starCount++;
            this["star1"].Set(new Color(0xfe / 255.0f, 0xff / 255.0f, 150/ 255.0f));
            // PlayTime is compared to star2 in seconds, so star2 = 120 passes with a play time of
            // 120 or less.
            if (settleData.PlayTime <= stMap.star2)
            {
                starCount++;
                this["star2"].Set(new Color(0xfe / 255.0f, 0xff / 255.0f, 150 / 255.0f));
            }
            else
            {
                this["star2"].Set(Color.gray);
            }
            // star3 is a percentage, compared as the HUD compares it (UpdateTatget3).
            if (Math.Round(settleData.Hp, 2) * 100 >= stMap.star3)
            {
                starCount++;
                this["star3"].Set(new Color(0xfe / 255.0f, 0xff / 255.0f, 150 / 255.0f));
            }
            else
            {
                this["star3"].Set(Color.gray);
            }

            int rewardCount = 0;
            // Empty and "null" drops take no slot, so slot i+1 shows the i-th reward granted.
            mapReward.RemoveAll(r => string.IsNullOrEmpty(r) || r.Equals("null"));
            // At most 10 rewards are shown and granted; any entries past the tenth are dropped.
            for (int i = 0; i < mapReward.Count; i++)
            {
                if(i >= 10)
                {
                    break;
                }
                rewardCount++;
                string[] rewardItem = mapReward[i].Split(',');
                // Ids up to 100 are material ids. Larger ids are offset by 100, so "105,2" grants
                // two of exp card 5.
                if (int.Parse(rewardItem[0]) <= 100)
                {
                    StMaterial materialModel = LocalDataService.GetStMaterialById(int.Parse(rewardItem[0]));
                    this["rewardicon" + (i+1)].Set("WeaponPart_" + materialModel.id);
                    this["rewardname" + (i + 1)].Set(materialModel.name_cn);
                    this["rewardquality" + (i + 1)].Set(materialModel.qualityType);
                    this["rewardqualitycolor" + (i + 1)].Set(UIManager.LabelQualityColorList[materialModel.quality - 1]);
                    // Places the quality label just right of the centred name: half the name width
                    // plus 5 pixels.
                    this["rewardqualitypos" + (i + 1)].Set(new Vector3(this["rewardname" + (i + 1)].target.GetComponent<UILabel>().width/2+5, -113, 0));
                    this["rewardtype" + (i + 1)].Set(materialModel.partType);
                    DyMaterial dyMaterial = LocalDataService.GetDyMaterialByStId(materialModel.id);
                    // The owned material is created with the dropped count if none exists;
                    // otherwise the count is added to it.
                    if (dyMaterial == null)
                    {
                        dyMaterial = new DyMaterial();
                        dyMaterial.num = int.Parse(rewardItem[1]);
                        dyMaterial.st_id = materialModel.id;
                        LocalDataService.InsertDyMaterial(dyMaterial);
                    }
                    else
                    {
                        dyMaterial.num += int.Parse(rewardItem[1]);
                        LocalDataService.UpdateDyMaterial(dyMaterial);
                    }
                }
                else
                {
                    StExpCard expCardModel = LocalDataService.GetStExpCardById(int.Parse(rewardItem[0])-100);
                    this["rewardicon" + (i + 1)].Set("EXP" + expCardModel.id);
                    this["rewardname" + (i + 1)].Set(expCardModel.name);
                    this["rewardquality" + (i + 1)].Set(UIManager.UIQualityLabelList[expCardModel.quality - 1]);
                    this["rewardqualitycolor" + (i + 1)].Set(UIManager.LabelQualityColorList[expCardModel.quality - 1]);
                    this["rewardqualitypos" + (i + 1)].Set(new Vector3(this["rewardname" + (i + 1)].target.GetComponent<UILabel>().width / 2 + 5, -113, 0));
                    this["rewardtype" + (i + 1)].Set("经验卡");
                    DyExpCard dyExpCard = LocalDataService.GetDyExpCardByStId(expCardModel.id);
                    // Same insert-or-add rule as for materials, applied to the exp card stack.
                    if (dyExpCard == null)
                    {
                        dyExpCard = new DyExpCard();
                        dyExpCard.count = int.Parse(rewardItem[1]);
                        dyExpCard.st_id = expCardModel.id;
                        LocalDataService.InsertDyExpCar(dyExpCard);
                    }
                    else
                    {
                        dyExpCard.count += int.Parse(rewardItem[1]);
                        LocalDataService.UpdateDyExpCard(dyExpCard);
                    }
                }
            }
            // Grid children beyond the rewards granted are hidden.
            for (int i = 0; i < this["rewardGrid"].target.transform.childCount; i++)
            {
                this["rewardGrid"].target.transform.GetChild(i).gameObject.SetActive(i < rewardCount);
            }
            // Runs after the reward loop, so the coin, buff and map progress are saved once the
            // items are stored.
            SaveProgress();

            // The extra 200 coin and 10 diamond are only added and saved if the player presses the
            // box's button.
            MessageBoxCtrl.ShowUp("点击领取200金币,10火币!", "领取", () =>
             {
                 LevelManager.Instance.playerInfo.coin += 200;
                 LevelManager.Instance.playerInfo.diamond += 10;
                 LocalDataService.UpdatePlayerInfo(LevelManager.Instance.playerInfo);
             });
        }
        else
        {
            GameAudioManager.PlayBGM("ui_fail");
            this["defeat"].target.gameObject.SetActive(true);
            this["chapter_defeat"].Set(string.Format("第{0}章", stMap.id));
            this["chaptername_defeat"].Set(stMap.chapterName_cn);


            // A loss adds 4 sp, capped at 99: for example, 97 becomes 101 and is clamped to 99.
            LevelManager.Instance.playerInfo.sp += 4;
            LevelManager.Instance.playerInfo.sp = LevelManager.Instance.playerInfo.sp >= 99 ? 99 : LevelManager.Instance.playerInfo.sp;
            LocalDataService.UpdatePlayerInfo(LevelManager.Instance.playerInfo);
        }
    }

    /// <summary>
    /// Adds the map coin and the buff coin to the player, plus the buff diamond and sp when
    /// positive, with sp capped at 99. It then stores the best star count for this map. For maps
    /// below id 20 it also creates the next map's record with 0 stars if it is missing, which
    /// unlocks it.
    /// </summary>
    private void SaveProgress()
    {
        LevelManager.Instance.playerInfo.coin += settlementData.coin;
        LevelManager.Instance.playerInfo.coin += LevelManager.Instance.buffManager.Coin;
        if(LevelManager.Instance.buffManager.Diamond > 0)
        {
            LevelManager.Instance.playerInfo.diamond += LevelManager.Instance.buffManager.Diamond;
        }
        if (LevelManager.Instance.buffManager.Sp > 0)
        {
            LevelManager.Instance.playerInfo.sp += LevelManager.Instance.buffManager.Sp;
            LevelManager.Instance.playerInfo.sp = LevelManager.Instance.playerInfo.sp >= 99 ? 99 : LevelManager.Instance.playerInfo.sp;
        }
        LocalDataService.UpdatePlayerInfo(LevelManager.Instance.playerInfo);

        DyMap dyMap = LocalDataService.GetDyMapById(stMap.id);


        if(dyMap == null)
        {
            dyMap = new DyMap();
            dyMap.id = stMap.id;
            dyMap.star_normal = starCount;
            LocalDataService.InsertDyMap(dyMap);
        }
        else
        {
            // A replay keeps the higher of the saved and the new star count.
            if(dyMap.star_normal < starCount)
            {
                dyMap.star_normal = starCount;
            }
            LocalDataService.UpdateDyMap(dyMap);
        }
        if(stMap.id < 20)
        {
            DyMap nextDyMap = LocalDataService.GetDyMapById(stMap.id + 1);
            if (nextDyMap == null)
            {
                nextDyMap = new DyMap();
                nextDyMap.id = stMap.id + 1;
                nextDyMap.star_normal = 0;
                LocalDataService.InsertDyMap(nextDyMap);
            }
        }
    }

    public void BackToMenu()
    {
        GameAudioManager.PlayBGM("ui_click");
        // Restores normal time before the scene change, since the Loading scene animates per
        // frame.
        Time.timeScale = 1;
        GL.Clear(false, true, Color.black);
        Loading.NextScene = "UI";
        Loading.EnterLoadingScene();
    }

    public void Restart()
    {
        GameAudioManager.PlayBGM("ui_click");
        // The check applies only to non-vip players, but the 6 sp is deducted in both cases.
        if (!LevelManager.Instance.playerInfo.vip && LevelManager.Instance.playerInfo.sp < 6)
        {
            MessageBoxCtrl.ShowUp("Sp is not enough!");
            return;
        }
        LevelManager.Instance.playerInfo.sp -= 6;
        LocalDataService.UpdatePlayerInfo(LevelManager.Instance.playerInfo);
        Time.timeScale = 1;
        GL.Clear(false, true, Color.black);
        Loading.NextScene = "Shooting2D";
        Loading.EnterLoadingScene();
    }
}
