using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// The host's part for the boss fights: the arena markers, the BossSpawn trigger, the boss prefab
/// 'New/Boss/Boss{n}' with its hurt part and parts, its pooled skills, and the animation events.
/// </summary>
public static class BossKit
{
    public static readonly Dictionary<int, int> MapOfBoss = new Dictionary<int, int> { { 5, 4 }, { 6, 8 }, { 7, 12 }, { 8, 16 }, { 9, 20 } };

    /// <summary>The boss prefab: BossAIData, BossControll, Boss{n} and a hurt part (tag Target) as canBeAttackedPositions[0].</summary>
    public static GameObject Boss(int n)
    {
        GameObject go = LevelFixture.Prefab("Boss" + n, typeof(Rigidbody), typeof(Animator), typeof(CapsuleCollider), typeof(BossAIData), typeof(BossControll));
        go.tag = "Enemy";
        go.layer = LayerMask.NameToLayer("Enemy");
        CapsuleCollider capsule = go.GetComponent<CapsuleCollider>();
        capsule.center = new Vector3(0f, 1.5f, 0f);
        capsule.height = 3f;
        capsule.radius = 1f;
        BossAIData data = go.GetComponent<BossAIData>();
        data.Data = new GameDataEnemy();
        data.skinnedMeshRenderers = new List<SkinnedMeshRenderer>();
        data.meshRenderers = new List<MeshRenderer>();
        data.center = LevelFixture.Child(go, "Center").transform;
        data.aim = LevelFixture.Child(go, "Aim");
        go.GetComponent<BossControll>().layer = LevelFixture.Mask("Terrain", "Wall", "AirWall");
        BossAIBase ai = (BossAIBase)EnemyKit.Add(go, typeof(LevelManager).Assembly.GetType("Boss" + n));
        GameObject hurt = LevelFixture.Child(go, "HurtPart", typeof(BossHurtPart));
        LevelFixture.Box(hurt, "Enemy", Vector3.up * 1.5f, new Vector3(2f, 3f, 2f)).isTrigger = true;
        hurt.tag = "Target";
        hurt.GetComponent<BossHurtPart>().bossAIData = data;
        ai.canBeAttackedPositions = new List<Transform> { hurt.transform };
        if (n == 6)
        {
            // a patrol leg of 27 units takes 9 s
            ((Boss6)ai).bossTp = go.AddComponent<TweenPosition>();
            ai.GetComponent<TweenPosition>().duration = 9f;
            ai.GetComponent<TweenPosition>().enabled = false;
        }
        if (n == 5)
        {
            // the entrance tween carries the body to the story arena; here a part moves instead
            GameObject body = LevelFixture.Child(go, "Body", typeof(TweenPosition));
            body.GetComponent<TweenPosition>().enabled = false;
            TestHost.Set(ai, "boss5Tp", body.GetComponent<TweenPosition>());
        }
        EnemyKit.Fill(ai);
        return go;
    }

    /// <summary>A pooled skill: its class, a trigger box of 3x3 (its area), the parts it holds.</summary>
    public static GameObject Skill(string name)
    {
        Type type = typeof(LevelManager).Assembly.GetType(name);
        GameObject go = LevelFixture.Prefab(name);
        BoxCollider box = go.AddComponent<BoxCollider>();
        box.isTrigger = true;
        box.size = new Vector3(3f, 3f, 2f);
        if (name == "Boss6Skill1")
        {
            // its drop and its flight: the two tweens Build fetches
            go.AddComponent<TweenPosition>().enabled = false;
            go.AddComponent<TweenPosition>().enabled = false;
        }
        if (name == "Boss6Skill1" || name == "Boss6Skill2")
        {
            ExplosionEffect blast = go.AddComponent<ExplosionEffect>();
            TestHost.Set(blast, "curCollider", go.AddComponent<SphereCollider>());
        }
        if (type != null)
        {
            Component skill = EnemyKit.Add(go, type);
            EnemyKit.Fill(skill);
            if (type.GetField("layerMask") != null)
            {
                type.GetField("layerMask").SetValue(skill, (LayerMask)LevelFixture.Mask("Wall", "Terrain"));
            }
        }
        return go;
    }

    /// <summary>
    /// The boss map with the arena: walls at -2 and 18, the boss at 8, the BossSpawn trigger at 4 (phase 1,
    /// left) with the helper markers given, and the boss's prefab and skills.
    /// </summary>
    public static Level Start(int boss, params string[] helpers)
    {
        return Start(boss, 8f, helpers);
    }

