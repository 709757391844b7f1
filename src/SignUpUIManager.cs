/*
 * Drives a seven-day sign-in reward panel and a VIP purchase panel. It reads and changes
 * UIManager.playerInfo and saves it through LocalDataService. OpenSignUpPanel creates the prefab
 * under the UI root and calls Init, which draws the day badges, opens sub-panel 1 and sets the
 * three VIP buttons from vipleftday and vipRewardGained. SignUp pays the reward for the day after
 * signDay only while isSignUped is false, then advances signDay and redraws the badges. BuyGift
 * and BuyVIP spend coins and GainVIPReward pays a one-time diamond bonus, with reward changes
 * broadcast through the static events so other open screens can refresh.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

public class SignUpUIManager : GameCtrlBase
{
    /// <summary>
    /// Number of the open sub-panel. It is 0 until the first OpenSubPanel call, which then has no
    /// previous panel to hide.
    /// </summary>
    private int curSubPanelIndex;
    /// <summary>
    /// Tab button tint for the open sub-panel. Each channel is written as a 0–255 value divided by
    /// 255f to fit Unity's 0–1 Color range.
    /// </summary>
    private Color selectedColor = new Color(135/255f, 219/255f,32/255f);
    /// <summary>
    /// Tint put back on a tab button when its sub-panel closes.
    /// </summary>
    private Color normalColor = new Color(218/255f,205/255f,173/255f);
    /// <summary>
    /// Static events, raised only when a screen has subscribed; a reward is granted and recorded
    /// either way.
    /// </summary>
    public static event UpdateWeaponUIDelegate UpdateWeaponUIEvent;
    public static event UpdateWeaponBulletCountDelegate UpdateWeaponBulletEvent;
    /// <summary>
    /// StoreUIManager subscribes to both store-list events when it builds its lists and
    /// unsubscribes in its OnDestroy.
    /// </summary>
    public static event UpdateStoreUIWeaponListDelegate UpdateStoreUIWeaponListEvent;
    public static event UpdateStoreUIMaterialListDelegate UpdateStoreUIMaterialListEvent;
    public static event UpdateMaterialDelegate UpdateMaterialEvent;
    /// <summary>
    /// Adds the SignUpPanel prefab as a child of UIManager.uiRoot and names it. It runs Init before
    /// returning, so the caller gets a panel already filled from playerInfo.
    /// </summary>
    public static GameCtrlBase OpenSignUpPanel()
    {
        GameObject signUpPanel = NGUITools.AddChild(UIManager.uiRoot, Resources.Load<GameObject>("UIPrefabs/MainMenu/SignUpPanel"));
        signUpPanel.name = "SignUpPanel";
        SignUpUIManager signUpUIManager = signUpPanel.GetComponent<SignUpUIManager>();
        signUpUIManager.Init();
        return signUpUIManager;
    }

    protected override void Init()
    {
        InitUI();
        base.Init();
    }

    /// <summary>
    /// Exactly one of buyvip, gainvip and gainedvip is active. buyvip shows when no VIP days
    /// remain, gainvip when days remain and the reward is unclaimed, and gainedvip once it has been
    /// claimed.
    /// </summary>
    private void InitUI()
    {
        InitSignUp();
        // The index is passed as a string, as a button would send it, because OpenSubPanel parses
        // it.
        OpenSubPanel("1");
        this["buyvip"].target.gameObject.SetActive(UIManager.playerInfo.vipleftday <= 0);
        this["gainvip"].target.gameObject.SetActive(UIManager.playerInfo.vipleftday > 0 && !UIManager.playerInfo.vipRewardGained);
        this["gainedvip"].target.gameObject.SetActive(UIManager.playerInfo.vipleftday > 0 && UIManager.playerInfo.vipRewardGained);
        this["vipleftday"].Set(UIManager.playerInfo.vipleftday);
    }

    /// <summary>
    /// signDay counts the days already claimed, and each day has a gain and a gained badge. With
    /// signDay 3, days 1–3 show gained and days 4–7 show gain.
    /// </summary>
    private void InitSignUp()
    {
        for (int i = 1; i <= 7; i++)
        {
            this["day" + i + "gain"].target.gameObject.SetActive(UIManager.playerInfo.signDay < i);
            this["day" + i + "gained"].target.gameObject.SetActive(UIManager.playerInfo.signDay >= i);
        }
    }
    
    /// <summary>
    /// Reopening the current panel does nothing. Otherwise it hides the previous panel and restores
    /// its button tint before showing and tinting the new one. int.Parse throws on a non-numeric
    /// index.
    /// </summary>
    public void OpenSubPanel(string index)
    {
        if(curSubPanelIndex != int.Parse(index))
        {
            if(curSubPanelIndex != 0)
            {
                this["subpanel" + curSubPanelIndex].target.gameObject.SetActive(false);
                this["btn" + curSubPanelIndex].Set(normalColor);
            }
            curSubPanelIndex = int.Parse(index);
            this["subpanel" + curSubPanelIndex].target.gameObject.SetActive(true);
            this["btn" + curSubPanelIndex].Set(selectedColor);
        }
    }

    /// <summary>
    /// Claims one day's reward and returns without any change if today's claim was already made
    /// (isSignUped).
    /// </summary>
    public void SignUp(string index)
    {
        if (UIManager.playerInfo.isSignUped)
        {
            return;
        }
        // Days must be claimed in order: only signDay + 1 is accepted. With signDay 2, only
        // SignUp("3") pays, granting 750 coins.
        if (UIManager.playerInfo.signDay != int.Parse(index) - 1)
        {
            return;
        }
        switch (int.Parse(index))
        {
            case 1:
                // Looked up by static id 3, and a newly created card gets that id.
                DyExpCard dyExpCard = LocalDataService.GetDyExpCardByStId(3);
                if(dyExpCard == null)
                {
                    dyExpCard = new DyExpCard();
                    dyExpCard.st_id = 3;
                    dyExpCard.count = 1;
                    LocalDataService.InsertDyExpCar(dyExpCard);
                }
                else
                {
                    // An existing card row gets its count raised instead of a second row being
                    // inserted.
                    dyExpCard.count = dyExpCard.count + 1;
                    LocalDataService.UpdateDyExpCard(dyExpCard);
                }
                break;
            case 2:
                // Coin and diamond rewards only change playerInfo in memory here. They are written
                // by the single UpdatePlayerInfo call after the switch.
                UIManager.playerInfo.coin += 500;
                UIManager.currentCommonPanel.UpdateMoney();
                break;
            case 3:
                UIManager.playerInfo.coin += 750;
                UIManager.currentCommonPanel.UpdateMoney();
                break;
            case 4:
                // The ammo reward is five times the first comma-separated entry of gun 11's
                // bulletcount. For example, "30,35,40" gives 30 * 5 = 150 rounds.
                StGun gun = LocalDataService.GetStGunById(11);
                DyBullet dyBullet = LocalDataService.GetDyBulletById(11);
                if(dyBullet == null)
                {
                    dyBullet = new DyBullet();
                    dyBullet.count = int.Parse(gun.bulletcount.Split(',')[0]) * 5;
                    LocalDataService.InsertDyBullet(dyBullet);
                }
                else
                {
                    dyBullet.count = dyBullet.count + int.Parse(gun.bulletcount.Split(',')[0]) * 5;
                    LocalDataService.UpdateDyBullet(dyBullet);
                }
                UpdateWeaponBulletEvent?.Invoke();
                break;
            case 5:
                UIManager.playerInfo.coin += 1000;
                UIManager.currentCommonPanel.UpdateMoney();
                break;
            case 6:
                UIManager.playerInfo.diamond += 100;
                UIManager.currentCommonPanel.UpdateMoney();
                break;
            case 7:
                // Day 7 inserts a new DyGun built from gun 11 whether or not the player already
                // has one. Each stat takes the first comma-separated value of its string field,
                // parsed with the invariant culture so a decimal point reads the same in every
                // locale.
                StGun gun11 = LocalDataService.GetStGunById(11);
                DyGun dyGun = new DyGun();
                dyGun.stgun_id = gun11.id;
                dyGun.level = 1;
                dyGun.exp = 0;
                dyGun.attackdamage = float.Parse(gun11.attackdamage.Split(',')[0], CultureInfo.InvariantCulture);
                dyGun.hitrating = float.Parse(gun11.hitrating.Split(',')[0], CultureInfo.InvariantCulture);
                dyGun.criticalstrike = float.Parse(gun11.criticalstrike.Split(',')[0], CultureInfo.InvariantCulture);
                dyGun.criticalstrikedamage = float.Parse(gun11.criticalstrikedamage.Split(',')[0], CultureInfo.InvariantCulture);
                dyGun.lethality = float.Parse(gun11.lethality.Split(',')[0], CultureInfo.InvariantCulture);
                dyGun.attackspeed = gun11.attackspeed;
                dyGun.bulletcount = int.Parse(gun11.bulletcount.Split(',')[0]);
                dyGun.reloadtime = float.Parse(gun11.reloadtime.Split(',')[0], CultureInfo.InvariantCulture);
                dyGun.stability = float.Parse(gun11.stability.Split(',')[0], CultureInfo.InvariantCulture);
                dyGun.range = gun11.range;
                dyGun.name = gun11.name_cn;
                LocalDataService.InsertDyGun(dyGun);
                UpdateWeaponUIEvent?.Invoke(gun11, LocalDataService.GetLastDyGun());
                UpdateStoreUIWeaponListEvent?.Invoke(gun11, dyGun);
                break;
        }
        // Runs after every accepted claim. It advances the day, blocks a second claim and saves
        // the reward in one write, then InitSignUp flips the claimed day's badge.
        UIManager.playerInfo.signDay++;
        UIManager.playerInfo.isSignUped = true;
        LocalDataService.UpdatePlayerInfo(UIManager.playerInfo);
        InitSignUp();
    }

    /// <summary>
    /// Spends 1000 coins on a pack of the materials with st ids 3, 6, 9, 12, 15 and 99. The coin
    /// deduction is saved before any material is granted. With fewer than 1000 coins it only shows
    /// a message box.
    /// </summary>
    public void BuyGift()
    {
        if (UIManager.playerInfo.coin >= 1000)
        {
            UIManager.playerInfo.coin -= 1000;
            LocalDataService.UpdatePlayerInfo(UIManager.playerInfo);
            UIManager.currentCommonPanel.UpdateMoney();
            List<int> indexs = new List<int>() { 3, 6, 9, 12, 15, 99 };
            for (int i = 0; i < indexs.Count; i++)
            {
                StMaterial stMaterial = LocalDataService.GetStMaterialById(indexs[i]);
                DyMaterial dyMaterial = LocalDataService.GetDyMaterialByStId(indexs[i]);
                if (dyMaterial == null)
                {
                    dyMaterial = new DyMaterial();
                    dyMaterial.st_id = indexs[i];
                    // Random.Range with int arguments excludes the upper bound, so each material
                    // gets 1 to 5 units.
                    dyMaterial.num = UnityEngine.Random.Range(1, 6);
                    LocalDataService.InsertDyMaterial(dyMaterial);
                }
                else
                {
                    dyMaterial.num = dyMaterial.num + UnityEngine.Random.Range(1, 6);
                    LocalDataService.UpdateDyMaterial(dyMaterial);
                }
                // needDestroy is false, so the store updates or adds this material's entry rather
                // than removing it.
                UpdateStoreUIMaterialListEvent?.Invoke(stMaterial, dyMaterial, false);
                UpdateMaterialEvent?.Invoke(stMaterial, dyMaterial);
            }
        }
        else
        {
            MessageBoxCtrl.ShowUp("金币不足!", null);
        }
    }

    /// <summary>
    /// Works only when no VIP days remain and the player has at least 8000 coins. It takes 8000
    /// coins, adds 30 VIP days and 300 diamonds, saves, and swaps the buy button for the gain
    /// button so the VIP reward can be claimed.
    /// </summary>
    public void BuyVIP()
    {
        if (UIManager.playerInfo.vipleftday > 0)
        {
            return;
        }
        if (UIManager.playerInfo.coin >= 8000)
        {
            UIManager.playerInfo.coin -= 8000;
            LocalDataService.UpdatePlayerInfo(UIManager.playerInfo);
            UIManager.currentCommonPanel.UpdateMoney();
            UIManager.playerInfo.vipleftday += 30;
            UIManager.playerInfo.diamond += 300;
            LocalDataService.UpdatePlayerInfo(UIManager.playerInfo);
            UIManager.currentCommonPanel.UpdateMoney();
            this["buyvip"].target.gameObject.SetActive(false);
            this["gainvip"].target.gameObject.SetActive(true);

            this["vipleftday"].Set(UIManager.playerInfo.vipleftday);
        }
        else
        {
            MessageBoxCtrl.ShowUp("金币不足!", null);
        }
    }

    /// <summary>
    /// Pays 30 diamonds once while VIP days remain. The vipRewardGained flag blocks repeat claims
    /// and is saved together with the diamonds, after which only the gainedvip button stays
    /// visible.
    /// </summary>
    public void GainVIPReward()
    {
        if (UIManager.playerInfo.vipleftday <= 0 || UIManager.playerInfo.vipRewardGained)
        {
            return;
        }
        UIManager.playerInfo.vipRewardGained = true;
        UIManager.playerInfo.diamond += 30;
        LocalDataService.UpdatePlayerInfo(UIManager.playerInfo);
        UIManager.currentCommonPanel.UpdateMoney();
        this["buyvip"].target.gameObject.SetActive(false);
        this["gainvip"].target.gameObject.SetActive(false);
        this["gainedvip"].target.gameObject.SetActive(true);
    }

    public delegate void UpdateMaterialDelegate(StMaterial stMaterial, DyMaterial dyMaterial);

    /// <summary>
    /// needDestroy tells a subscriber whether to remove the material's entry. StoreUIManager
    /// destroys the entry when it is true and otherwise updates or appends it.
    /// </summary>
    public delegate void UpdateStoreUIMaterialListDelegate(StMaterial stMaterial, DyMaterial dyMaterial, bool needDestroy);

    public delegate void UpdateStoreUIWeaponListDelegate(StGun stGun, DyGun dyGun);

    public delegate void UpdateWeaponBulletCountDelegate();

    public delegate void UpdateWeaponUIDelegate(StGun stGun, DyGun dyGun);
}
