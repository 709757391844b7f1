/*
 * Builds the enemy side of a simulated level and tests enemy behaviour on it. EnemyKit makes enemy
 * prefabs, pooled bullets, explosions, material drops and ropes, fills their null serialized
 * reference fields with generated child parts through reflection, and registers them as resources
 * for a map. Each frame it also plays the engine's part: it sets the animator state from the speed
 * parameter, sends animation events for attack or show-up bools that are set, and sends trigger
 * enter/stay contacts against the player using 2D bounds overlap. Tests start a level from
 * markers, advance with EnemyKit.RunUntil (which calls Frame) or Host.RunFor, and compare hp,
 * enemy lists, pools and spawns against EnemyNumbers' damage rule. EnemyKit.Contact keeps a static
 * set of colliders across calls.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// The host's part for enemies: their prefabs with the serialized fields the scripts read, the
/// pooled bullets and effects, the animation events an attack plays, and the trigger contacts.
/// </summary>
public static class EnemyKit
{
    /// <summary>Enemy prefab: LevelFixture.Enemy(id) plus EnemyShoot, ground rays and its audio/bullet names.</summary>
    public static GameObject Enemy(int id, bool melee = false)
    {
        // The shoot point is a child 1 unit above the root, and the ground rays use the Terrain
        // layer mask.
        GameObject go = LevelFixture.Enemy(id);
        EnemyShoot shoot = go.AddComponent<EnemyShoot>();
        shoot.m_ShootPos = LevelFixture.Child(go, "ShootPos").transform;
        shoot.m_ShootPos.localPosition = new Vector3(0f, 1f, 0f);
        EnemyControll ec = go.GetComponent<EnemyControll>();
        ec.layer = LevelFixture.Mask("Terrain");
        EnemyAIData data = go.GetComponent<EnemyAIData>();
        // Melee or remote comes only from the flag. The resource names follow a fixed pattern: id
        // 3 gives Enemy3Bullet, Enemy3Explosion, attack_enemy3 and dead_enemy3.
        data.attackType = melee ? Enemy_AttackType_Enum.enemy_attacktype_melee : Enemy_AttackType_Enum.enemy_attacktype_remote;
        data.m_Bullet = "Enemy" + id + "Bullet";
        data.m_Explosion = "Enemy" + id + "Explosion";
        data.m_DeadEffect = "DeadEffect";
        data.m_AttackAudio = "attack_enemy" + id;
        data.m_DeadAudio = "dead_enemy" + id;
        // Fill runs last, so only fields that are still null after the assignments above become
        // generated parts.
        Fill(ec);
        return go;
    }

    public static Component Add(GameObject go, Type type)
    {
        // Invokes the generic AddComponent<T>() through reflection, because the type is known only
        // at run time. Type.EmptyTypes selects the parameterless overload.
        return (Component)typeof(GameObject).GetMethod("AddComponent", Type.EmptyTypes).MakeGenericMethod(type).Invoke(go, null);
    }

    /// <summary>
    /// The references a prefab's own script holds to its parts: each empty serialized Transform/GameObject/component
    /// field (arrays and lists: four) becomes a part (see Part).
    /// </summary>
    public static void Fill(Component c)
    {
        // Only fields declared on the concrete type itself (DeclaredOnly) are scanned, so
        // inherited fields keep their values. A field qualifies if it is public or marked
        // SerializeField and currently reads null, so value-type fields never qualify.
        foreach (var f in c.GetType().GetFields(System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public
            | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.DeclaredOnly)
            .Where(f => (f.IsPublic || f.IsDefined(typeof(SerializeField), false)) && f.GetValue(c) == null))
        {
            Type t = f.FieldType;
            // e is the element type of an array or List<T>, otherwise null: GameObject[] gives
            // GameObject, List<Transform> gives Transform, and a plain Transform gives null.
            Type e = t.IsArray ? t.GetElementType() : t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>) ? t.GetGenericArguments()[0] : null;
            if (e != null && (e == typeof(GameObject) || typeof(Component).IsAssignableFrom(e)))
            {
                // A collection gets four parts named after the field plus an index, so a field
                // named points gets points0 to points3. The parts are copied into a typed array
                // because SetValue needs the exact element type, and a List is built from that
                // array.
                object[] parts = Enumerable.Range(0, 4).Select(i => Part(c, f.Name + i, e)).ToArray();
                Array array = Array.CreateInstance(e, 4);
                Array.Copy(parts, array, 4);
                f.SetValue(c, t.IsArray ? array : Activator.CreateInstance(t, array));
            }
            else if (t == typeof(GameObject) || typeof(Component).IsAssignableFrom(t))
            {
                f.SetValue(c, Part(c, f.Name, t));
            }
            else if (t == typeof(AnimationCurve))
            {
                // An empty curve replaces null; Evaluate on a curve with no keys returns 0.
                f.SetValue(c, new AnimationCurve());
            }
        }
    }

    /// <summary>A child at (0,1,0) named so, as the part (a collider a trigger); a tween is the object's own, stopped.</summary>
    static object Part(Component c, string name, Type t)
    {
        // Every part gets its own child at local (0,1,0), even a tween, which then leaves that
        // child unused.
        GameObject child = LevelFixture.Child(c.gameObject, name);
        child.transform.localPosition = Vector3.up;
        if (t == typeof(GameObject))
        {
            return child;
        }
        if (t == typeof(Transform))
        {
            return child.transform;
        }
        // Tweens go on the owner object itself, disabled so they do not start on their own.
        if (typeof(UITweener).IsAssignableFrom(t))
        {
            UITweener tween = (UITweener)Add(c.gameObject, t);
            tween.enabled = false;
            return tween;
        }
        Component part = Add(child, t);
        // Collider parts are made triggers, so they report through OnTriggerEnter and
        // OnTriggerStay as Contact sends them.
        if (part is Collider)
        {
            ((Collider)part).isTrigger = true;
        }
        return part;
    }

    /// <summary>
    /// Registers the enemy prefabs of the map's list (replacing the fixture's: melee where the reach is 1.5) and
    /// the pooled bullets, explosions, death effect, material drop and rope.
    /// </summary>
    public static void Assets(int mapId)
    {
        // The map's enemyType is a comma-separated list of ids, so "1,2" registers
        // New/Enemy/Enemy1 and New/Enemy/Enemy2. An enemy counts as melee when its table attack
        // distance is at most 1.5.
        foreach (int id in LocalDataService.GetStMapById(mapId).enemyType.Split(',').Select(int.Parse))
        {
            Host.RegisterResource("New/Enemy/Enemy" + id, Enemy(id, LocalDataService.GetStEnemy(id).attackdistance <= 1.5f));
            // Four variants of each bullet and explosion are pooled (no suffix, then 1 to 3).
            // Enemy8's explosions are built through Bullet, which turns them into ExplosionEffect
            // blasts.
            foreach (string n in new[] { "", "1", "2", "3" })
            {
                LevelFixture.Pool("EnemyPool", Bullet("Enemy" + id + "Bullet" + n), id == 8 ? Bullet("Enemy8Explosion" + n) : LevelFixture.Prefab("Enemy" + id + "Explosion" + n));
            }
        }
        GameObject drop = LevelFixture.Prefab("Material", typeof(Rigidbody), typeof(DropMaterial));
        DropMaterial dm = drop.GetComponent<DropMaterial>();
        dm.rigid = drop.GetComponent<Rigidbody>();
        dm.curCollider = drop.AddComponent<BoxCollider>();
        // DropMaterial's private frame and icon renderers are set through TestHost.Set, each on
        // its own child.
        TestHost.Set(dm, "frame", LevelFixture.Child(drop, "Frame", typeof(MeshRenderer)).GetComponent<MeshRenderer>());
        TestHost.Set(dm, "icon", LevelFixture.Child(drop, "Icon", typeof(MeshRenderer)).GetComponent<MeshRenderer>());
        GameObject rope = LevelFixture.Prefab("Rope");
        // Rope's reference fields are filled by Fill, so each becomes a generated child part.
        Fill(rope.AddComponent<Rope>());
        LevelFixture.Pool("EnemyPool", LevelFixture.Prefab("DeadEffect"), drop, rope);
    }

    /// <summary>
    /// A pooled bullet: the class of its name's stem (Enemy8Bullet for Enemy8Bullet2) with a trigger box hitting
    /// the player; Enemy4's blast and Enemy14Bullet3 are an ExplosionEffect; a stem without class is an effect.
    /// </summary>
    public static GameObject Bullet(string name)
    {
        GameObject go = LevelFixture.Prefab(name);
        // Blasts get a sphere trigger stored in ExplosionEffect's private curCollider and are
        // returned without a bullet class.
        if (name == "Enemy4Bullet" || name == "Enemy14Bullet3" || name.StartsWith("Enemy8Explosion"))
        {
            ExplosionEffect blast = go.AddComponent<ExplosionEffect>();
            SphereCollider sphere = go.AddComponent<SphereCollider>();
            sphere.isTrigger = true;
            TestHost.Set(blast, "curCollider", sphere);
            return go;
        }
        // Enemy16 and Enemy19 shoot, and Enemy17 throws its axe, through EnemyShoot without a bullet class of
        // their own: a straight one
        Type type = typeof(LevelManager).Assembly.GetType(name.TrimEnd('1', '2', '3'))
            ?? (name == "Enemy16Bullet" || name == "Enemy19Bullet" || name == "Enemy17Bullet2" ? typeof(Enemy1Bullet) : null);
        // The class is looked up by name in the game's assembly after trimming trailing 1, 2 or 3,
        // so Enemy8Bullet2 finds Enemy8Bullet. Names with no class, other than the three listed,
        // get no bullet component and stay plain effects.
        if (type != null)
        {
            EnemyBullet bullet = (EnemyBullet)Add(go, type);
            // Every bullet gets a trigger box, hits on the Player mask and has a private moveSpeed
            // of 8.
            go.AddComponent<BoxCollider>().isTrigger = true;
            bullet.m_LayerMask = LevelFixture.Mask("Player");
            TestHost.Set(bullet, "moveSpeed", 8f);
            Fill(bullet);
            if (type == typeof(Enemy8Bullet))
            {
                // a grenade lobbed 4 ahead in a second, bursting on the ground
                TestHost.Set(bullet, "time", 1f);
                TestHost.Set(bullet, "xOffest", 4f);
                TestHost.Set(bullet, "g", -10f);
                bullet.m_LayerMask = LevelFixture.Mask("Player", "Terrain");
            }
            // A public field named type marks a bullet with several kinds. The last character of
            // the name is read as a digit, so Enemy13Bullet2 gives 2, and kind 3 gets a box of 5 x
            // 2 x 2.
            if (type.GetField("type") != null)
            {
                // Enemy13's three bullets: 1 flies, 2 is lobbed, 3 is the close sweep (reaching 2.5)
                int kind = name.Last() - '0';
                type.GetField("type").SetValue(bullet, kind);
                go.GetComponent<BoxCollider>().size = kind == 3 ? new Vector3(5f, 2f, 2f) : Vector3.one;
            }
        }
        return go;
    }

    /// <summary>The map's level, begun, with its enemy assets and the markers (see Place).</summary>
    public static Level Start(int mapId, params string[] markers)
    {
        // The Save step calls Host.Seed(7), Markers places each marker under the level root, and
        // Assets registers this map's enemy resources.
        return LevelFixture.Start(mapId, new LevelSetup
        {
            Save = () => Host.Seed(7),
            Markers = root => { foreach (string m in markers) { Place(root, m); } },
            Assets = () => Assets(mapId)
        });
    }

    /// <summary>"path@x,y": a marker at that world position (y 0 when left out).</summary>
    public static GameObject Place(GameObject root, string marker)
    {
        // "EnemyRoot/Enemy1_1_1@4" gives a marker at EnemyRoot/Enemy1_1_1 at (4,0,0), and "@3,1"
        // gives (3,1,0). With no "@" the marker sits at the origin, and float.Parse follows the
        // current culture.
        string[] parts = marker.Split('@');
        float[] xy = (parts.Length > 1 ? parts[1] : "0").Split(',').Select(float.Parse).ToArray();
        GameObject go = LevelFixture.Marker(root, parts[0]);
        go.transform.position = new Vector3(xy[0], xy.Length > 1 ? xy[1] : 0f, 0f);
        return go;
    }

    /// <summary>The live pooled objects of EnemyPool whose name starts so.</summary>
    public static List<GameObject> Live(string prefix)
    {
        // Pooled objects are children of the pool's transform; inactive ones count as despawned
        // and are skipped.
        return Children(LevelManager.Instance.enemySpawnPool.transform)
            .Where(t => t.gameObject.activeSelf && t.name.StartsWith(prefix)).Select(t => t.gameObject).ToList();
    }

    public static IEnumerable<Transform> Children(Transform t)
    {
        // ToList takes a snapshot, so callers can despawn or move children while they iterate.
        return Enumerable.Range(0, t.childCount).Select(t.GetChild).ToList();
    }

    public static bool Overlap(Collider a, Collider b)
    {
        Bounds x = a.bounds, y = b.bounds;
        // Compares only x and y, ignoring depth, and edges that touch count as overlapping.
        return x.min.x <= y.max.x && y.min.x <= x.max.x && x.min.y <= y.max.y && y.min.y <= x.max.y;
    }

    /// <summary>
    /// Plays the engine's part for a frame: the animator is in "move" while the speed is up, else "idle"; a trigger
    /// set on an enemy's animator that events are given for is consumed and those animation events sent; and the
    /// contacts of the enemy bullets (and the more triggers given) with the player.
    /// </summary>
    public static void Frame(Dictionary<string, string[]> events = null, Func<IEnumerable<Collider>> more = null)
    {
        // The host step runs first, so the state and events below see this frame's animator
        // parameters.
        Host.Step();
        // The enemy list is copied, so enemies removed while their events are sent do not disturb
        // the loop.
        foreach (EnemyAIData e in LevelManager.Instance.enemies.ToList())
        {
            Animator a = e.GetComponent<Animator>();
            // The speed parameter must equal exactly 1f for "move"; any other value, or no value
            // at all, gives "idle".
            Host.SetAnimatorState(a, Equals(Host.GetAnimatorParameter(a, "speed"), 1f) ? "move" : "idle");
            foreach (var ev in events ?? Events)
            {
                // A bool that is set is cleared before its events go out, so each setting fires
                // its events once. With events null, the default Events map (attack1 only) is
                // used.
                if (Equals(Host.GetAnimatorParameter(a, ev.Key), true))
                {
                    a.SetBool(ev.Key, false);
                    foreach (string m in ev.Value)
                    {
                        Host.Send(e.gameObject, m);
                    }
                }
            }
        }
        // bullets in the pool, and those an enemy carries (Enemy7's claw)
        Contact(Live("Enemy").Where(b => b.GetComponent<EnemyBullet>() != null || b.GetComponent<ExplosionEffect>() != null)
            .Concat(LevelManager.Instance.enemies.SelectMany(e => e.GetComponentsInChildren<EnemyBullet>()).Select(b => b.gameObject))
            .SelectMany(b => b.GetComponents<Collider>().Take(1)).Concat(more != null ? more() : new Collider[0]));
    }

    /// <summary>
    /// Holds the colliders that overlapped the player at the previous Contact call. It is static,
    /// so it carries over between calls and between tests and decides between enter and stay.
    /// </summary>
    static readonly HashSet<Collider> inside = new HashSet<Collider>();

    /// <summary>
    /// The physics' part for those trigger colliders and the player: OnTriggerEnter when one comes to overlap the
    /// player, OnTriggerStay while it stays.
    /// </summary>
    public static void Contact(IEnumerable<Collider> triggers)
    {
        // A collider gets OnTriggerEnter on its first overlapping call and OnTriggerStay on each
        // later one. The set is rebuilt from now each time, so a collider that leaves and returns
        // gets Enter again, and no exit message is ever sent.
        Collider player = PlayerController.curPlayer.GetComponent<Collider>();
        List<Collider> now = triggers.Where(c => c.enabled && c.gameObject.activeSelf && Overlap(c, player)).ToList();
        foreach (Collider c in now)
        {
            Host.Send(c.gameObject, inside.Contains(c) ? "OnTriggerStay" : "OnTriggerEnter", player);
        }
        inside.Clear();
        inside.UnionWith(now);
    }

    /// <summary>
    /// Default events: setting attack1 sends the hit callback and then the finish callback.
    /// </summary>
    public static readonly Dictionary<string, string[]> Events = new Dictionary<string, string[]>
    {
        { "attack1", new[] { "AttackCallBack", "AttackFinishCallBack" } }
    };

    /// <summary>The errors the engine caught, one line each (message and top frame).</summary>
    public static string Errors()
    {
        // Each error becomes its type name, its message and up to four stack lines (split at char
        // 10) joined by " < ", with duplicates dropped. The tests use this text as assertion
        // messages.
        return string.Join("\n", Host.Errors.Select(e => e.GetType().Name + ": " + e.Message + " " + string.Join(" < ", (e.StackTrace ?? "").Split((char)10).Take(4).Select(l => l.Trim()))).Distinct());
    }

    public static bool RunUntil(Func<bool> cond, float seconds = 20f, Dictionary<string, string[]> events = null)
    {
        // The frame budget is seconds divided by Host.FrameTime, and the condition is checked
        // before each frame. The final cond() also reports a condition that turned true on the
        // last frame.
        for (int i = 0; i < seconds / Host.FrameTime && !cond(); i++)
        {
            Frame(events);
        }
        return cond();
    }

    /// <summary>The numbers FontCreate shows, as their sprite names joined ("nor_1nor_5"), newest last.</summary>
    public static List<string> Numbers()
    {
        // Each entry in a FontShowContainer's fontObjs is one number, its digit sprite names
        // joined together: 60 normal damage gives "nor_6nor_0".
        return GameObject.Find("FontCreate").transform.GetComponentsInChildren<FontShowContainer>()
            .SelectMany(c => c.fontObjs).Select(f => string.Concat(f.GetComponentsInChildren<UISprite>().Select(s => s.spriteName))).ToList();
    }

    public static int Misses()
    {
        // A FontShow child with no children of its own counts as a miss.
        return Children(GameObject.Find("FontCreate").transform).Count(t => t.GetComponent<FontShow>() != null && t.childCount == 0);
    }
}

public class EnemyTests
{
    /// <summary>
    /// Deals the enemy's current hp as normal damage through ITakeDamage, the same route that hits
    /// take in play.
    /// </summary>
    static void Kill(Component enemy)
    {
        EnemyAIData data = enemy.GetComponent<EnemyAIData>();
        enemy.GetComponent<ITakeDamage>().TakeDamage(data.Data.Hp, DAMAGE_TYPE_ENUM.damage_type_normal);
    }

    [Fact]
    public void GroundEnemyFightsAndDies()
    {
        // map 6: enemy hp ratio 1.5
        Level level = EnemyKit.Start(6, "EnemyRoot/Enemy1_1_1@4");
        EnemyGroundAI enemy = LevelManager.Instance.enemies.Single().GetComponent<EnemyGroundAI>();
        EnemyAIData data = enemy.m_EnemyAIData;
        // Map 6's ratio of 1.5 turns an attack of 22 into 33, and the player's expected loss is
        // EnemyNumbers.PlayerHurt of that.
        Assert.Equal(165, data.Data.Hp);
        Assert.Equal(22f * 1.5f, data.Data.AttackDamage);
        int hp = level.Player.Data.Hp;

        // a shot of its fan flies into the player
        Assert.True(EnemyKit.RunUntil(() => level.Player.Data.Hp < hp), EnemyKit.Errors());
        Assert.Equal(hp - level.Player.Data.Hp, EnemyNumbers.PlayerHurt(22f * 1.5f));

        // 60 normal damage takes 165 to 105 and shows nor_6nor_0. 0 damage leaves hp at 105 and
        // shows one miss. 200 critical damage exceeds what is left, shows cri_2cri_0cri_0 and
        // kills the enemy.
        enemy.TakeDamage(60, DAMAGE_TYPE_ENUM.damage_type_normal);
        Assert.Equal(105, data.Data.Hp);
        Assert.Contains("nor_6nor_0", EnemyKit.Numbers());
        enemy.TakeDamage(0, DAMAGE_TYPE_ENUM.damage_type_normal);
        Assert.Equal(105, data.Data.Hp);
        Assert.Equal(1, EnemyKit.Misses());
        enemy.TakeDamage(200, DAMAGE_TYPE_ENUM.damage_type_critical);
        Assert.Contains("cri_2cri_0cri_0", EnemyKit.Numbers());
        Assert.True(data.isDead);
        // A dead enemy leaves LevelManager.enemies at once. Its object stays spawned until about
        // DeadTime plus 1.2 s, after which it is despawned and one DeadEffect is live.
        Assert.Empty(LevelManager.Instance.enemies);
        Host.RunFor(data.Data.DeadTime + 1.2f);
        Assert.False(enemy.gameObject.activeSelf);
        Assert.False(LevelManager.Instance.enemySpawnPool.IsSpawned(enemy.transform));
        Assert.Single(EnemyKit.Live("DeadEffect"));
        Assert.True(Host.Errors.Count == 0, EnemyKit.Errors());
    }

    [Fact]
    public void AirEnemyFightsAndDies()
    {
        // map 5: hp ratio 1.4; Enemy12 flies (EnemyAirAI) and bites in reach
        Level level = EnemyKit.Start(5, "EnemyRoot/Enemy12_1_1@4");
        Enemy12 enemy = LevelManager.Instance.enemies.Single().GetComponent<Enemy12>();
        // 308 is the scaled hp at ratio 1.4, and the bite's 44 is scaled by the same ratio before
        // defence.
        Assert.Equal(308, enemy.m_EnemyAIData.Data.Hp);
        int hp = level.Player.Data.Hp;

        Assert.True(EnemyKit.RunUntil(() => level.Player.Data.Hp < hp), EnemyKit.Errors());
        Assert.Equal(hp - level.Player.Data.Hp, EnemyNumbers.PlayerHurt(44f * 1.4f));
        Kill(enemy);
        Assert.Empty(LevelManager.Instance.enemies);
        Host.RunFor(enemy.m_EnemyAIData.Data.DeadTime + 0.3f);
        Assert.False(LevelManager.Instance.enemySpawnPool.IsSpawned(enemy.transform));
        Assert.True(Host.Errors.Count == 0, EnemyKit.Errors());
    }

    /// <summary>Each type from its marker: it reaches the player with its attack, then dies back into the pool.</summary>
    [Theory]
    [InlineData(2)] [InlineData(3)] [InlineData(4)] [InlineData(5)] [InlineData(6)] [InlineData(7)] [InlineData(8)] [InlineData(9)] [InlineData(10)]
    [InlineData(11)] [InlineData(12)] [InlineData(13)] [InlineData(14)] [InlineData(15)] [InlineData(16)] [InlineData(17)] [InlineData(18)] [InlineData(19)]
    public void EachTypeAttacksAndDies(int id)
    {
        // Picks the first map of 1 to 20 whose enemy list holds the id. Contains on the split
        // strings matches whole ids, so id 1 does not match 11.
        int map = Enumerable.Range(1, 20).First(m => LocalDataService.GetStMapById(m).enemyType.Split(',').Contains(id.ToString()));
        // Enemy4 runs up and blows itself up: its blast reaches 1.15; Enemy13 sweeps within 2.5
        Level level = EnemyKit.Start(map, "EnemyRoot/Enemy" + id + "_1_1@" + (id == 4 ? 1.2f : id == 13 ? 2f : 4f));
        EnemyControll enemy = LevelManager.Instance.enemies.Single().GetComponent<EnemyControll>();
        int hp = level.Player.Data.Hp;
        // Each bool maps to the callbacks its animation would send. Enemy7's attack1 sends only
        // the hit. attack2 and attack3 send either a plain hit or a special-attack callback
        // depending on the id, followed by the finish.
        var events = new Dictionary<string, string[]>
        {
            { "attack1", id == 7 ? new[] { "AttackCallBack" } : new[] { "AttackCallBack", "AttackFinishCallBack" } },
            { "attack2", new[] { id == 8 || id == 13 || id == 17 ? "AttackCallBack" : "SpecialAttack1CallBack", "AttackFinishCallBack" } },
            { "attack3", new[] { id == 13 ? "AttackCallBack" : "SpecialAttack2CallBack", "AttackFinishCallBack" } },
            { "showup1", new[] { "ShowUpBeginCallBack", "ShowUpFinishCallBack" } },
        };
        // Gives the enemy at most 20 seconds of frames to hurt the player, with the error list as
        // the failure message.
        Assert.True(EnemyKit.RunUntil(() => level.Player.Data.Hp < hp, 20, events), EnemyKit.Errors());
        Kill(enemy);
        Host.RunFor(enemy.m_EnemyAIData.Data.DeadTime + 1.2f);
        Assert.False(LevelManager.Instance.enemySpawnPool.IsSpawned(enemy.transform));
        Assert.Empty(LevelManager.Instance.enemies);
        Assert.True(Host.Errors.Count == 0, EnemyKit.Errors());
    }

    [Fact]
    public void MeleeHurtsOnlyInReach()
    {
        // Enemy3 (map 9) walks up to the player and strikes within its attack distance of 1.5
        Level level = EnemyKit.Start(9, "EnemyRoot/Enemy3_1_2@5");
        EnemyGroundAI enemy = LevelManager.Instance.enemies.Single().GetComponent<EnemyGroundAI>();
        int hp = level.Player.Data.Hp;
        Assert.True(EnemyKit.RunUntil(() => level.Player.Data.Hp < hp), EnemyKit.Errors());
        // At the moment of the hit the distance is within 1.5 and no Enemy3Bullet is live, so the
        // damage came from the strike. 26 is scaled by map 9's 1.8.
        Assert.True(enemy.m_EnemyAIData.distance <= 1.5f);
        Assert.Empty(EnemyKit.Live("Enemy3Bullet"));
        Assert.Equal(hp - level.Player.Data.Hp, EnemyNumbers.PlayerHurt(26f * 1.8f));

        hp = level.Player.Data.Hp;
        // Moves the player 3 further away on the side away from the enemy, out of reach. A hit
        // callback sent by hand must then do no damage.
        level.Player.transform.position += Vector3.right * (enemy.transform.position.x > level.Player.transform.position.x ? -3f : 3f);
        Host.Step();
        Host.Send(enemy.gameObject, "AttackCallBack");
        Assert.Equal(hp, level.Player.Data.Hp);
    }

    [Theory]
    [InlineData(4f)] [InlineData(-4f)]
    public void Enemy14ShotsFlyAtThePlayerFromEitherSide(float x)
    {
        // Enemy14 (map 2) fires at random bullet 1, aimed at the player, or bullet 2, straight ahead
        Level level = EnemyKit.Start(2, "EnemyRoot/Enemy14_1_1@" + x);
        var events = new Dictionary<string, string[]>
        {
            { "attack1", new[] { "AttackCallBack", "AttackFinishCallBack" } },
            { "attack2", new[] { "AttackCallBack", "AttackFinishCallBack" } }
        };
        // each kind comes closer to the player as it flies
        var gaps = new Dictionary<GameObject, float>();
        var closing = new HashSet<string>();
        Assert.True(EnemyKit.RunUntil(() =>
        {
            var now = EnemyKit.Live("Enemy14Bullet").Where(b => b.GetComponent<Enemy14Bullet>() != null)
                .ToDictionary(b => b, b => Math.Abs(b.transform.position.x - level.Player.transform.position.x));
            closing.UnionWith(now.Keys.Where(b => gaps.ContainsKey(b) && now[b] < gaps[b]).Select(b => b.name.Substring(0, 14)));
            gaps = now;
            return closing.Count == 2;
        }, 20, events), string.Join(",", closing));
    }

    [Fact]
    public void WarningRangeAndHitAndRun()
    {
        // warning ranges of Enemy16 (map 4): X 8, Y 3; an enemy 7 away spots the player, one 11 away does not
        EnemyKit.Start(4, "EnemyRoot/Enemy16_1_2@7", "EnemyRoot/Enemy1_1_1@11");
        EnemyGroundAI near = LevelManager.Instance.enemies[0].GetComponent<EnemyGroundAI>();
        EnemyGroundAI far = LevelManager.Instance.enemies[1].GetComponent<EnemyGroundAI>();
        Assert.Equal(8f, near.m_EnemyAIData.Data.WarningDistanceX);
        Assert.Equal(3f, near.m_EnemyAIData.Data.WarningDistanceY);
        // One step lets the near enemy at 7, inside X 8, leave enemy_ground_normal, while the far
        // one at 11 stays in it.
        Host.Step();
        Assert.NotEqual(Enemy_GROUND_AI.enemy_ground_normal, near.enemyAI);
        Assert.Equal(Enemy_GROUND_AI.enemy_ground_normal, far.enemyAI);

        // after an attack the ranges widen by 1.2 once
        Host.Send(near.gameObject, "AttackFinishCallBack");
        // The first finish widens X from 8 to 9.6 and the attack distance from 5 to 6. The second
        // finish leaves them as they are.
        Assert.Equal(8f * 1.2f, near.m_EnemyAIData.Data.WarningDistanceX, 3);
        Assert.Equal(5f * 1.2f, near.m_EnemyAIData.Data.AttackDistance, 3);
        Host.Send(near.gameObject, "AttackFinishCallBack");
        Assert.Equal(8f * 1.2f, near.m_EnemyAIData.Data.WarningDistanceX, 3);
    }

    [Fact]
    public void Enemy18FightsOnAfterAnAttackAtAWall()
    {
        // Enemy18 (map 6) strikes within 1.5, then charges on for a second: with the air wall at its back the charge
        // ends at once, and it chases and strikes again
        Level level = EnemyKit.Start(6, "EnemyRoot/Enemy18_1_1@-5.3", "CommonRoot/StartPoint@-4");
        Enemy18 enemy = LevelManager.Instance.enemies.Single().GetComponent<Enemy18>();
        int hp = level.Player.Data.Hp;
        Assert.True(EnemyKit.RunUntil(() => level.Player.Data.Hp < hp), EnemyKit.Errors());
        // m_ColliderLeft must be set after the first hit. If the second hit does not come within 5
        // s, the enemy's AI state is the failure message.
        Assert.True(enemy.m_ColliderLeft);
        hp = level.Player.Data.Hp;
        Assert.True(EnemyKit.RunUntil(() => level.Player.Data.Hp < hp, 5), enemy.enemyAI.ToString());
    }

    [Fact]
    public void Enemy11PatrolsUntilItSpotsThePlayerThenFightsOn()
    {
        // Enemy11 (map 4) starts out for the player, but 12 away, beyond its warning range of 8, it patrols
        Level level = EnemyKit.Start(4, "EnemyRoot/Enemy11_1_1@12");
        Enemy11 enemy = LevelManager.Instance.enemies.Single().GetComponent<Enemy11>();
        // After an idle second it is still in the normal state, and its x below 11.5 shows it
        // moved at least 0.5 from 12.
        Host.RunFor(1f);
        Assert.Equal(Enemy_GROUND_AI.enemy_ground_normal, enemy.enemyAI);
        Assert.True(enemy.transform.position.x < 11.5f);
        // the player walks up until it is spotted; beyond 3 the enemy throws its chain, again and again
        var events = new Dictionary<string, string[]> { { "attack2", new[] { "Attack2StartCallBack", "Attack2EndCallBack" } } };
        level.Stick(Vector2.right);
        Assert.True(EnemyKit.RunUntil(() => enemy.enemyAI != Enemy_GROUND_AI.enemy_ground_normal, 10, events));
        level.Stick(Vector2.zero);
        for (int i = 0; i < 2; i++)
        {
            int hp = level.Player.Data.Hp;
            Assert.True(EnemyKit.RunUntil(() => level.Player.Data.Hp < hp, 10, events), enemy.enemyAI + EnemyKit.Errors());
        }
    }

    [Fact]
    public void DeathDropsByTheMapsChances()
    {
        Level level = EnemyKit.Start(1, "EnemyRoot/Enemy1_1_1@4", "EnemyRoot/Enemy1_1_1_b@6", "EnemyRoot/Enemy2_1_1@8");
        StMap map = LevelManager.Instance.stMap;
        // The drop chances are changed on the live StMap after the level starts. 1C at 1 and every
        // 2 chance at 0 make the first kill, of the Normal drop type, drop from ids 1 to 30.
        map.enemyDrop1C = 1f;
        map.enemyDrop2C = map.enemyDrop2B = map.enemyDrop2A = 0f;
        EnemyAIData[] enemies = LevelManager.Instance.enemies.ToArray();
        Assert.Equal(Enemy_Drop_Type.Normal, enemies[0].Data.enemyDropType);
        Kill(enemies[0]);
        // 3.5 s lets the death finish and the Material drop spawn; enemyDropDic then holds one
        // key, the dropped id.
        Host.RunFor(3.5f);
        GameObject drop = Assert.Single(EnemyKit.Live("Material"));
        int id = Assert.Single(LevelManager.Instance.enemyDropDic.Keys);
        Assert.InRange(id, 1, 30);

        // band A only: a roll inside C+B+A drops from 61-90
        map.enemyDrop1C = map.enemyDrop1B = 0f;
        map.enemyDrop1A = 1f;
        Kill(enemies[1]);
        Host.RunFor(3.5f);
        // With only 1A at 1, the second kill drops an id from 61 to 90. Max is used because the
        // first kill's key is still in the dictionary.
        Assert.InRange(LevelManager.Instance.enemyDropDic.Keys.Max(), 61, 90);

        // no chance, no drop
        map.enemyDrop1A = 0f;
        // With every 1 chance at 0, the third kill must leave the summed drop counts as they were.
        int drops = LevelManager.Instance.enemyDropDic.Values.Sum();
        Kill(enemies[2]);
        Host.RunFor(3.5f);
        Assert.Equal(drops, LevelManager.Instance.enemyDropDic.Values.Sum());
        Assert.True(Host.Errors.Count == 0, EnemyKit.Errors());
    }

    [Fact]
    public void ForcedBattleHoldsTheWayUntilItsEnemiesDie()
    {
        // The markers nest an EnemySpawn trigger and two enemies under a ForceBattleTrigger at x
        // 8. The assets register the battle with an AirWall child, the spawn prefab with a private
        // BoxCollider trigger, and the wall-break effect.
        Level level = LevelFixture.Start(1, new LevelSetup
        {
            Markers = root =>
            {
                EnemyKit.Place(root, "TriggerRoot/ForceBattleTrigger@8");
                EnemyKit.Place(root, "TriggerRoot/ForceBattleTrigger/EnemySpawn@5");
                EnemyKit.Place(root, "TriggerRoot/ForceBattleTrigger/EnemySpawn/Enemy1_1_1@10");
                EnemyKit.Place(root, "TriggerRoot/ForceBattleTrigger/EnemySpawn/Enemy2_1_1@12");
            },
            Assets = () =>
            {
                EnemyKit.Assets(1);
                GameObject battle = LevelFixture.Prefab("ForceBattleTrigger", typeof(ForceBattleTrigger));
                battle.GetComponent<ForceBattleTrigger>().airWall = LevelFixture.Child(battle, "AirWall").transform;
                Host.RegisterResource("New/SceneObject/ForceBattleTrigger", battle);
                GameObject spawn = LevelFixture.Prefab("EnemySpawn", typeof(EnemySpawnTrigger));
                TestHost.Set(spawn.GetComponent<EnemySpawnTrigger>(), "trigger", spawn.AddComponent<BoxCollider>());
                Host.RegisterResource("New/SceneObject/EnemySpawn", spawn);
                Host.RegisterResource("New/Effect/InGame/Effect_AirWallDestroy", LevelFixture.Prefab("Effect_AirWallDestroy"));
            }
        });
        ForceBattleTrigger battle = LevelManager.Instance.forceBattleTriggers.Single();
        // Until the battle is cleared, its air wall serves as the scene's right bound.
        Assert.Same(battle.airWall, LevelManager.Instance.sceneManager.rightBound);
        EnemySpawnTrigger spawn = GameObject.Find("EnemySpawn(Clone)").GetComponent<EnemySpawnTrigger>();

        // Touching the spawn trigger spawns both enemies within 0.5 s into both the battle's list
        // and the level's list, Enemy1 first.
        Host.Send(spawn.gameObject, "OnTriggerEnter", level.Player.GetComponent<Collider>());
        Host.RunFor(0.5f);
        Assert.Equal(2, battle.enemies.Count);
        Assert.Equal(2, LevelManager.Instance.enemies.Count);
        Assert.Equal("Enemy1", battle.enemies[0].GetComponent<EnemyAIData>().name.Substring(0, 6));

        // The first kill shrinks the battle's list at once but leaves the wall standing. After the
        // last kill and one step the wall breaks, forceBattleTriggerIndex becomes 1, rightBound
        // returns to the scene's right air wall and the trigger is destroyed.
        Kill(battle.enemies[0]);
        Assert.Single(battle.enemies);
        Assert.Null(GameObject.Find("Effect_AirWallDestroy(Clone)"));
        Kill(battle.enemies[0]);
        Host.Step();
        Assert.NotNull(GameObject.Find("Effect_AirWallDestroy(Clone)"));
        Assert.Equal(1, LevelManager.Instance.forceBattleTriggerIndex);
        Assert.Same(LevelManager.Instance.sceneManager.rightAirWall, LevelManager.Instance.sceneManager.rightBound);
        Assert.True(battle == null);
        Assert.True(Host.Errors.Count == 0, EnemyKit.Errors());
    }

    [Fact]
    public void PowerfulEnemyReleasesHelpersAsItsHpFalls()
    {
        // PowerfulEnemySpawn: the powerful enemy first, then helpers at 50% and 20% left; the trigger comes last
        Level level = LevelFixture.Start(2, new LevelSetup
        {
            Markers = root =>
            {
                foreach (string m in new[] { "Enemy4_1_1@10", "Enemy1_1_1_50@12", "Enemy9_1_1_50@13", "Enemy14_1_1_20@14" })
                {
                    EnemyKit.Place(root, "TriggerRoot/PowerfulEnemySpawn/" + m);
                }
            },
            Assets = () =>
            {
                EnemyKit.Assets(2);
                GameObject spawn = LevelFixture.Prefab("PowerfulEnemySpawn", typeof(PowerfulEnemySpawnTrigger));
                TestHost.Set(spawn.GetComponent<PowerfulEnemySpawnTrigger>(), "trigger", spawn.AddComponent<BoxCollider>());
                Host.RegisterResource("New/SceneObject/PowerfulEnemySpawn", spawn);
            }
        });
        // The trigger is taken as the last child of the spawn object, after the enemy markers.
        GameObject trigger = EnemyKit.Children(GameObject.Find("PowerfulEnemySpawn").transform).Last().gameObject;
        Host.Send(trigger, "OnTriggerEnter", level.Player.GetComponent<Collider>());
        EnemyGroundAI powerful = LevelManager.Instance.enemies.Single().GetComponent<EnemyGroundAI>();
        Assert.True(powerful.isPowerfulEnemy);
        int max = powerful.m_EnemyAIData.Data.MaxHp;

        // 40% damage leaves 60%, so no helper comes. Another 20% leaves 40%, below 50%, and
        // releases Enemy1 and Enemy9 in marker order. Another 10% (30% left) adds none, and a
        // final 20% (10% left) passes 20% and adds Enemy14.
        powerful.TakeDamage(max * 0.4f, DAMAGE_TYPE_ENUM.damage_type_normal);
        Host.RunFor(0.5f);
        Assert.Single(LevelManager.Instance.enemies);
        powerful.TakeDamage(max * 0.2f, DAMAGE_TYPE_ENUM.damage_type_normal);
        Host.RunFor(0.5f);
        Assert.Equal(new[] { Enemy_Type_Enum.E_Enemy4, Enemy_Type_Enum.E_Enemy1, Enemy_Type_Enum.E_Enemy9 }, LevelManager.Instance.enemies.Select(e => e.enemyIndex));
        powerful.TakeDamage(max * 0.1f, DAMAGE_TYPE_ENUM.damage_type_normal);
        Host.RunFor(0.5f);
        Assert.Equal(3, LevelManager.Instance.enemies.Count);
        powerful.TakeDamage(max * 0.2f, DAMAGE_TYPE_ENUM.damage_type_normal);
        Host.RunFor(0.5f);
        Assert.Equal(Enemy_Type_Enum.E_Enemy14, LevelManager.Instance.enemies.Last().enemyIndex);
        Assert.Equal(4, LevelManager.Instance.enemies.Count);
        Assert.True(Host.Errors.Count == 0, EnemyKit.Errors());
    }

    [Fact]
    public void LoopSpawnerKeepsOneEnemyInPlay()
    {
        // EnemyLoopSpawn-<hp rate>-<count>: a new one comes when the one in play falls to 50%, three in all
        Level level = LevelFixture.Start(1, new LevelSetup
        {
            Markers = root =>
            {
                // "@20" places the battle trigger itself; inside it sit EnemyLoopSpawn-50-3 at 5
                // and its two enemy templates.
                foreach (string m in new[] { "@20", "/EnemyLoopSpawn-50-3@5", "/EnemyLoopSpawn-50-3/Enemy1_1_1@8", "/EnemyLoopSpawn-50-3/Enemy2_1_1@9" })
                {
                    EnemyKit.Place(root, "TriggerRoot/ForceBattleTrigger" + m);
                }
            },
            Assets = () =>
            {
                EnemyKit.Assets(1);
                GameObject battle = LevelFixture.Prefab("ForceBattleTrigger", typeof(ForceBattleTrigger));
                battle.GetComponent<ForceBattleTrigger>().airWall = LevelFixture.Child(battle, "AirWall").transform;
                Host.RegisterResource("New/SceneObject/ForceBattleTrigger", battle);
                GameObject loop = LevelFixture.Prefab("EnemyLoopSpawn", typeof(EnemyLoopSpawnTrigger));
                TestHost.Set(loop.GetComponent<EnemyLoopSpawnTrigger>(), "trigger", loop.AddComponent<BoxCollider>());
                Host.RegisterResource("New/SceneObject/EnemyLoopSpawn", loop);
                Host.RegisterResource("New/Effect/InGame/Effect_AirWallDestroy", LevelFixture.Prefab("Effect_AirWallDestroy"));
            }
        });
        GameObject trigger = EnemyKit.Children(GameObject.Find("EnemyLoopSpawn-50-3").transform).Last().gameObject;
        Host.Send(trigger, "OnTriggerEnter", level.Player.GetComponent<Collider>());
        ForceBattleTrigger battle = LevelManager.Instance.forceBattleTriggers.Single();
        EnemyAIData first = LevelManager.Instance.enemies.Single();
        Assert.Equal(Enemy_Type_Enum.E_Enemy1, first.enemyIndex);

        // 40% damage leaves 60%, so no spawn. Another 20% leaves 40%, under 50%, and the next
        // template, Enemy2, comes in.
        first.GetComponent<ITakeDamage>().TakeDamage(first.Data.MaxHp * 0.4f, DAMAGE_TYPE_ENUM.damage_type_normal);
        Assert.Single(LevelManager.Instance.enemies);
        first.GetComponent<ITakeDamage>().TakeDamage(first.Data.MaxHp * 0.2f, DAMAGE_TYPE_ENUM.damage_type_normal);
        EnemyAIData second = LevelManager.Instance.enemies.Last();
        Assert.Equal(Enemy_Type_Enum.E_Enemy2, second.enemyIndex);
        // the first one no longer calls for more
        Kill(first);
        Assert.Single(LevelManager.Instance.enemies);
        Kill(second);
        EnemyAIData third = LevelManager.Instance.enemies.Single();
        Assert.Equal(Enemy_Type_Enum.E_Enemy1, third.enemyIndex);
        Kill(third);
        Assert.Empty(LevelManager.Instance.enemies);
        Assert.Equal(1, LevelManager.Instance.forceBattleTriggerIndex);
        Assert.True(Host.Errors.Count == 0, EnemyKit.Errors());
    }

    [Fact]
    public void ForcedMovingLevelRunsItsWavesToTheWin()
    {
        // map 3 is a forced-moving level; two waves, a wave spawning one enemy every 0.5 s
        Level level = LevelFixture.Start(3, new LevelSetup
        {
            Markers = root =>
            {
                // The forced-moving trigger is a marker with the component added. Wave markers are
                // named Wave-<interval> and tagged SceneObject_Skip, with their enemies beneath
                // them.
                EnemyKit.Place(root, "CommonRoot/CameraPos@3,1");
                GameObject trigger = EnemyKit.Place(root, "ForceMovingBattlerTrigger@0");
                trigger.AddComponent<ForceMovingBattlerTrigger>();
                foreach (string m in new[] { "Wave-0.5@0", "Wave-0.5/Enemy1_1_1@6", "Wave-0.5/Enemy5_1_1@7", "Wave-0.2@0", "Wave-0.2/Enemy10_1_1@8" })
                {
                    EnemyKit.Place(trigger, m).tag = "SceneObject_Skip";
                }
            },
            Assets = () => EnemyKit.Assets(3)
        });
        Assert.NotNull(LevelManager.Instance.forceMovingBattlerTrigger);
        // Allows up to 200 frames for the first wave's two enemies. Another second must add none
        // while both are alive.
        Assert.True(Host.RunUntil(() => LevelManager.Instance.enemies.Count == 2, 200));
        Host.RunFor(1f);
        Assert.Equal(2, LevelManager.Instance.enemies.Count);
        // spawned enemies engage from across the screen
        Assert.All(LevelManager.Instance.enemies, e => Assert.Equal(80f, e.Data.WarningDistanceX));
        Kill(LevelManager.Instance.enemies[0]);
        Kill(LevelManager.Instance.enemies[0]);
        // Clearing the first wave brings the second wave's single Enemy10. The game ends, as a
        // win, only when that last enemy dies.
        Assert.True(Host.RunUntil(() => LevelManager.Instance.enemies.Count == 1, 200));
        Assert.Equal(Enemy_Type_Enum.E_Enemy10, LevelManager.Instance.enemies[0].enemyIndex);
        Assert.False(LevelManager.gameIsOver);
        Host.RunFor(0.5f);
        Kill(LevelManager.Instance.enemies[0]);
        Assert.True(LevelManager.gameIsOver);
        Assert.Equal(Game_State_Enum.S_Win, LevelManager.Instance.GameState);
        Assert.True(Host.Errors.Count == 0, EnemyKit.Errors());
    }

    /// <summary>A rope entrance: down the rope, then the show-up keyed to the straight rope, to the spawn point.</summary>
    [Theory]
    [InlineData(6, 4, "showup1")] [InlineData(6, 5, "showup2")]
    [InlineData(3, 5, "showup1")] [InlineData(9, 3, "showup1")]
    public void RopeEntrance(int id, int type, string showup)
    {
        int map = Enumerable.Range(1, 20).First(m => LocalDataService.GetStMapById(m).enemyType.Split(',').Contains(id.ToString()));
        // The marker is Enemy<id>_2_<type> at (6,5), with a SpawnPoint child at x 5.
        string marker = "EnemyRoot/Enemy" + id + "_2_" + type;
        LevelFixture.Start(map, new LevelSetup
        {
            Markers = root =>
            {
                EnemyKit.Place(root, marker + "@6,5");
                EnemyKit.Place(root, marker + "/SpawnPoint@5").tag = "SceneObject_Skip";
            },
            Assets = () => EnemyKit.Assets(map)
        });
        EnemyGroundAI enemy = LevelManager.Instance.enemies.Single().GetComponent<EnemyGroundAI>();
        // While it comes down the rope the enemy takes no damage: 10 damage leaves its hp at max.
        enemy.TakeDamage(10, DAMAGE_TYPE_ENUM.damage_type_normal);
        Assert.Equal(enemy.m_EnemyAIData.Data.MaxHp, enemy.m_EnemyAIData.Data.Hp);
        GameObject rope = Assert.Single(EnemyKit.Live("Rope"));

        // RopeDownFinishCallBack on the rope sets only the show-up bool named by the case; the
        // other stays unset (null).
        Host.Send(rope, "RopeDownFinishCallBack");
        Host.Step();
        Animator animator = enemy.GetComponent<Animator>();
        Assert.Equal(true, Host.GetAnimatorParameter(animator, showup));
        Assert.Null(Host.GetAnimatorParameter(animator, showup == "showup1" ? "showup2" : "showup1"));
        // Two seconds bring the enemy to (5,0). After ShowUpFinishCallBack, damage counts again.
        Host.RunFor(2f);
        Assert.Equal(5f, enemy.transform.position.x, 3);
        Assert.Equal(0f, enemy.transform.position.y, 3);
        Host.Send(enemy.gameObject, "ShowUpFinishCallBack");
        enemy.TakeDamage(10, DAMAGE_TYPE_ENUM.damage_type_normal);
        Assert.Equal(enemy.m_EnemyAIData.Data.MaxHp - 10, enemy.m_EnemyAIData.Data.Hp);
        Assert.True(Host.Errors.Count == 0, EnemyKit.Errors());
    }
}

/// <summary>The damage rules the tests check results against.</summary>
public static class EnemyNumbers
{
    /// <summary>What the player loses from a hit of that damage (defence cut, at least 1).</summary>
    public static int PlayerHurt(float damage)
    {
        // Defence cuts damage by def/(def+100), truncated and never below 1. With defence 100 and
        // damage 33: 33 x 0.5 = 16.5, which gives 16.
        float def = PlayerController.curPlayer.Data.Defense;
        return Math.Max(1, (int)(damage * (1f - def / (def + 100f))));
    }
}

/// <summary>Spawn triggers: the forced-moving waves and the loop spawner.</summary>
public class SpawnTriggerTests
{
    /// <summary>Map 3 (forced-moving) with a ForceMovingBattlerTrigger holding those waves ("Wave-<interval>/<enemy>@x").</summary>
    static Level Waves(params string[] markers)
    {
        // Sets up map 3 with a camera position marker at (3,1) and a forced-moving trigger at 0.
        // Each wave marker is tagged SceneObject_Skip under that trigger.
        return LevelFixture.Start(3, new LevelSetup
        {
            Markers = root =>
            {
                EnemyKit.Place(root, "CommonRoot/CameraPos@3,1");
                GameObject trigger = EnemyKit.Place(root, "ForceMovingBattlerTrigger@0");
                trigger.AddComponent<ForceMovingBattlerTrigger>();
                foreach (string m in markers)
                {
                    EnemyKit.Place(trigger, m).tag = "SceneObject_Skip";
                }
            },
            Assets = () => EnemyKit.Assets(3)
        });
    }

    static void Kill(EnemyAIData enemy)
    {
        enemy.GetComponent<ITakeDamage>().TakeDamage(enemy.Data.Hp, DAMAGE_TYPE_ENUM.damage_type_normal);
    }

    [Fact]
    public void WaveClearedBeforeItsIntervalRunsOutGivesWayToTheNextWave()
    {
        // The first wave has a 2 s interval and one enemy. Killing it early must bring the 0.5 s
        // wave's Enemy10 within 120 frames, without waiting out the interval.
        Waves("Wave-2@0", "Wave-2/Enemy1_1_1@6", "Wave-0.5@0", "Wave-0.5/Enemy10_1_1@8");
        Assert.True(Host.RunUntil(() => LevelManager.Instance.enemies.Count == 1, 250));
        Kill(LevelManager.Instance.enemies[0]);
        Assert.True(Host.RunUntil(() => LevelManager.Instance.enemies.Count == 1, 120));
        Assert.Equal(Enemy_Type_Enum.E_Enemy10, LevelManager.Instance.enemies[0].enemyIndex);
        Assert.True(Host.Errors.Count == 0, EnemyKit.Errors());
    }

    [Fact]
    public void LoopSpawnerReadsItsFractionsTheSameUnderADecimalCommaCulture()
    {
        // EnemyLoopSpawn-<hp rate>-<count> built from its own marker; its powerful enemy comes <delay> s after the first
        TestHost.InCommaCulture(() =>
        {
            // Inside a decimal-comma culture, the marker names' 62.5 rate and 0.5 s delay must
            // read the same as under a dot; the positions are whole numbers.
            Level level = LevelFixture.Start(1, new LevelSetup
            {
                Markers = root =>
                {
                    EnemyKit.Place(root, "Loops/EnemyLoopSpawn-62.5-2@5").tag = "SceneObjectScriptable";
                    EnemyKit.Place(root, "Loops/EnemyLoopSpawn-62.5-2/Enemy1_1_1@8").tag = "SceneObject_Skip";
                    EnemyKit.Place(root, "Loops/EnemyLoopSpawn-62.5-2/PowerfulEnemy2_1_1_0.5@9").tag = "SceneObject_Skip";
                },
                Assets = () =>
                {
                    EnemyKit.Assets(1);
                    GameObject loop = LevelFixture.Prefab("EnemyLoopSpawn", typeof(EnemyLoopSpawnTrigger));
                    TestHost.Set(loop.GetComponent<EnemyLoopSpawnTrigger>(), "trigger", loop.AddComponent<BoxCollider>());
                    Host.RegisterResource("New/SceneObject/EnemyLoopSpawn", loop);
                }
            });
            // After 0.55 s the powerful Enemy2 has come. 30% damage leaves 70%, above 62.5, so
            // nothing spawns. Another 10% leaves 60%, below it, and adds a third enemy.
            Host.Send(level.Root.transform.GetComponentsInChildren<EnemyLoopSpawnTrigger>().Single().gameObject, "OnTriggerEnter", level.Player.GetComponent<Collider>());
            EnemyAIData first = LevelManager.Instance.enemies.Single();
            Host.RunFor(0.55f);
            Assert.Equal(Enemy_Type_Enum.E_Enemy2, LevelManager.Instance.enemies.Last().enemyIndex);

            first.GetComponent<ITakeDamage>().TakeDamage(first.Data.MaxHp * 0.3f, DAMAGE_TYPE_ENUM.damage_type_normal);
            Assert.Equal(2, LevelManager.Instance.enemies.Count);
            first.GetComponent<ITakeDamage>().TakeDamage(first.Data.MaxHp * 0.1f, DAMAGE_TYPE_ENUM.damage_type_normal);
            Assert.Equal(3, LevelManager.Instance.enemies.Count);
            Assert.True(Host.Errors.Count == 0, EnemyKit.Errors());
        });
    }
}
