using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

/// <summary>
/// The menu ('UI') scene for the menu screens' tests: its objects, the prefabs of the panels, their items, popups and
/// effects (with the keys and serialized fields their code reads), the panels opened from the bottom bar, and the
/// profile and owned items a save would hold before the job.
/// </summary>
public static class MenuFixture
{
    const string Menu = "UIPrefabs/MainMenu/";

    /// <summary>The profile of the save the player brings, changed before the hub starts.</summary>
    public static void Profile(Action<PlayerInfo> change)
    {
        PlayerInfo info = LocalDataService.GetPlayerInfo();
        change(info);
        LocalDataService.UpdatePlayerInfo(info);
    }

    /// <summary>A fresh save that owns these parts (static id, count) and coins, and the hub started on it.</summary>
    public static UIManager OpenMenu(int coin, params (int stId, int num)[] parts)
    {
        TestHost.FreshSave();
        foreach (var part in parts)
        {
            OwnMaterial(part.stId, part.num);
        }
        Profile(p => p.coin = coin);
        return Hub();
    }

    /// <summary>
    /// The 'UI' scene ('UI Root', 'Popup Root', the UIManager) with the audio manager from the first scene; loads it and
    /// runs the frame in which UIManager starts. Loading the scene again restarts the hub.
    /// </summary>
    public static UIManager Hub()
    {
        Prefabs();
        new GameObject("GameAudioManager").AddComponent<GameAudioManager>();
        Host.RegisterScene("UI", () =>
        {
            new GameObject("UI Root");
            new GameObject("Popup Root");
            TestHost.Screen<UIManager>(null);
        });
        UnityEngine.SceneManagement.SceneManager.LoadScene("UI");
        Host.Step(2);
        return UIManager.instance;
    }

    /// <summary>Presses the bottom bar's button of panel index, and runs a frame.</summary>
    public static P Open<P>(int index) where P : GameCtrlBase
    {
        UIManager.currentCommonPanel.OpenPanel(index.ToString());
        Host.Step();
        return (P)UIManager.uiPanelDic[index];
    }

    public static ComposeUIManager Compose { get { return (ComposeUIManager)UIManager.uiPanelDic[5]; } }

    public static StoreUIManager Store { get { return (StoreUIManager)UIManager.uiPanelDic[6]; } }

    /// <summary>
    /// Registers a prefab under path: screen T with the keys (TestHost.Screen's syntax, space-separated; "key/n" gives
    /// that widget n children, 100 apart), and a new tween (disabled) or widget in each of T's empty tween and widget fields.
    /// </summary>
    public static T Prefab<T>(string path, string keys) where T : GameCtrlBase
    {
        string[] specs = keys.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        T screen = TestHost.Screen<T>(Host.NewPrefab(path), specs.Select(k => k.Split('/')[0]).ToArray());
        foreach (string[] spec in specs.Where(k => k.Contains('/')).Select(k => k.Split('/', ':')))
        {
            for (int i = 0; i < int.Parse(spec.Last()); i++)
            {
                Node(screen[spec[0]].target, spec[0] + i).localPosition = Vector3.right * 100 * i;
            }
        }
        foreach (FieldInfo f in typeof(T).GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
            .Where(f => f.GetValue(screen) == null && new[] { typeof(UITweener), typeof(UIWidget), typeof(UIGrid) }.Any(t => t.IsAssignableFrom(f.FieldType))))
        {
            Component c = (Component)typeof(GameObject).GetMethod("AddComponent").MakeGenericMethod(f.FieldType).Invoke(Node(screen, f.Name).gameObject, null);
            if (c is UITweener tween)
            {
                tween.enabled = false;
            }
            f.SetValue(screen, c);
        }
        Host.RegisterResource(path, screen.gameObject);
        return screen;
    }

    public static Transform Node(Component parent, string name)
    {
        GameObject go = new GameObject(name);
        go.transform.parent = parent.transform;
        return go.transform;
    }

    /// <summary>The format filled with 1..count and each of the parts: Each("a{0}{1}", 2, "x y") is "a1x a1y a2x a2y".</summary>
    static string Each(string format, int count, string parts = "")
    {
        return string.Join(" ", Enumerable.Range(1, count).SelectMany(i => parts.Split(' ').Select(p => string.Format(format, i, p))));
    }

    static void Hide(GameCtrlBase screen, string keys)
    {
        foreach (string key in keys.Split(' '))
        {
            screen[key].target.gameObject.SetActive(false);
        }
    }

