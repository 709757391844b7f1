/*
 * Sets up the main UI scene and keeps, in static fields, the UI state the rest of the game reads.
 * On Start it records itself as instance, loads player info, applies the once-a-day reset, finds
 * the two UI roots, opens eight panels keyed 1 to 8 and starts the looping UI music. Only panel 1
 * stays in place; the others are parked 7500 units to the right.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class UIManager : GameCtrlBase
{
    public class GameData
    {
        public PLAY_MODE_ENUM GameMode;
        public Difficulty_Type_Enum Difficulty;
        public int CurrentLevel;
    }

    public static UIManager instance;
    /// <summary>
    /// Maps panel number to its controller; InitUI replaces it with a fresh dictionary each time it
    /// runs.
    /// </summary>
    public static Dictionary<int, GameCtrlBase> uiPanelDic = new Dictionary<int, GameCtrlBase>();
    public static GameCtrlBase currentPanel = null;
    public static CommonUIManager currentCommonPanel = null;
    public static GameObject uiRoot = null;
    public static GameObject popupRoot = null;
    public static PlayerInfo playerInfo = null;
    public static bool IsGame = false;
    public static GameData gameData = new GameData();

    /// <summary>
    /// These five-entry lists share indexes, so an index that is valid for one is valid for all.
    /// </summary>
    public static List<string> UIQualityLabelList = new List<string>() { "普通", "优秀", "精良", "史诗", "传说" };
    public static List<string> UIBBCodeColorList = new List<string>() { "CDD8D8FF", "388C31FF", "316A8CFF", "6B318FFF", "8C7331FF" };
    public static List<Color> UIQualityColorList = new List<Color>()
    {
        new Color(205 / 255.0f, 216 / 255.0f, 216 / 255.0f),
        new Color(30 / 255.0f, 66 / 255.0f, 36 / 255.0f),
        new Color(25 / 255.0f, 53 / 255.0f, 72 / 255.0f),
        new Color(49 / 255.0f, 28 / 255.0f, 68 / 255.0f),
        new Color(140 / 255.0f, 115 / 255.0f, 49 / 255.0f),
    };

    public static List<Color> LabelQualityColorList = new List<Color>()
    {
        new Color(205 / 255.0f, 216 / 255.0f, 216 / 255.0f),
        new Color(56 / 255.0f, 140 / 255.0f, 49 / 255.0f),
        new Color(49 / 255.0f, 106 / 255.0f, 140 / 255.0f),
        new Color(107 / 255.0f, 49 / 255.0f, 143 / 255.0f),
        new Color(140 / 255.0f, 115 / 255.0f, 49 / 255.0f),
    };

    public static Color tagNormalColor = new Color(123 / 255.0f, 134 / 255.0f, 132 / 255.0f);
    public static Color tagSelectColor = new Color(255 / 255.0f, 255 / 255.0f, 255 / 255.0f);

    public static Color difficultyEasyColor = new Color(97 / 255.0f, 236 / 255.0f, 127 / 255.0f);
    public static Color difficultyNormalColor = new Color(97 / 255.0f, 179 / 255.0f, 236 / 255.0f);
    public static Color difficultyHardColor = new Color(236 / 255.0f, 97 / 255.0f, 97 / 255.0f);

    void Start()
    {
        InitUI();
    }

    void InitUI()
    {
        // Clears only the colour buffer to black and leaves depth untouched.
        GL.Clear(false, true, Color.black);

        instance = this;
        // Player info must be loaded before InitEveryDayData, which reads and saves it.
        playerInfo = LocalDataService.GetPlayerInfo();
        InitEveryDayData();
        uiRoot = GameObject.Find("UI Root");
        popupRoot = GameObject.Find("Popup Root");

        uiPanelDic = new Dictionary<int, GameCtrlBase>();
        uiPanelDic.Add(1, MainMenuUIManager.OpenMainMenuPanel());

        uiPanelDic.Add(2, MapUIManager.OpenMapPanel());
        // Panels after the first are opened but shifted far to the right, so only the main menu is
        // visible.
        uiPanelDic[2].transform.localPosition = Vector3.right * 7500;

        uiPanelDic.Add(3, WeaponUIManager.OpenWeaponPanel());
        uiPanelDic[3].transform.localPosition = Vector3.right * 7500;

        uiPanelDic.Add(4, EquipmentUIManager.OpenEquipmentPanel());
        uiPanelDic[4].transform.localPosition = Vector3.right * 7500;

        uiPanelDic.Add(5, ComposeUIManager.OpenComposePanel());
        uiPanelDic[5].transform.localPosition = Vector3.right * 7500;

        uiPanelDic.Add(6, StoreUIManager.OpenStorePanel());
        uiPanelDic[6].transform.localPosition = Vector3.right * 7500;

        uiPanelDic.Add(7, SignUpUIManager.OpenSignUpPanel());
        uiPanelDic[7].transform.localPosition = Vector3.right * 7500;

        uiPanelDic.Add(8, ShopUIManager.OpenShopPanel());
        uiPanelDic[8].transform.localPosition = Vector3.right * 7500;

        currentCommonPanel = CommonUIManager.OpenCommonPanel();

        GameAudioManager.bgm = GameAudioManager.PlayLoopBGM("bgm_ui");
    }

    void InitEveryDayData()
    {
        // The block runs only when the stored day-of-year differs from today, so it runs at most
        // once per calendar day.
        if (playerInfo.lastLoginDay == 0 || playerInfo.lastLoginDay != DateTime.Now.DayOfYear)
        {
            if (playerInfo.lastLoginYear == 0)
            {
                // A zero year means there was no earlier login, so the remaining days start at
                // zero.
                playerInfo.vipleftday = 0;
            }
            else if (DateTime.Now.Year - playerInfo.lastLoginYear >= 1)
            {
                // Counts the days across a year change, treating every year as 365 days: a last
                // login on day 360 and today being day 5 of the next year gives 5 + 5 + 0 = 10.
                var days = (365 - playerInfo.lastLoginDay) + DateTime.Now.DayOfYear + 365 * (DateTime.Now.Year - playerInfo.lastLoginYear - 1);
                playerInfo.vipleftday -= days;
            }
            else if (DateTime.Now.Year == playerInfo.lastLoginYear)
            {
                if ((DateTime.Now.DayOfYear - playerInfo.lastLoginDay) > 0)
                {
                    // Within one year, a last login on day 40 and today being day 45 removes 5
                    // days.
                    playerInfo.vipleftday -= DateTime.Now.DayOfYear - playerInfo.lastLoginDay;
                }
            }
            playerInfo.lastLoginDay = DateTime.Now.DayOfYear;
            playerInfo.lastLoginYear = DateTime.Now.Year;
            // A finished seven-day sign cycle restarts, and today's sign flag and reward flag are
            // reset.
            if (playerInfo.isSignUped && playerInfo.signDay >= 7)
            {
                playerInfo.signDay = 0;
            }
            playerInfo.isSignUped = false;
            // Clamps the count so that a long absence leaves zero rather than a negative value,
            // then saves.
            playerInfo.vipleftday = playerInfo.vipleftday < 0 ? 0 : playerInfo.vipleftday;
            playerInfo.vipRewardGained = false;
            LocalDataService.UpdatePlayerInfo(playerInfo);
        }
    }
}
