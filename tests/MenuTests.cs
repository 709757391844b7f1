using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// Issue 8: the main menu panel, the popups and the message box, the shop. The host's part: the UI scene's
/// 'UI Root' and 'Popup Root', the profile and panels as UIManager holds them, and the prefabs the screens load.
/// </summary>
public class MenuTests
{
    // The UI scene as the screens read it: roots, profile, the bottom bar with its money labels.
    static CommonUIManager Scene()
    {
        TestHost.FreshSave();
        UIManager.uiRoot = new GameObject("UI Root");
        UIManager.popupRoot = new GameObject("Popup Root");
        UIManager.playerInfo = LocalDataService.GetPlayerInfo();
        UIManager.uiPanelDic = new Dictionary<int, GameCtrlBase>();
        UIManager.currentCommonPanel = TestHost.Screen<CommonUIManager>(UIManager.uiRoot, "weaponpiece", "coin", "diamond");
        return UIManager.currentCommonPanel;
    }

    // A prefab registered under its Resources path: screen T with its keys (plain names are UILabels).
    static T Prefab<T>(string path, string keys) where T : GameCtrlBase
    {
        T screen = TestHost.Screen<T>(Host.NewPrefab(path), keys.Split(' ', StringSplitOptions.RemoveEmptyEntries));
        Host.RegisterResource(path, screen.gameObject);
        return screen;
    }

    static Transform Node(Component parent, string name)
    {
        GameObject go = new GameObject(name);
        go.transform.parent = parent.transform;
        return go.transform;
    }

    static C Child<C>(Component parent, string name = "child") where C : Component
    {
        return Node(parent, name).gameObject.AddComponent<C>();
    }

    static string Each(string format, int from, int to, string parts = "")
    {
        return string.Join(" ", Enumerable.Range(from, to - from + 1)
            .SelectMany(i => parts.Split(' ').Select(p => string.Format(format, i, p))));
    }

    static string Label(GameCtrlBase screen, string key)
    {
        return TestHost.Widget<UILabel>(screen, key).text;
    }

    static GameObject[] Under(GameObject root, string name)
    {
        return Enumerable.Range(0, root.transform.childCount).Select(i => root.transform.GetChild(i).gameObject)
            .Where(go => go && go.name == name).ToArray();
    }

    static MainMenuUIManager OpenMainMenu()
    {
        MainMenuUIManager p = Prefab<MainMenuUIManager>("UIPrefabs/MainMenu/MainMenuPanel",
            "chapter weaponname " + Each("weapon{0} weaponindex{0}:UISprite.color", 1, 4));
        for (int i = 2; i <= 4; i++)
        {
            p["weapon" + i].target.gameObject.SetActive(false);
        }
        Prefab<NoobGift>("UIPrefabs/MainMenu/NoobGift", "");
        return (MainMenuUIManager)MainMenuUIManager.OpenMainMenuPanel();
    }

    // The weapon panel (3) and the storage panel (6) that listen to the purchase events, opened as UIManager does.
    static void OpenListeningPanels()
    {
        WeaponUIManager w = Prefab<WeaponUIManager>("UIPrefabs/MainMenu/WeaponPanel", "weapon1 weapon2 3dui "
            + Each("weaponGrid{0}", 1, 6) + " " + Each("weapon{0}{1}", 1, 2, "upgradebtn atk hit cri leth atkspeed bullet reload "
            + "stability level icon name type quality qualitycolor qualitypos btnlabel bulletname bulletcount bulleticon bulletprice"));
        w.weaponListTP = Child<TweenPosition>(w);
        w.upgradeSubPanelTP = Child<TweenPosition>(w);
        TestHost.Set(w, "weaponBulletBtn", new[] { w["weapon1bulletprice"].target.gameObject, w["weapon2bulletprice"].target.gameObject });
        Prefab<WeaponItem>("UIPrefabs/MainMenu/WeaponItem", "quality frame icon name bag1 bag2 select");
        UIManager.uiPanelDic[3] = WeaponUIManager.OpenWeaponPanel();

        StoreUIManager s = Prefab<StoreUIManager>("UIPrefabs/MainMenu/StorePanel", "grid1 grid2 name quality qualitycolor type icon qualitypos "
            + Each("tag{0}{1}", 1, 2, "bgcolor labelcolor") + " " + Each("subPanel{0}", 1, 2));
        foreach (string tween in new[] { "storePanelTP", "subPanelTP", "detailInfoTP" })
        {
            TestHost.Set(s, tween, Child<TweenPosition>(s));
        }
        TestHost.Set(s, "subPanelTA", Child<TweenAlpha>(s));
        TestHost.Set(s, "detailInfoTA", Child<TweenAlpha>(s));
        TestHost.Set(s, "detailInfoTS", Child<TweenScale>(s));
        StoreItem item = Prefab<StoreItem>("UIPrefabs/MainMenu/StoreItem", "quality frame icon name select");
        item.num = Child<UILabel>(item);
        item.selectTS = Child<TweenScale>(item);
        UIManager.uiPanelDic[6] = StoreUIManager.OpenStorePanel();
    }

