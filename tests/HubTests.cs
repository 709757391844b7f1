using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

/// <summary>
/// Issue 7: the managers that live on from the first scene (Exit, GameAudioManager), the Loading screen, the menu
/// hub with its daily reset, and the bottom bar.
/// </summary>
public class HubTests
{
    /// <summary>The audio sources of the running objects (the engine stand-in's object list).</summary>
    static AudioSource[] Sources()
    {
        var objects = (List<GameObject>)TestHost.FindType("UnityEngine.Engine").GetField("objects", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
        return objects.Select(o => o.GetComponent<AudioSource>()).Where(s => s != null).ToArray();
    }

    const string Menu = "UIPrefabs/MainMenu/";

    /// <summary>Every prefix joined with every suffix, space-separated: Each("a b", "1 2") is "a1 a2 b1 b2".</summary>
    static string Each(string prefixes, string suffixes)
    {
        return string.Join(" ", prefixes.Split(' ').SelectMany(p => suffixes.Split(' ').Select(x => p + x)));
    }

    /// <summary>
    /// Registers a prefab under path: T on its root with the keys (TestHost.Screen's syntax, space-separated; "key/n"
    /// gives that widget n children), and a new tween or widget in each of T's tween and widget fields.
    /// </summary>
    internal static T Prefab<T>(string path, string keys) where T : GameCtrlBase
    {
        GameObject root = Host.NewPrefab(path.Substring(path.LastIndexOf('/') + 1));
        T panel = root.AddComponent<T>();
        string[] specs = keys.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        panel.onSceneItems = TestHost.Screen<GameCtrlBase>(root, specs.Select(k => k.Split('/')[0]).ToArray()).onSceneItems;
        foreach (string[] spec in specs.Where(k => k.Contains('/')).Select(k => k.Split('/')))
        {
            Transform parent = panel[spec[0].Split(':')[0]].target.transform;
            for (int i = 0; i < int.Parse(spec[1]); i++)
            {
                Child(parent, "c" + i).localPosition = Vector3.right * 100 * i;
            }
        }
        foreach (FieldInfo f in typeof(T).GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
            .Where(f => typeof(UITweener).IsAssignableFrom(f.FieldType) || typeof(UIWidget).IsAssignableFrom(f.FieldType)))
        {
            f.SetValue(panel, typeof(GameObject).GetMethod("AddComponent").MakeGenericMethod(f.FieldType).Invoke(Child(root.transform, f.Name).gameObject, null));
        }
        Host.RegisterResource(path, root);
        return panel;
    }

    internal static Transform Child(Transform parent, string name)
    {
        Transform t = new GameObject(name).transform;
        t.parent = parent;
        return t;
    }

    /// <summary>
    /// The 'UI' scene: its roots, the audio manager from the first scene, the prefabs of the eight panels, their items and
    /// the bottom bar, and UIManager; runs the frame in which UIManager starts.
    /// </summary>
    static UIManager Hub()
    {
        new GameObject("GameAudioManager").AddComponent<GameAudioManager>();
        new GameObject("UI Root");
        new GameObject("Popup Root");
        Prefab<MainMenuUIManager>(Menu + "MainMenuPanel", "chapter");
        Prefab<NoobGift>(Menu + "NoobGift", "");
        Prefab<MapUIManager>(Menu + "MapPanel", "mapGrid mapPanelOffset mapPanelPos");
        Prefab<MapItem>(Menu + "MapItem", "stargrid starbg icon chapter name difficulty difficultycolor btn_enter mission stars");
        WeaponUIManager weapons = Prefab<WeaponUIManager>(Menu + "WeaponPanel", "3dui:UISprite weapon1 weapon2 " + Each("weaponGrid", "1 2 3 4 5 6") + " "
            + Each("weapon1 weapon2", "upgradebtn atk hit cri leth atkspeed bullet reload stability level icon name type quality qualitycolor qualitypos btnlabel bulletname bulletcount bulleticon bulletprice"));
        weapons.weaponBulletBtn = new[] { Child(weapons.transform, "bullet1").gameObject, Child(weapons.transform, "bullet2").gameObject };
        Prefab<WeaponItem>(Menu + "WeaponItem", "bag1 bag2 quality frame icon name");
        EquipmentUIManager equipment = Prefab<EquipmentUIManager>(Menu + "EquipmentPanel", "character 3dui name quality qualitycolor qualitypos type icon blackstar stars "
            + "property1name property1value property2 property2name property2value upgrade max materials price upgradeBtnbg upgradeBtnlabel upgradeEffect "
            + Each("equip1 equip2 equip3 equip4", "stars name quality qualitycolor qualitypos icon reminder") + " material1 material2 material3 " + Each("material1 material2 material3", "icon name num"));
        foreach (var stars in new[] { equipment.star1TAList, equipment.star2TAList, equipment.star3TAList, equipment.star4TAList })
        {
            stars.Add(Child(equipment.transform, "star").gameObject.AddComponent<TweenAlpha>());
        }
        GameObject player = Host.NewPrefab("Sakura_UI");
        UIPlayerCtrl playerCtrl = player.AddComponent<UIPlayerCtrl>();
        playerCtrl.animator = player.AddComponent<Animator>();
        playerCtrl.weapons = Child(player.transform, "weapons");
        Child(playerCtrl.weapons, "Weapon1");
        Host.RegisterResource("New/Player/Sakura/Sakura_UI", player);
        Prefab<ComposeUIManager>(Menu + "ComposePanel", "composeMaterialGrid/5 3dui composeBtnbg composeBtnlabel composeBtnEffect "
            + Each("tag", "1bgcolor 1labelcolor") + " " + Each("materialPanel", "1 2 3 4 5"));
        Prefab<MaterialInfoItem>(Menu + "MaterialInfoItem", "info typebase btn_cancel base");
        Prefab<StoreUIManager>(Menu + "StorePanel", "grid1 name quality type icon " + Each("tag1", "bgcolor labelcolor") + " subPanel1");
        Prefab<StoreItem>(Menu + "StoreItem", "quality frame icon name");
        Prefab<SignUpUIManager>(Menu + "SignUpPanel", Each("day1 day2 day3 day4 day5 day6 day7", "gain gained") + " subpanel1 btn1 buyvip gainvip gainedvip vipleftday");
        ShopUIManager shop = Prefab<ShopUIManager>(Menu + "ShopPanel", "subpanel2/8 select2 subpanel3/8");
        foreach (Transform item in new[] { "subpanel2", "subpanel3" }.SelectMany(k => Enumerable.Range(0, 8).Select(i => shop[k].target.transform.GetChild(i))))
        {
            item.gameObject.AddComponent<BoxCollider>();
            Child(item, "soldout");
        }
        Prefab<CommonUIManager>(Menu + "CommonPanel", "weaponpiece coin diamond btnGrid/8 "
            + Each("labelcolor", "1:UILabel.color 3:UILabel.color 4:UILabel.color 5:UILabel.color"));
        UIManager hub = TestHost.Screen<UIManager>(null);
        Host.Step();
        return hub;
    }

    [Fact]
    public void ExitQuitsOnEscapeOrBackspaceAndOutlivesTheScene()
    {
        TestHost.FreshSave();
        Host.RegisterScene("UI", null);
        new GameObject("Exit").AddComponent<Exit>();
        Host.Step();
        UnityEngine.SceneManagement.SceneManager.LoadScene("UI");
        Host.Step();
        Assert.Empty(Host.AndroidCalls);

        Host.SetKey(KeyCode.Escape, true);
        Host.Step(2);
        Host.SetKey(KeyCode.Escape, false);
        Host.SetKey(KeyCode.Backspace, true);
        Host.Step();

        Assert.Equal(new[] { "Quit", "Quit" }, Host.AndroidCalls);
    }

    [Fact]
    public void AudioPlaysClipsOnceLoopsTheMusicAndFollowsTheProfile()
    {
        TestHost.FreshSave();
        Host.RegisterScene("UI", null);
        GameAudioManager audio = new GameObject("GameAudioManager").AddComponent<GameAudioManager>();
        UnityEngine.SceneManagement.SceneManager.LoadScene("UI");
        Host.Step();
        Assert.True(audio != null && GameAudioManager.instance == audio);
        Assert.False(GameAudioManager.SoundLock);
        int before = Sources().Length;

        GameAudioManager.PlayAudio("ui_click");
        GameAudioManager.PlayBGM("ui_start");
        AudioSource[] once = Sources().Skip(before).ToArray();
        Assert.Equal(new[] { "ui_click", "ui_start" }, once.Select(s => s.clip.name));
        Assert.All(once, s => Assert.True(s.isPlaying && !s.loop));
        Host.Step(2);
        Assert.All(once, s => Assert.True(s == null));

        GameAudioManager.bgm = GameAudioManager.PlayLoopBGM("bgm_ui");
        Assert.True(GameAudioManager.bgm.loop && GameAudioManager.bgm.isPlaying && !GameAudioManager.bgm.mute);
        Assert.Equal(0.5f, GameAudioManager.bgm.volume);
        PlayerInfo info = LocalDataService.GetPlayerInfo();
        info.music = false;
        LocalDataService.UpdatePlayerInfo(info);
        GameAudioManager.UpdateBGMVolume();
        Assert.True(GameAudioManager.bgm.mute);

        // A profile with sounds off: the next manager locks the one-shot sounds.
        UnityEngine.Object.Destroy(audio.gameObject);
        Host.Step();
        info.sound = false;
        LocalDataService.UpdatePlayerInfo(info);
        new GameObject("GameAudioManager").AddComponent<GameAudioManager>();
        Assert.True(GameAudioManager.SoundLock);
        before = Sources().Length;
        GameAudioManager.PlayAudio("ui_click");
        Assert.Equal(before, Sources().Length);
    }

    [Fact]
    public void LoadingFillsTheBarThenActivatesTheNextScene()
    {
        TestHost.FreshSave();
        Loading loading = null;
        Host.RegisterScene("Loading", () =>
        {
            loading = TestHost.Screen<Loading>(null, "tips", "info", "map:UISprite.spriteName", "head:UISprite.spriteName",
                "loading:UISprite.width", "loadinglabel", "loadinglabelcolor:UILabel.color", "loading76:Transform.localEulerAngles");
            loading.head = TestHost.Widget<UISprite>(loading, "head");
            loading.loading76 = loading.gameObject.AddComponent<Animator>();
        });
        bool shooting = false;
        Host.RegisterScene("Shooting2D", () => shooting = true);
        new GameObject("GameAudioManager").AddComponent<GameAudioManager>();
        Loading.NextScene = "Shooting2D";

        Loading.EnterLoadingScene();
        Host.Step(2);

        Assert.Equal("Loading", Host.LastLoadedScene);
        Assert.Contains(TestHost.Widget<UILabel>(loading, "tips").text, TestHost.Get<string[]>(loading, "tips"));
        int map = int.Parse(TestHost.Widget<UISprite>(loading, "map").spriteName.Substring(3));
        Assert.InRange(map, 1, 20);
        Assert.Equal(LocalDataService.GetStMapById(map).target_cn, TestHost.Widget<UILabel>(loading, "info").text);
        Assert.Equal(800, loading.head.height);
        Assert.Contains(Sources(), s => s.clip.name == "ui_loading" && s.loop);

        // 20 a frame up to 1000 while the load waits at 0.9, then 5 a frame up to 1290.
        UILabel label = TestHost.Widget<UILabel>(loading, "loadinglabel");
        Assert.Equal(20, TestHost.Widget<UISprite>(loading, "loading").width);
        Assert.Equal("2%", label.text);
        Assert.Equal(new Color(1, 1, 1), TestHost.Widget<UILabel>(loading, "loadinglabelcolor").color);
        Host.Step(31);
        Assert.Equal("50%", label.text);
        Assert.Equal(new Color(1, 1, 1), TestHost.Widget<UILabel>(loading, "loadinglabelcolor").color);
        Host.Step();
        Assert.Equal(new Color(0x35 / 255f, 0x35 / 255f, 0x35 / 255f), TestHost.Widget<UILabel>(loading, "loadinglabelcolor").color);
        Host.Step(17);
        Assert.Equal(1000, TestHost.Widget<UISprite>(loading, "loading").width);
        Assert.Equal("78%", label.text);
        Host.Step(28);
        Assert.Equal(1140, TestHost.Widget<UISprite>(loading, "loading").width);
        Assert.False(shooting);

        Host.Step(30);
        Assert.Equal("100%", label.text);
        Assert.True(shooting);
        Assert.Equal("Shooting2D", Host.LastLoadedScene);
        Assert.Empty(Host.Errors);
    }

    /// <summary>Changes the profile in the test's own save.</summary>
    static void Profile(Action<PlayerInfo> change)
    {
        PlayerInfo info = LocalDataService.GetPlayerInfo();
        change(info);
        LocalDataService.UpdatePlayerInfo(info);
    }

    [Fact]
    public void HubOpensTheEightPanelsTheBottomBarAndTheMusic()
    {
        TestHost.FreshSave();
        Profile(p => { p.coin = 1234; p.diamond = 56; p.weaponpiece = 7; });

        Hub();

        Assert.Empty(Host.Errors);
        Type[] panels = { typeof(MainMenuUIManager), typeof(MapUIManager), typeof(WeaponUIManager), typeof(EquipmentUIManager),
            typeof(ComposeUIManager), typeof(StoreUIManager), typeof(SignUpUIManager), typeof(ShopUIManager) };
        Assert.Equal(panels, Enumerable.Range(1, 8).Select(i => UIManager.uiPanelDic[i].GetType()));
        Assert.All(UIManager.uiPanelDic.Values, p => Assert.Same(GameObject.Find("UI Root").transform, p.transform.parent));
        Assert.Equal(Vector3.zero, UIManager.uiPanelDic[1].transform.localPosition);
        Assert.All(Enumerable.Range(2, 7), i => Assert.Equal(Vector3.right * 7500, UIManager.uiPanelDic[i].transform.localPosition));
        CommonUIManager bar = UIManager.currentCommonPanel;
        Assert.Equal(new[] { "7", "1234", "56" }, new[] { "weaponpiece", "coin", "diamond" }.Select(k => TestHost.Widget<UILabel>(bar, k).text));
        Assert.Equal(Color.white, TestHost.Widget<UILabel>(bar, "labelcolor1").color);
        Assert.True(GameAudioManager.bgm.loop && GameAudioManager.bgm.isPlaying);
        Assert.Equal("bgm_ui", GameAudioManager.bgm.clip.name);
        // A first visit (lastLoginDay 0) is a new day: today is stored.
        PlayerInfo saved = LocalDataService.GetPlayerInfo();
        Assert.Equal((DateTime.Now.DayOfYear, DateTime.Now.Year), (saved.lastLoginDay, saved.lastLoginYear));
    }

    [Fact]
    public void DailyResetTakesTheDaysPassedOffTheVipDays()
    {
        TestHost.FreshSave();
        int today = DateTime.Now.DayOfYear;
        Profile(p => { p.lastLoginDay = today - 3; p.lastLoginYear = DateTime.Now.Year; p.vipleftday = 10; p.signDay = 3; p.isSignUped = true; p.vipRewardGained = true; });

        Hub();

        PlayerInfo saved = LocalDataService.GetPlayerInfo();
        Assert.Equal(7, saved.vipleftday);
        Assert.Equal(today, saved.lastLoginDay);
        // A week under way goes on; the day's flags clear.
        Assert.Equal(3, saved.signDay);
        Assert.False(saved.isSignUped);
        Assert.False(saved.vipRewardGained);
    }

    [Fact]
    public void DailyResetAcrossTheYearRestartsAFinishedSignInWeek()
    {
        TestHost.FreshSave();
        DateTime now = DateTime.Now;
        Profile(p => { p.lastLoginDay = 360; p.lastLoginYear = now.Year - 1; p.vipleftday = 400; p.signDay = 7; p.isSignUped = true; });

        Hub();

        PlayerInfo saved = LocalDataService.GetPlayerInfo();
        Assert.Equal(400 - (365 - 360) - now.DayOfYear, saved.vipleftday);
        Assert.Equal((now.DayOfYear, now.Year), (saved.lastLoginDay, saved.lastLoginYear));
        Assert.Equal(0, saved.signDay);
        Assert.False(saved.isSignUped);
    }

    [Fact]
    public void BottomBarSwitchesPanelsAndHoldsComposeWhileItAnimates()
    {
        TestHost.FreshSave();
        Hub();
        CommonUIManager bar = UIManager.currentCommonPanel;
        GameCtrlBase weapons = UIManager.uiPanelDic[3];
        GameObject view3d = weapons["3dui"].target.gameObject;

        bar.OpenPanel("3");
        Assert.Equal(Vector3.right * 7500, UIManager.uiPanelDic[1].transform.localPosition);
        Assert.Equal(Vector3.zero, weapons.transform.localPosition);
        Assert.Equal(Color.black, TestHost.Widget<UILabel>(bar, "labelcolor1").color);
        Assert.Equal(Color.white, TestHost.Widget<UILabel>(bar, "labelcolor3").color);
        Assert.Equal(300 - 103, bar.tw.transform.localPosition.x);
        bar.OpenPanel("4");
        Assert.False(view3d.activeSelf);

        // Back to the weapons: it slides in from the left, and its reopen handler runs when the slide ends.
        bar.OpenPanel("3");
        Assert.Equal(Vector3.left * 900, weapons.tweenPos.from);
        Host.RunFor(weapons.tweenPos.duration + 0.1f);
        Assert.True(view3d.activeSelf);

        bar.OpenPanel("5");
        ComposeUIManager.isComposeAnimationPlaying = true;
        try
        {
            bar.OpenPanel("1");
            Assert.Equal(5, bar.curPanelIndex);
            Assert.Equal(Vector3.right * 7500, UIManager.uiPanelDic[1].transform.localPosition);
        }
        finally
        {
            ComposeUIManager.isComposeAnimationPlaying = false;
        }
        bar.OpenPanel("1");
        Assert.Equal(Vector3.zero, UIManager.uiPanelDic[1].transform.localPosition);
        Assert.Empty(Host.Errors);
    }
}
