/*
 * Covers the managers that stay alive across scenes, the loading screen, the menu hub and its
 * bottom bar. Each test starts from a fresh save, or from MenuFixture's hub. It registers the
 * scenes it needs with Host, adds components, advances frames with Host.Step or RunFor, and then
 * checks widgets, the saved profile, recorded phone calls and logged errors.
 * GameAudioManager.instance, bgm, SoundLock, UIManager.uiPanelDic and Loading.NextScene are
 * static, so their values carry from one step of a test to the next. The order of steps inside
 * each test matters.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;
using static MenuFixture;

/// <summary>
/// Issue 7: the managers that live on from the first scene (Exit, GameAudioManager), the Loading screen, the menu
/// hub with its daily reset, and the bottom bar. The hub's scene is MenuFixture's.
/// </summary>
public class HubTests
{
    /// <summary>The audio sources of the running objects (the engine stand-in's object list).</summary>
    static AudioSource[] Sources()
    {
        // Reads the engine's private static object list by reflection. The cast must match the
        // field's type, or the call throws. Tests count this list before and after a call to find
        // the audio sources that the call created.
        var objects = (List<GameObject>)TestHost.FindType("UnityEngine.Engine").GetField("objects", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
        // Objects without an AudioSource are dropped and list order is kept. Sources made after a
        // count therefore sit at the end, which is why the tests use Skip(before).
        return objects.Select(o => o.GetComponent<AudioSource>()).Where(s => s != null).ToArray();
    }

    [Fact]
    public void ExitQuitsOnEscapeOrBackspaceAndOutlivesTheScene()
    {
        TestHost.FreshSave();
        Host.RegisterScene("UI", null);
        // The Exit object exists before the "UI" scene loads, so any key response after the load
        // shows that it survived the scene change.
        new GameObject("Exit").AddComponent<Exit>();
        Host.Step();
        UnityEngine.SceneManagement.SceneManager.LoadScene("UI");
        Host.Step();
        // No key has been pressed yet, so no phone call may have been made.
        Assert.Empty(Host.AndroidCalls);

        // Escape stays down for two frames and Backspace for one. The test expects exactly two
        // Quit calls in total.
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
        // The manager is made before the scene load. The check that follows shows that it survived
        // the load and became the static instance.
        GameAudioManager audio = new GameObject("GameAudioManager").AddComponent<GameAudioManager>();
        UnityEngine.SceneManagement.SceneManager.LoadScene("UI");
        Host.Step();
        Assert.True(audio != null && GameAudioManager.instance == audio);
        Assert.False(GameAudioManager.SoundLock);
        // Taken as a baseline so that only the sources made by the next two calls are compared.
        int before = Sources().Length;

        GameAudioManager.PlayAudio("ui_click");
        GameAudioManager.PlayBGM("ui_start");
        AudioSource[] once = Sources().Skip(before).ToArray();
        Assert.Equal(new[] { "ui_click", "ui_start" }, once.Select(s => s.clip.name));
        // One-shot clips and PlayBGM both give sources that play without looping.
        Assert.All(once, s => Assert.True(s.isPlaying && !s.loop));
        Host.Step(2);
        // Two frames later those sources are gone. A destroyed Unity object compares equal to
        // null.
        Assert.All(once, s => Assert.True(s == null));

        // PlayLoopBGM only returns the source; the test stores it in bgm itself, and
        // UpdateBGMVolume later acts on that field.
        GameAudioManager.bgm = GameAudioManager.PlayLoopBGM("bgm_ui");
        Assert.True(GameAudioManager.bgm.loop && GameAudioManager.bgm.isPlaying && !GameAudioManager.bgm.mute);
        Assert.Equal(0.5f, GameAudioManager.bgm.volume);
        PlayerInfo info = LocalDataService.GetPlayerInfo();
        info.music = false;
        LocalDataService.UpdatePlayerInfo(info);
        // UpdateBGMVolume rereads the saved profile, so the music=false just saved mutes the
        // looping source.
        GameAudioManager.UpdateBGMVolume();
        Assert.True(GameAudioManager.bgm.mute);

        // A profile with sounds off: the next manager locks the one-shot sounds.
        UnityEngine.Object.Destroy(audio.gameObject);
        // The frame step lets the destroy finish before a second manager is created.
        Host.Step();
        info.sound = false;
        LocalDataService.UpdatePlayerInfo(info);
        // The new manager reads sound=false from the saved profile when it is created, so
        // SoundLock is set without any further call.
        new GameObject("GameAudioManager").AddComponent<GameAudioManager>();
        Assert.True(GameAudioManager.SoundLock);
        before = Sources().Length;
        GameAudioManager.PlayAudio("ui_click");
        // With SoundLock set, PlayAudio creates no source and the count is unchanged.
        Assert.Equal(before, Sources().Length);
    }

    [Fact]
    public void LoadingFillsTheBarThenActivatesTheNextScene()
    {
        TestHost.FreshSave();
        Loading loading = null;
        // The Loading scene's build callback makes the screen. Each key is a widget name,
        // optionally followed by ":Component.member" to name the member the test reads.
        Host.RegisterScene("Loading", () =>
        {
            loading = TestHost.Screen<Loading>(null, "tips", "info", "map:UISprite.spriteName", "head:UISprite.spriteName",
                "loading:UISprite.width", "loadinglabel", "loadinglabelcolor:UILabel.color", "loading76:Transform.localEulerAngles");
            // head and loading76 are public fields, so they are set directly rather than found
            // through the key list.
            loading.head = TestHost.Widget<UISprite>(loading, "head");
            loading.loading76 = loading.gameObject.AddComponent<Animator>();
        });
        bool shooting = false;
        // The flag becomes true only when Shooting2D is actually loaded, which is what the loading
        // screen's activation triggers.
        Host.RegisterScene("Shooting2D", () => shooting = true);
        new GameObject("GameAudioManager").AddComponent<GameAudioManager>();
        // NextScene must be set before EnterLoadingScene, because the loading screen moves on to
        // that scene when the bar is full.
        Loading.NextScene = "Shooting2D";

        Loading.EnterLoadingScene();
        Host.Step(2);

        Assert.Equal("Loading", Host.LastLoadedScene);
        Assert.Contains(TestHost.Widget<UILabel>(loading, "tips").text, TestHost.Get<string[]>(loading, "tips"));
        // The sprite name is "map" followed by the number, and Substring(3) keeps only the number,
        // for example 12 from "map12".
        int map = int.Parse(TestHost.Widget<UISprite>(loading, "map").spriteName.Substring(3));
        Assert.InRange(map, 1, 20);
        Assert.Equal(LocalDataService.GetStMapById(map).target_cn, TestHost.Widget<UILabel>(loading, "info").text);
        Assert.Equal(800, loading.head.height);
        Assert.Contains(Sources(), s => s.clip.name == "ui_loading" && s.loop);

        // 20 a frame up to 1000 while the load waits at 0.9, then 5 a frame up to 1290.
        UILabel label = TestHost.Widget<UILabel>(loading, "loadinglabel");
        // The label is the bar width as a percent of 1290. After the first frame, 20 of 1290 shows
        // 2%. After 31 more frames the width is 640, and 640 of 1290 shows 50%.
        Assert.Equal(20, TestHost.Widget<UISprite>(loading, "loading").width);
        Assert.Equal("2%", label.text);
        Assert.Equal(new Color(1, 1, 1), TestHost.Widget<UILabel>(loading, "loadinglabelcolor").color);
        Host.Step(31);
        Assert.Equal("50%", label.text);
        Assert.Equal(new Color(1, 1, 1), TestHost.Widget<UILabel>(loading, "loadinglabelcolor").color);
        Host.Step();
        // One more frame brings the width to 660, past half, and the label turns dark gray.
        Assert.Equal(new Color(0x35 / 255f, 0x35 / 255f, 0x35 / 255f), TestHost.Widget<UILabel>(loading, "loadinglabelcolor").color);
        Host.Step(17);
        // Seventeen more frames at 20 reach 1000, and 1000 of 1290 shows 78%.
        Assert.Equal(1000, TestHost.Widget<UISprite>(loading, "loading").width);
        Assert.Equal("78%", label.text);
        Host.Step(28);
        // From here the bar grows 5 a frame, so 28 frames add 140. The next scene has not loaded
        // yet.
        Assert.Equal(1140, TestHost.Widget<UISprite>(loading, "loading").width);
        Assert.False(shooting);

        // Thirty more frames add 150 and reach 1290, which is 100%. Only then is Shooting2D
        // activated.
        Host.Step(30);
        Assert.Equal("100%", label.text);
        Assert.True(shooting);
        Assert.Equal("Shooting2D", Host.LastLoadedScene);
        Assert.Empty(Host.Errors);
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
        // Panels are keyed 1 to 8 in bottom-bar order: main menu, map, weapon, equipment, compose,
        // store, sign-up and shop.
        Assert.Equal(panels, Enumerable.Range(1, 8).Select(i => UIManager.uiPanelDic[i].GetType()));
        Assert.All(UIManager.uiPanelDic.Values, p => Assert.Same(GameObject.Find("UI Root").transform, p.transform.parent));
        Assert.Equal(Vector3.zero, UIManager.uiPanelDic[1].transform.localPosition);
        // Every panel except the main menu is parked at x=7500, out of view, and not deactivated.
        Assert.All(Enumerable.Range(2, 7), i => Assert.Equal(Vector3.right * 7500, UIManager.uiPanelDic[i].transform.localPosition));
        CommonUIManager bar = UIManager.currentCommonPanel;
        Assert.Equal(new[] { "7", "1234", "56" }, new[] { "weaponpiece", "coin", "diamond" }.Select(k => TestHost.Widget<UILabel>(bar, k).text));
        // labelcolor1 is white because tab 1 is the active tab. The bottom-bar test shows it
        // turning black once another tab is chosen.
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
        // The last login was three days ago, so 10 VIP days drop to 7.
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
        // Last year's day 360 lies five days before the year's end. On day 10 of this year, for
        // example, 400 − 5 − 10 = 385. The expected value counts the old year as 365 days.
        Profile(p => { p.lastLoginDay = 360; p.lastLoginYear = now.Year - 1; p.vipleftday = 400; p.signDay = 7; p.isSignUped = true; });

        Hub();

        PlayerInfo saved = LocalDataService.GetPlayerInfo();
        Assert.Equal(400 - (365 - 360) - now.DayOfYear, saved.vipleftday);
        Assert.Equal((now.DayOfYear, now.Year), (saved.lastLoginDay, saved.lastLoginYear));
        // A sign-in week that was finished (signDay 7) goes back to 0. The three-day case kept
        // signDay 3.
        Assert.Equal(0, saved.signDay);
        Assert.False(saved.isSignUped);
    }

    [Fact]
    public void BottomBarSwitchesPanelsAndHoldsComposeWhileItAnimates()
    {
        int[] parts = { 1, 4, 7, 10, 13 };
        // Starts with 1000 coins and one each of parts 1, 4, 7, 10 and 13, the five parts that the
        // compose step puts into slots.
        OpenMenu(1000, parts.Select(id => (id, 1)).ToArray());
        CommonUIManager bar = UIManager.currentCommonPanel;
        GameCtrlBase weapons = UIManager.uiPanelDic[3];
        // The weapon panel's 3D view object, which is hidden when the panel is left and shown
        // again on return.
        GameObject view3d = weapons["3dui"].target.gameObject;

        // The bar takes the panel index as a string, the same key used in uiPanelDic.
        bar.OpenPanel("3");
        Assert.Equal(Vector3.right * 7500, UIManager.uiPanelDic[1].transform.localPosition);
        Assert.Equal(Vector3.zero, weapons.transform.localPosition);
        Assert.Equal(Color.black, TestHost.Widget<UILabel>(bar, "labelcolor1").color);
        Assert.Equal(Color.white, TestHost.Widget<UILabel>(bar, "labelcolor3").color);
        // The tab highlight moves to its position for tab 3.
        Assert.Equal(300 - 103, bar.tw.transform.localPosition.x);
        bar.OpenPanel("4");
        // Leaving the weapon panel for the equipment panel hides its 3D view.
        Assert.False(view3d.activeSelf);

        // Back to the weapons: it slides in from the left, and its reopen handler runs when the slide ends.
        bar.OpenPanel("3");
        Assert.Equal(Vector3.left * 900, weapons.tweenPos.from);
        // Runs a little past the slide's duration so that the slide's end handler has fired before
        // the check.
        Host.RunFor(weapons.tweenPos.duration + 0.1f);
        Assert.True(view3d.activeSelf);

        // While a compose plays, up to its result popup, the bar stays on the compose panel.
        bar.OpenPanel("5");
        foreach (int id in parts)
        {
            PutInSlot(id);
        }
        ComposeResultPopup popup = RunCompose(1);
        bar.OpenPanel("1");
        // The request for panel 1 is ignored while the compose result is pending. The current
        // index stays 5 and the main menu stays parked.
        Assert.Equal(5, bar.curPanelIndex);
        Assert.Equal(Vector3.right * 7500, UIManager.uiPanelDic[1].transform.localPosition);
        // Closing the result popup ends the hold, so the same request now moves the main menu to
        // the centre.
        Host.Send(popup.gameObject, "Close");
        bar.OpenPanel("1");
        Assert.Equal(Vector3.zero, UIManager.uiPanelDic[1].transform.localPosition);
        Assert.Empty(Host.Errors);
    }
}