    public static Level Start(int boss, float bossX, params string[] helpers)
    {
        int map = MapOfBoss[boss];
        return LevelFixture.Start(map, new LevelSetup
        {
            Save = () => Host.Seed(3),
            Markers = root =>
            {
                foreach (string m in new[] { "BossRoot/BossPos@" + bossX, "BossRoot/LeftBossAirWall@-2", "BossRoot/RightBossAirWall@18", "BossRoot/TopAirWall@8,9", "BossRoot/CameraPos@8,1" })
                {
                    GameObject point = EnemyKit.Place(root, m);
                    if (m.Contains("AirWall"))
                    {
                        // the wall points are on the walls' layer, which AddChild hands down to the walls
                        point.layer = LayerMask.NameToLayer("Wall");
                    }
                }
                EnemyKit.Place(root, "TriggerRoot/BossSpawn-1-L@4").tag = "SceneObjectScriptable";
                EnemyKit.Place(root, "TriggerRoot/BossSpawn-1-L/Enemies@4").tag = "SceneObject_Skip";
                foreach (string h in helpers)
                {
                    EnemyKit.Place(root, "TriggerRoot/BossSpawn-1-L/Enemies/" + h);
                }
            },
            Assets = () =>
            {
                EnemyKit.Assets(map);
                GameObject spawn = LevelFixture.Prefab("BossSpawn", typeof(BossSpawnTrigger));
                TestHost.Set(spawn.GetComponent<BossSpawnTrigger>(), "trigger", spawn.AddComponent<BoxCollider>());
                Host.RegisterResource("New/SceneObject/BossSpawn", spawn);
                foreach (string name in new[] { "AirWall", "TopAirWall" })
                {
                    GameObject wall = LevelFixture.Prefab(name);
                    wall.tag = "Wall";
                    LevelFixture.Box(wall, "Wall", Vector3.zero, name == "AirWall" ? new Vector3(1f, 20f, 2f) : new Vector3(30f, 1f, 2f));
                    Host.RegisterResource("New/SceneObject/" + name, wall);
                }
                Host.RegisterResource("New/InGameUI/BossWarning", LevelFixture.Prefab("BossWarning"));
                Host.RegisterResource("New/Boss/Boss" + boss, Boss(boss));
                LevelFixture.Pool("EnemyPool", new[] { "BossSkillAreaWarning", "BossSkillAirWarning", "Boss5ShowUp1", "Boss5ShowUp2", "Boss9ShowUp", "Boss7Skill2Explison" }
                    .Select(n => LevelFixture.Prefab(n)).ToArray());
                GameObject explosion = LevelFixture.Prefab("Effect_Explosion", typeof(ExplosionEffect));
                TestHost.Set(explosion.GetComponent<ExplosionEffect>(), "curCollider", explosion.AddComponent<SphereCollider>());
                explosion.GetComponent<SphereCollider>().isTrigger = true;
                LevelFixture.Pool("EnemyPool", explosion);
                LevelFixture.Pool("EnemyPool", Enumerable.Range(1, 4).Select(k => Skill("Boss" + boss + "Skill" + k)).ToArray());
            }
        });
    }

    static readonly HashSet<string> played = new HashSet<string>();

    /// <summary>
    /// A frame with the engine's part for the boss: its entrance and attack animations send their events (an
    /// attackN flag raised sends AttackNCallBack once), and the contacts of its live skills with the player.
    /// </summary>
    public static void Frame()
    {
        EnemyKit.Frame(null, () => EnemyKit.Children(LevelManager.Instance.enemySpawnPool.transform)
            .Where(t => t.gameObject.activeSelf && (t.name.StartsWith("Boss") || t.name.StartsWith("Effect_Explosion")))
            .Concat(LevelManager.Instance.boss != null ? new[] { LevelManager.Instance.boss.transform } : new Transform[0])
            .SelectMany(t => t.GetComponentsInChildren<Collider>()).Where(c => c.isTrigger));
        BossAIData boss = LevelManager.Instance.boss;
        if (boss != null && !boss.isDead)
        {
            Animator a = boss.GetComponent<Animator>();
            foreach (string p in new[] { "showup", "attack1", "attack2", "attack3", "attack4", "enter" })
            {
                bool on = p == "enter" || Equals(Host.GetAnimatorParameter(a, p), true);
                if (on && played.Add(p))
                {
                    // an entrance without a trigger (Boss9's) plays at once
                    string[] events = p == "enter" ? (boss.GetComponent<Boss9>() != null ? new[] { "ShowUpEvent", "ShowUpCallBack" } : new string[0])
                        : p == "showup" ? new[] { "ShowUpCallBack1", "ShowUpCallBack2", "ShowUpCallBack" }
                        : new[] { "Attack" + p.Substring(6) + "CallBack" };
                    if (p == "showup")
                    {
                        a.SetBool(p, false);
                    }
                    foreach (string e in events.Where(e => boss.GetComponent<BossAIBase>().GetType().GetMethod(e) != null))
                    {
                        Host.Send(boss.gameObject, e);
                    }
                }
                if (!on && p != "showup")
                {
                    played.Remove(p);
                }
            }
        }
    }

