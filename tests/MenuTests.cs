/*
 * Main-menu, popup, message-box and shop tests run on MenuFixture's hub. Purchases are checked
 * against the saved data in LocalDataService: gun records, bullet stock counted in magazines,
 * materials, coins, diamonds and shop purchases. The shop tests also check the panels that list
 * the bought items, and the bottom bar's labels. Magazine takes the first value of a gun's
 * comma-separated bulletcount, and AssertNewGun compares the newest gun record with level-1 values
 * read from the same kind of list. Some tests reload the "UI" scene to show that a state, such as
 * a given gift or a sold-out item, was saved and not only shown.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;
using static MenuFixture;

/// <summary>
/// Issue 8: the main menu panel, the popups and the message box, the shop. The host's part: the menu scene of MenuFixture.
/// </summary>
public class MenuTests
{
    static int Stock(int gunId)
    {
        // The saved bullet stock of one gun.
        return LocalDataService.GetDyBulletById(gunId).count;
    }

    static int Magazine(int gunId)
    {
        // The first comma-separated field of the gun's bulletcount is one magazine. A non-numeric
        // field makes int.Parse throw.
        return int.Parse(LocalDataService.GetStGunById(gunId).bulletcount.Split(',')[0]);
    }

    static void AssertNewGun(int gunId)
    {
        StGun st = LocalDataService.GetStGunById(gunId);
        // The newest gun record, so this must be called right after the purchase it checks.
        DyGun gun = LocalDataService.GetLastDyGun();
        Assert.Equal(gunId, gun.stgun_id);
        Assert.Equal(1, gun.level);
        Assert.Equal(st.name_cn, gun.name);
        // A new gun is level 1, so its stats are the first entries of the comma-separated lists.
        Assert.Equal(float.Parse(st.attackdamage.Split(',')[0]), gun.attackdamage);
        Assert.Equal(float.Parse(st.stability.Split(',')[0]), gun.stability);
        Assert.Equal(Magazine(gunId), gun.bulletcount);
    }

    // ---- main menu panel ----

    [Fact]
    public void MainMenuShowsTheLastMapGivesTheNoobGiftOnceAndTellsThePhone()
    {
        TestHost.FreshSave();
        LocalDataService.InsertDyMap(new DyMap());
        LocalDataService.InsertDyMap(new DyMap());

        Hub();
        MainMenuUIManager menu = Open<MainMenuUIManager>(1);

        // With two map records, the main menu's chapter line shows map 3.
        Assert.Equal("第3章  " + LocalDataService.GetStMapById(3).chapterName_cn, Text(menu, "chapter"));
        Assert.Single(Under(UIManager.uiRoot, "NoobGift"));
        // The gift flag is saved when the gift is first shown.
        Assert.True(LocalDataService.GetPlayerInfo().gift);
        Assert.Equal(new[] { "GameStart" }, Host.AndroidCalls.ToArray());

        UnityEngine.SceneManagement.SceneManager.LoadScene("UI");
        Host.Step(2);
        // After the reload the saved flag keeps the gift from showing again.
        Assert.Empty(Under(UIManager.uiRoot, "NoobGift"));
    }

    [Fact]
    public void StartGameEntersLoadingForTheLastMap()
    {
        OpenMenu(1000);
        MainMenuUIManager menu = Open<MainMenuUIManager>(1);

        menu.StartGame();
        Host.Step();

        AssertLevelStart(1);
    }

    [Fact]
    public void ShowcaseWrapsAroundBothWays()
    {
        OpenMenu(1000);
        MainMenuUIManager menu = Open<MainMenuUIManager>(1);

        // "-1" from the first weapon wraps to the fourth, gun 15, and its index dot turns green.
        menu.ChangeWeapon("-1");
        Assert.Equal(LocalDataService.GetStGunById(15).name_cn, Text(menu, "weaponname"));
        Assert.Equal(new[] { false, false, false, true }, Enumerable.Range(1, 4).Select(i => menu["weapon" + i].target.gameObject.activeSelf));
        Assert.Equal(new Color(135.0f / 255, 219.0f / 255, 32.0f / 255), TestHost.Widget<UISprite>(menu, "weaponindex4").color);

        // Two steps forward from the fourth wrap to the first and then reach the second, gun 9.
        menu.ChangeWeapon("1");
        menu.ChangeWeapon("1");
        Assert.Equal(LocalDataService.GetStGunById(9).name_cn, Text(menu, "weaponname"));
        Assert.True(menu["weapon2"].target.gameObject.activeSelf);
        Assert.False(menu["weapon4"].target.gameObject.activeSelf);
    }

    [Fact]
    public void BuyingTheShownWeaponAddsTheGunAndNinetyNineMagazines()
    {
        OpenMenu(1000);
        MainMenuUIManager menu = Open<MainMenuUIManager>(1);
        // The weapon panel's grid 3 and the store's grid 1 should each gain one row for the new
        // gun.
        Transform smgs = UIManager.uiPanelDic[3]["weaponGrid3"].target.transform;
        Transform stored = UIManager.uiPanelDic[6]["grid1"].target.transform;
        int[] listed = { smgs.childCount, stored.childCount };

        menu.BuyWeapon();

        AssertNewGun(6);
        // Buying the shown gun also stores 99 magazines of its bullets.
        Assert.Equal(99 * Magazine(6), Stock(6));
        Assert.Equal(new[] { listed[0] + 1, listed[1] + 1 }, new[] { smgs.childCount, stored.childCount });
    }

    [Fact]
    public void WeaponPopupShowsTheShownGunAndBuysIt()
    {
        OpenMenu(1000);
        MainMenuUIManager menu = Open<MainMenuUIManager>(1);
        // One step forward, so the popup shows gun 9.
        menu.ChangeWeapon("1");

        menu.OpenWeaponPopup();
        WeaponPopup popup = Under(UIManager.popupRoot, "WeaponPopup").Single().GetComponent<WeaponPopup>();
        StGun st = LocalDataService.GetStGunById(9);
        Assert.Equal("[b]" + st.name_cn, Text(popup, "name"));
        Assert.Equal(st.attackdamage.Split(',')[0], Text(popup, "attackpower"));
        Assert.Equal("weapon9Bullet", TestHost.Widget<UISprite>(popup, "bulleticon").spriteName);
        Assert.Equal("（每箱包含" + Magazine(9) + "发子弹）", Text(popup, "armo"));

        popup.Purchase();
        Host.Step();

        AssertNewGun(9);
        Assert.Equal(99 * Magazine(9), Stock(9));
        Assert.Empty(Under(UIManager.popupRoot, "WeaponPopup"));
    }

    // ---- message box and popups ----

    static MessageBoxCtrl[] Boxes()
    {
        return UIManager.popupRoot.transform.GetComponentsInChildren<MessageBoxCtrl>();
    }

    [Fact]
    public void MessageBoxShowsTheButtonsOfItsFormAndRunsTheCallbacks()
    {
        OpenMenu(1000);
        List<string> calls = new List<string>();

        MessageBoxCtrl.ShowUp("a", () => calls.Add("ok a"));
        MessageBoxCtrl a = MessageBoxCtrl.instance;
        Assert.Equal("a", Text(a, "messagelb"));
        // The two-argument form hides the close button. The three-argument form shows it.
        Assert.False(a["CloseBtn"].target.gameObject.activeSelf);
        a.OkButton();
        Host.Step();
        // Unity's object truth test shows that the box was destroyed after the frame step.
        Assert.False(a);

        MessageBoxCtrl.ShowUp("b", () => calls.Add("ok b"), () => calls.Add("close b"));
        MessageBoxCtrl b = MessageBoxCtrl.instance;
        Assert.True(b["CloseBtn"].target.gameObject.activeSelf);
        // The close callback runs at once, before any frame step, so "close b" is recorded second.
        b.CloseButton();

        // This overload sets the OK button's label text.
        MessageBoxCtrl.ShowUp("c", "买", () => calls.Add("ok c"));
        Assert.Equal("买", Text(MessageBoxCtrl.instance, "OkBtnLabel"));
        MessageBoxCtrl.instance.OkButton();
        Host.Step();

        Assert.Equal(new[] { "ok a", "close b", "ok c" }, calls);
        Assert.Empty(Boxes());
    }

    [Fact]
    public void ANewMessageBoxReplacesTheOneOpen()
    {
        OpenMenu(1000);

        MessageBoxCtrl.ShowUp("first", null);
        MessageBoxCtrl first = MessageBoxCtrl.instance;
        MessageBoxCtrl.ShowUp("second", () => { }, () => { });
        Host.Step();

        // Opening a second box destroys the first, so only one box stays under the popup root.
        Assert.False(first);
        MessageBoxCtrl box = Boxes().Single();
        Assert.Same(MessageBoxCtrl.instance, box);
        Assert.Equal("second", Text(box, "messagelb"));
    }

    [Fact]
    public void CoinPackAddsCoinsAndTwentyMagazinesForGunsFourToFifteen()
    {
        OpenMenu(1000);
        CoinPopup.OpenCoinPopup();
        GameObject popup = Under(UIManager.popupRoot, "CoinPopup").Single();
        // The stock of guns 1 to 16 before the pack; index id−1 holds gun id.
        int[] before = Enumerable.Range(1, 16).Select(Stock).ToArray();

        popup.GetComponent<CoinPopup>().Purchase();
        Host.Step();

        // The pack adds 30000 to the 1000 coins.
        Assert.Equal(31000, LocalDataService.GetPlayerInfo().coin);
        Assert.Equal("31000", Text(UIManager.currentCommonPanel, "coin"));
        for (int id = 1; id <= 16; id++)
        {
            // Only guns 4 to 15 gain 20 magazines. Guns 1 to 3 and 16 are unchanged.
            Assert.Equal(before[id - 1] + (id >= 4 && id <= 15 ? 20 * Magazine(id) : 0), Stock(id));
        }
        Assert.False(popup);
    }

    [Fact]
    public void DiamondPackAddsDiamondsPiecesAndMaterialsAndRefreshesThePanels()
    {
        OpenMenu(1000);
        EquipmentUIManager equipment = Open<EquipmentUIManager>(4);
        DiamondPopup.OpenDiamondPopup();
        GameObject popup = Under(UIManager.popupRoot, "DiamondPopup").Single();
        Transform materials = UIManager.uiPanelDic[6]["grid2"].target.transform;
        int listed = materials.childCount;

        popup.GetComponent<DiamondPopup>().Purchase();
        Host.Step();

        PlayerInfo info = LocalDataService.GetPlayerInfo();
        Assert.Equal(510, info.diamond);
        Assert.Equal(5, info.weaponpiece);
        Assert.Equal("510", Text(UIManager.currentCommonPanel, "diamond"));
        // Materials 96 to 100 are set to 30 each, and the store's grid 2 gains five rows.
        Assert.All(Enumerable.Range(96, 5), id => Assert.Equal(30, LocalDataService.GetDyMaterialByStId(id).num));
        Assert.Equal(listed + 5, materials.childCount);
        // The equipment panel's label uses NGUI colour markup to show 30 owned against 1 needed.
        Assert.Equal("[32FF16FF]30[-]/1", Text(equipment, "material2num"));
        Assert.False(popup);
    }

    [Fact]
    public void ClosingTheNoobGiftLeavesTheUpgradeEffect()
    {
        OpenMenu(1000);
        GameCtrlBase gift = Under(UIManager.uiRoot, "NoobGift").Single().GetComponent<NoobGift>();

        gift.Close();
        Host.Step();

        Assert.False(gift);
        // The gift is gone after the frame step, and its upgrade effect stays under the UI root.
        Assert.Single(Under(UIManager.uiRoot, "Effect_UpgradeSuccess(Clone)"));
    }

    // ---- shop ----

    static GameObject ShopItem(ShopUIManager shop, int record)
    {
        // Records 0 to 7 are in subpanel 2 and records from 8 on are in subpanel 3, at child index
        // record % 8. Record 9, for example, is child 1 of subpanel 3.
        return shop["subpanel" + (record < 8 ? 2 : 3)].target.transform.GetChild(record % 8).gameObject;
    }

    [Fact]
    public void ShopOpensOnTheWeaponsAndBuysDiamondsAndCoins()
    {
        OpenMenu(1000);
        ShopUIManager shop = Open<ShopUIManager>(8);
        Assert.True(shop["subpanel2"].target.gameObject.activeSelf);
        Assert.True(ShopItem(shop, 0).GetComponent<BoxCollider>().enabled);

        // Together these two purchases leave 460 diamonds and 10000 coins.
        shop.BuyMoney("4");
        shop.BuyMoney("8");
        shop.OpenSubPanel("1");

        PlayerInfo info = LocalDataService.GetPlayerInfo();
        Assert.Equal(460, info.diamond);
        Assert.Equal(10000, info.coin);
        Assert.Equal("10000", Text(UIManager.currentCommonPanel, "coin"));
        Assert.True(shop["subpanel1"].target.gameObject.activeSelf);
        Assert.False(shop["select2"].target.gameObject.activeSelf);
    }

    [Fact]
    public void ExchangingDiamondsForCoinsAndTheRefusalWhenShort()
    {
        TestHost.FreshSave();
        Profile(p => p.diamond = 12);
        Hub();
        ShopUIManager shop = Open<ShopUIManager>(8);

        // One exchange takes 10 of the 12 diamonds for 1200 coins.
        shop.BuyMoney("5");
        Assert.Equal(2, LocalDataService.GetPlayerInfo().diamond);
        Assert.Equal(1200, LocalDataService.GetPlayerInfo().coin);

        // With 2 diamonds left the exchange is refused. Both the in-memory profile and the saved
        // profile are unchanged.
        shop.BuyMoney("5");
        Assert.Equal("火币不足!", Text(MessageBoxCtrl.instance, "messagelb"));
        Assert.Equal(2, UIManager.playerInfo.diamond);
        Assert.Equal(1200, UIManager.playerInfo.coin);
        Assert.Equal(1200, LocalDataService.GetPlayerInfo().coin);
    }

    [Fact]
    public void BuyingAShopWeaponPaysMarksItSoldOutAndAddsFiveMagazines()
    {
        OpenMenu(1000);
        ShopUIManager shop = Open<ShopUIManager>(8);
        int before = Stock(1);

        // BuyWeapon takes the 1-based record as a string, so "1" is record 0. It spends all 1000
        // coins and sets that purchase's remaining count to 0.
        shop.BuyWeapon("1");

        Assert.Equal(0, LocalDataService.GetPlayerInfo().coin);
        Assert.Equal("0", Text(UIManager.currentCommonPanel, "coin"));
        Assert.Equal(0, LocalDataService.GetAllDyPurchases()[0].count);
        Assert.False(ShopItem(shop, 0).GetComponent<BoxCollider>().enabled);
        Assert.True(ShopItem(shop, 0).transform.Find("soldout").gameObject.activeSelf);
        AssertNewGun(1);
        // A shop gun adds 5 magazines, unlike the 99 from the main menu's buy button.
        Assert.Equal(before + 5 * Magazine(1), Stock(1));
    }

    [Fact]
    public void ShopRefusesWhenShortAndShowsSoldOutItemsWhenOpened()
    {
        OpenMenu(1000);
        int guns = LocalDataService.GetAllDyGuns().Length;
        ShopUIManager shop = Open<ShopUIManager>(8);

        // Record 1 costs more coins than the player has, and record 8 ("9") needs weapon pieces,
        // which the player does not have. Neither purchase adds a gun.
        shop.BuyWeapon("2");
        Assert.Equal("金币不足!", Text(MessageBoxCtrl.instance, "messagelb"));
        shop.BuyWeapon("9");
        Assert.Equal("碎片不足!", Text(MessageBoxCtrl.instance, "messagelb"));
        Assert.Equal(guns, LocalDataService.GetAllDyGuns().Length);
        Assert.True(ShopItem(shop, 1).GetComponent<BoxCollider>().enabled);

        // The coins from "8" make record 1 affordable. After the scene reload, its saved purchase
        // shows it as sold out, while record 2 stays buyable.
        shop.BuyMoney("8");
        shop.BuyWeapon("2");
        UnityEngine.SceneManagement.SceneManager.LoadScene("UI");
        Host.Step(2);
        shop = Open<ShopUIManager>(8);
        Assert.False(ShopItem(shop, 1).GetComponent<BoxCollider>().enabled);
        Assert.True(ShopItem(shop, 1).transform.Find("soldout").gameObject.activeSelf);
        Assert.True(ShopItem(shop, 2).GetComponent<BoxCollider>().enabled);
    }
}
