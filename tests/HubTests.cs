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

    /// <summary>Adds a key whose widget is a Transform member of a new child (TestHost.Screen finds no Transform).</summary>
    static Transform Key(GameCtrlBase screen, string key, string member)
    {
        Transform t = new GameObject(key).transform;
        t.parent = screen.transform;
        screen.onSceneItems.Add(new GameCtrlBase.MyDictionay(key, new PropertyReference(t, member)));
        return t;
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
        GameAudioManager audio = new GameObject("GameAudioManager").AddComponent<GameAudioManager>();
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
                "loading:UISprite.width", "loadinglabel", "loadinglabelcolor:UILabel.color");
            Key(loading, "loading76", "localEulerAngles");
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
        Host.Step(49);
        Assert.Equal(1000, TestHost.Widget<UISprite>(loading, "loading").width);
        Assert.Equal("78%", label.text);
        Assert.Equal(new Color(0x35 / 255f, 0x35 / 255f, 0x35 / 255f), TestHost.Widget<UILabel>(loading, "loadinglabelcolor").color);
        Host.Step(28);
        Assert.Equal(1140, TestHost.Widget<UISprite>(loading, "loading").width);
        Assert.False(shooting);

        Host.Step(30);
        Assert.Equal("100%", label.text);
        Assert.True(shooting);
        Assert.Equal("Shooting2D", Host.LastLoadedScene);
        Assert.Empty(Host.Errors);
    }
}
