/*
 * Plays map 1 end to end through the HUD's stick and buttons and through direct calls on the
 * player, then checks position, state, ammo labels, damage figures and level state after each
 * step. Each test loads or starts the level with LevelFixture. An optional LevelSetup changes the
 * save, the scene markers or the registered prefabs before the level is built. Time then moves on
 * through Host.Step, RunFor or RunUntil. The helpers make stand-still enemy targets, equip a
 * bought gun with a chosen stock, find an enemy by its x, fire a single shot, and find pooled
 * copies of a prefab by name.
 */
using System;
using System.Linq;
using PathologicalGames;
using UnityEngine;
using Xunit;

/// <summary>
/// Issue 14: the level starts; the player moves, jumps, shoots, reloads, switches weapon, throws
/// grenades, is hurt, dies and revives. All on the shared level fixture, through the HUD's handlers.
/// </summary>
public class PlayerTests
{
    /// <summary>Stand-still enemies of type 1 (the EnemyGroundAI base: no patrol) at those x.</summary>
    static LevelSetup Targets(params float[] xs)
    {
        // Both delegates run while the level loads. Assets registers the enemy prefab and pools
        // its death effect; Markers puts one Enemy1_1_1 marker under EnemyRoot for each x given,
        // so one x gives one enemy, as the Single check in the first test expects.
        return new LevelSetup
        {
            Assets = () =>
            {
                GameObject enemy = LevelFixture.Enemy(1, typeof(EnemyGroundAI));
                // The dead-effect name is the same as the prefab pooled two lines below, so a
                // killed enemy has an effect to spawn.
                enemy.GetComponent<EnemyAIData>().m_DeadEffect = "EnemyDead";
                Host.RegisterResource("New/Enemy/Enemy1", enemy);
                LevelFixture.Pool("EnemyPool", LevelFixture.Prefab("EnemyDead"));
            },
            Markers = root =>
            {
                foreach (float x in xs)
                {
                    LevelFixture.Child(LevelFixture.Marker(root, "EnemyRoot"), "Enemy1_1_1").transform.position = new Vector3(x, 0f, 0f);
                }
            }
        };
    }

    /// <summary>The save after buying gun stGunId in the shop (as ShopUIManager makes it) and equipping it as the assistant gun.</summary>
    static Action OwnGun(int stGunId, int stock)
    {
        return () =>
        {
            // The bullet record is looked up by the gun's static id, and its count becomes the
            // stock the level uses for that gun: a stock of 5 shows as 5 rounds in the magazine.
            DyGun dyGun = MenuFixture.OwnGun(stGunId);
            DyBullet bullet = LocalDataService.GetDyBulletById(stGunId);
            bullet.count = stock;
            LocalDataService.UpdateDyBullet(bullet);
            // The assistant gun is set to the new gun's dynamic id, not its static one, so the
            // level loads it as the second weapon; one weapon switch brings it to the front.
            DyRole role = LocalDataService.GetDyRoleByStId(1);
            role.assistantgun_id = dyGun.id;
            LocalDataService.UpdateDyRole(role);
        };
    }

    static EnemyAIData Enemy(Level level, float x)
    {
        // Matches on x alone within 0.01, so with two targets at the same x the first is returned;
        // First throws if nothing is there.
        return level.Manager.enemies.First(e => Mathf.Abs(e.transform.position.x - x) < 0.01f);
    }

    static void Shoot(Level level)
    {
        // A press and a release with no step between them fire exactly one shot, which takes the
        // pistol's magazine from 12 to 11.
        level.Press("BtnAttack", true);
        level.Press("BtnAttack", false);
    }

    static Transform[] Copies(string pool, string name)
    {
        Transform root = PoolManager.Pools[pool].transform;
        // Pool copies are named after their prefab with (Clone) added. Inactive copies left after
        // a despawn are kept, so callers can count every copy ever made.
        return Enumerable.Range(0, root.childCount).Select(root.GetChild).Where(t => t.name == name + "(Clone)").ToArray();
    }