    // The equipment panel (4), with the 3D role preview it shows.
    static EquipmentUIManager OpenEquipmentPanel()
    {
        EquipmentUIManager e = Prefab<EquipmentUIManager>("UIPrefabs/MainMenu/EquipmentPanel", "character 3dui name quality "
            + "qualitycolor qualitypos type icon blackstar stars property1name property1value property2 property2name "
            + "property2value upgrade max materials price upgradeBtnbg upgradeBtnlabel upgradeEffect "
            + Each("material{0}{1}", 1, 3, " icon name num") + " "
            + Each("equip{0}{1}", 1, 4, "stars name quality qualitycolor qualitypos icon reminder select"));
        foreach (string list in new[] { "star1TAList", "star2TAList", "star3TAList", "star4TAList" })
        {
            TestHost.Get<List<TweenAlpha>>(e, list).Add(Child<TweenAlpha>(e));
        }
        GameObject player = Host.NewPrefab("Sakura_UI");
        UIPlayerCtrl ctrl = player.AddComponent<UIPlayerCtrl>();
        ctrl.animator = player.AddComponent<Animator>();
        ctrl.weapons = Node(ctrl, "weapons");
        for (int i = 0; i < 16; i++)
        {
            Node(ctrl.weapons, "weapon" + (i + 1));
        }
        Host.RegisterResource("New/Player/Sakura/Sakura_UI", player);
        UIManager.uiPanelDic[4] = EquipmentUIManager.OpenEquipmentPanel();
        return (EquipmentUIManager)UIManager.uiPanelDic[4];
    }

    static int Stock(int gunId)
    {
        return LocalDataService.GetDyBulletById(gunId).count;
    }

    static int Magazine(int gunId)
    {
        return int.Parse(LocalDataService.GetStGunById(gunId).bulletcount.Split(',')[0]);
    }

    static void AssertNewGun(int gunId)
    {
        StGun st = LocalDataService.GetStGunById(gunId);
        DyGun gun = LocalDataService.GetLastDyGun();
        Assert.Equal(gunId, gun.stgun_id);
        Assert.Equal(1, gun.level);
        Assert.Equal(st.name_cn, gun.name);
        Assert.Equal(float.Parse(st.attackdamage.Split(',')[0]), gun.attackdamage);
        Assert.Equal(float.Parse(st.stability.Split(',')[0]), gun.stability);
        Assert.Equal(Magazine(gunId), gun.bulletcount);
    }

    // ---- main menu panel ----

    [Fact]
    public void MainMenuShowsTheLastMapGivesTheNoobGiftOnceAndTellsThePhone()
    {
        Scene();
        LocalDataService.InsertDyMap(new DyMap());
        LocalDataService.InsertDyMap(new DyMap());

        MainMenuUIManager menu = OpenMainMenu();

        Assert.Equal("第3章  " + LocalDataService.GetStMapById(3).chapterName_cn, Label(menu, "chapter"));
        Assert.Single(Under(UIManager.uiRoot, "NoobGift"));
        Assert.True(LocalDataService.GetPlayerInfo().gift);
        Assert.Equal(new[] { "GameStart" }, Host.AndroidCalls.ToArray());

        MainMenuUIManager.OpenMainMenuPanel();
        Assert.Single(Under(UIManager.uiRoot, "NoobGift"));
    }

    [Fact]
    public void StartGameEntersLoadingForTheLastMap()
    {
        Scene();
        MainMenuUIManager menu = OpenMainMenu();

        menu.StartGame();
        Host.Step();

        Assert.Equal("Loading", Host.LastLoadedScene);
        Assert.Equal("Shooting2D", Loading.NextScene);
        Assert.Equal(PLAY_MODE_ENUM.play_mode_customs, UIManager.gameData.GameMode);
        Assert.Equal(Difficulty_Type_Enum.E_Normal, UIManager.gameData.Difficulty);
        Assert.Equal(1, UIManager.gameData.CurrentLevel);
    }