    static void Prefabs()
    {
        const string item = "quality:UISprite.color frame:UISprite.color icon:UISprite.spriteName name select:Transform ";

        // Main menu, map and mission, sign-in, shop.
        Hide(Prefab<MainMenuUIManager>(Menu + "MainMenuPanel", "chapter weaponname " + Each("weapon{0} weaponindex{0}:UISprite.color", 4)),
            "weapon2 weapon3 weapon4");
        Prefab<NoobGift>(Menu + "NoobGift", "");
        Prefab<MapUIManager>(Menu + "MapPanel", "mapGrid:UIGrid.repositionNow mapPanelOffset:UIPanel.clipOffset mapPanelPos:Transform.localPosition");
        Prefab<MapItem>(Menu + "MapItem", "stars:Transform stargrid:UIGrid.repositionNow/3 starbg:Transform icon:UISprite.spriteName chapter "
            + "name difficulty difficultycolor:UILabel.color btn_enter:Transform mission gift:Transform");
        Prefab<MissionUIManager>(Menu + "MissionPanel", "chapter star1 star2 star3 missioninfo icon:UISprite.spriteName root:Transform "
            + Each("reward{0}:Transform rewardicon{0}:UISprite.spriteName rewardname{0} rewardquality{0} rewardqualitycolor{0}:UILabel.color "
            + "rewardqualitypos{0}:Transform.localPosition rewardtype{0}", 4));
        Prefab<SignUpUIManager>(Menu + "SignUpPanel", "buyvip:Transform gainvip:Transform gainedvip:Transform vipleftday "
            + Each("day{0}gain:Transform day{0}gained:Transform", 7) + " " + Each("subpanel{0}:Transform btn{0}:UISprite.color", 3));
        ShopUIManager shop = Prefab<ShopUIManager>(Menu + "ShopPanel", Each("subpanel{0} select{0}", 3).Replace("subpanel2", "subpanel2/8").Replace("subpanel3", "subpanel3/8"));
        foreach (string panel in new[] { "subpanel2", "subpanel3" })
        {
            shop[panel].target.gameObject.SetActive(false);
            for (int i = 0; i < 8; i++)
            {
                Transform button = shop[panel].target.transform.GetChild(i);
                button.gameObject.AddComponent<BoxCollider>();
                Node(button, "soldout").gameObject.SetActive(false);
            }
        }

        // Weapon panel, its items and the weapon models.
        WeaponUIManager weapon = Prefab<WeaponUIManager>(Menu + "WeaponPanel", "weapon1 weapon2 3dui expgrid:UIGrid.repositionNow "
            + "upgradeprice upgradeBtnbg upgradeBtnlabel upgradeEffect upgradeEffectParent weapon3icon weapon3name weapon3type weapon3level weapon3exp "
            + Each("weaponGrid{0}:UIGrid.repositionNow", 6) + " "
            + Each("weapon{0}{1}", 2, "btn upgradebtn atk hit cri leth atkspeed bullet reload stability level icon name type quality qualitycolor "
            + "qualitypos btnlabel bulletname bulletcount bulleticon bulletprice atkdelta hitdelta cridelta lethdelta atkspeeddelta bulletdelta "
            + "reloaddelta stabilitydelta").Replace("qualitycolor", "qualitycolor:UISprite.color"));
        Hide(weapon, "weapon1upgradebtn weapon2upgradebtn upgradeEffect");
        weapon.weaponBulletBtn = new[] { Node(weapon, "bulletbtn1").gameObject, Node(weapon, "bulletbtn2").gameObject };
        Hide(Prefab<WeaponItem>(Menu + "WeaponItem", item + "bag1 bag2"), "bag1 bag2 select");
        Hide(Prefab<ExpCardItem>(Menu + "ExpCardItem", item + "count"), "select");
        for (int id = 1; id <= 16; id++)
        {
            Host.RegisterResource("UIPrefabs/Weapon/Weapon" + id, Host.NewPrefab("Weapon" + id));
        }

        // Equipment panel, with the 3D role preview it shows: one model per static gun id under "weapons".
        EquipmentUIManager equipment = Prefab<EquipmentUIManager>(Menu + "EquipmentPanel", "character 3dui name quality qualitycolor qualitypos "
            + "type icon blackstar stars:UIGrid.repositionNow/5 property1name property1value property2 property2name property2value upgrade max "
            + "materials:UIGrid.repositionNow price upgradeBtnbg upgradeBtnlabel upgradeEffect " + Each("material{0}{1}", 3, " icon name num") + " "
            + Each("equip{0}{1}", 4, "stars:UIGrid.repositionNow/5 name quality qualitycolor qualitypos icon reminder select"));
        Hide(equipment, "equip2select equip3select equip4select");
        foreach (List<TweenAlpha> stars in new[] { equipment.star1TAList, equipment.star2TAList, equipment.star3TAList, equipment.star4TAList })
        {
            stars.Add(Node(equipment, "star").gameObject.AddComponent<TweenAlpha>());
        }
        GameObject player = Host.NewPrefab("Sakura_UI");
        UIPlayerCtrl ctrl = player.AddComponent<UIPlayerCtrl>();
        ctrl.animator = player.AddComponent<Animator>();
        ctrl.weapons = Node(ctrl, "weapons");
        for (int i = 1; i <= 16; i++)
        {
            Node(ctrl.weapons, "weapon" + i).gameObject.SetActive(false);
        }
        Host.RegisterResource("New/Player/Sakura/Sakura_UI", player);

        // Compose panel, its list items, slots, select effect, result and tips popups.
        ComposeUIManager compose = Prefab<ComposeUIManager>(Menu + "ComposePanel", Each("materialGrid{0}:UIGrid.repositionNow tag{0}bgcolor:UISprite.color "
            + "tag{0}labelcolor:UILabel.color materialPanel{0}:Transform arrow{0}:Transform", 5) + " composeMaterialGrid:Transform/5 "
            + "composeBtnbg:UISprite.color composeBtnlabel:UILabel.color composeBtnEffect:Transform 3dui:Transform composeready:Transform "
            + "composing:Transform 3dcomposing:Transform 3dgunpart:Transform/5 3dgunbase:Transform/5");
        for (int i = 0; i < 5; i++)
        {
            compose["3dgunpart"].target.transform.GetChild(i).gameObject.AddComponent<MeshRenderer>();
        }
        Prefab<MaterialListItem>(Menu + "MaterialListItem", item + "num");
        Prefab<MaterialInfoItem>(Menu + "MaterialInfoItem", "info:Transform typebase btn_cancel:Transform base:UISprite.color name type quality "
            + "qualitycolor:UILabel.color qualitypos:Transform.localPosition icon:UISprite.spriteName progress:UISprite.fillAmount successed:Transform failed:Transform");
        GameObject effect = Host.NewPrefab("Effect_SelectMaterial");
        TweenPosition flight = effect.AddComponent<TweenPosition>();
        flight.enabled = false;
        flight.onFinished.Add(new EventDelegate(effect.AddComponent<UISelectMaterialEffect>().OnFinished));
        Host.RegisterResource("New/Effect/UI/Effect_SelectMaterial", effect);
        Prefab<ComposeResultPopup>(Menu + "ComposeResultPopup", "content contentpos:Transform.localPosition 3dgun:Transform");
        Hide(Prefab<ComposeTipsPopup>(Menu + "ComposeTipsPopup", Each("tip{0}:Transform", 3)), "tip1 tip2 tip3");

        // Storage panel and its items; each grid sits in a clipped scroll view.
        StoreUIManager store = Prefab<StoreUIManager>(Menu + "StorePanel", Each("grid{0}:UIGrid.repositionNow tag{0}bgcolor:UISprite.color "
            + "tag{0}labelcolor:UILabel.color subPanel{0}:Transform", 2) + " name quality qualitycolor:UILabel.color type icon:UISprite.spriteName "
            + "qualitypos:Transform.localPosition");
        foreach (string key in new[] { "grid1", "grid2" })
        {
            Transform view = Node(store, "scroll" + key);
            view.gameObject.AddComponent<UIPanel>();
            store[key].target.transform.parent = view;
        }
        Prefab<StoreItem>(Menu + "StoreItem", item);

        // Bottom bar, message box, popups and effects.
        Prefab<CommonUIManager>(Menu + "CommonPanel", "weaponpiece coin diamond btnGrid:Transform/9 " + Each("labelcolor{0}:UILabel.color", 8));
        Prefab<MessageBoxCtrl>(Menu + "MessageBox", "messagelb CloseBtn OkBtnLabel");
        Prefab<WeaponPopup>(Menu + "WeaponPopup", "name type attackpower attackspeed lethality bullet bulleticon:UISprite.spriteName armo");
        Prefab<CoinPopup>(Menu + "CoinPopup", "");
        Prefab<DiamondPopup>(Menu + "DiamondPopup", "");
        Prefab<UIPurchaseEffect>("New/Effect/UI/Effect_PurchaseSuccess", "icon:UISprite.spriteName");
        foreach (string name in new[] { "Effect_UpgradeSuccess", "Effect_Button", "Effect_EquipmentLevelUp" })
        {
            Host.RegisterResource("New/Effect/UI/" + name, Host.NewPrefab(name));
        }
    }

