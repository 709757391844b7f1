/*
 * Level-end tests built on LevelFixture. Start adds the result-panel and Terminal prefabs, a
 * terminal marker, a pit trigger and the chosen enemies, and lets each test adjust the saved
 * profile first. A level is ended by sending trigger messages as the physics would: ReachTerminal
 * for a win, and Lose for the pit plus a declined revive. WaitForResult then runs frames until the
 * result panel exists. The tests then check the star colours, the reward slots, the saved maps,
 * materials, coins and SP, the time scale and the scene loaded next. Pause and restart go through
 * the level's HUD.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// Issue 19: the level ends (win, loss), the result screen and its rewards, the pause menu. On the shared
/// level fixture, with the result panel's prefab registered and, for the wins, the level's 'Terminal'.
/// </summary>
public class LevelEndTests
{
    /// <summary>
    /// The colour of an earned star. A star that was not earned is Color.gray.
    /// </summary>
    static readonly Color Lit = new Color(0xfe / 255.0f, 0xff / 255.0f, 150 / 255.0f);

    /// <summary>The result panel prefab (its keys; the reward slots are the grid's children) and the Terminal prefab.</summary>
    public static void RegisterResultPanel()
    {
        // Each key names a widget. An optional ":Component.member" part names the member a test
        // reads through TestHost.Widget.
        List<string> keys = new List<string> { "victory:UISprite", "defeat:UISprite", "btn_continuetp:TweenPosition.duration", "chapter",
            "chaptername", "target1", "target2", "target3", "star1:UISprite.color", "star2:UISprite.color", "star3:UISprite.color",
            "rewardGrid:UIGrid", "chapter_defeat", "chaptername_defeat" };
        // The {0} placeholder is filled with slot numbers 1 to 10, which gives 60 slot keys.
        string[] slotKeys = { "rewardicon{0}:UISprite.spriteName", "rewardname{0}", "rewardquality{0}", "rewardqualitycolor{0}:UILabel.color",
            "rewardqualitypos{0}:Transform.localPosition", "rewardtype{0}" };
        for (int n = 1; n <= 10; n++)
        {
            keys.AddRange(slotKeys.Select(k => string.Format(k, n)));
        }
        MainGameResultUIManager panel = TestHost.Screen<MainGameResultUIManager>(Host.NewPrefab("Prefabs"), keys.ToArray());
        // Victory and defeat both start hidden, so a test can tell which one the panel turned on.
        panel["victory"].target.gameObject.SetActive(false);
        panel["defeat"].target.gameObject.SetActive(false);
        for (int n = 1; n <= 10; n++)
        {
            // Each slot's widgets are moved under a "reward" child of the grid. Hiding a slot then
            // also hides its widgets, and the tests read a slot's shown state from the grid's
            // children.
            GameObject slot = LevelFixture.Child(panel["rewardGrid"].target.gameObject, "reward" + n);
            foreach (string key in slotKeys)
            {
                // Split(':')[0] removes the component and member part, leaving the widget's own
                // key, for example "rewardicon3".
                panel[string.Format(key, n).Split(':')[0]].target.transform.parent = slot.transform;
            }
        }
        // The level loads the result panel from this resource path.
        Host.RegisterResource("UIPrefabs/MainGame/MainGameResultPanel", panel.gameObject);
        GameObject terminal = LevelFixture.Prefab("Terminal", typeof(TerminalTrigger));
        // A trigger collider lets the terminal receive OnTriggerEnter.
        terminal.AddComponent<BoxCollider>().isTrigger = true;
        Host.RegisterResource("New/SceneObject/Terminal", terminal);
    }

    /// <summary>The level with the result panel, a Terminal marker at x=20, a pit and the enemy markers; save prepares the profile.</summary>
    public static Level Start(int mapId = 1, Action<PlayerInfo> save = null, params string[] enemies)
    {
        return LevelFixture.Start(mapId, new LevelSetup
        {
            Save = () =>
            {
                // As on the first run, which goes from Logo straight into the level: the menu never set its profile.
                UIManager.playerInfo = null;
                // The profile is read, changed by the caller and written back before the level is
                // built, so the level starts from the changed values.
                PlayerInfo info = LocalDataService.GetPlayerInfo();
                save?.Invoke(info);
                LocalDataService.UpdatePlayerInfo(info);
            },
            Markers = root =>
            {
                LevelFixture.Marker(root, "RoadRoot/Terminal").transform.position = new Vector3(20f, 0f, 0f);
                Array.ForEach(enemies, e => EnemyKit.Place(root, e));
            },
            Assets = () => { RegisterResultPanel(); EnemyKit.Assets(mapId); },
            Scene = () => LevelFixture.Child(new GameObject("Pit"), "DeadTrigger", typeof(DeadTrigger))
        });
    }

    /// <summary>The player walks into the level's terminal, as the physics would tell it.</summary>
    public static void ReachTerminal(Level level)
    {
        // Sends the trigger message directly to the level's escape object, with the player's
        // collider as the argument.
        Host.Send(level.Manager.sceneManager.escape.gameObject, "OnTriggerEnter", level.Player.GetComponent<Collider>());
    }

    static MainGameResultUIManager WaitForResult()
    {
        // Waits up to 900 frames. The second check uses Unity's object truth test, so a destroyed
        // panel does not count. On failure, the message lists the errors the Host recorded.
        Assert.True(Host.RunUntil(() => MainGameResultUIManager.Instance != null && MainGameResultUIManager.Instance, 900), string.Join("; ", Host.Errors));
        return MainGameResultUIManager.Instance;
    }

    static string Text(GameCtrlBase screen, string key)
    {
        return TestHost.Widget<UILabel>(screen, key).text;
    }

    static Color StarColor(GameCtrlBase screen, int star)
    {
        return TestHost.Widget<UISprite>(screen, "star" + star).color;
    }

    /// <summary>The player falls into the pit and declines the paid revive.</summary>
    static MainGameResultUIManager Lose(Level level)
    {
        // Entering the pit moves the level to S_Waiting at once. Within 300 frames it reaches
        // S_Revice, where the paid-revive box is shown.
        Host.Send(GameObject.Find("DeadTrigger"), "OnTriggerEnter", level.Player.GetComponent<Collider>());
        Assert.Equal(Game_State_Enum.S_Waiting, level.Manager.GameState);
        Assert.True(Host.RunUntil(() => level.Manager.GameState == Game_State_Enum.S_Revice, 300));
        // The close button declines the revive, and the loss goes on to the result panel.
        MessageBoxCtrl.instance.CloseButton();
        return WaitForResult();
    }

    [Fact]
    public void WonLevel_ShowsStarsAndRewards_AndSavesThem()
    {
        Level level = Start(1, null, "EnemyRoot/Enemy1_1_1@4");
        // With this seed the killed enemy drops material 16, of the map's C band.
        Host.Seed(16);
        EnemyAIData enemy = level.Manager.enemies.Single();
        // Damage equal to the enemy's full Hp kills it, and that kill is what triggers the drop.
        enemy.GetComponent<ITakeDamage>().TakeDamage(enemy.Data.Hp, DAMAGE_TYPE_ENUM.damage_type_normal);
        Assert.True(Host.RunUntil(() => level.Manager.enemyDropDic.Count > 0, 150));
        // The count of exp card 1 before the win. A card that is not yet owned counts as 0.
        int cards = LocalDataService.GetDyExpCardByStId(1)?.count ?? 0;
        ReachTerminal(level);
        Host.Step();
        Assert.Equal(Game_State_Enum.S_Win, level.Manager.GameState);
        // A win slows time to 0.2 until the result panel appears.
        Assert.Equal(0.2f, Time.timeScale);

        MainGameResultUIManager result = WaitForResult();
        Assert.True(LevelManager.IsWin);
        Assert.True(result["victory"].target.gameObject.activeSelf);
        Assert.Equal("第1章", Text(result, "chapter"));
        Assert.Equal(new[] { Lit, Lit, Lit }, new[] { StarColor(result, 1), StarColor(result, 2), StarColor(result, 3) });
        // drop1..drop4 of map 1 are "8,2", "101,1", "91,1", "null"; then the level's drop.
        Transform grid = result["rewardGrid"].target.transform;
        // The map's three real drops and the enemy's drop fill slots 1 to 4. The fifth slot stays
        // hidden because drop4 is "null".
        Assert.Equal(new[] { true, true, true, true, false }, Enumerable.Range(0, 5).Select(i => grid.GetChild(i).gameObject.activeSelf));
        Assert.Equal(new[] { "WeaponPart_8", "EXP1", "WeaponPart_91", "WeaponPart_16" },
            Enumerable.Range(1, 4).Select(n => TestHost.Widget<UISprite>(result, "rewardicon" + n).spriteName));
        Assert.Equal(2, LocalDataService.GetDyMaterialByStId(8).num);
        Assert.Equal(1, LocalDataService.GetDyMaterialByStId(91).num);
        Assert.Equal(1, LocalDataService.GetDyMaterialByStId(16).num);
        Assert.Equal(cards + 1, LocalDataService.GetDyExpCardByStId(1).count);
        Assert.Equal(3, LocalDataService.GetDyMapById(1).star_normal);
        Assert.Equal(0, LocalDataService.GetDyMapById(2).star_normal);
        // The win adds 120 coins to the 1000 set by the profile. Claiming the box's reward then
        // adds 200 more, giving 1320. The diamonds rise by 10 to 20.
        Assert.Equal(1000 + 120, LocalDataService.GetPlayerInfo().coin);
        Assert.Contains("GameFinish", Host.AndroidCalls);

        Assert.Equal("点击领取200金币,10火币!", Text(MessageBoxCtrl.instance, "messagelb"));
        MessageBoxCtrl.instance.OkButton();
        PlayerInfo info = LocalDataService.GetPlayerInfo();
        Assert.Equal((1320, 20), (info.coin, info.diamond));
    }

    [Theory]
    [InlineData("slow", 2)]
    [InlineData("hurt", 3)]
    public void Stars_ForTimeAndHpLeft_AreCountedOnlyWithinTheTargets(string how, int grayStar)
    {
        Level level = Start();
        if (how == "slow")
        {
            // Coarser frames, to pass the 190 s of star2 quickly.
            Host.FrameTime = 0.25f;
            try
            {
                Host.RunFor(191f);
            }
            finally
            {
                // Restored in finally, so a failed run does not leave coarse frames behind.
                Host.FrameTime = 1f / 30f;
            }
            // This case must not lose any Hp, so only the time target can fail.
            Assert.Equal(level.Player.Data.MaxHp, level.Player.Data.Hp);
        }
        else
        {
            PlayerController player = level.Player;
            // Each hit takes an eighth of MaxHp: 100%, 87.5, 75, 62.5, 50, 37.5. The loop ends
            // after the fifth hit, under half but still alive.
            while (player.Data.Hp * 100 >= player.Data.MaxHp * 50)
            {
                player.TakeDamage(player.Data.MaxHp / 8f, DAMAGE_TYPE_ENUM.damage_type_normal);
                Host.RunFor(1f);
            }
            Assert.True(player.Data.Hp > 0);
        }
        ReachTerminal(level);
        MainGameResultUIManager result = WaitForResult();
        Assert.Equal(Color.gray, StarColor(result, grayStar));
        // When star 2 is gray, star 3 is lit, and when star 3 is gray, star 2 is lit. In both
        // cases two stars are saved.
        Assert.Equal(Lit, StarColor(result, 5 - grayStar));
        Assert.Equal(2, LocalDataService.GetDyMapById(1).star_normal);
    }

    [Theory]
    [InlineData(30, 34)]
    [InlineData(97, 99)]
    public void LostLevel_ShowsDefeatAndGivesBackFourSp(int sp, int spAfter)
    {
        // The loss returns 4 SP and caps the total at 99: 30 becomes 34, and 97 becomes 99 rather
        // than 101.
        Level level = Start(1, info => info.sp = sp);
        MainGameResultUIManager result = Lose(level);
        Assert.False(LevelManager.IsWin);
        Assert.True(result["defeat"].target.gameObject.activeSelf);
        Assert.False(result["victory"].target.gameObject.activeSelf);
        Assert.Equal("第1章", Text(result, "chapter_defeat"));
        Assert.Equal(spAfter, LocalDataService.GetPlayerInfo().sp);
        Assert.Equal(0, LocalDataService.GetDyMapById(1).star_normal);
        // A loss does not open the next map, so no record is created for map 2.
        Assert.Null(LocalDataService.GetDyMapById(2));

        result.BackToMenu();
        Host.Step();
        // Going back to the menu passes through Loading, with "UI" as the scene to load next.
        Assert.Equal(("Loading", "UI"), (Host.LastLoadedScene, Loading.NextScene));
    }

    [Theory]
    [InlineData("result", false, 1, 5, "Shooting2D")]
    [InlineData("result", true, 1, -1, "Loading")]
    [InlineData("result", false, 30, 28, "Loading")]
    [InlineData("pause", false, 1, 1, "Shooting2D")]
    [InlineData("pause", false, 30, 28, "Loading")]
    public void Restart_CostsSixSp_AndIsRefusedBelowSixUnlessVip(string from, bool vip, int sp, int spAfter, string scene)
    {
        Level level = Start(1, info => { info.sp = sp; info.vip = vip; });
        // Cleared so that a later "Shooting2D" value can only come from the restart.
        Loading.NextScene = string.Empty;
        if (from == "result")
        {
            // The loss gives back 4 SP first.
            Lose(level).Restart();
        }
        else
        {
            level.Hud.Pause();
            level.Hud.Restart();
        }
        Host.Step();
        Assert.Equal(spAfter, LocalDataService.GetPlayerInfo().sp);
        // A refused restart loads nothing, so the last loaded scene is still the level.
        Assert.Equal(scene, Host.LastLoadedScene);
        if (scene == "Loading")
        {
            // An accepted restart reloads Shooting2D through Loading and sets the time scale back
            // to 1.
            Assert.Equal(("Shooting2D", 1f), (Loading.NextScene, Time.timeScale));
        }
        else
        {
            Assert.Equal("Sp is not enough!", Text(MessageBoxCtrl.instance, "messagelb"));
        }
    }

    [Fact]
    public void Pause_StopsTheLevelAndShowsTheMenu_AgainResumesIt()
    {
        Level level = Start();
        level.Hud.Pause();
        // Pausing sets the time scale to 0, and the player does not move while the stick is held.
        Assert.Equal((Game_State_Enum.S_Pause, 0f), (level.Manager.GameState, Time.timeScale));
        Assert.True(level.Hud["pause"].target.gameObject.activeSelf);
        Assert.Contains("Pause", Host.AndroidCalls);
        float x = level.Player.transform.position.x;
        level.Stick(Vector2.right);
        Host.RunFor(1f);
        Assert.Equal(x, level.Player.transform.position.x);

        level.Hud.SwitchMusicOrSound("Music");
        level.Hud.SwitchMusicOrSound("Sound");
        PlayerInfo info = LocalDataService.GetPlayerInfo();
        Assert.Equal((false, false), (info.music, info.sound));
        // Turning both switches off mutes the music and sets SoundLock, just as turning them off
        // in the profile does.
        Assert.True(GameAudioManager.bgm.mute);
        Assert.True(GameAudioManager.SoundLock);
        Assert.Equal(new Vector3(14, 0, 0), TestHost.Widget<TweenPosition>(level.Hud, "music").to);
        Assert.Equal(new Vector3(14, 0, 0), TestHost.Widget<TweenPosition>(level.Hud, "sound").to);

        // A second Pause call resumes the level and sets the time scale back to 1.
        level.Hud.Pause();
        Assert.Equal((Game_State_Enum.S_Playing, 1f), (level.Manager.GameState, Time.timeScale));
        Assert.False(level.Hud["pause"].target.gameObject.activeSelf);

        level.Hud.BackToMenu();
        Host.Step();
        Assert.Equal(("Loading", "UI"), (Host.LastLoadedScene, Loading.NextScene));
    }

    [Fact]
    public void Win_WithAClosingDialogue_PlaysItBeforeTheResult()
    {
        // Map 2 has a closing dialogue, so reaching the terminal leads to S_Talking before any
        // result panel is made.
        Level level = Start(2);
        ReachTerminal(level);
        Assert.True(Host.RunUntil(() => level.Manager.GameState == Game_State_Enum.S_Talking, 300));
        Assert.True(MainGameResultUIManager.Instance == null);
        // st_talking 5 is map 2's line at position 4.
        Assert.True(Host.RunUntil(() => LocalDataService.GetDyTalkingByStId(5) != null, 300));
        WaitForResult();
        Assert.Equal(Game_State_Enum.S_RealOver, level.Manager.GameState);
        // After the dialogue the level ends at S_RealOver with normal time, not the 0.2
        // slow-motion of a plain win.
        Assert.Equal(1f, Time.timeScale);
        Assert.Equal(3, LocalDataService.GetDyMapById(2).star_normal);
    }
}
