using System;
using System.Collections.Generic;
using System.Linq;
using PathologicalGames;
using UnityEngine;

/// <summary>
/// The shared level fixture: plays the host's part of the 'Shooting2D' scene and of the prefabs the
/// level loads, then runs the frames until the level has begun (LevelManager.gameIsBegin).
///
///   Level level = LevelFixture.Start();                  // map 1 of the campaign, on a fresh save
///   Level level = LevelFixture.Start(2, new LevelSetup { ... });
///
/// LevelSetup hooks (all optional):
/// - Save: runs on the fresh save before anything loads (prepare the profile the level reads).
/// - Markers: gets the level prefab root 'Scene{id}' before it is registered; add markers by path with
///   LevelFixture.Marker(root, "EnemyRoot/Enemy1_1_1") (the last name is the marker, the others are
///   made as needed). The default layout: CommonRoot/{MovePoint x=-3, StartPoint x=0, LeftAirWall x=-6,
///   RightAirWall x=30}, RoadRoot/Ground/Floor (ground, top at y=0, x -20..60), BossRoot.
/// - Assets: runs after the defaults are registered, before the scene loads: register more prefabs
///   with Host.RegisterResource(path, LevelFixture.Prefab(name, types...)) (registering a default's path
///   again replaces it; e.g. 'New/Enemy/Enemy{id}', the enemy prefab made by LevelFixture.Enemy(id) for
///   each id of st_map.enemyType), and prefabs that a scene pool hands out by name with
///   LevelFixture.Pool("EnemyPool" | "UIPool" | "UIFontPool" | "PlayerBulletPool", prefab).
/// - Scene: runs in the scene build after the scene objects exist (add scene objects or panels).
/// Panels the level opens are registered: the HUD, the message box, the talking panel, the HP bar.
/// The HUD is driven as NGUI would drive it: Level.Click/Press/Stick send its touch messages to the buttons.
/// </summary>
public static class LevelFixture
{
    static readonly Dictionary<string, List<GameObject>> poolPrefabs = new Dictionary<string, List<GameObject>>();

    public static readonly string[] HudKeys =
    {
        "jumppress:UISprite", "grenadepress:UISprite", "primarypress:UISprite", "down:UISprite.alpha",
        "right:UISprite.alpha", "left:UISprite.alpha", "up:UISprite.alpha", "primaryAttackIcon:UISprite.spriteName",
        "assistantAttackIcon:UISprite.spriteName", "btnreload:UISprite", "bosshpbartc:TweenColor", "boss:UISprite",
        "bossname", "bosshp", "bosshpbar:UIPanel.clipOffset", "primaryBulletCount", "primaryMaxBulletCount",
        "assistantBulletCount", "assistantMaxBulletCount", "mission1label", "mission2label", "mission3label",
        "mission1icon:UISprite.color", "mission1num", "mission2icon:UISprite.color", "mission2num",
        "mission3icon:UISprite.color", "mission3num", "targetui:UISprite", "skillmask:UISprite.fillAmount", "skillcdtime",
        "grenademask:UISprite.fillAmount", "grenadecdtime", "go:UISprite", "pause:TweenScale", "music:TweenPosition.to",
        "sound:TweenPosition.to", "primaryAttackReload:UISprite.fillAmount", "assistantAttackReload:UISprite.fillAmount"
    };

    /// <summary>The level of the campaign map, begun. Fails if it does not begin within 20 seconds.</summary>
    public static Level Start(int mapId = 1, LevelSetup setup = null)
    {
        Level level = Load(mapId, setup);
        if (!Host.RunUntil(() => LevelManager.gameIsBegin, 600))
        {
            throw new Exception("the level did not begin: " + string.Join("; ", Host.Errors));
        }
        return level;
    }

    /// <summary>Registers everything, loads 'Shooting2D' and runs the first frame of the level (Start).</summary>
    public static Level Load(int mapId = 1, LevelSetup setup = null)
    {
        setup = setup ?? new LevelSetup();
        TestHost.FreshSave();
        poolPrefabs.Clear();
        GameGuideManager.isGuiding = false;
        LevelManager.IsWin = false;
        if (setup.Save != null)
        {
            setup.Save();
        }
        UIManager.gameData.GameMode = PLAY_MODE_ENUM.play_mode_customs;
        UIManager.gameData.Difficulty = Difficulty_Type_Enum.E_Normal;
        UIManager.gameData.CurrentLevel = mapId;
        new GameObject("GameAudioManager").AddComponent<GameAudioManager>();

        StMap stMap = LocalDataService.GetStMapById(mapId);
        RegisterDefaults(stMap, setup);
        if (setup.Assets != null)
        {
            setup.Assets();
        }
        Level level = new Level();
        Host.RegisterScene("Shooting2D", () => BuildScene(level, setup));
        UnityEngine.SceneManagement.SceneManager.LoadScene("Shooting2D");
        Host.Step(2);
        level.Player = PlayerController.curPlayer;
        level.Hud = MainGameUIManager.Instance;
        level.Root = level.Manager.sceneManager.gameObject;
        return level;
    }