    // ---- reading the screens ----

    public static string Text(GameCtrlBase screen, string key)
    {
        return TestHost.Widget<UILabel>(screen, key).text;
    }

    public static bool Shown(GameCtrlBase screen, string key)
    {
        return screen[key].target.gameObject.activeSelf;
    }

    public static string Message()
    {
        return MessageBoxCtrl.instance ? Text(MessageBoxCtrl.instance, "messagelb") : null;
    }

    public static I[] Items<I>(GameCtrlBase screen, string key) where I : Component
    {
        Transform grid = screen[key].target.transform;
        return Enumerable.Range(0, grid.childCount).Select(i => grid.GetChild(i).GetComponent<I>()).Where(i => i).ToArray();
    }

    public static GameObject[] Under(GameObject root, string name)
    {
        return Enumerable.Range(0, root.transform.childCount).Select(i => root.transform.GetChild(i).gameObject)
            .Where(go => go && go.name == name).ToArray();
    }

    /// <summary>A level started: the Loading scene asked for, then that level of the story in normal difficulty.</summary>
    public static void AssertLevelStart(int level)
    {
        Assert.Equal("Loading", Host.LastLoadedScene);
        Assert.Equal("Shooting2D", Loading.NextScene);
        Assert.Equal(PLAY_MODE_ENUM.play_mode_customs, UIManager.gameData.GameMode);
        Assert.Equal(Difficulty_Type_Enum.E_Normal, UIManager.gameData.Difficulty);
        Assert.Equal(level, UIManager.gameData.CurrentLevel);
    }

