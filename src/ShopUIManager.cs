/*
 * Runs the shop panel. It has tabbed sub-panels, two currency trades and one-time weapon purchases
 * stored as DyPurchase records. Records 0 to 7 drive the children of subpanel2 and records 8
 * onward drive subpanel3. A record with count 0 is shown sold out, with its collider off and its
 * soldout child active. BuyMoney credits currency through PurchaseManager or converts diamonds to
 * coins. BuyWeapon spends coins, diamonds or weapon pieces. It then marks the record sold out,
 * saves it, creates a level-1 gun from the first values of its stat strings, raises the static
 * update events and grants five magazines of bullets.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Globalization;

public class ShopUIManager : GameCtrlBase
{
    /// <summary>
    /// 0 means no tab has been opened yet; tab n uses the widgets "subpanel"+n and "select"+n.
    /// </summary>
    private int curSubPanelIndex;
    /// <summary>
    /// Loaded once in InitUI; each position maps to a shop child as described for InitWeaponList.
    /// </summary>
    private DyPurchase[] dyPurchases;

    public delegate void UpdateWeaponUIDelegate(StGun stGun, DyGun dyGun);
    /// <summary>
    /// 武器界面购买武器后更新ui。
    /// </summary>
    public static event UpdateWeaponUIDelegate UpdateWeaponUIEvent;

    public delegate void UpdateWeaponBulletCountDelegate();
    /// <summary>
    /// 更新子弹数量事件。
    /// </summary>
    public static event UpdateWeaponBulletCountDelegate UpdateWeaponBulletEvent;

    public delegate void UpdateStoreUIWeaponListDelegate(StGun stGun, DyGun dyGun);
    /// <summary>
    /// 更新PVP武器界面事件。
    /// </summary>
    public static event UpdateStoreUIWeaponListDelegate UpdateStoreUIWeaponListEvent;

    /// <summary>
    /// ic and ie are never used.
    /// </summary>
    private static Dictionary<string, int> ic;
    private static Dictionary<string, int> ie;

    public static GameCtrlBase OpenShopPanel()
    {
        GameObject obj = NGUITools.AddChild(UIManager.uiRoot, Resources.Load<GameObject>("UIPrefabs/MainMenu/ShopPanel"));
        obj.name = "ShopPanel";
        ShopUIManager ctrl = obj.GetComponent<ShopUIManager>();
        ctrl.Init();
        return ctrl;
    }

    protected override void Init()
    {
        InitUI();
        base.Init();
    }

    private void InitUI()
    {
        // Runs while curSubPanelIndex is still 0, so no earlier tab is hidden; it runs before
        // dyPurchases is loaded.
        OpenSubPanel("2");
        dyPurchases = LocalDataService.GetAllDyPurchases();
        InitWeaponList();
    }

    /// <summary>
    /// 打开子面板。
    /// </summary>
    public void OpenSubPanel(string index)
    {
        // Reopening the current tab does nothing; a non-numeric index makes int.Parse throw.
        if (curSubPanelIndex != int.Parse(index))
        {
            if (curSubPanelIndex != 0)
            {
                this["subpanel" + curSubPanelIndex].target.gameObject.SetActive(false);
                this["select" + curSubPanelIndex].target.gameObject.SetActive(false);
            }
            curSubPanelIndex = int.Parse(index);
            this["subpanel" + curSubPanelIndex].target.gameObject.SetActive(true);
            this["select" + curSubPanelIndex].target.gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// 初始化武器列表。
    /// </summary>
    private void InitWeaponList()
    {
        // E.g. record 10 drives child 2 of subpanel3; each record needs a matching child.
        for (int i = 0; i < dyPurchases.Length; i++)
        {
            //游戏币。
            if (i <= 7)
            {
                // A sold-out entry cannot be clicked.
                this["subpanel2"].target.transform.GetChild(i).GetComponent<BoxCollider>().enabled = dyPurchases[i].count == 0 ? false : true;
                this["subpanel2"].target.transform.GetChild(i).Find("soldout").gameObject.SetActive(dyPurchases[i].count == 0);
            }
            //游戏钻。
            else
            {
                this["subpanel3"].target.transform.GetChild(i - 8).GetComponent<BoxCollider>().enabled = dyPurchases[i].count == 0 ? false : true;
                this["subpanel3"].target.transform.GetChild(i - 8).Find("soldout").gameObject.SetActive(dyPurchases[i].count == 0);
            }
        }
    }

    /// <summary>
    /// 购买金钱。
    /// </summary>
    public void BuyMoney(string index)
    {
        // Cases "1" to "4" and "8" credit currency only inside the PurchaseManager.Purchase
        // callback; "5" to "7" trade diamonds for coins on the spot; any other index does nothing.
        switch (index)
        {
            case "1":
                PurchaseManager.Purchase(0, () =>
                {
                    UIManager.playerInfo.diamond += 10;
                    OnBuyMoney();
                });
                break;
            case "2":
                PurchaseManager.Purchase(0, () =>
                {
                    UIManager.playerInfo.diamond += 90;
                    OnBuyMoney();
                });
                break;
            case "3":
                PurchaseManager.Purchase(0, () =>
                {
                    UIManager.playerInfo.diamond += 200;
                    OnBuyMoney();
                });
                break;
            case "4":
                PurchaseManager.Purchase(0, () =>
                {
                    UIManager.playerInfo.diamond += 450;
                    OnBuyMoney();
                });
                break;
            case "5":
                // E.g. with 80 diamonds, case "6" leaves 5 diamonds and adds 1800 coins; with 70
                // diamonds the message box appears and nothing changes.
                if (UIManager.playerInfo.diamond >= 10)
                {
                    UIManager.playerInfo.diamond -= 10;
                    UIManager.playerInfo.coin += 200;
                    OnBuyMoney();
                }
                else
                {
                    // The null OK callback means the box shows only an OK button that just closes
                    // it.
                    MessageBoxCtrl.ShowUp("火币不足!", null);
                }
                break;
            case "6":
                if (UIManager.playerInfo.diamond >= 75)
                {
                    UIManager.playerInfo.diamond -= 75;
                    UIManager.playerInfo.coin += 1800;
                    OnBuyMoney();
                }
                else
                {
                    MessageBoxCtrl.ShowUp("火币不足!", null);
                }
                break;
            case "7":
                if (UIManager.playerInfo.diamond >= 150)
                {
                    UIManager.playerInfo.diamond -= 150;
                    UIManager.playerInfo.coin += 4000;
                    OnBuyMoney();
                }
                else
                {
                    MessageBoxCtrl.ShowUp("火币不足!", null);
                }
                break;
            case "8":
                PurchaseManager.Purchase(0, () =>
                {
                    UIManager.playerInfo.coin += 9000;
                    OnBuyMoney();
                });
                break;
        }
    }

    /// <summary>
    /// Saves player info before refreshing the money display on the current common panel.
    /// </summary>
    private void OnBuyMoney()
    {
        LocalDataService.UpdatePlayerInfo(UIManager.playerInfo);
        UIManager.currentCommonPanel.UpdateMoney();
    }

    /// <summary>
    /// 购买武器。
    /// </summary>
    public void BuyWeapon(string index)
    {
        // The 1-based string becomes a 0-based record index; e.g. "5" gives 4.
        int tempIndex = int.Parse(index) - 1;
        // "1" to "3" cost coins, "4" to "8" cost diamonds and "9" to "16" cost weapon pieces, each
        // at the record's price; other values do nothing.
        switch (index)
        {
            case "1":
            case "2":
            case "3":
                // A balance below the price shows a message and leaves the record unchanged.
                if (UIManager.playerInfo.coin >= dyPurchases[tempIndex].price)
                {
                    UIManager.playerInfo.coin -= dyPurchases[tempIndex].price;
                    OnBuyWeapon(tempIndex);
                }
                else
                {
                    MessageBoxCtrl.ShowUp("金币不足!", null);
                }
                break;
            case "4":
            case "5":
            case "6":
            case "7":
            case "8":
                if (UIManager.playerInfo.diamond >= dyPurchases[tempIndex].price)
                {
                    UIManager.playerInfo.diamond -= dyPurchases[tempIndex].price;
                    OnBuyWeapon(tempIndex);
                }
                else
                {
                    MessageBoxCtrl.ShowUp("火币不足!", null);
                }
                break;
            case "9":
            case "10":
            case "11":
            case "12":
            case "13":
            case "14":
            case "15":
            case "16":
                if (UIManager.playerInfo.weaponpiece >= dyPurchases[tempIndex].price)
                {
                    UIManager.playerInfo.weaponpiece -= dyPurchases[tempIndex].price;
                    OnBuyWeapon(tempIndex);
                }
                else
                {
                    MessageBoxCtrl.ShowUp("碎片不足!", null);
                }
                break;
        }
    }

    private void OnBuyWeapon(int tempIndex)
    {
        // Count 0 marks the record sold out; it is saved before the player's new balance.
        dyPurchases[tempIndex].count = 0;
        LocalDataService.UpdateDyPurchase(dyPurchases[tempIndex]);
        LocalDataService.UpdatePlayerInfo(UIManager.playerInfo);
        // Same record-to-child mapping as InitWeaponList, so only the bought entry turns sold out.
        if (tempIndex <= 7)
        {
            this["subpanel2"].target.transform.GetChild(tempIndex).GetComponent<BoxCollider>().enabled = dyPurchases[tempIndex].count == 0 ? false : true;
            this["subpanel2"].target.transform.GetChild(tempIndex).Find("soldout").gameObject.SetActive(dyPurchases[tempIndex].count == 0);
        }
        else
        {
            this["subpanel3"].target.transform.GetChild(tempIndex - 8).GetComponent<BoxCollider>().enabled = dyPurchases[tempIndex].count == 0 ? false : true;
            this["subpanel3"].target.transform.GetChild(tempIndex - 8).Find("soldout").gameObject.SetActive(dyPurchases[tempIndex].count == 0);
        }
        UIManager.currentCommonPanel.UpdateMoney();
        StGun stGun = LocalDataService.GetStGunById(dyPurchases[tempIndex].gun_id);
        DyGun dyGun = new DyGun();
        dyGun.stgun_id = stGun.id;
        dyGun.level = 1;
        dyGun.exp = 0;
        // Stat strings are comma-separated and the first value is the level-1 stat; e.g.
        // "12.5,14,16" gives 12.5. InvariantCulture reads '.' as the decimal point on any device
        // locale.
        dyGun.attackdamage = float.Parse(stGun.attackdamage.Split(new char[] { ',' })[0], CultureInfo.InvariantCulture);
        dyGun.hitrating = float.Parse(stGun.hitrating.Split(new char[] { ',' })[0], CultureInfo.InvariantCulture);
        dyGun.criticalstrike = float.Parse(stGun.criticalstrike.Split(new char[] { ',' })[0], CultureInfo.InvariantCulture);
        dyGun.criticalstrikedamage = float.Parse(stGun.criticalstrikedamage.Split(new char[] { ',' })[0], CultureInfo.InvariantCulture);
        dyGun.lethality = float.Parse(stGun.lethality.Split(new char[] { ',' })[0], CultureInfo.InvariantCulture);
        dyGun.attackspeed = stGun.attackspeed;
        // The first bulletcount value is also the magazine size used for the bullet grant below.
        dyGun.bulletcount = int.Parse(stGun.bulletcount.Split(new char[] { ',' })[0]);
        dyGun.reloadtime = float.Parse(stGun.reloadtime.Split(new char[] { ',' })[0], CultureInfo.InvariantCulture);
        dyGun.stability = float.Parse(stGun.stability.Split(new char[] { ',' })[0], CultureInfo.InvariantCulture);
        dyGun.range = stGun.range;
        dyGun.name = stGun.name_cn;
        // The insert must come before GetLastDyGun below so that the new row is the one returned.
        LocalDataService.InsertDyGun(dyGun);
        // Both static events are raised only when a screen has subscribed; the weapon
        // screen gets the stored row, while the PVP list gets the local object.
        UpdateWeaponUIEvent?.Invoke(stGun, LocalDataService.GetLastDyGun());
        UpdateStoreUIWeaponListEvent?.Invoke(stGun, dyGun);//更新PVP购买武器界面。
        // Bullet stock is looked up by the purchased gun's id.
        DyBullet dy = LocalDataService.GetDyBulletById(dyPurchases[tempIndex].gun_id);
        if (dy == null)
        {
            dy = new DyBullet();
            // A new stock gets five magazines; e.g. bulletcount 30 gives 150.
            dy.count = dyGun.bulletcount * 5;
            LocalDataService.InsertDyBullet(dy);
        }
        else
        {
            // An existing stock keeps its count and gains the same five magazines.
            dy.count += dyGun.bulletcount * 5;
            LocalDataService.UpdateDyBullet(dy);
        }
    }
}