    static void RegisterDefaults(StMap stMap, LevelSetup setup)
    {
        GameObject scene = Prefab("Scene" + stMap.id, typeof(SceneManager));
        Marker(scene, "BossRoot");
        Marker(scene, "CommonRoot/StartPoint").transform.position = Vector3.zero;
        Marker(scene, "CommonRoot/MovePoint").transform.position = new Vector3(-3f, 0f, 0f);
        GameObject floor = Marker(scene, "RoadRoot/Ground/Floor");
        Box(floor, "Terrain", new Vector3(20f, -0.5f, 0f), new Vector3(80f, 1f, 2f));
        floor.transform.parent.gameObject.tag = "SceneObject_Skip";
        floor.tag = "SceneObject_Skip";
        GameObject left = Marker(scene, "CommonRoot/LeftAirWall");
        TestHost.Set(left.AddComponent<FollowingWall>(), "curCollider", Box(left, "Wall", new Vector3(-6f, 5f, 0f), new Vector3(1f, 10f, 2f)));
        Box(Marker(scene, "CommonRoot/RightAirWall"), "Wall", new Vector3(30f, 5f, 0f), new Vector3(1f, 10f, 2f));
        if (setup.Markers != null)
        {
            setup.Markers(scene);
        }
        Host.RegisterResource("New/Scene/Scene" + stMap.id, scene);

        foreach (string enemy in stMap.enemyType.Split(','))
        {
            Host.RegisterResource("New/Enemy/Enemy" + enemy, Enemy(int.Parse(enemy)));
        }
        Host.RegisterResource("New/Player/Sakura/Sakura", Player());
        MainGameUIManager hud = TestHost.Screen<MainGameUIManager>(Host.NewPrefab("Prefabs"), HudKeys);
        foreach (string key in new[] { "jumppress", "grenadepress", "primarypress", "btnreload", "boss", "go", "pause", "skillmask", "grenademask" })
        {
            hud[key].target.gameObject.SetActive(false);
        }
        hud.buttons = new[] { "BtnGrenade", "BtnSkill", "BtnChangeWeapon", "BtnAttack", "BtnJump", "BtnJoystick" }
            .Select(n => Child(hud.gameObject, n, typeof(UI_GameBase), typeof(BoxCollider)).GetComponent<UI_GameBase>()).ToList();
        foreach (UI_GameBase button in hud.buttons)
        {
            button.gameObject.layer = LayerMask.NameToLayer("UI");
            button.GetComponent<BoxCollider>().size = new Vector3(100f, 100f, 0f);
        }
        Host.RegisterResource("UIPrefabs/MainGame/MainGamePanel", hud.gameObject);

        MessageBoxCtrl box = TestHost.Screen<MessageBoxCtrl>(Host.NewPrefab("Prefabs"), "messagelb", "CloseBtn:UISprite", "OkBtnLabel");
        box._grid = box.gameObject.AddComponent<UIGrid>();
        Host.RegisterResource("UIPrefabs/MainMenu/MessageBox", box.gameObject);
        TalkingUIManager talk = TestHost.Screen<TalkingUIManager>(Host.NewPrefab("Prefabs"), "subpanel1:UISprite", "subpanel2:UISprite",
            "roleinfo1:TweenPosition", "roleinfo2:TweenPosition", "icon1:UISprite.spriteName", "icon2:UISprite.spriteName",
            "name1", "name2", "content1", "content2");
        talk["subpanel1"].target.gameObject.SetActive(false);
        talk["subpanel2"].target.gameObject.SetActive(false);
        Host.RegisterResource("UIPrefabs/MainGame/TalkingPanel", talk.gameObject);

        GameObject hpBar = Prefab("HpBar", typeof(HpBar));
        TestHost.Set(hpBar.GetComponent<HpBar>(), "hpBar", Child(hpBar, "Bar", typeof(MeshRenderer)));
        Host.RegisterResource("New/SceneObject/HpBar", hpBar);

        DyRole role = LocalDataService.GetDyRoleByStId(1);
        foreach (int dyGunId in new[] { role.primarygun_id, role.assistantgun_id }.Where(id => id != 0))
        {
            StGun stGun = LocalDataService.GetStGunById(LocalDataService.GetDyGunById(dyGunId).stgun_id);
            GameObject bullet = Prefab("Bullet" + stGun.id, typeof(BulletCtrl));
            GameObject shot = Child(bullet, "Bullet", TestHost.FindType("Bullet" + stGun.gun));
            Box(shot, "Default", Vector3.zero, Vector3.one * 0.2f).isTrigger = true;
            TestHost.Set(shot.GetComponent<BulletBase>(), "layerMask", (LayerMask)Mask("Enemy", "Wall"));
            TestHost.Set(bullet.GetComponent<BulletCtrl>(), "bullets", new List<BulletBase> { shot.GetComponent<BulletBase>() });
            Host.RegisterResource("New/Bullets/Bullet" + stGun.id, bullet);
            Host.RegisterResource("New/Bullets/BulletExplosion" + stGun.id, Prefab("BulletExplosion" + stGun.id));
            Host.RegisterResource("New/Bullets/BulletCharge" + stGun.id, Prefab("BulletCharge" + stGun.id));
        }

        GameObject grenade = Prefab("Grenade", typeof(Rigidbody), typeof(Grenade));
        grenade.AddComponent<SphereCollider>().isTrigger = true;
        TestHost.Set(grenade.GetComponent<Grenade>(), "m_Rigidbody", grenade.GetComponent<Rigidbody>());
        TestHost.Set(grenade.GetComponent<Grenade>(), "leftDirectionForce", new Vector3(-4f, 4f, 0f));
        TestHost.Set(grenade.GetComponent<Grenade>(), "rightDirectionForce", new Vector3(4f, 4f, 0f));
        TestHost.Set(grenade.GetComponent<Grenade>(), "layerMask", (LayerMask)Mask("Enemy", "Terrain", "Wall"));
        GameObject explosion = Prefab("GrenadeExplosion", typeof(GrenadeExplosion));
        explosion.AddComponent<SphereCollider>().radius = 1.5f;
        Pool("PlayerBulletPool", grenade, explosion, Prefab("Effect_PlayerFire"), Prefab("Effect_ReBorn"));
        Pool("UIPool", Prefab("Effect_Button"));
        Pool("UIFontPool", Prefab("HurtSprite", typeof(UISprite)), Prefab("SpriteCombo", typeof(UISprite)), Prefab("CriticalFont", typeof(UISprite)));
        Pool("EnemyPool", Prefab("Effect_AddHp"));
    }