    // ---- the compose job's steps ----

    /// <summary>Picks the owned part on its tab, and lets the select effect fly into the slot.</summary>
    public static void PutInSlot(int stId)
    {
        StMaterial st = LocalDataService.GetStMaterialById(stId);
        Compose.SelectMaterialType(st.part.ToString());
        MaterialListItem item = Compose["materialGrid" + st.part].target.GetComponentsInChildren<MaterialListItem>()
            .First(x => x.stMaterial.id == stId);
        Host.Send(item.gameObject, "Select");
        Host.RunUntil(() => Slot(st.part).stMaterial?.id == stId, 60);
    }

    public static MaterialInfoItem Slot(int part)
    {
        return Compose["composeMaterialGrid"].target.transform.GetChild(part - 1).GetComponentsInChildren<MaterialInfoItem>()[0];
    }

    /// <summary>Presses compose with the test's seed and plays the animation until the result popup shows.</summary>
    public static ComposeResultPopup RunCompose(int seed)
    {
        // A popup closed just before goes at the end of this frame.
        Host.Step();
        Host.Seed(seed);
        Compose.Compose();
        Host.RunUntil(() => GameObject.Find("ComposeResultPopup") != null, 1000);
        return GameObject.Find("ComposeResultPopup")?.GetComponent<ComposeResultPopup>();
    }

    // ---- what the save holds before the job (won or bought in other jobs) ----

    public static DyGun OwnGun(int stId, int level = 1, int exp = 0)
    {
        StGun st = LocalDataService.GetStGunById(stId);
        Func<string, float> first = s => float.Parse(s.Split(',')[0]);
        LocalDataService.InsertDyGun(new DyGun
        {
            stgun_id = stId, name = st.name_cn, level = level, exp = exp, attackdamage = first(st.attackdamage), hitrating = first(st.hitrating),
            criticalstrike = first(st.criticalstrike), criticalstrikedamage = first(st.criticalstrikedamage), lethality = first(st.lethality),
            attackspeed = st.attackspeed, bulletcount = (int)first(st.bulletcount), reloadtime = first(st.reloadtime),
            stability = first(st.stability), range = st.range
        });
        return LocalDataService.GetLastDyGun();
    }

    public static void OwnExpCard(int stId, int count)
    {
        LocalDataService.InsertDyExpCar(new DyExpCard { st_id = stId, count = count });
    }

    public static void OwnMaterial(int stId, int num)
    {
        LocalDataService.InsertDyMaterial(new DyMaterial { st_id = stId, num = num });
    }
}