    public static bool RunUntil(Func<bool> cond, float seconds = 30f)
    {
        for (int i = 0; i < seconds / Host.FrameTime && !cond(); i++)
        {
            Frame();
        }
        return cond();
    }

    /// <summary>The player walks into the BossSpawn trigger; runs until the boss is created.</summary>
    public static BossAIBase Enter(Level level)
    {
        played.Clear();
        GameObject trigger = EnemyKit.Children(GameObject.Find("BossSpawn-1-L").transform).Single(t => t.GetComponent<BossSpawnTrigger>() != null).gameObject;
        Host.Send(trigger, "OnTriggerEnter", level.Player.GetComponent<Collider>());
        Assert.True(RunUntil(() => LevelManager.Instance.boss != null, 20f), EnemyKit.Errors());
        Frame();
        return LevelManager.Instance.boss.GetComponent<BossAIBase>();
    }

    /// <summary>Hits the boss where the player's shots land: its hurt part.</summary>
    public static void Hit(BossAIBase boss, float damage, DAMAGE_TYPE_ENUM type = DAMAGE_TYPE_ENUM.damage_type_normal)
    {
        boss.canBeAttackedPositions[0].GetComponent<BossHurtPart>().takeDamage.TakeDamage(damage, type);
    }
}

public class BossTests
{
    [Fact]
    public void BossFightFromTriggerToWin()
    {
        Level level = BossKit.Start(5, "Enemy1_1_1@12");
        Assert.Null(LevelManager.Instance.boss);
        Assert.True(Host.Errors.Count == 0, EnemyKit.Errors());
        BossAIBase boss = BossKit.Enter(level);

        SceneManager scene = LevelManager.Instance.sceneManager;
        Assert.False(scene.leftAirWall.gameObject.activeSelf);
        Assert.NotNull(GameObject.Find("AirWall(Clone)"));
        Assert.Equal(scene.bossCameraPos.position, LevelManager.Instance.sceneCamera.transform.position);
        Assert.True(LevelManager.Instance.sceneCamera.isBossTime);
        Assert.NotNull(GameObject.Find("BossWarning(Clone)"));
        Assert.Equal("Boss5", boss.name);
        Assert.Equal(new Vector3(8f, 0f, 0f), boss.transform.position);
        // figures: st_enemy 1 times the map's ratios (map 4: 1.3), hp ten times
        Assert.Equal((int)(110 * 1.3f * 10), LevelManager.Instance.boss.Data.Hp);
        Assert.True(TestHost.Widget<UISprite>(level.Hud, "boss").gameObject.activeSelf);
        Assert.Equal(LevelManager.Instance.boss.Data.Hp.ToString(), level.Label("bosshp"));

        // the helpers join 4 s after the trigger, with a widened warning range
        Assert.True(BossKit.RunUntil(() => LevelManager.Instance.enemies.Count == 1, 6f), EnemyKit.Errors());
        Assert.Equal(80f, LevelManager.Instance.enemies[0].Data.WarningDistanceX);

        int hp = level.Player.Data.Hp;
        Assert.True(BossKit.RunUntil(() => level.Player.Data.Hp < hp), EnemyKit.Errors());

        BossKit.Hit(boss, LevelManager.Instance.boss.Data.MaxHp / 2);
        Assert.Equal(LevelManager.Instance.boss.Data.Hp.ToString(), level.Label("bosshp"));
        BossKit.Hit(boss, LevelManager.Instance.boss.Data.MaxHp);
        Assert.True(LevelManager.Instance.boss.isDead);
        Assert.Equal("0", level.Label("bosshp"));
        Assert.True(LevelManager.gameIsOver);
        Assert.Equal(Game_State_Enum.S_Win, LevelManager.Instance.GameState);
        Assert.True(Host.RunUntil(() => LevelManager.IsWin, 300));
    }

    [Fact]
    public void Boss5TurnsAroundAfterEachAttack()
    {
        // the arena's walls are within reach of both side rays: each attack's end turns the boss
        Level level = BossKit.Start(5);
        BossAIBase boss = BossKit.Enter(level);
        Assert.Equal(270f, boss.transform.eulerAngles.y, 1);
        Assert.True(BossKit.RunUntil(() => Mathf.Abs(boss.transform.eulerAngles.y - 90f) < 0.1f), EnemyKit.Errors());
        Assert.True(BossKit.RunUntil(() => Mathf.Abs(boss.transform.eulerAngles.y - 270f) < 0.1f), EnemyKit.Errors());
    }