    static void BuildScene(Level level, LevelSetup setup)
    {
        GameObject uiRoot = new GameObject("UI Root");
        Child(uiRoot, "Camera", typeof(Camera));
        new GameObject("Popup Root").transform.parent = uiRoot.transform;
        GameObject font = new GameObject("FontCreate");
        font.transform.parent = uiRoot.transform;
        GameObject container = Prefab("FontShowContainer", typeof(FontShowContainer));
        GameObject text = Prefab("FontShow", typeof(FontShow));
        container.GetComponent<FontShowContainer>().m_PrefabText = text;
        FontCreate fontCreate = font.AddComponent<FontCreate>();
        fontCreate.m_PrefabContainer = container;
        fontCreate.m_PrefabMiss = text;
        new GameObject("EffectRoot");
        new GameObject("Scene");
        new GameObject("SceneLighting").AddComponent<Light>();

        foreach (string name in new[] { "EnemyPool", "UIPool", "UIFontPool", "PlayerBulletPool" })
        {
            GameObject poolObject = new GameObject(name);
            poolObject.SetActive(false);
            SpawnPool pool = poolObject.AddComponent<SpawnPool>();
            List<GameObject> prefabs;
            if (poolPrefabs.TryGetValue(name, out prefabs))
            {
                pool._perPrefabPoolOptions.AddRange(prefabs.Select(p => new PrefabPool(p.transform) { preloadAmount = 0 }));
            }
            poolObject.SetActive(true);
        }

        GameObject cameraObject = new GameObject("Main Camera");
        cameraObject.tag = "MainCamera";
        cameraObject.transform.position = new Vector3(0f, 0f, -10f);
        cameraObject.AddComponent<Camera>();
        CameraFollow follow = cameraObject.AddComponent<CameraFollow>();
        follow.enabled = false;
        follow.screenFade = cameraObject.AddComponent<ScreenFade>();
        TestHost.Set(follow.screenFade, "fadeMaterial", new Material((Shader)null));
        TestHost.Set(follow, "shakeRoot", Child(cameraObject, "ShakeRoot").transform);

        GameObject manager = new GameObject("LevelManager");
        manager.SetActive(false);
        level.Manager = manager.AddComponent<LevelManager>();
        manager.AddComponent<BuffManager>();
        level.Manager.sceneCamera = follow;
        manager.SetActive(true);
        if (setup.Scene != null)
        {
            setup.Scene();
        }
    }

