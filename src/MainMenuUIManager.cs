/*
 * Runs the main menu. On Init it shows the last played chapter, opens the first-run gift once and
 * tells the Android activity that the game has started. StartGame fills the shared game data for
 * the last map and loads the shooting scene. A carousel over weaponIds, indexed by the 1-based
 * weaponIndex, lets the player browse, inspect or buy a weapon. A purchase creates a level 1 gun
 * from the static stats, grants bullets and raises events so the weapon and store panels refresh.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Globalization;

/// <summary>
/// Handlers how to interact with MainMenuPanel
/// </summary>
public class MainMenuUIManager : GameCtrlBase
{
    /// <summary>
    /// This 1-based position in weaponIds also selects the weaponN and weaponindexN nodes.
    /// </summary>
    private int weaponIndex = 1;

    public delegate void UpdateWeaponUIDelegate(StGun stGun, DyGun dyGun);
    //Event triggered after Wepons have been changed by other panels (e.g. Store), then current Wepon shown on screen will be updated
    public static event UpdateWeaponUIDelegate UpdateWeaponUIEvent;

    public delegate void UpdateWeaponBulletCountDelegate();
    //Event triggered after Wepons have been changed by other panels (e.g. Store), then current Weapon bullets count shown on screen will be updated
    public static event UpdateWeaponBulletCountDelegate UpdateWeaponBulletEvent;

    /// <summary>
    /// Raised after a purchase with the locally built gun so the store list can add it.
    /// </summary>
    public delegate void UpdateStoreUIWeaponListDelegate(StGun stGun, DyGun dyGun);
    public static event UpdateStoreUIWeaponListDelegate UpdateStoreUIWeaponListEvent;

    //Weapon Ids List, one of them will be picked as the show Weapon before Stage start
    private List<int> weaponIds = new List<int>()
    {
        6,9,13,15
    };

    /// <summary>
    /// Components are written on a 0-255 scale and divided by 255 because Color takes values from 0
    /// to 1.
    /// </summary>
    private Color selectedColor = new Color(135.0f / 255, 219.0f / 255, 32.0f / 255);
    private Color normalColor = new Color(150.0f / 255, 150.0f / 255, 150.0f / 255);

    //Object of last chapter/Map played
    private StMap lastStMap;

    //Open MainMenuPanel
    public static GameCtrlBase OpenMainMenuPanel()
    {
		GameObject mainMenuPanel = NGUITools.AddChild(UIManager.uiRoot, Resources.Load<GameObject>("UIPrefabs/MainMenu/MainMenuPanel"));
        mainMenuPanel.name = "MainMenuPanel";
        MainMenuUIManager mainMenuUIManager = mainMenuPanel.GetComponent<MainMenuUIManager>();
        mainMenuUIManager.Init();
        return mainMenuUIManager;
    }

    /// <summary>
    /// Initialize Main Menu
    /// </summary>
    protected override void Init()
    {
        InitUI();
        base.Init();
    }

    /// <summary>
    /// Initialize Main Menu UI
    /// </summary>
    private void InitUI()
    {
        // The last played map record's id picks the static map whose chapter is shown here and
        // which StartGame will load.
        lastStMap = LocalDataService.GetStMapById(LocalDataService.GetLastDyMap().id);
        this["chapter"].Set("第" + lastStMap.id + "章" + "  " + lastStMap.chapterName_cn);

        #region Check whether user's first time playing this Game
        //Show the noobGift UI if not done before
        if (!UIManager.playerInfo.gift)
        {
            NoobGift.OpenNoobGift();
            // The flag is set and saved right after the gift opens, so later menu loads skip the
            // gift while the saved flag stays true.
            UIManager.playerInfo.gift = true;
            LocalDataService.UpdatePlayerInfo(UIManager.playerInfo);
        }
        #endregion

        #region  Communication between C# and java codes

        // Communication between java and C#
        // Notifies java that the game has started
        using (AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
        {
            // Gets the current activity through UnityPlayer and calls its GameStart method, and
            // the using blocks dispose the Java references. This runs on every menu Init.
            using (AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity"))
            {
                jo.Call("GameStart");
            }
        }
        #endregion
    }
    /// <summary>
    /// Run before each Stage
    /// </summary>
    public void StartGame()
    {
        GameAudioManager.PlayBGM("ui_start");
        // The game data is set before the loading scene starts, so the shooting scene reads
        // normal-difficulty custom mode for the last played map.
        UIManager.gameData.GameMode = PLAY_MODE_ENUM.play_mode_customs;
        UIManager.gameData.Difficulty = Difficulty_Type_Enum.E_Normal;
        UIManager.gameData.CurrentLevel = lastStMap.id;
        Loading.NextScene = "Shooting2D";
        Loading.EnterLoadingScene();
    }

    /// <summary>
    /// Fake Purchase for a Wepon
    /// </summary>
    public void BuyWeapon()
    {
        PurchaseManager.Purchase(0, ()=> {
        
            //Get the corresponding info for both ST and DY for a Weapon
            StGun stGun = LocalDataService.GetStGunById(weaponIds[weaponIndex - 1]);
            DyGun dyGun = new DyGun();
            dyGun.stgun_id = stGun.id;
            dyGun.level = 1;
            dyGun.exp = 0;
            // Each stat string is a comma-separated list, and only its first entry is used for a
            // new level 1 gun. Values are parsed with the invariant culture, so "12.5,14" gives
            // 12.5 whatever the device locale.
            dyGun.attackdamage = float.Parse(stGun.attackdamage.Split(',')[0], CultureInfo.InvariantCulture);
            dyGun.hitrating = float.Parse(stGun.hitrating.Split(',')[0], CultureInfo.InvariantCulture);
            dyGun.criticalstrike = float.Parse(stGun.criticalstrike.Split(',')[0], CultureInfo.InvariantCulture);
            dyGun.criticalstrikedamage = float.Parse(stGun.criticalstrikedamage.Split(',')[0], CultureInfo.InvariantCulture);
            dyGun.lethality = float.Parse(stGun.lethality.Split(',')[0], CultureInfo.InvariantCulture);
            dyGun.attackspeed = stGun.attackspeed;
            dyGun.bulletcount = int.Parse(stGun.bulletcount.Split(',')[0]);
            dyGun.reloadtime = float.Parse(stGun.reloadtime.Split(',')[0], CultureInfo.InvariantCulture);
            dyGun.stability = float.Parse(stGun.stability.Split(',')[0], CultureInfo.InvariantCulture);
            dyGun.range = stGun.range;
            dyGun.name = stGun.name_cn;

            //Save the new dyGun to local DB
            LocalDataService.InsertDyGun(dyGun);

            //Notify the Weapon panel to show the new Weapon
            UpdateWeaponUIEvent?.Invoke(stGun, LocalDataService.GetLastDyGun());

            //Notify the Store panel that a Weapon has been purchased
            UpdateStoreUIWeaponListEvent?.Invoke(stGun, dyGun);

            //Save 99 magazines of the corresponding bullets to local DB
            DyBullet dyBullet = LocalDataService.GetDyBulletById(weaponIds[weaponIndex - 1]);
            // An existing bullet record for the gun id gets the new rounds added; otherwise a new
            // record starts with them. The amount is 99 magazines, so a bullet count of 30 gives
            // 2970.
            if (dyBullet == null)
            {
                dyBullet = new DyBullet();
                dyBullet.count = dyGun.bulletcount * 99;
                LocalDataService.InsertDyBullet(dyBullet);
            }
            else
            {
                dyBullet.count += dyGun.bulletcount * 99;
                LocalDataService.UpdateDyBullet(dyBullet);
            }
            //Notify the Weapon page that bullets has been added
            UpdateWeaponBulletEvent?.Invoke();
        });

    }

    /// <summary>
    /// Show previous or next weapon on the list
    /// </summary>
    /// <param name="dir">The switching direction, i.e. -1 means last weapon, 1 means next weapon</param>
    public void ChangeWeapon(string dir)
    {
        this["weapon" + weaponIndex].target.gameObject.SetActive(false);
        this["weaponindex" + weaponIndex].Set(normalColor);
        // dir is parsed as the step, and the index then wraps around the list. With four ids,
        // stepping -1 from 1 lands on 4 and stepping +1 from 4 lands on 1.
        int weaponIndexTemp = int.Parse(dir);
        weaponIndex += weaponIndexTemp;
        //Reset the weaponIndex when reach beginning/end of the Weapon List
        if (weaponIndex < 1)
        {
            weaponIndex = weaponIds.Count;
        }
        else if (weaponIndex > weaponIds.Count)
        {
            weaponIndex = 1;
        }
        this["weapon" + weaponIndex].target.gameObject.SetActive(true);
        this["weaponindex" + weaponIndex].Set(selectedColor);
        this["weaponname"].Set(LocalDataService.GetStGunById(weaponIds[weaponIndex - 1]).name_cn);
    }

    /// <summary>
    /// Open Weapon Popup UI for the displayed Weapon
    /// </summary>
    public void OpenWeaponPopup()
    {
        WeaponPopup.OpenWeaponPopup(weaponIds[weaponIndex - 1]);
    }
}