    [Fact]
    public void Boss5BeamsHurtThePlayerOnceEach()
    {
        Level level = BossKit.Start(5, 1.5f);
        BossKit.Enter(level);
        Assert.True(BossKit.RunUntil(() => EnemyKit.Live("Boss5Skill1").Count == 2, 40f), EnemyKit.Errors());
        int hp = level.Player.Data.Hp;
        BossKit.Frame();
        Assert.True(level.Player.Data.Hp < hp);
        // she steps out of the beams and back in
        hp = level.Player.Data.Hp;
        level.Stick(Vector2.left);
        Assert.True(BossKit.RunUntil(() => level.Player.transform.position.x < -1f, 1f));
        level.Stick(Vector2.right);
        Assert.True(BossKit.RunUntil(() => level.Player.transform.position.x > 0f, 1f));
        level.Stick(Vector2.zero);
        BossKit.Frame();
        Assert.Equal(hp, level.Player.Data.Hp);
    }

    /// <summary>Each boss from creation: one of its attacks reaches the player, and at 0 HP it dies and the level is won.</summary>
    [Theory]
    [InlineData(6)] [InlineData(7)] [InlineData(8)] [InlineData(9)]
    public void EachBossAttacksAndDies(int n)
    {
        // the player stands next to the boss
        Level level = BossKit.Start(n, 1.5f);
        BossAIBase boss = BossKit.Enter(level);
        Assert.Equal("Boss" + n, boss.name);
        int hp = level.Player.Data.Hp;
        Assert.True(BossKit.RunUntil(() => level.Player.Data.Hp < hp), EnemyKit.Errors());
        BossKit.Hit(boss, LevelManager.Instance.boss.Data.Hp);
        Assert.True(LevelManager.Instance.boss.isDead);
        Assert.True(LevelManager.gameIsOver);
        Assert.Equal(Game_State_Enum.S_Win, LevelManager.Instance.GameState);
        Assert.True(Host.Errors.Count == 0, EnemyKit.Errors());
    }

    [Fact]
    public void Boss6BigMissileHomesOnThePlayer()
    {
        // the boss starts far to the right: its big missile drops, then flies at the player at 2.5 a second
        Level level = BossKit.Start(6, 17f);
        BossKit.Enter(level);
        Assert.True(BossKit.RunUntil(() => EnemyKit.Live("Boss6Skill2").Count == 1, 20f), EnemyKit.Errors());
        Boss6Skill2 missile = EnemyKit.Live("Boss6Skill2")[0].GetComponent<Boss6Skill2>();
        Assert.True(BossKit.RunUntil(() => TestHost.Get<bool>(missile, "follow"), 2f));
        float distance = Vector3.Distance(missile.transform.position, level.Player.center.position);
        BossKit.RunUntil(() => false, 2f);
        Assert.Equal(distance - 5f, Vector3.Distance(missile.transform.position, level.Player.center.position), 0.2f);
        int hp = level.Player.Data.Hp;
        Assert.True(BossKit.RunUntil(() => !missile.gameObject.activeSelf, 3f));
        Assert.True(level.Player.Data.Hp < hp);
    }

    [Fact]
    public void DamageNumbersOnTheBoss()
    {
        Level level = BossKit.Start(6);
        BossAIBase boss = BossKit.Enter(level);
        int max = LevelManager.Instance.boss.Data.MaxHp;
        BossKit.Hit(boss, 25);
        BossKit.Hit(boss, 37, DAMAGE_TYPE_ENUM.damage_type_skill);
        BossKit.Hit(boss, 140, DAMAGE_TYPE_ENUM.damage_type_critical);
        Assert.Equal(new[] { "nor_2nor_5", "ski_3ski_7", "cri_1cri_4cri_0" }, EnemyKit.Numbers().ToArray());
        Assert.Equal(max - 202, LevelManager.Instance.boss.Data.Hp);
        Assert.Equal((max - 202).ToString(), level.Label("bosshp"));
        Assert.Equal(460f - 460f * (max - 202) / max, TestHost.Widget<UIPanel>(level.Hud, "bosshpbar").clipOffset.x, 2);
        // a miss (0) leaves it as it is
        BossKit.Hit(boss, 0);
        Assert.Equal(3, EnemyKit.Numbers().Count);
        Assert.Equal(max - 202, LevelManager.Instance.boss.Data.Hp);
    }
}