    /// <summary>The player prefab: PlayerController with its animator, intro tween, collider and anchors.</summary>
    public static GameObject Player()
    {
        GameObject go = Prefab("Sakura", typeof(Rigidbody), typeof(Animator), typeof(TweenPosition), typeof(PlayerController));
        go.tag = "Player";
        go.layer = LayerMask.NameToLayer("Player");
        CapsuleCollider capsule = go.AddComponent<CapsuleCollider>();
        capsule.center = new Vector3(0f, 0.8f, 0.1f);
        capsule.radius = 0.3f;
        capsule.height = 1.6f;
        go.GetComponent<TweenPosition>().enabled = false;
        PlayerController player = go.GetComponent<PlayerController>();
        player.playerAnimator = go.GetComponent<Animator>();
        player.playerTP = go.GetComponent<TweenPosition>();
        player.center = Child(go, "Center").transform;
        player.center.localPosition = new Vector3(0f, 0.8f, 0f);
        player.weapons = Child(go, "Weapons").transform;
        for (int i = 1; i <= 40; i++)
        {
            Child(player.weapons.gameObject, "Weapon" + i).SetActive(false);
        }
        player.normalShootPos = Enumerable.Range(1, 6).Select(i => Child(go, "ShootPos" + i).transform).ToArray();
        player.jumpingShootPos = Enumerable.Range(1, 6).Select(i => Child(go, "JumpShootPos" + i).transform).ToArray();
        player.normalGrenadePos = Child(go, "GrenadePos").transform;
        player.jumpingGrenadePos = Child(go, "JumpGrenadePos").transform;
        foreach (Transform t in player.normalShootPos.Concat(player.jumpingShootPos).Append(player.normalGrenadePos).Append(player.jumpingGrenadePos))
        {
            t.localPosition = new Vector3(0f, 1f, 0.5f);
        }
        GameObject lowBullet = Child(go, "LowBullet");
        GameObject reload = Child(go, "Reload");
        lowBullet.SetActive(false);
        reload.SetActive(false);
        TestHost.Set(player, "lowBullet", lowBullet);
        TestHost.Set(player, "reload", reload);
        TestHost.Set(player, "hpPos", Child(go, "HpPos").transform);
        TestHost.Set(player, "walkableLayer", (LayerMask)Mask("Terrain", "Wall"));
        TestHost.Set(player, "doubleJumpForceRate", 0.8f);
        TestHost.Set(player, "centerY", 0.45f);
        TestHost.Set(player, "radius", 0.3f);
        TestHost.Set(player, "height", 0.9f);
        return go;
    }

    /// <summary>
    /// An enemy prefab named 'Enemy{id}', tagged and layered Enemy: the class Enemy{id} (or the ai class
    /// given), EnemyAIData (enemyIndex, Center, HpPos, Aim), a capsule, rigidbody and animator. Register
    /// it again in Assets with more on it where an enemy needs more.
    /// </summary>
    public static GameObject Enemy(int id, Type ai = null)
    {
        GameObject go = Prefab("Enemy" + id, typeof(Rigidbody), typeof(Animator), typeof(EnemyAIData));
        go.tag = "Enemy";
        go.layer = LayerMask.NameToLayer("Enemy");
        CapsuleCollider capsule = go.AddComponent<CapsuleCollider>();
        capsule.center = new Vector3(0f, 0.8f, 0f);
        capsule.radius = 0.3f;
        capsule.height = 1.6f;
        Type type = ai ?? typeof(LevelManager).Assembly.GetType("Enemy" + id);
        if (type != null)
        {
            AddComponent(go, type);
        }
        EnemyAIData data = go.GetComponent<EnemyAIData>();
        data.enemyIndex = (Enemy_Type_Enum)id;
        data.Data = new GameDataEnemy();
        data.skinnedMeshRenderers = new List<SkinnedMeshRenderer>();
        data.center = Child(go, "Center").transform;
        data.center.localPosition = new Vector3(0f, 0.8f, 0f);
        data.hpPos = Child(go, "HpPos");
        data.aim = Child(go, "Aim");
        data.aim.SetActive(false);
        return go;
    }