    [Fact]
    public void ShowcaseWrapsAroundBothWays()
    {
        Scene();
        MainMenuUIManager menu = OpenMainMenu();

        menu.ChangeWeapon("-1");
        Assert.Equal(LocalDataService.GetStGunById(15).name_cn, Label(menu, "weaponname"));
        Assert.Equal(new[] { false, false, false, true }, Enumerable.Range(1, 4).Select(i => menu["weapon" + i].target.gameObject.activeSelf));
        Assert.Equal(new Color(135.0f / 255, 219.0f / 255, 32.0f / 255), TestHost.Widget<UISprite>(menu, "weaponindex4").color);

        menu.ChangeWeapon("1");
        menu.ChangeWeapon("1");
        Assert.Equal(LocalDataService.GetStGunById(9).name_cn, Label(menu, "weaponname"));
        Assert.True(menu["weapon2"].target.gameObject.activeSelf);
        Assert.False(menu["weapon4"].target.gameObject.activeSelf);
    }

    [Fact]
    public void BuyingTheShownWeaponAddsTheGunAndNinetyNineMagazines()
    {
        Scene();
        OpenListeningPanels();
        MainMenuUIManager menu = OpenMainMenu();
        Transform smgs = UIManager.uiPanelDic[3]["weaponGrid3"].target.transform;
        Transform stored = UIManager.uiPanelDic[6]["grid1"].target.transform;
        int[] listed = { smgs.childCount, stored.childCount };

        menu.BuyWeapon();

        AssertNewGun(6);
        Assert.Equal(99 * Magazine(6), Stock(6));
        Assert.Equal(new[] { listed[0] + 1, listed[1] + 1 }, new[] { smgs.childCount, stored.childCount });
    }

    [Fact]
    public void WeaponPopupShowsTheShownGunAndBuysIt()
    {
        Scene();
        MainMenuUIManager menu = OpenMainMenu();
        Prefab<WeaponPopup>("UIPrefabs/MainMenu/WeaponPopup", "name type attackpower attackspeed lethality bullet bulleticon:UISprite.spriteName armo");
        menu.ChangeWeapon("1");

        menu.OpenWeaponPopup();
        WeaponPopup popup = Under(UIManager.popupRoot, "WeaponPopup").Single().GetComponent<WeaponPopup>();
        StGun st = LocalDataService.GetStGunById(9);
        Assert.Equal("[b]" + st.name_cn, Label(popup, "name"));
        Assert.Equal(st.attackdamage.Split(',')[0], Label(popup, "attackpower"));
        Assert.Equal("weapon9Bullet", TestHost.Widget<UISprite>(popup, "bulleticon").spriteName);
        Assert.Equal("（每箱包含" + Magazine(9) + "发子弹）", Label(popup, "armo"));

        popup.Purchase();
        Host.Step();

        AssertNewGun(9);
        Assert.Equal(99 * Magazine(9), Stock(9));
        Assert.Empty(Under(UIManager.popupRoot, "WeaponPopup"));
    }

    // ---- message box and popups ----

    static MessageBoxCtrl MessageBoxPrefab()
    {
        MessageBoxCtrl box = Prefab<MessageBoxCtrl>("UIPrefabs/MainMenu/MessageBox", "messagelb CloseBtn OkBtnLabel");
        box._grid = Child<UIGrid>(box, "Grid");
        return box;
    }

    static MessageBoxCtrl[] Boxes()
    {
        return UIManager.popupRoot.transform.GetComponentsInChildren<MessageBoxCtrl>();
    }

    [Fact]
    public void MessageBoxShowsTheButtonsOfItsFormAndRunsTheCallbacks()
    {
        Scene();
        MessageBoxPrefab();
        List<string> calls = new List<string>();

        MessageBoxCtrl.ShowUp("a", () => calls.Add("ok a"));
        MessageBoxCtrl a = MessageBoxCtrl.instance;
        Assert.Equal("a", Label(a, "messagelb"));
        Assert.False(a["CloseBtn"].target.gameObject.activeSelf);
        a.OkButton();
        Host.Step();
        Assert.False(a);

        MessageBoxCtrl.ShowUp("b", () => calls.Add("ok b"), () => calls.Add("close b"));
        MessageBoxCtrl b = MessageBoxCtrl.instance;
        Assert.True(b["CloseBtn"].target.gameObject.activeSelf);
        b.CloseButton();

        MessageBoxCtrl.ShowUp("c", "买", () => calls.Add("ok c"));
        Assert.Equal("买", Label(MessageBoxCtrl.instance, "OkBtnLabel"));
        MessageBoxCtrl.instance.OkButton();
        Host.Step();

        Assert.Equal(new[] { "ok a", "close b", "ok c" }, calls);
        Assert.Empty(Boxes());
    }

