/*
 * Drives the self-timing effect components, the frame-sheet animation, the two popup effects, the
 * following camera and the on-screen joystick through simulated frames, then checks the scene
 * state at chosen moments. Each test builds its objects directly or through the fixtures and
 * advances time with Host.RunFor, Host.Step or Host.RunUntil. It then asserts on activity,
 * destruction, pool membership, positions or material values. The On helper adds a component to an
 * inactive object, so its serialized fields are set before Unity wakes it. The joystick test
 * subscribes to static events and removes its handlers in a finally block, so no handler outlives
 * the test.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PathologicalGames;
using UnityEngine;
using Xunit;

/// <summary>
/// Issue 20: the effect, camera and joystick scripts that prefabs and scene objects carry, run over frames.
/// </summary>
public class EffectTests
{
    /// <summary>A scene object (go, or a new one) holding T with the serialized fields that fields sets, switched on.</summary>
    static T On<T>(Action<T> fields, GameObject go = null) where T : Component
    {
        // With no object passed, a new one is made and named after the component type.
        go = go ?? new GameObject(typeof(T).Name);
        // Unity defers Awake and OnEnable of a component added to an inactive object until the
        // object is switched on, so the callback's field values are already set when they run.
        go.SetActive(false);
        T c = go.AddComponent<T>();
        fields(c);
        // Switching on here is what runs the component's Awake and OnEnable, with the configured
        // values.
        go.SetActive(true);
        return c;
    }

    [Fact]
    public void TimedCleanUpSwitchesObjectsAndHandsThemBackOrDestroysThem()
    {
        // Every test starts from a fresh save, so state left by an earlier test cannot change
        // these timings.
        TestHost.FreshSave();
        GameObject shown = new GameObject("shown"), hidden = new GameObject("hidden");
        GameObject[] steps = { new GameObject("step1"), new GameObject("step2") };
        hidden.SetActive(false);
        Array.ForEach(steps, s => s.SetActive(false));
        // The timed components share a 0.5 s delay, so the checks at 0.4 s and 0.6 s fall on
        // either side of it. The burst's private times array holds 0.2 and 0.7, and the test
        // expects it alive at 0.6 s and gone by 1.1 s.
        On<AutoActive>(c => { c.hide = hidden; c.delay = 0.5f; });
        On<AutoDeactive>(c => { c.show = shown; c.delay = 0.5f; });
        On<AutoActives>(c => { c.Hide = steps; c.a = 0.5f; });
        GameObject spark = On<AutoDestroy>(c => c.delayTime = 0.5f).gameObject;
        GameObject tip = On<AutoReleaseUI>(c => c.lifeTime = 0.5f).gameObject;
        GameObject burst = On<ParticleAutoDestroy>(c => { TestHost.Set(c, "times", new[] { 0.2f, 0.7f }); c.needAutoDestroy = true; }).gameObject;
        // The test points the static PlayerController.playerSpawnPool at this pool. After 0.6 s it
        // expects the shot despawned (not spawned and inactive), not destroyed.
        GameObject bullet = Host.NewPrefab("Bullet");
        bullet.AddComponent<AutoRelaseSelf>().lifeTime = 0.5f;
        SpawnPool pool = new GameObject("PlayerBulletPool").AddComponent<SpawnPool>();
        pool.CreatePrefabPool(new PrefabPool(bullet.transform));
        PlayerController.playerSpawnPool = PoolManager.Pools["PlayerBulletPool"];
        Transform shot = pool.Spawn("Bullet");

        // At 0.4 s nothing has fired: shown and hidden keep their start states, the first step is
        // still off, and the timed objects still exist.
        Host.RunFor(0.4f);
        Assert.True(shown.activeSelf && !hidden.activeSelf && !steps[0].activeSelf);
        Assert.True(spark != null && tip != null && pool.IsSpawned(shot));

        // At 0.6 s in total the swaps have happened and only the first of the two steps is on. The
        // spark and tip compare equal to null, as destroyed Unity objects do, while the burst
        // still exists.
        Host.RunFor(0.2f);
        Assert.True(!shown.activeSelf && hidden.activeSelf && steps[0].activeSelf && !steps[1].activeSelf);
        Assert.True(spark == null && tip == null && burst != null);
        Assert.False(pool.IsSpawned(shot) || shot.gameObject.activeSelf);

        // At 1.1 s the second step is on and the burst is gone, and no engine error may have been
        // logged along the way.
        Host.RunFor(0.5f);
        Assert.True(steps[1].activeSelf && burst == null);
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void FrameAnimationStepsThroughTheSheetRowByRowFromTheTop()
    {
        TestHost.FreshSave();
        MeshRenderer renderer = new GameObject("Fire").AddComponent<MeshRenderer>();
        On<FrameAnimation>(c => { c.tileX = 2; c.tileY = 2; c.framerate = 10; }, renderer.gameObject);
        // TestHost.Get reads the material's private properties dictionary, where texture scale and
        // offset sit under keys such as "_MainTex_ST.offset".
        var material = TestHost.Get<Dictionary<string, object>>(renderer.material, "properties");
        var frames = new List<Vector2>();

        // Only changes of offset are recorded, so frames lists each distinct tile once, in order,
        // however many steps it lasts.
        for (int i = 0; i < 30; i++)
        {
            Host.Step();
            if (material.TryGetValue("_MainTex_ST.offset", out object offset) && (frames.Count == 0 || !frames[^1].Equals(offset)))
            {
                frames.Add((Vector2)offset);
            }
        }

        // A 2 x 2 sheet gives a scale of 0.5 on both axes. The offsets run (0,0.5), (0.5,0.5),
        // (0,0), (0.5,0): the top row (y 0.5) left to right, then the bottom row (y 0).
        Assert.Equal(new Vector2(0.5f, 0.5f), material["_MainTex_ST.scale"]);
        Assert.Equal(new[] { new Vector2(0, 0.5f), new Vector2(0.5f, 0.5f), new Vector2(0, 0), new Vector2(0.5f, 0) }, frames);
    }

    [Fact]
    public void PurchaseAndLevelUpEffectsShowThenCloseThemselves()
    {
        TestHost.FreshSave();
        // The purchase effect is not handed this object; the Assert.Same below expects it to end
        // up under it.
        GameObject popups = new GameObject("PopupUIParent");
        MenuFixture.Prefab<UIPurchaseEffect>("New/Effect/UI/Effect_PurchaseSuccess", "icon:UISprite.spriteName");
        // The level-up grid is expected to have three children, and each one gets a UISprite in
        // the loop below so the digits can be set.
        Transform grid = MenuFixture.Prefab<UILevelUpEffect>("Effects/Effect_LevelUp", "levelGrid:UIGrid/3")["levelGrid"].target.transform;
        for (int i = 0; i < 3; i++)
        {
            grid.GetChild(i).gameObject.AddComponent<UISprite>();
        }

        // The money item shows the "coin" sprite. Level 12 fills two digit slots with 3hit_1 and
        // 3hit_2 and hides the unused third slot.
        UIEffectManager.ShowPurchaseSuccessEffect(UIPurchaseEffect.ItemType.money, 5);
        GameObject levelUp = UILevelUpEffect.ShowUILevelUpEffect(popups, 12);

        UIPurchaseEffect purchase = GameObject.Find("UIPurchaseEffect").GetComponent<UIPurchaseEffect>();
        Assert.Same(popups.transform, purchase.transform.parent);
        Assert.Equal("coin", TestHost.Widget<UISprite>(purchase, "icon").spriteName);
        Transform digits = levelUp.GetComponent<UILevelUpEffect>()["levelGrid"].target.transform;
        Assert.Equal(new[] { "3hit_1", "3hit_2" }, new[] { 0, 1 }.Select(i => digits.GetChild(i).GetComponent<UISprite>().spriteName));
        Assert.False(digits.GetChild(2).gameObject.activeSelf);
        // Both effects still exist at 1.2 s and are gone by 1.3 s, so they close themselves within
        // that window.
        Host.RunFor(1.2f);
        Assert.True(purchase != null && levelUp != null);
        Host.RunFor(0.1f);
        Assert.True(purchase == null && levelUp == null);
    }

    [Fact]
    public void CameraFollowsThePlayerWithinTheBoundsAndShakes()
    {
        Level level = LevelFixture.Start();
        CameraFollow camera = level.Manager.sceneCamera;
        Transform shakeRoot = camera.transform.Find("ShakeRoot");
        // Past 10 from both walls (x -6 and 30) the camera follows the player.
        level.Stick(Vector2.right);
        // RunUntil returns false after 300 frames without the condition, which fails the assert
        // instead of hanging.
        Assert.True(Host.RunUntil(() => level.Player.transform.position.x >= 12f, 300));
        level.Stick(Vector2.zero);
        // Two idle seconds let the camera settle: its x matches the player's to one decimal place,
        // its y stays 0 and its z is exactly -10.
        Host.RunFor(2f);
        Assert.Equal(level.Player.transform.position.x, camera.transform.position.x, 1);
        Assert.Equal(0f, camera.transform.position.y, 1);
        Assert.Equal(-10f, camera.transform.position.z);
        // Within 10 of a wall the camera holds its x while the player walks on.
        level.Stick(Vector2.right);
        Assert.True(Host.RunUntil(() => level.Player.transform.position.x >= 22f, 300));
        // From x 22 the player is within 10 of the wall at 30. The held x must not change at all
        // during another second while the player walks more than 4 past it.
        float held = camera.transform.position.x;
        Host.RunFor(1f);
        Assert.Equal(held, camera.transform.position.x);
        Assert.True(level.Player.transform.position.x > held + 4f);

        // A shake moves only ShakeRoot's local position. After 0.6 more seconds that position is
        // back at exactly zero.
        camera.StartShake(0.5f, 1f);
        Host.Step();
        Assert.NotEqual(Vector3.zero, shakeRoot.localPosition);
        Host.RunFor(0.6f);
        Assert.Equal(Vector3.zero, shakeRoot.localPosition);
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void JoyStickGivesDirectionAndWeightOfATouchInItsArea()
    {
        TestHost.FreshSave();
        // The root stays inactive while its parts are built, so UIJoyStick wakes with the JoyStick
        // background and the Item knob already present.
        GameObject stick = new GameObject("JoyStickRoot");
        stick.SetActive(false);
        stick.AddComponent<BoxCollider>();
        // The anchors below place the background from 20 to 220 on both axes: a 200-unit square
        // centred on (120,120) with a radius of 100.
        UISprite background = MenuFixture.Node(stick.transform, "JoyStick").gameObject.AddComponent<UISprite>();
        (background.leftAnchor.absolute, background.rightAnchor.absolute, background.bottomAnchor.absolute, background.topAnchor.absolute) = (20, 220, 20, 220);
        Transform item = MenuFixture.Node(background.transform, "Item");
        item.gameObject.AddComponent<UISprite>();
        UIJoyStick joyStick = On<UIJoyStick>(c =>
        {
            // effectiveSize 300 x 300 bounds where a touch takes the stick, so the press at x 400
            // further down is ignored. followSize applies in follow mode.
            TestHost.Set(c, "effectiveSize", new JoyStickSize { maxX = 300, maxY = 300 });
            TestHost.Set(c, "followSize", new JoyStickSize { maxX = 500, maxY = 400 });
        }, stick);
        Vector2 began = Vector2.zero, moved = Vector2.zero;
        float weight = 0;
        bool ended = false;
        UIJoyStick.JoyStickTouchBegin onBegin = v => began = v;
        UIJoyStick.JoyStickTouchMove onMove = (v, w) => { moved = v; weight = w; };
        UIJoyStick.JoyStickTouchEnd onEnd = () => ended = true;
        // The events are static, so the finally block removes these handlers and they cannot fire
        // into later tests.
        UIJoyStick.joyStickTouchBegin += onBegin;
        UIJoyStick.joyStickTouchMove += onMove;
        UIJoyStick.joyStickTouchEnd += onEnd;
        try
        {
            // (120,170) is 50 above the centre (120,120). That gives direction (0,1), weight
            // 50/100 = 0.5 and the knob at y 50.
            UICamera.lastEventPosition = new Vector2(120, 170);
            Host.Send(stick, "OnPress", true);
            Host.Step();
            Assert.Equal(new Vector2(0, 1), new Vector2(MathF.Round(began.x, 3), MathF.Round(began.y, 3)));
            Assert.Equal(0.5f, weight, 3);
            Assert.Equal(50f, item.localPosition.y, 3);
            // Dragged past the radius: full weight, the knob held at the rim.
            UICamera.lastEventPosition = new Vector2(120 + 140, 120);
            Host.Step();
            Assert.Equal((1f, 1f), (MathF.Round(moved.x, 3), weight));
            Assert.Equal(100f, item.localPosition.x, 3);

            // Release fires the end event at once, with no step needed, and snaps the knob back to
            // zero.
            Host.Send(stick, "OnPress", false);
            Assert.True(ended);
            Assert.Equal(Vector3.zero, item.localPosition);
            // A touch outside the area does not take the stick.
            UICamera.lastEventPosition = new Vector2(400, 120);
            // weight is cleared so that a move event from this press would show up in the assert.
            weight = 0;
            Host.Send(stick, "OnPress", true);
            Host.Step();
            Assert.Equal(0f, weight);
            // A tap (press, release, click): the click holds the stick a moment, then lets it go.
            UICamera.lastEventPosition = new Vector2(120, 170);
            Host.Send(stick, "OnPress", true);
            Host.Send(stick, "OnPress", false);
            // ended is cleared after the release, so only the click's delayed release can set it
            // within the 0.5 s.
            ended = false;
            Host.Send(stick, "OnClick");
            Host.RunFor(0.5f);
            Assert.True(ended);

            // Follow mode: the stick comes up where the touch lands.
            joyStick.change();
            // change() switches to follow mode and hides the background until a touch. The press
            // at (300,200) re-centres the 200 square there: left 200, right 400, bottom 100, top
            // 300.
            Assert.False(background.gameObject.activeSelf);
            UICamera.lastEventPosition = new Vector2(300, 200);
            Host.Send(stick, "OnPress", true);
            Assert.True(background.gameObject.activeSelf);
            Assert.Equal((200, 400, 100, 300), (background.leftAnchor.absolute, background.rightAnchor.absolute, background.bottomAnchor.absolute, background.topAnchor.absolute));
        }
        finally
        {
            UIJoyStick.joyStickTouchBegin -= onBegin;
            UIJoyStick.joyStickTouchMove -= onMove;
            UIJoyStick.joyStickTouchEnd -= onEnd;
        }
    }
}