    /// <summary>A prefab asset with those components.</summary>
    public static GameObject Prefab(string name, params Type[] components)
    {
        GameObject go = Host.NewPrefab(name);
        foreach (Type type in components)
        {
            AddComponent(go, type);
        }
        return go;
    }

    /// <summary>A child object under parent with those components.</summary>
    public static GameObject Child(GameObject parent, string name, params Type[] components)
    {
        GameObject go = new GameObject(name);
        go.transform.parent = parent.transform;
        go.transform.localPosition = Vector3.zero;
        foreach (Type type in components)
        {
            AddComponent(go, type);
        }
        return go;
    }

    /// <summary>The object at the path of names under root, made where missing.</summary>
    public static GameObject Marker(GameObject root, string path)
    {
        Transform t = root.transform;
        foreach (string name in path.Split('/'))
        {
            Transform next = t.Find(name);
            t = next != null ? next : Child(t.gameObject, name).transform;
        }
        return t.gameObject;
    }

    /// <summary>Adds prefabs to the scene pool of that name (call in LevelSetup.Assets).</summary>
    public static void Pool(string pool, params GameObject[] prefabs)
    {
        if (!poolPrefabs.ContainsKey(pool))
        {
            poolPrefabs[pool] = new List<GameObject>();
        }
        poolPrefabs[pool].AddRange(prefabs);
    }

    /// <summary>A box collider on go, on that layer, centred at the world position, of that size.</summary>
    public static BoxCollider Box(GameObject go, string layer, Vector3 position, Vector3 size)
    {
        go.layer = LayerMask.NameToLayer(layer);
        go.transform.position = position;
        BoxCollider box = go.AddComponent<BoxCollider>();
        box.size = size;
        return box;
    }

    public static int Mask(params string[] layers)
    {
        return layers.Aggregate(0, (mask, layer) => mask | (1 << LayerMask.NameToLayer(layer)));
    }

    static Component AddComponent(GameObject go, Type type)
    {
        return (Component)typeof(GameObject).GetMethod("AddComponent").MakeGenericMethod(type).Invoke(go, null);
    }
}

/// <summary>Optional hooks of LevelFixture.Start (see there).</summary>
public class LevelSetup
{
    public Action Save;
    public Action<GameObject> Markers;
    public Action Assets;
    public Action Scene;
}

/// <summary>A running level: its manager, player and HUD, and the HUD's buttons as NGUI would press them.</summary>
public class Level
{
    public LevelManager Manager;
    public PlayerController Player;
    public MainGameUIManager Hud;
    public GameObject Root;

    public UI_GameBase Button(string name)
    {
        return Hud.buttons.First(b => b.name == name);
    }

    /// <summary>A tap on the button's centre: NGUI's press, release and click.</summary>
    public void Click(string button)
    {
        Press(button, true);
        Press(button, false);
        Touch(button, Vector2.zero, "OnClick");
    }

    /// <summary>Holds (true) or lets go (false) of a button.</summary>
    public void Press(string button, bool down)
    {
        Touch(button, Vector2.zero, "OnPress", down);
    }

    /// <summary>Pushes the joystick that way (a share of half its size from its centre), dragging while held; Vector2.zero lets it go.</summary>
    public void Stick(Vector2 direction)
    {
        bool release = direction.x == 0f && direction.y == 0f;
        if (release || !stickHeld)
        {
            Touch("BtnJoystick", direction, "OnPress", !release);
        }
        else
        {
            Touch("BtnJoystick", direction, "OnDrag", direction);
        }
        stickHeld = !release;
    }

    bool stickHeld;

    /// <summary>Sends NGUI's message to the button with the touch this far from its centre, seen by the UI camera.</summary>
    void Touch(string button, Vector2 offset, string message, params object[] args)
    {
        GameObject go = Button(button).gameObject;
        UICamera.currentCamera = GameObject.Find("UI Root/Camera").GetComponent<Camera>();
        Vector3 size = go.GetComponent<BoxCollider>().size;
        UICamera.lastEventPosition = new Vector2(go.transform.position.x + offset.x * size.x / 2f, go.transform.position.y + offset.y * size.y / 2f);
        Host.Send(go, message, args);
    }

    public string Label(string key)
    {
        return TestHost.Widget<UILabel>(Hud, key).text;
    }
}