    [Fact]
    public void ANewMessageBoxReplacesTheOneOpen()
    {
        Scene();
        MessageBoxPrefab();

        MessageBoxCtrl.ShowUp("first", null);
        MessageBoxCtrl first = MessageBoxCtrl.instance;
        MessageBoxCtrl.ShowUp("second", () => { }, () => { });
        Host.Step();

        Assert.False(first);
        MessageBoxCtrl box = Boxes().Single();
        Assert.Same(MessageBoxCtrl.instance, box);
        Assert.Equal("second", Label(box, "messagelb"));
    }

    [Fact]
    public void CoinPackAddsCoinsAndTwentyMagazinesForGunsFourToFifteen()
    {
        Scene();
        OpenListeningPanels();
        Prefab<CoinPopup>("UIPrefabs/MainMenu/CoinPopup", "");
        CoinPopup.OpenCoinPopup();
        GameObject popup = Under(UIManager.popupRoot, "CoinPopup").Single();
        int[] before = Enumerable.Range(1, 16).Select(Stock).ToArray();

        popup.GetComponent<CoinPopup>().Purchase();
        Host.Step();

        Assert.Equal(31000, LocalDataService.GetPlayerInfo().coin);
        Assert.Equal("31000", Label(UIManager.currentCommonPanel, "coin"));
        for (int id = 1; id <= 16; id++)
        {
            Assert.Equal(before[id - 1] + (id >= 4 && id <= 15 ? 20 * Magazine(id) : 0), Stock(id));
        }
        Assert.False(popup);
    }

    [Fact]
    public void DiamondPackAddsDiamondsPiecesAndMaterialsAndRefreshesThePanels()
    {
        Scene();
        OpenListeningPanels();
        EquipmentUIManager equipment = OpenEquipmentPanel();
        Prefab<DiamondPopup>("UIPrefabs/MainMenu/DiamondPopup", "");
        DiamondPopup.OpenDiamondPopup();
        GameObject popup = Under(UIManager.popupRoot, "DiamondPopup").Single();
        Transform materials = UIManager.uiPanelDic[6]["grid2"].target.transform;
        int listed = materials.childCount;

        popup.GetComponent<DiamondPopup>().Purchase();
        Host.Step();

        PlayerInfo info = LocalDataService.GetPlayerInfo();
        Assert.Equal(510, info.diamond);
        Assert.Equal(5, info.weaponpiece);
        Assert.Equal("510", Label(UIManager.currentCommonPanel, "diamond"));
        Assert.All(Enumerable.Range(96, 5), id => Assert.Equal(30, LocalDataService.GetDyMaterialByStId(id).num));
        Assert.Equal(listed + 5, materials.childCount);
        Assert.Equal("[32FF16FF]30[-]/1", Label(equipment, "material2num"));
        Assert.False(popup);
    }

    [Fact]
    public void ClosingTheNoobGiftLeavesTheUpgradeEffect()
    {
        Scene();
        Prefab<NoobGift>("UIPrefabs/MainMenu/NoobGift", "");
        Host.RegisterResource("New/Effect/UI/Effect_UpgradeSuccess", Host.NewPrefab("Effect_UpgradeSuccess"));
        GameCtrlBase gift = NoobGift.OpenNoobGift();

        gift.Close();
        Host.Step();

        Assert.False(gift);
        Assert.Single(Under(UIManager.uiRoot, "Effect_UpgradeSuccess(Clone)"));
    }

    [Fact]
    public void PurchaseEffectShowsTheItemsIconThenGoes()
    {
        Scene();
        GameObject parent = new GameObject("PopupUIParent");
        Prefab<UIPurchaseEffect>("New/Effect/UI/Effect_PurchaseSuccess", "icon:UISprite.spriteName");

        UIEffectManager.ShowPurchaseSuccessEffect(UIPurchaseEffect.ItemType.money, 5);
        UIPurchaseEffect effect = Under(parent, "UIPurchaseEffect").Single().GetComponent<UIPurchaseEffect>();
        Assert.Equal("coin", TestHost.Widget<UISprite>(effect, "icon").spriteName);

        Host.RunFor(1.3f);
        Assert.False(effect);
    }

    // ---- shop ----

