/*
 * Builds map 1 with extra scene markers and prefabs made in code for turrets, traps, moving ground
 * and pickups, then checks that each built object hurts, heals, moves or buffs as expected. Marker
 * names carry the settings, with kind, direction and numbers separated by dashes. The prefabs
 * registered under New/SceneObject supply the components, their private fields filled through
 * TestHost.Set. Collisions and triggers are delivered by sending the Unity message by hand. The
 * damage the player is expected to take goes through Taken, which uses the player's own defense
 * share, so the expected HP follows the save's defense of 96.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using PathologicalGames;
using UnityEngine;
using Xunit;

/// <summary>
/// Issue 17: turrets, traps and scene objects; drops, pickups and buffs, on the shared level fixture
/// (map 1: turretHp 220, turretAttack 22; the player starts near x=0 with 960 HP).
/// </summary>
public class SceneObjectTests
{
    /// <summary>A marker that SceneManager.BuildScene builds from its dash-separated name.</summary>
    static GameObject Scripted(GameObject root, string path, float x, string layer = "Wall")
    {
        GameObject marker = LevelFixture.Marker(root, path);
        // The tag marks the marker as one whose dash-separated name is read for settings; the
        // layer is passed on to the object built from it.
        marker.tag = "SceneObjectScriptable";
        marker.layer = LayerMask.NameToLayer(layer);
        marker.transform.position = new Vector3(x, 0f, 0f);
        return marker;
    }

    static void Marker(GameObject root, string path, float x)
    {
        LevelFixture.Marker(root, path).transform.position = new Vector3(x, 0f, 0f);
    }

    /// <summary>Sets a serialized field of a private enum type by its number.</summary>
    static void SetEnum(object target, string field, int value)
    {
        // GetField on a derived type does not return private fields declared on a base class, so
        // the search climbs through the base types. Enum.ToObject turns the number into the
        // field's own enum type, which is not named here.
        Type t = target.GetType();
        FieldInfo f;
        while ((f = t.GetField(field, BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance)) == null)
        {
            t = t.BaseType;
        }
        f.SetValue(target, Enum.ToObject(f.FieldType, value));
    }

    /// <summary>A turret prefab as the scene object prefabs hold it: data, animator, HP bar anchor, body parts, a box collider.</summary>
    static T Turret<T>(string name, SceneObjectBase.TurretType type, float reach) where T : SceneObjectBase
    {
        // Registered as New/SceneObject/name so the built turret comes from it. The 1 × 1.5 × 1
        // box is the collider the tests send the player's shots into.
        GameObject go = LevelFixture.Prefab(name, typeof(SceneObjectData), typeof(Animator), typeof(T));
        go.tag = "Wall";
        go.AddComponent<BoxCollider>().size = new Vector3(1f, 1.5f, 1f);
        T turret = go.GetComponent<T>();
        turret.curTurretType = type;
        turret.data = go.GetComponent<SceneObjectData>();
        // Equal enter and exit distances give one reach: the turret acts while the player is
        // within it and stops once the player is outside.
        turret.data.triggerEnterDistance = reach;
        turret.data.triggerExitDistance = reach;
        TestHost.Set(turret, "needHpBar", true);
        TestHost.Set(turret, "hpPos", LevelFixture.Child(go, "HpPos"));
        // Only the parts that T itself declares as non-public instance fields get a child object,
        // so each turret kind receives just its own parts.
        foreach (string part in new[] { "Turret", "Shield", "Disruptor", "laser", "lighting", "fireEffect" })
        {
            if (typeof(T).GetField(part, BindingFlags.NonPublic | BindingFlags.Instance) != null)
            {
                TestHost.Set(turret, part, LevelFixture.Child(go, part));
            }
        }
        // The animator is handed over only to kinds that declare a turretAnimator field.
        if (typeof(T).GetField("turretAnimator", BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance) != null)
        {
            TestHost.Set(turret, "turretAnimator", go.GetComponent<Animator>());
        }
        Host.RegisterResource("New/SceneObject/" + name, go);
        return turret;
    }

    /// <summary>A prefab under New/SceneObject with a trigger box and that component.</summary>
    static T Thing<T>(string name) where T : Component
    {
        GameObject go = LevelFixture.Prefab(name, typeof(T));
        // The trigger box lets the object receive the OnTriggerEnter messages the tests send it.
        go.AddComponent<BoxCollider>().isTrigger = true;
        Host.RegisterResource("New/SceneObject/" + name, go);
        return go.GetComponent<T>();
    }

    /// <summary>Explosions, dead-enemy effect, the pooled material drop.</summary>
    static void Effects()
    {
        // Everything spawned at run time goes into EnemyPool, which is where the tests later look
        // for explosions and drops.
        Host.RegisterResource("New/Effect/InGame/Effect_TurretExplosion", LevelFixture.Prefab("Effect_TurretExplosion"));
        GameObject explosion = LevelFixture.Prefab("Effect_Explosion", typeof(ExplosionEffect));
        SphereCollider sphere = explosion.AddComponent<SphereCollider>();
        sphere.isTrigger = true;
        TestHost.Set(explosion.GetComponent<ExplosionEffect>(), "curCollider", sphere);
        GameObject material = LevelFixture.Prefab("Material", typeof(Rigidbody), typeof(BoxCollider), typeof(DropMaterial));
        DropMaterial drop = material.GetComponent<DropMaterial>();
        drop.rigid = material.GetComponent<Rigidbody>();
        drop.curCollider = material.GetComponent<BoxCollider>();
        // A speed of 8 lets the dropped material reach the player within the second the drop test
        // waits.
        TestHost.Set(drop, "speed", 8f);
        TestHost.Set(drop, "frame", LevelFixture.Child(material, "Frame", typeof(MeshRenderer)).GetComponent<MeshRenderer>());
        TestHost.Set(drop, "icon", LevelFixture.Child(material, "Icon", typeof(MeshRenderer)).GetComponent<MeshRenderer>());
        GameObject enemy = LevelFixture.Enemy(1);
        enemy.GetComponent<EnemyAIData>().m_DeadEffect = "Effect_EnemyDead";
        Host.RegisterResource("New/Enemy/Enemy1", enemy);
        LevelFixture.Pool("EnemyPool", explosion, material, LevelFixture.Prefab("Effect_EnemyDead"));
    }

    static Collider Body(Level level)
    {
        return level.Player.GetComponent<CapsuleCollider>();
    }

    /// <summary>The damage the player takes from a hit, after the defense.</summary>
    static int Taken(Level level, float damage)
    {
        // With defense 96 the share is 100/196, cut to an integer: Taken(33) = (int)16.8 = 16.
        float defense = level.Player.Data.Defense;
        return (int)(damage * (1f - defense / (defense + 100f)));
    }

    /// <summary>
    /// Holds the attack button (it fires each frame while held) and, as the physics would, lets
    /// every flying player bullet enter the target, until done.
    /// </summary>
    static void Shoot(Level level, Collider target, Func<bool> done)
    {
        level.Press("BtnAttack", true);
        // The loop stops after 900 steps even if the goal is not met, and the assertion after it
        // then fails. Each step every live bullet is sent into the target, wherever it happens to
        // be.
        for (int i = 0; i < 900 && !done(); i++)
        {
            Host.Step();
            foreach (BulletBase bullet in PlayerController.playerSpawnPool.GetComponentsInChildren<BulletBase>())
            {
                Host.Send(bullet.gameObject, "OnTriggerEnter", target);
            }
        }
        level.Press("BtnAttack", false);
        Assert.True(done());
    }

    [Fact]
    public void MortarTurretFiresTakesThePlayersShotsAndExplodes()
    {
        Level level = LevelFixture.Start(1, new LevelSetup
        {
            Markers = r => Scripted(r, "Turrets/MortarTurret-L-2-0.5-1", 6f),
            Assets = () =>
            {
                MortarTurret prefab = Turret<MortarTurret>("MortarTurret", SceneObjectBase.TurretType.MortarTurret, 10f);
                TestHost.Set(prefab, "shootPosition", LevelFixture.Child(prefab.gameObject, "ShootPos"));
                MortarBullet shell = LevelFixture.Prefab("MortarBullet", typeof(Rigidbody), typeof(SphereCollider), typeof(MortarBullet)).GetComponent<MortarBullet>();
                TestHost.Set(shell, "curRigidbody", shell.GetComponent<Rigidbody>());
                TestHost.Set(shell, "curCollider", shell.GetComponent<SphereCollider>());
                TestHost.Set(shell, "ball", LevelFixture.Child(shell.gameObject, "Ball"));
                Host.RegisterResource("New/SceneObject/MortarBullet", shell.gameObject);
                Effects();
            }
        });
        // The mortar's figures are the map's 220 HP and 22 damage times 1.5, giving 330 and 33; it
        // is also listed in the manager's turrets.
        MortarTurret turret = level.Root.transform.GetComponentsInChildren<MortarTurret>().Single();
        Assert.Equal(new[] { 330, 330, 33 }, new[] { turret.data.hp, turret.data.maxHp, turret.data.damage });
        Assert.Contains(turret, level.Manager.turrets);
        Host.Seed(1);

        // It lobs shells at the player in reach; one lands on the player.
        MortarBullet landing = null;
        // The first shell appears as a child of the turret. Sending it into the player's capsule
        // costs the player Taken(33) = 16.
        Assert.True(Host.RunUntil(() => (landing = turret.GetComponentsInChildren<MortarBullet>().FirstOrDefault()) != null, 60));
        int playerHp = level.Player.Data.Hp;
        Host.Send(landing.gameObject, "OnTriggerEnter", Body(level));
        Assert.Equal(playerHp - Taken(level, 33), level.Player.Data.Hp);

        // The player's shot: the number shown over the turret, the HP bar following.
        BoxCollider box = turret.GetComponent<BoxCollider>();
        // Fire until the first hit lands. The damage popups over the turret are then summed: each
        // popup's digit sprites are named nor_ followed by a digit, and the digits joined give the
        // number shown. The sum must equal the HP lost.
        Shoot(level, box, () => turret.data.hp < 330);
        int shown = FontCreate.Instance.GetComponentsInChildren<FontShowContainer>().Where(c => c.m_Target == turret.gameObject).SelectMany(c => c.fontObjs)
            .Sum(f => int.Parse(string.Concat(f.GetComponentsInChildren<UISprite>().Where(d => d.spriteName.StartsWith("nor_")).Select(d => d.spriteName.Substring(4)))));
        Assert.Equal(330 - turret.data.hp, shown);
        HpBar bar = TestHost.Get<HpBar>(turret, "hpBar");
        // The HP bar's rate follows hp / 330 to four places.
        Assert.Equal(turret.data.hp / 330f, TestHost.Get<float>(bar, "rate"), 4);

        // At 0 HP the turret is destroyed: its box turns off, the bar and the Turret part are
        // hidden, and an explosion effect is left under the turret.
        Shoot(level, box, () => turret.isDestroyed);
        Assert.Equal(0, turret.data.hp);
        Assert.False(box.enabled);
        Assert.False(bar.gameObject.activeSelf);
        Assert.False(TestHost.Get<GameObject>(turret, "Turret").activeSelf);
        Assert.NotNull(turret.transform.Find("Effect_TurretExplosion(Clone)"));
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void ChainShotRedirectedToATurretGoesOutAfterHittingIt()
    {
        Level level = LevelFixture.Start(1, new LevelSetup
        {
            Save = () =>
            {
                // the pulse gun (its shots Bullet6) with its ammo, equipped as the primary gun
                DyRole role = LocalDataService.GetDyRoleByStId(1);
                role.primarygun_id = MenuFixture.OwnGun(9).id;
                LocalDataService.UpdateDyRole(role);
                DyBullet ammo = LocalDataService.GetDyBulletById(9);
                ammo.count = 20;
                LocalDataService.UpdateDyBullet(ammo);
            },
            Markers = r =>
            {
                Marker(r, "EnemyRoot/Enemy1_1_1", 3f);
                Scripted(r, "Turrets/CannonTurret-L-4-0.5", 5f);
            },
            Assets = () =>
            {
                // The Bullet6 inside the loaded bullet prefab is given type 2, the kind this test
                // follows, before the level spawns any copies.
                TestHost.Set(Resources.Load<GameObject>("New/Bullets/Bullet9").transform.GetComponentsInChildren<Bullet6>().Single(), "type", 2);
                CannonTurret cannon = Turret<CannonTurret>("CannonTurret", SceneObjectBase.TurretType.CannonTurret, 10f);
                TestHost.Set(cannon, "shootPos", Enumerable.Range(1, 3).Select(i => LevelFixture.Child(cannon.gameObject, "ShootPos" + i)).ToList());
                Effects();
            }
        });
        CannonTurret turret = level.Root.transform.GetComponentsInChildren<CannonTurret>().Single();
        level.Press("BtnAttack", true);
        Host.RunFor(0.5f);
        level.Press("BtnAttack", false);
        // Half a second of fire must leave exactly one shot in the pool, or Single fails.
        Bullet6 shot = PlayerController.playerSpawnPool.GetComponentsInChildren<Bullet6>().Single();

        // It hits the enemy and turns to the turret, the one target left in reach, which takes the next hit.
        Host.Send(shot.gameObject, "OnTriggerEnter", level.Manager.enemies.Single().GetComponent<Collider>());
        Host.Send(shot.gameObject, "OnTriggerEnter", turret.GetComponent<BoxCollider>());
        // HP below the map's 220 shows the redirected shot hurt the turret; 0.6 s later the shot's
        // parent is inactive, so the shot ended after this hit.
        Assert.True(turret.data.hp < 220);
        Host.RunFor(0.6f);
        Assert.False(shot.transform.parent.gameObject.activeSelf);
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void TurretsTakeTheMapsFiguresTimesTheirRateAndFireOnlyInReachAndInFront()
    {
        Level level = LevelFixture.Start(1, new LevelSetup
        {
            Markers = r =>
            {
                // Two cannons face opposite ways on the Default layer. The other kinds sit at 40,
                // out of reach, except the lighting maker at 12.
                Scripted(r, "Turrets/CannonTurret-L-4-0.5", 8f, "Default");
                Scripted(r, "Turrets2/CannonTurret-R-4-0.5", 5f, "Default");
                Scripted(r, "Turrets/LaserTurret", 40f);
                Scripted(r, "Turrets/SpreadTurret-L-3-3-1-0.25-0.5", 40f);
                Scripted(r, "Turrets/RadarTurret", 40f);
                Scripted(r, "Turrets/Core", 40f);
                Scripted(r, "Turrets/LightingMaker", 12f);
            },
            Assets = () =>
            {
                CannonTurret cannon = Turret<CannonTurret>("CannonTurret", SceneObjectBase.TurretType.CannonTurret, 10f);
                TestHost.Set(cannon, "shootPos", Enumerable.Range(1, 3).Select(i => LevelFixture.Child(cannon.gameObject, "ShootPos" + i)).ToList());
                Turret<LaserTurret>("LaserTurret", SceneObjectBase.TurretType.LaserTurret, 1f);
                Turret<SpreadTurret>("SpreadTurret", SceneObjectBase.TurretType.SpreadTurret, 1f);
                Turret<RadarTurret>("RadarTurret", SceneObjectBase.TurretType.RadarTurret, 1f);
                Turret<Core>("Core", SceneObjectBase.TurretType.Core, 1f);
                LightingMaker maker = Turret<LightingMaker>("LightingMaker", SceneObjectBase.TurretType.LightingMaker, 4f);
                SetEnum(maker, "currentActionState", 1);
                CannonBullet bullet = LevelFixture.Prefab("CannonBullet", typeof(CannonBullet)).GetComponent<CannonBullet>();
                Host.RegisterResource("New/SceneObject/CannonBullet", bullet.gameObject);
                Lighting bolt = Thing<Lighting>("Lighting");
                TestHost.Set(bolt, "curCollider", bolt.GetComponent<BoxCollider>());
                TestHost.Set(bolt, "charging", LevelFixture.Child(bolt.gameObject, "Charging"));
                TestHost.Set(bolt, "lighting", LevelFixture.Child(bolt.gameObject, "Bolt"));
            }
        });
        SceneObjectBase[] turrets = level.Root.transform.GetComponentsInChildren<SceneObjectBase>();
        // Laser's 440 HP is 220 × 2 with a damage of 6, far below 22; Spread's 330 is 220 × 1.5;
        // Radar, Core and Cannon keep 220.
        Func<string, SceneObjectBase> kind = name => turrets.First(t => t.name.StartsWith(name));
        // hp, damage: 220 and 22 times each kind's rates.
        Assert.Equal("440 6, 330 11, 220 15, 220 22, 220 11, 220 22",
            string.Join(", ", new[] { "Laser", "Spread", "Radar", "Core", "LightingMaker", "Cannon" }.Select(n => kind(n).data.hp + " " + kind(n).data.damage)));
        CannonTurret left = turrets.OfType<CannonTurret>().First(t => t.curDirection == SceneObjectBase.SceneObject_Direction.Left);
        CannonTurret right = turrets.OfType<CannonTurret>().First(t => t.curDirection == SceneObjectBase.SceneObject_Direction.Right);
        // Only two of the built objects are listed in the manager's turret list.
        Assert.Equal(2, level.Manager.turrets.Count);

        // The left-facing cannon aims at the player to its left; the animation event launches the shell.
        Host.RunFor(0.5f);
        // After half a second only the left-facing cannon at 8 sets attack1, with the player at 0
        // to its left and within 10. The right-facing one at 5 faces away and never sets it.
        Assert.Equal(true, Host.GetAnimatorParameter(left.GetComponent<Animator>(), "attack1"));
        Assert.Null(Host.GetAnimatorParameter(right.GetComponent<Animator>(), "attack1"));
        // FireCallBack launches the shell. Three steps move it left of where it started, and its
        // hit on the player costs Taken(22) = 11.
        Host.Send(left.gameObject, "FireCallBack");
        CannonBullet shell = GameObject.Find("CannonBullet(Clone)").GetComponent<CannonBullet>();
        Vector3 from = shell.transform.position;
        Host.Step(3);
        Assert.True(shell.transform.position.x < from.x);
        int playerHp = level.Player.Data.Hp;
        Host.Send(shell.gameObject, "OnTriggerEnter", Body(level));
        Assert.Equal(playerHp - Taken(level, 22), level.Player.Data.Hp);

        // The lighting maker, out of reach at first, strikes once the player walks up to it.
        Host.RunFor(1f);
        // The maker's reach of 4 around x 12 does not cover the player at 0, so no strike exists
        // yet. Past x 8.5 the player is within 3.5 of it.
        Assert.Null(GameObject.Find("Lighting"));
        level.Stick(Vector2.right);
        Assert.True(Host.RunUntil(() => level.Player.transform.position.x > 8.5f, 300));
        level.Stick(Vector2.zero);
        Assert.True(Host.RunUntil(() => GameObject.Find("Lighting") != null, 90));
        Lighting strike = GameObject.Find("Lighting").GetComponent<Lighting>();
        // The strike charges first. It is sent into the player only once its bolt child is active,
        // and the hit costs Taken(11) = 5.
        Assert.True(Host.RunUntil(() => TestHost.Get<GameObject>(strike, "lighting").activeSelf, 120));
        playerHp = level.Player.Data.Hp;
        Host.Send(strike.gameObject, "OnTriggerEnter", Body(level));
        Assert.Equal(playerHp - Taken(level, 11), level.Player.Data.Hp);
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void FlamethrowerFiresInReachAndItsFlameGoesOutWhenThePlayerLeaves()
    {
        Level level = LevelFixture.Start(1, new LevelSetup
        {
            Markers = r => Marker(r, "Traps/Flamethrower", 2f),
            Assets = () =>
            {
                // A reach of 3 around x 2 covers the player standing at 0 from the start.
                Flamethrower prefab = Turret<Flamethrower>("Flamethrower", SceneObjectBase.TurretType.Flamethrower, 3f);
                TestHost.Set(prefab, "flamethrowerReady", LevelFixture.Child(prefab.gameObject, "Ready", typeof(ParticleSystem)).transform);
                TestHost.Set(prefab, "flamethrowerFire", LevelFixture.Child(prefab.gameObject, "Fire", typeof(ParticleSystem)).transform);
                GameObject flame = LevelFixture.Child(prefab.gameObject, "Flame", typeof(FlamethrowerBullet));
                TestHost.Set(flame.GetComponent<FlamethrowerBullet>(), "flamethrower", prefab);
                BoxCollider box = flame.AddComponent<BoxCollider>();
                box.isTrigger = true;
                box.enabled = false;
                TestHost.Set(prefab, "flamethrowerFireTrigger", box);
            }
        });
        Flamethrower thrower = level.Root.transform.GetComponentsInChildren<Flamethrower>().Single();
        BoxCollider flame = TestHost.Get<BoxCollider>(thrower, "flamethrowerFireTrigger");
        ParticleSystem fire = thrower.transform.Find("Fire").GetComponent<ParticleSystem>();

        // A second of warm-up, then the flames, the damage a quarter of a second after them.
        Assert.True(Host.RunUntil(() => flame.enabled, 90));
        Assert.True(fire.emission.enabled);
        level.Stick(Vector2.left);
        // Walking left until the thrower's distance is more than its reach of 3 turns the fire
        // emission and the flame trigger off on the next step.
        Assert.True(Host.RunUntil(() => thrower.distance > 3f, 120));
        level.Stick(Vector2.zero);
        Host.Step();
        Assert.False(fire.emission.enabled);
        Assert.False(flame.enabled);
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void GearBombHurtsThePlayerItTouchesByItsShareOfMaxHp()
    {
        Level level = LevelFixture.Start(1, new LevelSetup
        {
            Markers = r => Marker(r, "Traps/GearBomb", 4f),
            Assets = () =>
            {
                // A damageRate of 10 makes the bomb take a tenth of MaxHp: 960 / 10 = 96, and
                // after defense Taken(96) = 48, so HP ends at 912.
                TestHost.Set(Thing<GearBomb>("GearBomb"), "damageRate", 10f);
                Effects();
            }
        });
        GearBomb bomb = level.Root.transform.GetComponentsInChildren<GearBomb>().Single();
        Host.Send(bomb.gameObject, "OnTriggerEnter", Body(level));
        Assert.Equal(960 - Taken(level, 96f), level.Player.Data.Hp);
        // The explosion taken from EnemyPool is placed where the bomb is.
        Assert.Equal(bomb.transform.position, PoolManager.Pools["EnemyPool"].GetComponentsInChildren<ExplosionEffect>().Single().transform.position);
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void TrapsTickSinkMakeBoundsAndKill()
    {
        Level level = LevelFixture.Start(1, new LevelSetup
        {
            Markers = r =>
            {
                Marker(r, "Traps/PosionWater", 2f);
                Scripted(r, "Bricks/SinkableBrick-2", 3f, "Terrain");
                Scripted(r, "Bounds/LeftBoundTrigger-Create", 4f, "Default");
                // The child tagged SceneObject_Skip is not built into an object of its own; the
                // left bound is later created under it.
                LevelFixture.Marker(r, "Bounds/LeftBoundTrigger-Create/LeftBoundPos").tag = "SceneObject_Skip";
                Scripted(r, "Bounds2/LeftBoundTrigger-Destroy", 9f, "Default");
                Marker(r, "Deep/DeadTrigger", 5f);
            },
            Assets = () =>
            {
                PosionWater water = Thing<PosionWater>("PosionWater");
                // A damageRate of 20 gives ticks of 960 / 20 = 48, which is Taken(48) = 24 after
                // defense.
                TestHost.Set(water, "damageRate", 20f);
                SinkableBrick brick = Thing<SinkableBrick>("SinkableBrick");
                brick.gameObject.AddComponent<Rigidbody>().isKinematic = true;
                TestHost.Set(brick, "curRigidbody", brick.GetComponent<Rigidbody>());
                TestHost.Set(brick, "curCollider", brick.GetComponent<BoxCollider>());
                TestHost.Set(brick, "bricks", new List<MeshRenderer> { LevelFixture.Child(brick.gameObject, "Brick", typeof(MeshRenderer)).GetComponent<MeshRenderer>() });
                TestHost.Set(brick, "restoreTotalTime", 1f);
                LeftBoundTrigger trigger = Thing<LeftBoundTrigger>("LeftBoundTrigger");
                TestHost.Set(trigger, "trigger", trigger.GetComponent<BoxCollider>());
                Host.RegisterResource("New/SceneObject/LeftBound", LevelFixture.Prefab("LeftBound"));
                Thing<DeadTrigger>("DeadTrigger");
            }
        });
        Collider body = Body(level);

        // Poison water: one tick of MaxHp / 20 per two seconds in it.
        PosionWater pool = level.Root.transform.GetComponentsInChildren<PosionWater>().Single();
        // OnTriggerStay is sent every frame as the physics would. 1.9 s inside deals nothing; 0.3
        // s more crosses the two-second tick.
        for (float t = 0f; t < 1.9f; t += Host.FrameTime)
        {
            Host.Send(pool.gameObject, "OnTriggerStay", body);
            Host.Step();
        }
        Assert.Equal(960, level.Player.Data.Hp);
        for (float t = 0f; t < 0.3f; t += Host.FrameTime)
        {
            Host.Send(pool.gameObject, "OnTriggerStay", body);
            Host.Step();
        }
        Assert.Equal(960 - Taken(level, 48f), level.Player.Data.Hp);
        Host.Send(pool.gameObject, "OnTriggerExit", body);

        // The brick stood on turns red halfway, drops after 2 s, and is back 1 s later.
        SinkableBrick brick = level.Root.transform.GetComponentsInChildren<SinkableBrick>().Single();
        Material face = TestHost.Get<List<MeshRenderer>>(brick, "bricks")[0].material;
        Color color = face.color;
        Vector3 place = brick.transform.position;
        // A collision from the player starts the countdown. The brick is red after 1.1 s and falls
        // after 2.1 s; the test moves it 3 down as if it had fallen, and with restoreTotalTime 1
        // it is kinematic again 1.1 s later, in its old place and colour.
        Host.Send(brick.gameObject, "OnCollisionEnter", Host.NewCollision(level.Player.gameObject));
        Host.RunFor(1.1f);
        Assert.Equal(Color.red, face.color);
        Host.RunFor(1f);
        Rigidbody rigid = brick.GetComponent<Rigidbody>();
        Assert.True(rigid.useGravity && !rigid.isKinematic);
        brick.transform.position = place + Vector3.down * 3f;
        Host.RunFor(1.1f);
        Assert.True(rigid.isKinematic && !rigid.useGravity);
        Assert.Equal(place, brick.transform.position);
        Assert.Equal(color, face.color);

        // The left bound made by the Create trigger stops the following wall; the Destroy trigger removes it.
        LeftBoundTrigger[] triggers = level.Root.transform.GetComponentsInChildren<LeftBoundTrigger>();
        // The Create trigger makes a left bound under LeftBoundPos and turns off the left air
        // wall's collider. The Destroy trigger removes it, and one step later the air wall is the
        // left bound again with its collider on.
        Host.Send(triggers.Single(t => t.transform.parent.name.EndsWith("Create")).gameObject, "OnTriggerEnter", body);
        SceneManager scene = level.Manager.sceneManager;
        Transform bound = scene.leftBound;
        Assert.Equal("LeftBoundPos", bound.parent.name);
        Assert.False(scene.leftAirWall.curCollider.enabled);
        Host.Send(triggers.Single(t => t.transform.parent.name.EndsWith("Destroy")).gameObject, "OnTriggerEnter", body);
        Host.Step();
        // The comparison with null uses Unity's equality, which is true for a destroyed object.
        Assert.True(bound == null);
        Assert.Equal(scene.leftAirWall.transform, scene.leftBound);
        Assert.True(scene.leftAirWall.curCollider.enabled);

        // Falling below the level kills.
        Host.Send(level.Root.transform.GetComponentsInChildren<DeadTrigger>().Single().gameObject, "OnTriggerEnter", body);
        // The dead trigger kills the player whatever its HP, leaving 0.
        Assert.Equal(0, level.Player.Data.Hp);
        Assert.True(level.Player.isDead);
        Assert.Empty(Host.Errors);
    }

    /// <summary>A pickup prefab: SceneCollectableObject of that kind (Sp 1, Hp 2, Star 3, Heart 4, Diamond 6, Boot 10) and value.</summary>
    static void Pickup(string name, int kind, float value)
    {
        SceneCollectableObject pickup = Thing<SceneCollectableObject>(name);
        SetEnum(pickup, "sceneCollectableType", kind);
        TestHost.Set(pickup, "value", value);
    }

    static Level PickupLevel(params string[] names)
    {
        return LevelFixture.Start(1, new LevelSetup
        {
            Markers = r =>
            {
                // A gear bomb at 4 with damageRate 2 lets tests take half of MaxHp from the
                // player. Each pickup sits at 2 under its own Items marker.
                Marker(r, "Traps/GearBomb", 4f);
                foreach (string name in names)
                {
                    Marker(r, "Items/" + name, 2f);
                }
            },
            Assets = () =>
            {
                TestHost.Set(Thing<GearBomb>("GearBomb"), "damageRate", 2f);
                Pickup("Hp", 2, 0.25f);
                Pickup("Star", 3, 2f);
                Pickup("Sp", 1, 5f);
                Pickup("Diamond", 6, 3f);
                Pickup("Boot", 10, 1f);
                Pickup("Heart", 4, 1f);
                Effects();
            }
        });
    }

    static void Take(Level level, string name)
    {
        // The built pickup is the marker's first child. One step after it is taken it has been
        // destroyed, so it compares equal to null.
        GameObject pickup = level.Root.transform.Find("Items/" + name).GetChild(0).gameObject;
        Host.Send(pickup, "OnTriggerEnter", Body(level));
        Host.Step();
        Assert.True(pickup == null);
    }

    [Fact]
    public void HpPickupTakenHealsItsShareOfMaxHp()
    {
        Level level = PickupLevel("Hp");
        Host.Send(level.Root.transform.GetComponentsInChildren<GearBomb>().Single().gameObject, "OnTriggerEnter", Body(level));
        int hurt = level.Player.Data.Hp;
        // The bomb's 480 after defense is Taken(480) = 244, so HP 716 is below 720. That leaves
        // room for the full 240 heal (0.25 × 960) without reaching the cap of 960.
        Assert.True(hurt < 960 - 240);
        Take(level, "Hp");
        Assert.Equal(hurt + 240, level.Player.Data.Hp);
        // Healing spawns one Effect_AddHp copy in EnemyPool.
        Assert.Single(PoolManager.Pools["EnemyPool"].GetComponentsInChildren<Transform>(), t => t.name.StartsWith("Effect_AddHp"));
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void PickupsGiveInvincibilitySpDiamondsAndAHigherJumpForTheirTime()
    {
        Level level = PickupLevel("Star", "Sp", "Diamond", "Boot", "Heart");
        GameObject bomb = level.Root.transform.GetComponentsInChildren<GearBomb>().Single().gameObject;
        BuffManager buffs = level.Manager.buffManager;

        // The Star's 2 s of invincibility blocks the bomb. After 2.1 s the full Taken(480) = 244
        // lands.
        Take(level, "Star");
        Host.Send(bomb, "OnTriggerEnter", Body(level));
        Assert.Equal(960, level.Player.Data.Hp);
        Host.RunFor(2.1f);
        Assert.False(level.Player.invincible);
        Host.Send(bomb, "OnTriggerEnter", Body(level));
        Assert.Equal(960 - Taken(level, 480f), level.Player.Data.Hp);

        Take(level, "Sp");
        Take(level, "Diamond");
        Take(level, "Heart");
        // Sp 5 and Diamond 3 are added to the buffs at their values, and the Heart adds no coins.
        Assert.Equal(new[] { 5, 3, 0 }, new[] { buffs.Sp, buffs.Diamond, buffs.Coin });

        // The Boot raises the jump force from 10 to 12 for its value of 1 s.
        Take(level, "Boot");
        Assert.Equal(12f, TestHost.Get<float>(level.Player, "jumpForce"));
        Host.RunFor(1.1f);
        Assert.Equal(10f, TestHost.Get<float>(level.Player, "jumpForce"));
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void CoinsAddToTheLevelsCoinsAtTheCoinBuffsRate()
    {
        Level level = LevelFixture.Start(1, new LevelSetup
        {
            Markers = r =>
            {
                // Four coins at x 2 to 5, each under its own Coins marker.
                foreach (int i in Enumerable.Range(1, 4))
                {
                    Marker(r, "Coins" + i + "/Coin", 1f + i);
                }
            },
            Assets = () =>
            {
                Coin coin = Thing<Coin>("Coin");
                TestHost.Set(coin, "coin", 10);
                TestHost.Set(coin, "speed", 5f);
            },
            Scene = () =>
            {
                // The coin flies toward CameraFollow's coinPos, placed up and to the left of the
                // camera.
                GameObject camera = GameObject.Find("Main Camera");
                camera.GetComponent<CameraFollow>().coinPos = LevelFixture.Child(camera, "CoinPos").transform;
                camera.GetComponent<CameraFollow>().coinPos.localPosition = new Vector3(-4f, 3f, 10f);
            }
        });
        BuffManager buffs = level.Manager.buffManager;
        Coin[] coins = level.Root.transform.GetComponentsInChildren<Coin>();
        Vector3 start = coins[0].transform.position;
        // A touched coin rises toward coinPos within three steps, is gone after 0.6 s, and adds
        // its 10 to the level's coins.
        Host.Send(coins[0].gameObject, "OnTriggerEnter", Body(level));
        Host.Step(3);
        Assert.True(coins[0].transform.position.y > start.y);
        Host.RunFor(0.6f);
        Assert.True(coins[0] == null);
        Assert.Equal(10, buffs.Coin);

        int before = buffs.Coin;
        string gains = "";
        // The coin buff rate is a percentage of each coin's 10: 250 gives 25, 150 gives 15 and 50
        // gives 5.
        foreach (var (coin, rate) in coins.Skip(1).Zip(new[] { 250f, 150f, 50f }))
        {
            buffs[Buff_Type_Enum.E_Coin] = rate;
            Host.Send(coin.gameObject, "OnTriggerEnter", Body(level));
            Host.RunFor(0.6f);
            gains += (buffs.Coin - before) + " ";
            before = buffs.Coin;
        }
        Assert.Equal("25 15 5 ", gains);
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void DeadEnemyDropsAMaterialThatFliesToThePlayerAndIsCounted()
    {
        Level level = LevelFixture.Start(1, new LevelSetup { Markers = r => Marker(r, "EnemyRoot/Enemy1_1_1", 0.5f), Assets = Effects });
        // With this seed the roll of the kill below falls in the map's C band (0.1).
        Host.Seed(3);
        EnemyAIData enemy = level.Manager.enemies.Single();
        Shoot(level, enemy.GetComponent<Collider>(), () => enemy.isDead);
        // The kill records one drop in enemyDropDic: a material id from 1 to 30 with a count of 1.
        Assert.True(Host.RunUntil(() => level.Manager.enemyDropDic.Count > 0, 150));
        var dropped = level.Manager.enemyDropDic.Single();
        Assert.InRange(dropped.Key, 1, 30);
        Assert.Equal(1, dropped.Value);

        DropMaterial drop = PoolManager.Pools["EnemyPool"].GetComponentsInChildren<DropMaterial>().Single();
        // Walking left for 1 s leaves the drop more than 1.5 from the player's middle. Standing
        // still for 1 s at speed 8 brings it within 0.3, and touching it returns it to the pool.
        level.Stick(Vector2.left);
        Host.RunFor(1f);
        level.Stick(Vector2.zero);
        Func<float> gap = () => Vector3.Distance(drop.transform.position, level.Player.transform.position + Vector3.up * 0.5f);
        Assert.True(gap() > 1.5f);
        Host.RunFor(1f);
        Assert.True(gap() < 0.3f);
        Host.Send(drop.gameObject, "OnTriggerEnter", Body(level));
        Assert.False(drop.gameObject.activeSelf);
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void GroundFallsVanishesAndReturnsFollowsAndMovesOnItsPath()
    {
        Level level = LevelFixture.Start(1, new LevelSetup
        {
            Markers = r =>
            {
                LevelFixture.Marker(r, "Traps/IceCone").transform.position = new Vector3(5f, 4f, 0f);
                Scripted(r, "Bricks/DisappearedBrickQueue-4-1", 12f, "Terrain");
                Scripted(r, "Bricks2/DisappearedBrickQueue-3-1", 14f, "Terrain");
                Scripted(r, "Lifts/Lift_L-2", 20f, "Terrain").transform.position = new Vector3(20f, 1f, 0f);
                Marker(r, "Boards/Skateboard", 10f);
            },
            Assets = () =>
            {
                IceCone cone = Thing<IceCone>("IceCone");
                Rigidbody body = cone.gameObject.AddComponent<Rigidbody>();
                body.isKinematic = true;
                body.useGravity = false;
                TestHost.Set(cone, "curRigidbody", body);
                // A damageRate of 5 gives 960 / 5 = 192, and after defense Taken(192) = 97.
                TestHost.Set(cone, "damageRate", 5f);
                DisappearedBrickQueue queue = Thing<DisappearedBrickQueue>("DisappearedBrickQueue");
                // Six bricks make up the queue; the marker's number decides how many of them are
                // shown at once.
                TestHost.Set(queue, "bricks", Enumerable.Range(0, 6).Select(i => LevelFixture.Child(queue.gameObject, "Brick" + i)).ToList());
                Host.RegisterResource("New/SceneObject/DisappearedBrick", LevelFixture.Prefab("DisappearedBrick", typeof(BoxCollider)));
                Lift_L lift = Thing<Lift_L>("Lift_L");
                GameObject platform = LevelFixture.Child(lift.gameObject, "Platform");
                TestHost.Set(lift, "platform", platform);
                TestHost.Set(lift, "curCollider", platform.AddComponent<BoxCollider>());
                iTweenPath path = lift.gameObject.AddComponent<iTweenPath>();
                // The path nodes are relative to the lift marker at (20, 1): up 2, then right 3.
                path.nodes = new List<Vector3> { Vector3.zero, new Vector3(0f, 2f, 0f), new Vector3(3f, 2f, 0f) };
                TestHost.Set(lift, "tweenPath", path);
                Skateboard board = Thing<Skateboard>("Skateboard");
                TestHost.Set(board, "board", LevelFixture.Child(board.gameObject, "Board").transform);
            }
        });
        Lift_L lift = level.Root.transform.GetComponentsInChildren<Lift_L>().Single();
        GameObject platform = TestHost.Get<GameObject>(lift, "platform");
        IceCone cone = level.Root.transform.GetComponentsInChildren<IceCone>().Single();
        Rigidbody coneBody = cone.GetComponent<Rigidbody>();
        Func<string> shown = () => string.Join(" ", level.Root.transform.GetComponentsInChildren<DisappearedBrickQueue>()
            .Select(q => string.Concat(TestHost.Get<List<GameObject>>(q, "bricks").Select(b => b.activeSelf ? "1" : "0"))));

        // The icicle falls once the player is within 3.5 of it, and hurts the player it hits.
        Host.Step();
        // The cone stays kinematic at first. Past x 1.6 the player is 3.4 from the cone's x of 5,
        // and on the next step the cone falls.
        Assert.True(coneBody.isKinematic);
        level.Stick(Vector2.right);
        Assert.True(Host.RunUntil(() => level.Player.transform.position.x > 1.6f, 300));
        level.Stick(Vector2.zero);
        Host.Step();
        Assert.True(coneBody.useGravity && !coneBody.isKinematic);
        Host.Send(cone.gameObject, "OnTriggerEnter", Body(level));
        Assert.Equal(960 - Taken(level, 192f), level.Player.Data.Hp);

        // The skateboard keeps to the player's x.
        Transform board = level.Root.transform.GetComponentsInChildren<Skateboard>().Single().transform;
        // The board's x matches the player's to three places.
        Assert.Equal(level.Player.transform.position.x, board.position.x, 3);

        // A brick queue shows its count of six bricks, the window moving on one a second.
        string[] windows = shown().Split(' ');
        // The queue names give 4 and 3 shown bricks out of six. After a second each six-character
        // pattern rotates by one, its last character moving to the front: 111100 becomes 011110.
        Assert.Equal(new[] { 4, 3 }, windows.Select(w => w.Count(c => c == '1')));
        Host.RunFor(1f);
        Assert.Equal(string.Join(" ", windows.Select(w => w.Substring(5) + w.Substring(0, 5))), shown());

        // The lift runs its path back and forth, its collider off while the player is below it.
        var visited = new List<Vector3>();
        // Over 130 steps every point lies on one of the two legs, from (20,1) up to (20,3) or from
        // there across to (23,3), and both ends are reached.
        for (int i = 0; i < 130; i++)
        {
            Host.Step();
            visited.Add(platform.transform.position);
        }
        Assert.All(visited, v => Assert.True(v.x == 20f && v.y >= 1f && v.y <= 3f || v.y == 3f && v.x >= 20f && v.x <= 23f, v.ToString()));
        Assert.Contains(visited, v => Vector3.Distance(v, new Vector3(20f, 1f, 0f)) < 0.2f);
        Assert.Contains(visited, v => Vector3.Distance(v, new Vector3(23f, 3f, 0f)) < 0.2f);
        // With the player below the platform, the lift's collider is off.
        Assert.False(TestHost.Get<BoxCollider>(lift, "curCollider").enabled);
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void ScrollingTerrainMovesABrickAroundOncePerBrickWidth()
    {
        LevelFixture.Start(1, new LevelSetup
        {
            Markers = r =>
            {
                // three bricks of width 1 leftwards of the origin, scrolling right at 2 a second
                MovingTerrain prefab = LevelFixture.Marker(r, "Scroll/RoadRoot").AddComponent<MovingTerrain>();
                foreach (int i in Enumerable.Range(0, 3))
                {
                    GameObject brick = LevelFixture.Marker(r, "Scroll/RoadRoot/Road" + i);
                    // Bricks sit at local x 0, -1 and -2; the skip tag keeps them as plain
                    // children, so they are not built as objects.
                    brick.transform.localPosition = new Vector3(-i, 0f, 0f);
                    brick.tag = "SceneObject_Skip";
                }
                TestHost.Set(prefab, "movingWidth", 1f);
                TestHost.Set(prefab, "movingIndex", 1);
                TestHost.Set(prefab, "movingObjectIndex", 2);
                // A width of 1 and a speed of -2, with direction value 2, move the road to the
                // right.
                TestHost.Set(prefab, "movingSpeed", -2f);
                SetEnum(prefab, "direction", 2);
            }
        });
        MovingTerrain terrain = GameObject.Find("Scroll/RoadRoot").GetComponent<MovingTerrain>();
        // By x 3.5 the root has moved three widths, and each width moved one brick back by the
        // road's length of 3. So local 0, -1, -2 became -3, -4, -5.
        Assert.True(Host.RunUntil(() => terrain.transform.position.x >= 3.5f, 150));
        Assert.Equal("-3 -4 -5", string.Join(" ", Enumerable.Range(0, 3).Select(i => terrain.transform.GetChild(i).localPosition.x)));
        Assert.Empty(Host.Errors);
    }

    /// <summary>A lift prefab with a track line: its platform and collider, its path, a line mesh 1 long.</summary>
    static void Lift<T>() where T : Component
    {
        T lift = Thing<T>(typeof(T).Name);
        GameObject platform = LevelFixture.Child(lift.gameObject, "Platform");
        TestHost.Set(lift, "platform", platform);
        TestHost.Set(lift, "curCollider", platform.AddComponent<BoxCollider>());
        TestHost.Set(lift, "tweenPath", lift.gameObject.AddComponent<iTweenPath>());
        GameObject line = LevelFixture.Child(lift.gameObject, "Line", typeof(MeshFilter));
        // The line's mesh bounds are set to a unit box, so the track line has a known length of 1.
        line.GetComponent<MeshFilter>().mesh.bounds = new Bounds(Vector3.zero, Vector3.one);
        TestHost.Set(lift, "Line", line.transform);
    }

    [Fact]
    public void ConveyerBeltScrollsAndCarriesThePlayerAndLiftsRunTheirTrack()
    {
        Level level = LevelFixture.Start(1, new LevelSetup
        {
            Markers = r =>
            {
                // A belt of length 4 moving left, placed at x 0 under the player.
                Scripted(r, "Belts/ConveyerBelt-Left-4", 0f, "Terrain");
                Scripted(r, "Lifts/Lift_Horizontal-6-2", 14f, "Terrain").transform.position = new Vector3(14f, 1f, 0f);
                Scripted(r, "Lifts2/Lift_Vertical-4-2", 24f, "Terrain").transform.position = new Vector3(24f, 1f, 0f);
            },
            Assets = () =>
            {
                ConveyerBelt prefab = LevelFixture.Prefab("ConveyerBelt", typeof(ConveyerBelt)).GetComponent<ConveyerBelt>();
                GameObject surface = LevelFixture.Child(prefab.gameObject, "Belt", typeof(MeshRenderer));
                LevelFixture.Box(surface, "Terrain", Vector3.zero, new Vector3(1f, 0.1f, 1f));
                surface.GetComponent<MeshRenderer>().materials = new[] { new Material((Shader)null), new Material((Shader)null) };
                TestHost.Set(prefab, "belt", surface.transform);
                foreach (string end in new[] { "leftArc", "rightArc", "leftGear", "rightGear" })
                {
                    TestHost.Set(prefab, end, LevelFixture.Child(prefab.gameObject, end).transform);
                }
                Host.RegisterResource("New/SceneObject/ConveyerBelt", prefab.gameObject);
                Lift<Lift_Horizontal>();
                Lift<Lift_Vertical>();
            }
        });

        // The belt's scroll speed is -1/length; the player standing on a "Left" belt drifts left by a quarter of its speed a frame.
        Transform belt = TestHost.Get<Transform>(level.Root.transform.GetComponentsInChildren<ConveyerBelt>().Single(), "belt");
        // _Speed is -1/4 for length 4. Over 15 steps the player drifts left by 15 × movementSpeed
        // / 4.
        Assert.Equal(-0.25f, belt.GetComponent<MeshRenderer>().materials[1].GetFloat("_Speed"));
        float x = level.Player.transform.position.x;
        Host.Step(15);
        Assert.Equal(x - 15 * TestHost.Get<float>(level.Player, "movementSpeed") / 4f, level.Player.transform.position.x, 4);

        // Each lift runs between its track's ends (the line's length about the marker), one pass in 2 s; the vertical one's
        // collider is on while its platform is below the player.
        foreach (var (lift, from, to) in new (Component, Vector3, Vector3)[]
        {
            (level.Root.transform.GetComponentsInChildren<Lift_Horizontal>().Single(), new Vector3(11f, 1f, 0f), new Vector3(17f, 1f, 0f)),
            (level.Root.transform.GetComponentsInChildren<Lift_Vertical>().Single(), new Vector3(24f, -1f, 0f), new Vector3(24f, 3f, 0f))
        })
        {
            // Horizontal-6-2 at x 14 runs 14 ± 3, from 11 to 17. Vertical-4-2 at y 1 runs 1 ± 2,
            // from -1 to 3.
            Transform platform = TestHost.Get<GameObject>(lift, "platform").transform;
            BoxCollider collider = TestHost.Get<BoxCollider>(lift, "curCollider");
            Assert.True(Host.RunUntil(() => Vector3.Distance(platform.position, from) < 0.01f, 130));
            // Of the two starting ends, only the vertical lift's bottom at -1 is below the player
            // at 0, so only there is the collider on.
            Assert.Equal(from.y < 0f, collider.enabled);
            var visited = new List<Vector3>();
            // Sixty steps make one pass to the other end along a straight line: the distances to
            // both ends add up to the segment length within 0.001.
            for (int i = 0; i < 60; i++)
            {
                Host.Step();
                visited.Add(platform.position);
            }
            Assert.True(Vector3.Distance(platform.position, to) < 0.05f, platform.position.ToString());
            Assert.All(visited, v => Assert.True(Vector3.Distance(v, from) + Vector3.Distance(v, to) < Vector3.Distance(from, to) + 0.001f, v.ToString()));
            // At the far end the collider is off for both lifts.
            Assert.False(collider.enabled);
        }
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void LiftReadsItsFractionsTheSameUnderADecimalCommaCulture()
    {
        // The marker's 4.5 and 1.5 have to be read as four and a half and one and a half even when
        // the current culture writes decimals with a comma.
        TestHost.InCommaCulture(() =>
        {
            Level level = LevelFixture.Start(1, new LevelSetup
            {
                Markers = r => Scripted(r, "Lifts/Lift_Horizontal-4.5-1.5", 14f, "Terrain").transform.position = new Vector3(14f, 1f, 0f),
                Assets = Lift<Lift_Horizontal>
            });
            // a track 4.5 long about the marker, one pass in 1.5 s
            Transform platform = TestHost.Get<GameObject>(level.Root.transform.GetComponentsInChildren<Lift_Horizontal>().Single(), "platform").transform;
            // 14 ± 4.5/2 puts the ends at 11.75 and 16.25, and 1.5 s carries the platform from one
            // end to the other.
            Assert.True(Host.RunUntil(() => Vector3.Distance(platform.position, new Vector3(11.75f, 1f, 0f)) < 0.01f, 100));
            Host.RunFor(1.5f);
            Assert.True(Vector3.Distance(platform.position, new Vector3(16.25f, 1f, 0f)) < 0.05f, platform.position.ToString());
            Assert.Empty(Host.Errors);
        });
    }
}