    static Transform Spawned(string pool, string name)
    {
        // Takes the last active copy in child order, which is the newest when older copies have
        // been despawned; it throws if none is active.
        return Copies(pool, name).Last(t => t.gameObject.activeSelf);
    }

    [Fact]
    public void LevelStartBuildsTheLevelWalksInAndBegins()
    {
        // Loading without starting leaves the walk-in still to come: the player waits at x -3 with
        // input blocked.
        Level level = LevelFixture.Load(1, Targets(4f));
        Assert.False(LevelManager.gameIsBegin);
        Assert.Equal(-3f, level.Player.transform.position.x, 2);
        Assert.True(level.Player.inputBlock);

        // The walk-in has to carry the player from -3 to 0 and begin the game within the bound
        // RunUntil is given.
        Assert.True(Host.RunUntil(() => LevelManager.gameIsBegin, 300));
        Assert.Equal(0f, level.Player.transform.position.x, 2);
        Assert.False(level.Player.inputBlock);
        Assert.True(level.Manager.StartTime > 1.5f);
        Assert.Equal(Game_Type_Enum.Normal, level.Manager.GameType);
        Assert.Equal(110, LevelManager.enemyData[Enemy_Type_Enum.E_Enemy1].hp);
        Assert.Equal(120, LevelManager.enemyData[Enemy_Type_Enum.E_Enemy2].hp);
        Assert.Subset(level.Manager.enemySpawnPool._perPrefabPoolOptions.Select(p => p.prefab.name).ToHashSet(), new[] { "Enemy1", "Enemy2" }.ToHashSet());
        Assert.Single(level.Manager.enemies);
        Assert.Equal(1, GameObject.Find("Scene").transform.childCount);
        Assert.Equal(960, level.Player.Data.MaxHp);
        Assert.Equal(96f, level.Player.Data.Defense);
        Assert.Equal(new[] { 1, 2 }, new[] { level.Player.Data.PrimaryWeapon.ID, level.Player.Data.AssistantWeapon.ID });
        // Reserve labels show the stock minus the magazine: the assistant gun's stock of 9999 less
        // its 30 loaded gives 9969. The pistol's reserve shows fixed text instead of a number.
        Assert.Equal(new[] { "12", "无限", "30", "9969" }, new[] { "primaryBulletCount", "primaryMaxBulletCount", "assistantBulletCount", "assistantMaxBulletCount" }.Select(level.Label));
        Assert.Equal("weapon1", TestHost.Widget<UISprite>(level.Hud, "primaryAttackIcon").spriteName);
        Assert.True(level.Manager.sceneCamera.enabled);
        Assert.True(UIManager.IsGame);
        // Loading stores today's day of the year as the last login day.
        Assert.Equal(DateTime.Now.DayOfYear, LocalDataService.GetPlayerInfo().lastLoginDay);
        Assert.NotNull(GameAudioManager.bgm);
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void WithoutMovePointThePlayerRidesTheHelicopterIn()
    {
        // Renaming the MovePoint marker takes it away, so the level falls back to the helicopter
        // entry built from the prefab registered below.
        Level level = LevelFixture.Load(1, new LevelSetup
        {
            Markers = root => root.transform.Find("CommonRoot/MovePoint").name = "Helicopter",
            Assets = () =>
            {
                GameObject prefab = LevelFixture.Prefab("Helicopter", typeof(Animator), typeof(TweenPosition), typeof(Helicopter));
                Helicopter helicopter = prefab.GetComponent<Helicopter>();
                helicopter.animator = prefab.GetComponent<Animator>();
                helicopter.tp = prefab.GetComponent<TweenPosition>();
                helicopter.tp.enabled = false;
                helicopter.landPoint = LevelFixture.Child(prefab, "LandPoint").transform;
                Host.RegisterResource("New/SceneObject/Helicopter", prefab);
            }
        });
        // The player rides as a child of the helicopter, 5 above the ground, and the game does not
        // begin during the flight.
        Helicopter ride = level.Player.transform.parent.GetComponent<Helicopter>();
        Assert.Equal(5f, level.Player.transform.position.y, 2);
        Host.RunFor(1.2f);
        Assert.Equal(0f, ride.transform.position.x, 2);
        Assert.False(LevelManager.gameIsBegin);

        // Sending OnStop unparents the player. The begin then follows, and with gravity on the
        // player settles at the origin within half a second.
        Host.Send(ride.gameObject, "OnStop");
        Assert.Null(level.Player.transform.parent);
        Assert.True(Host.RunUntil(() => LevelManager.gameIsBegin, 300));
        Assert.True(level.Player.MRigidbody.useGravity);
        Host.RunFor(0.5f);
        Assert.Equal(Vector3.zero, level.Player.transform.position);
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void OpeningFinishFadesInWithoutASecondSceneOrPlayer()
    {
        Scene1Openning opening = null;
        Level level = LevelFixture.Load(1, new LevelSetup
        {
            Scene = () =>
            {
                opening = new GameObject("Openning").AddComponent<Scene1Openning>();
                opening.openning = opening.gameObject;
                opening.screenFade = Camera.main.GetComponent<ScreenFade>();
            }
        });

        // The fade material is taken before the finish call so its alpha can be sampled through
        // both fades.
        Material overlay = TestHost.Get<Material>(opening.screenFade, "fadeMaterial");
        opening.OpenningFinish();
        Host.RunFor(0.5f);
        Assert.InRange(overlay.color.a, 0.4f, 0.6f);
        // The fade-out holds 0.5 s at full, then the fade-in holds 1 s before it clears.
        Host.RunFor(2.5f);
        // A destroyed Unity object converts to false, so this checks that the opening object is
        // gone by now.
        Assert.False(opening);
        Assert.InRange(overlay.color.a, 0.4f, 0.6f);
        Host.RunFor(1f);
        Assert.Equal(0f, overlay.color.a);
        Assert.True(LevelManager.gameIsBegin);
        Assert.Same(level.Player, PlayerController.curPlayer);
        // One child under Scene and the same current player show that the finish did not build the
        // level or the player a second time.
        Assert.Equal(1, GameObject.Find("Scene").transform.childCount);
        Assert.True(level.Manager.maingameUI.activeSelf);
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void StickMovesTurnsAndCrouchesTheWallStops()
    {
        Level level = LevelFixture.Start();
        PlayerController player = level.Player;

        // At 0.09 a step, ten steps right carry the player from 0 to 0.9 and turn it right, and
        // the right arrow sprite lights to full alpha.
        level.Stick(Vector2.right);
        Host.Step(10);
        Assert.Equal(0.9f, player.transform.position.x, 2);
        Assert.Equal(PlayerDirection.right, player.curDirection);
        Assert.Equal(1f, TestHost.Widget<UISprite>(level.Hud, "right").alpha);

        level.Stick(Vector2.left);
        // Ninety steps left would reach -8.1 with nothing in the way; the left wall stops the
        // player between -5.5 and -4.9 and sets m_ColliderLeft.
        Host.Step(90);
        Assert.Equal(PlayerDirection.left, player.curDirection);
        Assert.True(player.m_ColliderLeft);
        Assert.InRange(player.transform.position.x, -5.5f, -4.9f);

        // Pushing the stick down makes the player lie down, which shrinks the collider from 1.6
        // high to 0.9; letting go of the stick restores it.
        level.Stick(Vector2.down);
        Host.Step(2);
        Assert.Equal(RoleState.lying, player.roleState);
        Assert.Equal(0.9f, player.MCollider.height);
        level.Stick(Vector2.zero);
        Host.Step(2);
        Assert.Equal(RoleState.idle, player.roleState);
        Assert.Equal(1.6f, player.MCollider.height);
    }

    [Fact]
    public void HudTouchesReachThePlayerFromWhereTheyLandOnTheButtons()
    {
        Level level = LevelFixture.Start();
        PlayerController player = level.Player;

        level.Click("BtnJump");
        Assert.Equal(10f, player.MRigidbody.velocity.y);
        // The wait lets the jump land before the next checks.
        Host.RunFor(1f);

        level.Press("BtnAttack", true);
        // Holding attack keeps firing until at least three of the twelve rounds are spent. After
        // release, a second of waiting must not lower the count any further.
        Assert.True(Host.RunUntil(() => player.Data.PrimaryWeapon.BulletCount <= 9, 120));
        level.Press("BtnAttack", false);
        int left = player.Data.PrimaryWeapon.BulletCount;
        Host.RunFor(1f);
        Assert.Equal(left, player.Data.PrimaryWeapon.BulletCount);

        // A stick held mostly sideways runs and one held mostly down lies: x 0.8 against y -0.2
        // runs right, while x 0.2 against y -0.7 crouches.
        level.Stick(new Vector2(0.8f, -0.2f));
        Host.Step(10);
        Assert.True(player.transform.position.x > 0.5f);
        Assert.Equal(RoleState.running, player.roleState);
        level.Stick(new Vector2(0.2f, -0.7f));
        Host.Step(2);
        Assert.Equal(RoleState.lying, player.roleState);
        level.Stick(Vector2.zero);
        Host.Step(2);
        Assert.Equal(RoleState.idle, player.roleState);
    }

    [Fact]
    public void JumpGivesTwoImpulsesThenNoneUntilLanding()
    {
        Level level = LevelFixture.Start();
        Rigidbody body = level.Player.MRigidbody;

        // The first jump sets an upward speed of 10 and a second jump in the air sets 8. The
        // velocity is cleared before the third press so any third impulse would show; none comes.
        level.Click("BtnJump");
        Assert.Equal(10f, body.velocity.y);
        Host.Step();
        Assert.Equal(RoleState.jumping, level.Player.roleState);
        level.Click("BtnJump");
        Assert.Equal(8f, body.velocity.y);
        body.velocity = Vector3.zero;
        level.Click("BtnJump");
        Assert.Equal(0f, body.velocity.y);

        // After landing the player is idle again and the jumps are reset, so the next press gives
        // 10 again.
        Host.RunFor(0.5f);
        Assert.Equal(RoleState.idle, level.Player.roleState);
        level.Click("BtnJump");
        Assert.Equal(10f, body.velocity.y);
    }

    [Fact]
    public void ShotAimsAtTheTargetInFrontAndHitsIt()
    {
        // Seeding before the level starts fixes the damage rolls of the shot below.
        Host.Seed(3);
        Level level = LevelFixture.Start(1, Targets(-2f, 3.5f));
        EnemyAIData front = Enemy(level, 3.5f);

        // The enemy at 3.5 is ahead of the right-facing player and is chosen over the nearer one
        // at -2 behind it; its aim marker turns on.
        Shoot(level);
        Assert.Same(front.center, level.Player.target);
        Assert.True(front.aim.activeSelf);
        Assert.Equal(11, level.Player.Data.PrimaryWeapon.BulletCount);
        Assert.Equal("11", level.Label("primaryBulletCount"));

        Transform bullet = Spawned("PlayerBulletPool", "Bullet1");
        // The bullet's moving part is its first child; three steps carry it more than 1 past the
        // player.
        Host.Step(3);
        Assert.True(bullet.GetChild(0).position.x > level.Player.transform.position.x + 1f);
        // The trigger is sent by hand. The hit takes between 26 and 56 from the enemy's 110 HP and
        // returns the bullet to the pool.
        Host.Send(bullet.GetChild(0).gameObject, "OnTriggerEnter", front.GetComponent<Collider>());
        Assert.InRange(front.Data.Hp, 110 - 56, 110 - 26);
        Assert.False(bullet.gameObject.activeSelf);
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void DamageRuleNormalSkillMissAndCritical()
    {
        Level level = LevelFixture.Start();
        // Seeding after the level has loaded makes only the 3000 rolls below depend on the seed.
        Host.Seed(7);
        bool crit;
        // Pistol: attack 30, lethality 10, stability 50 (spread 0.9..1.1), critical 10% x 0.15, damage +50%.
        var normal = Enumerable.Range(0, 3000).Select(i => (level.Player.GetRealAttackDamage(DAMAGE_TYPE_ENUM.damage_type_normal, 0f, 0f, out crit), crit)).ToList();
        // From a base of 32.5, a normal hit spreads 0.9 to 1.1, so 29.25 to 35.75, and a critical
        // multiplies by 1.7 first. Zero results are misses and are left out here.
        Assert.All(normal.Where(d => !d.crit && d.Item1 != 0f), d => Assert.InRange(d.Item1, 32.5f * 0.9f, 32.5f * 1.1f));
        Assert.All(normal.Where(d => d.crit), d => Assert.InRange(d.Item1, 32.5f * 1.7f * 0.9f, 32.5f * 1.7f * 1.1f));
        // 10% times 0.15 is a 1.5% critical chance, about 45 in 3000 rolls; the range 10 to 100
        // leaves room for chance.
        Assert.InRange(normal.Count(d => d.crit), 10, 100);

        // The skill type raises the base to 302.5. A single roll may also be critical, so the
        // upper bound includes the 1.7 only when it was.
        float skill = level.Player.GetRealAttackDamage(DAMAGE_TYPE_ENUM.damage_type_skill, 0f, 0f, out crit);
        Assert.InRange(skill, 302.5f * 0.9f, 302.5f * (crit ? 1.7f : 1f) * 1.1f);

        // An evasion of a million forces a miss, which gives damage 0 and no critical.
        Assert.Equal(0f, level.Player.GetRealAttackDamage(DAMAGE_TYPE_ENUM.damage_type_normal, 0f, 1000000f, out crit));
        Assert.False(crit);
    }

    [Fact]
    public void MissShowsMissAndLeavesTheEnemyUnhurt()
    {
        Level level = LevelFixture.Start(1, Targets(3f));
        EnemyAIData enemy = Enemy(level, 3f);
        bool crit;
        // The forced miss is passed on as the damage. The enemy keeps its 110 HP, and only the
        // plain text popup appears, never the number container.
        float damage = level.Player.GetRealAttackDamage(DAMAGE_TYPE_ENUM.damage_type_normal, 0f, 1000000f, out crit);

        enemy.GetComponent<ITakeDamage>().TakeDamage(damage, DAMAGE_TYPE_ENUM.damage_type_normal);
        Assert.Equal(110, enemy.Data.Hp);
        Assert.NotNull(GameObject.Find("UI Root/FontCreate/FontShow(Clone)"));
        Assert.Null(GameObject.Find("UI Root/FontCreate/FontShowContainer(Clone)"));
    }

    [Fact]
    public void SwitchChangesTheGunAndTheHudShowsTheReserveBeyondAMagazine()
    {
        Level level = LevelFixture.Start();

        // One switch swaps the two guns: gun 2 becomes the primary and current weapon, the
        // animator's GunType becomes 3, and the labels and icons trade places.
        level.Click("BtnChangeWeapon");
        Assert.Equal(2, level.Player.stGun_primary.id);
        Assert.Same(level.Player.Data.PrimaryWeapon, level.Player.CurWeaponData);
        Assert.Equal(2, level.Player.Data.PrimaryWeapon.ID);
        Assert.Equal(3, Host.GetAnimatorParameter(level.Player.playerAnimator, "GunType"));
        Assert.Equal(new[] { "30", "9969", "12", "无限" }, new[] { "primaryBulletCount", "primaryMaxBulletCount", "assistantBulletCount", "assistantMaxBulletCount" }.Select(level.Label));
        Assert.Equal("weapon2", TestHost.Widget<UISprite>(level.Hud, "primaryAttackIcon").spriteName);
        Assert.Equal("weapon1", TestHost.Widget<UISprite>(level.Hud, "assistantAttackIcon").spriteName);
    }

    [Fact]
    public void SwitchedGunSetsTheWalkingSpeed()
    {
        Level level = LevelFixture.Start();

        // The smg walks at 95% of the pistol's 0.09 per step.
        level.Click("BtnChangeWeapon");
        level.Stick(Vector2.right);
        Host.Step(10);
        // 0.09 times 0.95 is 0.0855 a step, so 0.855 after ten steps, checked to three places.
        Assert.Equal(0.855f, level.Player.transform.position.x, 3);
    }

    [Fact]
    public void EquippedGunUsesItsOwnStockAndALowStockShowsNoReserve()
    {
        // Gun 6 with a stock of 5: the whole stock fits in the magazine, so the magazine shows 5
        // and the reserve 0 in whichever slot the gun sits.
        Level level = LevelFixture.Start(1, new LevelSetup { Save = OwnGun(6, 5) });
        Assert.Equal(5, level.Player.Data.AssistantWeapon.BulletCount);
        Assert.Equal(new[] { "5", "0" }, new[] { "assistantBulletCount", "assistantMaxBulletCount" }.Select(level.Label));

        level.Click("BtnChangeWeapon");
        Assert.Equal(new[] { "5", "0" }, new[] { "primaryBulletCount", "primaryMaxBulletCount" }.Select(level.Label));
        level.Click("BtnChangeWeapon");
        Assert.Equal(new[] { "5", "0" }, new[] { "assistantBulletCount", "assistantMaxBulletCount" }.Select(level.Label));
    }

    [Fact]
    public void ReloadRefillsTheMagazineFromTheStock()
    {
        Level level = LevelFixture.Start();
        level.Click("BtnChangeWeapon");

        // One shot from the 30-round gun. The reload then runs by itself: part-filled at 1.5 s and
        // done by 2.5 s.
        Shoot(level);
        Assert.Equal("29", level.Label("primaryBulletCount"));
        Host.RunFor(1.5f);
        Assert.InRange(TestHost.Widget<UISprite>(level.Hud, "primaryAttackReload").fillAmount, 0.1f, 0.99f);
        Host.RunFor(1f);
        Assert.Equal(30, level.Player.Data.PrimaryWeapon.BulletCount);
        // The stock drops by the one round reloaded, from 9999 to 9998, and the reserve label is
        // stock less magazine: 9998 - 30 = 9968.
        Assert.Equal(9998, level.Player.dyBullet_primary.count);
        Assert.Equal(new[] { "30", "9968" }, new[] { "primaryBulletCount", "primaryMaxBulletCount" }.Select(level.Label));
    }

    [Fact]
    public void EmptyMagazineStopsTheFireUntilItIsReloaded()
    {
        Level level = LevelFixture.Start();
        PlayerController player = level.Player;

        level.Press("BtnAttack", true);
        // The held button empties the pistol's 12 rounds. At zero the player switches to
        // reloading, and the next step stops the attack even though the button is still down.
        Assert.True(Host.RunUntil(() => player.Data.PrimaryWeapon.BulletCount == 0, 200));
        Assert.Equal(RoleState.reloading, player.roleState);
        Host.Step();
        Assert.Equal("0", level.Label("primaryBulletCount"));
        Assert.False(player.isAttacking);
        level.Press("BtnAttack", false);

        Assert.True(Host.RunUntil(() => player.Data.PrimaryWeapon.BulletCount == 12, 90));
        // The reload takes all 12 rounds out of the pistol's stock of 9999.
        Assert.Equal(9999 - 12, player.dyBullet_primary.count);
        Assert.Equal(new[] { "12", "无限" }, new[] { "primaryBulletCount", "primaryMaxBulletCount" }.Select(level.Label));
    }

    [Fact]
    public void GrenadeIsThrownForwardExplodesWithSkillDamageAndWaitsTenSeconds()
    {
        Host.Seed(5);
        Level level = LevelFixture.Start(1, Targets(3f));
        EnemyAIData enemy = Enemy(level, 3f);

        // The click blocks further throws and shows the cooldown mask; the grenade only appears
        // once the animation events are sent.
        level.Click("BtnGrenade");
        Assert.True(level.Player.grenadeBlock);
        Assert.True(TestHost.Widget<UISprite>(level.Hud, "grenademask").gameObject.activeSelf);
        // GrenadeEvent launches the grenade the way the player faces, which is right here.
        Host.Send(level.Player.gameObject, "GrenadeEvent");
        Host.Send(level.Player.gameObject, "GrenadeCancelEvent");
        Transform grenade = Spawned("PlayerBulletPool", "Grenade");
        Assert.True(grenade.GetComponent<Rigidbody>().velocity.x > 0f);

        // The grenade disappears on contact and spawns an explosion, whose skill damage takes the
        // enemy's 110 HP to 0.
        Host.Send(grenade.gameObject, "OnTriggerEnter", enemy.GetComponent<Collider>());
        Assert.False(grenade.gameObject.activeSelf);
        Transform explosion = Spawned("PlayerBulletPool", "GrenadeExplosion");
        Host.Send(explosion.gameObject, "OnTriggerEnter", enemy.GetComponent<Collider>());
        Assert.Equal(0, enemy.Data.Hp);
        Assert.True(enemy.isDead);
        Assert.Empty(Host.Errors);

        // Five seconds in, the block still holds: the click makes no second grenade and leaves the
        // player idle.
        Host.RunFor(5f);
        level.Click("BtnGrenade");
        Assert.Single(Copies("PlayerBulletPool", "Grenade"));
        Assert.Equal(RoleState.idle, level.Player.roleState);
        // Walking left for 5.1 s passes the ten-second wait and turns the player around, so the
        // next grenade flies left.
        level.Stick(Vector2.left);
        Host.RunFor(5.1f);
        level.Stick(Vector2.zero);
        Assert.False(level.Player.grenadeBlock);
        level.Click("BtnGrenade");
        Host.Send(level.Player.gameObject, "GrenadeEvent");
        Assert.True(Spawned("PlayerBulletPool", "Grenade").GetComponent<Rigidbody>().velocity.x < 0f);
    }

    [Fact]
    public void HurtTakesTheDefenceShareAtLeastOneAndTheBarsFollow()
    {
        Level level = LevelFixture.Start();

        // The player takes the share 100/(96+100) of a hit. 40 × 100/196 = 20.4, cut to 20, so HP
        // goes 960 → 940; the shader bar shows 940/960 and the mission label shows 98%.
        level.Player.TakeDamage(40f, DAMAGE_TYPE_ENUM.damage_type_normal);
        Assert.Equal(940, level.Player.Data.Hp);
        Assert.Equal(940f / 960f, level.Player.hpBar.transform.Find("Bar").GetComponent<MeshRenderer>().material.GetFloat("_HP"), 3);
        Assert.Equal("98%", level.Label("mission3num"));
        // 1 × 100/196 is about 0.5, which would cut to 0, yet one point is still taken: 940 → 939.
        level.Player.TakeDamage(1f, DAMAGE_TYPE_ENUM.damage_type_normal);
        Assert.Equal(939, level.Player.Data.Hp);
    }

    [Fact]
    public void HurtIsDodgedByTheDodgeRate()
    {
        Level level = LevelFixture.Start(1, new LevelSetup
        {
            Save = () =>
            {
                DyRole role = LocalDataService.GetDyRoleByStId(1);
                // An evasion of 100 dodges this hit: HP stays at 960 and the text popup appears.
                role.evd = 100f;
                LocalDataService.UpdateDyRole(role);
            }
        });

        level.Player.TakeDamage(40f, DAMAGE_TYPE_ENUM.damage_type_normal);
        Assert.Equal(960, level.Player.Data.Hp);
        Assert.NotNull(GameObject.Find("UI Root/FontCreate/FontShow(Clone)"));
    }

    [Fact]
    public void DeathSavesTheStocksWaitsAndARevivePaidWithCoinsBringsThePlayerBack()
    {
        // Gun 6 with a stock of 40 is switched to and fired once; 2.5 s later the reload has taken
        // one round, leaving 39.
        Level level = LevelFixture.Start(1, new LevelSetup { Save = OwnGun(6, 40) });
        level.Click("BtnChangeWeapon");
        Shoot(level);
        Host.RunFor(2.5f);
        Assert.Equal(39, level.Player.dyBullet_primary.count);

        // Death writes the in-level stock back to the save, so the stored count is also 39. The
        // level moves to waiting, and one step later time runs at half speed.
        level.Player.TakeDamage(5000f, DAMAGE_TYPE_ENUM.damage_type_normal);
        Assert.True(level.Player.isDead);
        Assert.Equal(39, LocalDataService.GetDyBulletById(6).count);
        Assert.Equal(Game_State_Enum.S_Waiting, level.Manager.GameState);
        Host.Step();
        Assert.Equal(0.5f, Time.timeScale);

        // After the wait the revive offer opens: a Reborn call to Android is recorded and the
        // message box shows the revive question.
        Assert.True(Host.RunUntil(() => level.Manager.GameState == Game_State_Enum.S_Revice, 100));
        Assert.Contains("Reborn", Host.AndroidCalls);
        Assert.Equal("是否花费50金币立即复活,回到战场?", TestHost.Widget<UILabel>(MessageBoxCtrl.instance, "messagelb").text);
        // Accepting takes 50 of the 1000 coins and brings back full HP, the playing state and
        // normal time.
        MessageBoxCtrl.instance.OkButton();
        Assert.Equal(950, LocalDataService.GetPlayerInfo().coin);
        Assert.False(level.Player.isDead);
        Assert.Equal(960, level.Player.Data.Hp);
        Assert.Equal(Game_State_Enum.S_Playing, level.Manager.GameState);
        Assert.Equal(1f, Time.timeScale);

        // Right after the revive the player is invincible, so a hit of 40 changes nothing; after
        // 2.1 s the same hit takes 20.
        level.Player.TakeDamage(40f, DAMAGE_TYPE_ENUM.damage_type_normal);
        Assert.Equal(960, level.Player.Data.Hp);
        Host.RunFor(2.1f);
        level.Player.TakeDamage(40f, DAMAGE_TYPE_ENUM.damage_type_normal);
        Assert.Equal(940, level.Player.Data.Hp);
    }

    [Fact]
    public void ReviveIsRefusedWithoutFiftyCoinsAndTheLevelIsLost()
    {
        Level level = LevelFixture.Start(1, new LevelSetup
        {
            Save = () =>
            {
                PlayerInfo info = LocalDataService.GetPlayerInfo();
                // 49 coins is one short of the revive price.
                info.coin = 49;
                LocalDataService.UpdatePlayerInfo(info);
            }
        });
        level.Player.TakeDamage(5000f, DAMAGE_TYPE_ENUM.damage_type_normal);
        Assert.True(Host.RunUntil(() => level.Manager.GameState == Game_State_Enum.S_Revice, 100));

        // The first OK only swaps in the not-enough message and leaves the player dead. The second
        // OK ends the level as lost, with the coins untouched and time back to normal.
        MessageBoxCtrl.instance.OkButton();
        Assert.Equal("金币不足!", TestHost.Widget<UILabel>(MessageBoxCtrl.instance, "messagelb").text);
        Assert.True(level.Player.isDead);
        MessageBoxCtrl.instance.OkButton();
        Assert.Equal(Game_State_Enum.S_Over, level.Manager.GameState);
        Assert.False(LevelManager.IsWin);
        Assert.Equal(49, LocalDataService.GetPlayerInfo().coin);
        Assert.Equal(1f, Time.timeScale);
    }
}