    static ShopUIManager OpenShop()
    {
        ShopUIManager shop = Prefab<ShopUIManager>("UIPrefabs/MainMenu/ShopPanel", Each("subpanel{0} select{0}", 1, 3));
        for (int p = 2; p <= 3; p++)
        {
            shop["subpanel" + p].target.gameObject.SetActive(false);
            for (int i = 0; i < 8; i++)
            {
                BoxCollider button = Child<BoxCollider>(shop["subpanel" + p].target, "item" + i);
                Node(button, "soldout").gameObject.SetActive(false);
            }
        }
        return (ShopUIManager)ShopUIManager.OpenShopPanel();
    }

    static GameObject ShopItem(ShopUIManager shop, int record)
    {
        return shop["subpanel" + (record < 8 ? 2 : 3)].target.transform.GetChild(record % 8).gameObject;
    }

    [Fact]
    public void ShopOpensOnTheWeaponsAndBuysDiamondsAndCoins()
    {
        Scene();
        ShopUIManager shop = OpenShop();
        Assert.True(shop["subpanel2"].target.gameObject.activeSelf);
        Assert.True(ShopItem(shop, 0).GetComponent<BoxCollider>().enabled);

        shop.BuyMoney("4");
        shop.BuyMoney("8");
        shop.OpenSubPanel("1");

        PlayerInfo info = LocalDataService.GetPlayerInfo();
        Assert.Equal(460, info.diamond);
        Assert.Equal(10000, info.coin);
        Assert.Equal("10000", Label(UIManager.currentCommonPanel, "coin"));
        Assert.True(shop["subpanel1"].target.gameObject.activeSelf);
        Assert.False(shop["select2"].target.gameObject.activeSelf);
    }

    [Fact]
    public void ExchangingDiamondsForCoinsAndTheRefusalWhenShort()
    {
        Scene();
        MessageBoxPrefab();
        ShopUIManager shop = OpenShop();
        UIManager.playerInfo.diamond = 12;

        shop.BuyMoney("5");
        Assert.Equal(2, LocalDataService.GetPlayerInfo().diamond);
        Assert.Equal(1200, LocalDataService.GetPlayerInfo().coin);

        shop.BuyMoney("5");
        Assert.Equal("火币不足!", Label(MessageBoxCtrl.instance, "messagelb"));
        Assert.Equal(2, UIManager.playerInfo.diamond);
        Assert.Equal(1200, UIManager.playerInfo.coin);
        Assert.Equal(1200, LocalDataService.GetPlayerInfo().coin);
    }

    [Fact]
    public void BuyingAShopWeaponPaysMarksItSoldOutAndAddsFiveMagazines()
    {
        Scene();
        OpenListeningPanels();
        ShopUIManager shop = OpenShop();
        int before = Stock(1);

        shop.BuyWeapon("1");

        Assert.Equal(0, LocalDataService.GetPlayerInfo().coin);
        Assert.Equal("0", Label(UIManager.currentCommonPanel, "coin"));
        Assert.Equal(0, LocalDataService.GetAllDyPurchases()[0].count);
        Assert.False(ShopItem(shop, 0).GetComponent<BoxCollider>().enabled);
        Assert.True(ShopItem(shop, 0).transform.Find("soldout").gameObject.activeSelf);
        AssertNewGun(1);
        Assert.Equal(before + 5 * Magazine(1), Stock(1));
    }

    [Fact]
    public void ShopRefusesWhenShortAndShowsSoldOutItemsWhenOpened()
    {
        Scene();
        MessageBoxPrefab();
        OpenListeningPanels();
        int guns = LocalDataService.GetAllDyGuns().Length;
        ShopUIManager shop = OpenShop();

        shop.BuyWeapon("2");
        Assert.Equal("金币不足!", Label(MessageBoxCtrl.instance, "messagelb"));
        shop.BuyWeapon("9");
        Assert.Equal("碎片不足!", Label(MessageBoxCtrl.instance, "messagelb"));
        Assert.Equal(guns, LocalDataService.GetAllDyGuns().Length);
        Assert.True(ShopItem(shop, 1).GetComponent<BoxCollider>().enabled);

        shop.BuyMoney("8");
        shop.BuyWeapon("2");
        shop = OpenShop();
        Assert.False(ShopItem(shop, 1).GetComponent<BoxCollider>().enabled);
        Assert.True(ShopItem(shop, 1).transform.Find("soldout").gameObject.activeSelf);
        Assert.True(ShopItem(shop, 2).GetComponent<BoxCollider>().enabled);
    }
}
