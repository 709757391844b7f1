/*
 * Plays the level's scripted dialogue and tutorial through the shared level fixture and the host,
 * which steps frames and time. Triggers places the scene markers and registers the trigger prefabs
 * they build. Touch sends the player's collider as a trigger message, and Host.RunUntil, RunFor
 * and Step advance the game. Shown reads from the save whether a st_talking row was shown, which
 * lets tests follow the dialogue line by line without timing it. The replay test uses those same
 * save rows to check that shown dialogue and finished guide steps are not built again.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// Issue 18: dialogue (TalkingUIManager from the opening, a TalkingTrigger, the terminal) and the in-level tutorial
/// (GuideTrigger, GameGuideManager, GuideSign; UIGuideManager for the menu), on the shared level fixture.
/// </summary>
public class DialogueTests
{
    /// <summary>
    /// Scene markers 'TriggerRoot/TalkingTrigger-1-2' (st_talking 1..2: map 1's lines at position 2), 'TriggerRoot/Guide-1'
    /// with its CameraPos and GuideSign, 'TriggerRoot/Guide-2' and '-3' without; the prefabs they load; the guide panel.
    /// </summary>
    static LevelSetup Triggers()
    {
        return new LevelSetup
        {
            Markers = root =>
            {
                // Each marker is tagged so that the level builds a scripted object under it; Built
                // later finds that object as the marker's child.
                foreach (string name in new[] { "TalkingTrigger-1-2", "Guide-1", "Guide-2", "Guide-3" })
                {
                    LevelFixture.Marker(root, "TriggerRoot/" + name).tag = "SceneObjectScriptable";
                }
                // The point Guide-1 pans toward; the pan test only checks that the camera's x
                // grows by more than 1.
                LevelFixture.Marker(root, "TriggerRoot/Guide-1/CameraPos").transform.position = new Vector3(8f, 2f, 0f);
                LevelFixture.Marker(root, "TriggerRoot/Guide-1/GuideSign");
            },
            Assets = () =>
            {
                GameObject talking = LevelFixture.Prefab("TalkingTrigger", typeof(TalkingTrigger));
                // The trigger box goes into the component's private trigger field.
                TestHost.Set(talking.GetComponent<TalkingTrigger>(), "trigger", Trigger(talking));
                Host.RegisterResource("New/SceneObject/TalkingTrigger", talking);
                GameObject guide = LevelFixture.Prefab("Guide", typeof(GuideTrigger));
                TestHost.Set(guide.GetComponent<GuideTrigger>(), "trigger", Trigger(guide));
                guide.GetComponent<GuideTrigger>().arrow = LevelFixture.Child(guide, "Arrow");
                Host.RegisterResource("New/SceneObject/Guide", guide);
                GameObject sign = LevelFixture.Prefab("GuideSign", typeof(GuideSign));
                // The sign needs only a trigger box; it has no field to set.
                Trigger(sign);
                Host.RegisterResource("New/SceneObject/GuideSign", sign);
                // The guide panel prefab that the level loads when a guide opens.
                Host.RegisterResource("UIPrefabs/Guide/GameGuideManager", GuidePanel<GameGuideManager>().gameObject);
            }
        };
    }

    static BoxCollider Trigger(GameObject go)
    {
        // The stub physics never detects contacts, so this box only marks the object as a trigger;
        // the tests send the trigger messages themselves through Touch.
        BoxCollider box = go.AddComponent<BoxCollider>();
        box.isTrigger = true;
        return box;
    }

    /// <summary>A guide panel prefab with its five guides (inactive).</summary>
    static T GuidePanel<T>() where T : GameCtrlBase
    {
        T panel = TestHost.Screen<T>(Host.NewPrefab("Prefabs"));
        // Guide1 to Guide5 go into the private guides list in order, so step n shows guides[n -
        // 1]: Guide-1 shows index 0 and menu step 4 shows index 3.
        List<GameObject> guides = Enumerable.Range(1, 5).Select(n => LevelFixture.Child(panel.gameObject, "Guide" + n)).ToList();
        guides.ForEach(g => g.SetActive(false));
        TestHost.Set(panel, "guides", guides);
        return panel;
    }

    /// <summary>What the marker built: its child with the scripted component.</summary>
    static GameObject Built(string marker)
    {
        // Returns null when the marker has no child with a scripted component, as after the object
        // destroys itself or on a replay that skips building it.
        Transform t = LevelManager.Instance.sceneManager.transform.Find("TriggerRoot/" + marker);
        for (int i = 0; i < t.childCount; i++)
        {
            if (t.GetChild(i).GetComponent<SceneObjectScriptableBase>() != null)
            {
                return t.GetChild(i).gameObject;
            }
        }
        return null;
    }

    static void Touch(GameObject trigger, Level level, string message = "OnTriggerEnter")
    {
        // The player's collider is passed as the message argument, standing for the other collider
        // in the trigger message.
        Host.Send(trigger, message, level.Player.GetComponent<Collider>());
    }

    static TalkingUIManager Talk()
    {
        GameObject go = GameObject.Find("TalkingPanel");
        return go != null ? go.GetComponent<TalkingUIManager>() : null;
    }

    static string Text(GameCtrlBase screen, string key)
    {
        return TestHost.Widget<UILabel>(screen, key).text;
    }

    static bool Shown(int stTalkingId)
    {
        DyTalking row = LocalDataService.GetDyTalkingByStId(stTalkingId);
        // No row means the line has never been shown.
        return row != null && row.shown;
    }

    [Fact]
    public void TalkingTrigger_TypesItsLinesWithoutPausing_ThenRemovesItself()
    {
        Level level = LevelFixture.Start(1, Triggers());
        List<StTalking> lines = LocalDataService.GetStTalkingsByMapIds(1, 2);
        GameObject trigger = Built("TalkingTrigger-1-2");
        Touch(trigger, level);
        TalkingUIManager talk = Talk();
        // A trigger dialogue uses subpanel1 and hides the target HUD.
        Assert.True(talk["subpanel1"].target.gameObject.activeSelf);
        Assert.False(talk["subpanel2"].target.gameObject.activeSelf);
        Assert.False(level.Hud["targetui"].target.gameObject.activeSelf);

        Assert.True(Host.RunUntil(() => Text(talk, "content1").Length > 0, 100));
        // Two more frames into typing, the text must be a strict prefix of the line, so the line
        // is typed out a little at a time.
        Host.Step(2);
        string typed = Text(talk, "content1");
        Assert.True(typed.Length > 0 && typed.Length < lines[0].content.Length && lines[0].content.StartsWith(typed), typed);
        Assert.Equal((lines[0].name, lines[0].icon), (Text(talk, "name1"), TestHost.Widget<UISprite>(talk, "icon1").spriteName));
        // A line is marked shown when it starts, not when it ends.
        Assert.True(Shown(1));
        // Unlike the opening dialogue, this one leaves the level playing at full speed.
        Assert.Equal((Game_State_Enum.S_Playing, 1f), (level.Manager.GameState, Time.timeScale));
        Assert.True(level.Manager.maingameUI.activeSelf);

        Assert.True(Host.RunUntil(() => Text(talk, "content1") == lines[0].content, 100));
        float typedAt = Host.RealTime;
        Assert.True(Host.RunUntil(() => Text(talk, "name1") == lines[1].name, 200));
        // Once a line is fully typed, the next one starts after 2 seconds of real time, with 0.15
        // s allowed for frame steps.
        Assert.InRange(Host.RealTime - typedAt, 2f, 2.15f);
        Assert.True(Shown(2));

        Assert.True(Host.RunUntil(() => Talk() == null, 300));
        Assert.True(level.Hud["targetui"].target.gameObject.activeSelf);
        Assert.False(level.Player.inputBlock);
        // The test uses == rather than Assert.Null because a destroyed Unity object equals null
        // only through the overloaded operator.
        Assert.True(trigger == null);
    }

    [Fact]
    public void OpeningDialogue_PausesTheLevelUntilItsLastLine()
    {
        Level level = LevelFixture.Load(2);
        // If this fails, the message lists the host's errors.
        Assert.True(Host.RunUntil(() => Talk() != null, 300), string.Join("; ", Host.Errors));
        TalkingUIManager talk = Talk();
        // The opening dialogue uses subpanel2, pauses the level, hides the main UI and blocks
        // input.
        Assert.True(talk["subpanel2"].target.gameObject.activeSelf);
        Assert.False(talk["subpanel1"].target.gameObject.activeSelf);
        Assert.Equal(Game_State_Enum.S_Pause, level.Manager.GameState);
        Assert.False(level.Manager.maingameUI.activeSelf);
        Assert.True(level.Player.inputBlock);
        Assert.False(LevelManager.gameIsBegin);

        // st_talking 3 and 4 are map 2's opening (position 1).
        Assert.True(Host.RunUntil(() => Text(talk, "content2") == "收到，马上行动。", 300));
        Assert.True(Shown(3) && Shown(4));
        Assert.Equal(Game_State_Enum.S_Pause, level.Manager.GameState);

        // The pause lasts through the whole last line; only closing the panel starts play and sets
        // gameIsBegin.
        Assert.True(Host.RunUntil(() => Talk() == null, 100));
        Assert.True(LevelManager.gameIsBegin);
        Assert.Equal(Game_State_Enum.S_Playing, level.Manager.GameState);
        Assert.True(level.Manager.maingameUI.activeSelf);
        Assert.False(level.Player.inputBlock);
    }

    [Fact]
    public void Skip_EndsTheDialogueAtOnce()
    {
        Level level = LevelFixture.Load(2);
        Assert.True(Host.RunUntil(() => Talk() != null, 300));
        Host.Step();
        // Skip starts the level at once; the panel is gone one frame later, and st_talking 4 is
        // never marked shown.
        Talk().Skip();
        Assert.True(LevelManager.gameIsBegin);
        Host.Step();
        Assert.True(Talk() == null);
        Assert.Equal(Game_State_Enum.S_Playing, level.Manager.GameState);
        Assert.False(Shown(4));
    }

    [Fact]
    public void TerminalDialogue_MovesTheHostageOnItsSecondLine_ThenWins()
    {
        Level level = LevelFixture.Start(2, new LevelSetup
        {
            Markers = root => LevelFixture.Marker(root, "RoadRoot/Terminal"),
            Assets = LevelEndTests.RegisterResultPanel
        });
        GameObject hostage = new GameObject("Hostage(Clone)");
        Animator animator = hostage.AddComponent<Animator>();
        // The animator goes into the hostage's private field so that its move parameter can be
        // read.
        TestHost.Set(hostage.AddComponent<Hostage>(), "animator", animator);
        LevelEndTests.ReachTerminal(level);
        Assert.True(LevelManager.gameIsOver);
        Assert.True(Talk()["subpanel2"].target.gameObject.activeSelf);

        // st_talking 6..8: the hostage, Red Wolf, the hostage.
        Assert.True(Host.RunUntil(() => Shown(7), 300));
        // When st_talking 7 has started, the hostage has not yet been told to move; by the start
        // of st_talking 8, move is true.
        Assert.Null(Host.GetAnimatorParameter(animator, "move"));
        Assert.True(Host.RunUntil(() => Shown(8), 300));
        Assert.Equal(true, Host.GetAnimatorParameter(animator, "move"));
        Assert.True(Host.RunUntil(() => Talk() == null, 300));
        // The level reaches the win state only after the dialogue closes.
        Assert.Equal(Game_State_Enum.S_Win, level.Manager.GameState);
        Assert.False(level.Manager.maingameUI.activeSelf);
    }

    [Fact]
    public void GuideTrigger_StoresTheStep_PansTheCameraThenOpensItsGuide_TheSignClosesIt()
    {
        Level level = LevelFixture.Start(1, Triggers());
        CameraFollow camera = level.Manager.sceneCamera;
        Vector3 view = camera.transform.position;
        Touch(Built("Guide-1"), level, "OnTriggerStay");
        // Guides are touched with OnTriggerStay; the step is saved and guiding starts within that
        // same call.
        Assert.Equal(1, LocalDataService.GetPlayerInfo().gameguidestep);
        Assert.True(GameGuideManager.isGuiding);
        // After 1 s the camera has moved right toward CameraPos, and no panel is open yet.
        Host.RunFor(1f);
        Assert.True(camera.transform.position.x > view.x + 1f);
        Assert.True(GameObject.Find("GuidePanel") == null);

        // By 2.1 s the panel shows its first guide, and the camera is back exactly where it
        // started.
        Host.RunFor(1.1f);
        GameGuideManager guide = GameObject.Find("GuidePanel").GetComponent<GameGuideManager>();
        Assert.True(TestHost.Get<List<GameObject>>(guide, "guides")[0].activeSelf);
        Assert.Equal(view, camera.transform.position);

        Touch(Built("Guide-1/GuideSign"), level);
        // One step lets the destroyed panel compare equal to null.
        Host.Step();
        Assert.True(guide == null);
        Assert.False(GameGuideManager.isGuiding);
    }

    [Fact]
    public void GuideEvents_MakeThePlayerFireOrJump()
    {
        Level level = LevelFixture.Start(1, Triggers());
        Touch(Built("Guide-2"), level, "OnTriggerStay");
        GameObject panel = GameObject.Find("GuidePanel");
        // GuideEvent2 makes the player attack, and the panel is gone by the next frame.
        Host.Send(panel, "GuideEvent2");
        Assert.True(level.Player.isAttacking);
        Host.Step();
        Assert.True(panel == null);

        Touch(Built("Guide-3"), level, "OnTriggerStay");
        Assert.True(GameGuideManager.isGuiding);
        // While the jump guide is up the jump button does nothing; GuideEvent3 ends guiding and
        // performs one jump.
        level.Click("BtnJump");
        Assert.Equal(0, TestHost.Get<int>(level.Player, "curJumpCount"));
        Host.Send(GameObject.Find("GuidePanel"), "GuideEvent3");
        Assert.False(GameGuideManager.isGuiding);
        Assert.Equal(1, TestHost.Get<int>(level.Player, "curJumpCount"));
    }

    [Fact]
    public void ReplayedLevel_ShownDialogueAndDoneGuideStep_RemoveThemselves()
    {
        Level level = LevelFixture.Start(1, Triggers());
        Touch(Built("TalkingTrigger-1-2"), level);
        Assert.True(Host.RunUntil(() => Shown(1), 100));
        Talk().Skip();
        Touch(Built("Guide-1"), level, "OnTriggerStay");
        Host.Step();

        LevelManager first = level.Manager;
        // Reloading builds a new LevelManager, and RunUntil waits until it replaces the old one.
        UnityEngine.SceneManagement.SceneManager.LoadScene("Shooting2D");
        Assert.True(Host.RunUntil(() => !ReferenceEquals(LevelManager.Instance, first), 10));
        // The shown dialogue and the stored guide step 1 leave their markers empty; Guide-2, not
        // yet done, is built again.
        Assert.True(Built("TalkingTrigger-1-2") == null);
        Assert.True(Built("Guide-1") == null);
        Assert.True(Built("Guide-2") != null);
    }

    [Fact]
    public void MenuGuide_ShowsItsStep_StoresItAsUiGuideStep_AndClosesOnClick()
    {
        TestHost.FreshSave();
        Host.RegisterResource("UIPrefabs/Guide/UIGuideManager", GuidePanel<UIGuideManager>().gameObject);
        MenuFixture.Hub();
        bool clicked = false, closed = false;
        // Opens menu step 4 with a click callback and a close callback; GuideClickEvent runs both
        // and destroys the panel.
        GameObject go = UIGuideManager.OpenGuidePanel(GameObject.Find("UI Root"), 4, () => clicked = true, () => closed = true);
        Assert.True(TestHost.Get<List<GameObject>>(go.GetComponent<UIGuideManager>(), "guides")[3].activeSelf);
        Assert.Equal(4, LocalDataService.GetPlayerInfo().uiguidestep);
        go.GetComponent<UIGuideManager>().GuideClickEvent();
        Host.Step();
        Assert.True(clicked && closed && go == null);

        // Step 2 closes by itself after 3 seconds.
        go = UIGuideManager.OpenGuidePanel(GameObject.Find("UI Root"), 2, null, null);
        // At 2.9 s the panel is still open; by 3.1 s it has closed itself.
        Host.RunFor(2.9f);
        Assert.True(go != null);
        Host.RunFor(0.2f);
        Assert.True(go == null);
    }
}
