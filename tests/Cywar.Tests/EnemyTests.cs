/*
 * Drives enemy behaviour through a simulated scene: wave and boss spawning, deaths and their
 * drops, walking and facing, each combat style's attack timing, walls blocking sight and movement,
 * and boss specials. The constructor subscribes to the message buses and turns events into three
 * records: damage dealt to the player, bullets spawned, and an ordered text log of deaths,
 * pickups, arrivals, audio and game over. Each scenario begins with Fresh, which resets the scene,
 * builds the player at the origin and clears those records. The scenario then builds enemy prefabs
 * whose private fields are set by name, places copies on the navmesh, runs simulated seconds and
 * asserts on counts, health and positions.
 */
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Audio;
using Core.Messaging;
using Movement;
using Pawn;
using Pawn.Effects;
using Pawn.Effects.ConcreteEffects;
using Pawn.Effects.Senders.Users;
using Pawn.Effects.TargetFinders;
using Pawn.Enemies;
using Pawn.Enemies.Combat;
using Pawn.Enemies.ConcreteEnemies;
using Pawn.Enemies.Vfx;
using Pawn.Player;
using Pawn.Spawning;
using Pawn.Stats;
using Pawn.Weapons;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.VFX;
using Xunit;
using static Cywar.Example.PlayScene;

namespace Cywar.Tests
{
    /// <summary>
    /// Helpers such as Enemy, Reach, Prefab, Set, Add, Run and Health come from the base class or
    /// the statically imported PlayScene; fields are set by their serialized names, given as
    /// strings.
    /// </summary>
    public class EnemyTests : SceneTest
    {
        /// <summary>
        /// Used with GetField to look up a private instance field, so its attributes can be
        /// checked.
        /// </summary>
        private const BindingFlags Private = BindingFlags.NonPublic | BindingFlags.Instance;
        /// <summary>
        /// Damage amounts dealt to the player, in the order they land; HitsAfter counts them
        /// cumulatively from the last Fresh.
        /// </summary>
        private readonly List<float> hits = new List<float>();
        private readonly List<ProjectileData> shots = new List<ProjectileData>();
        /// <summary>
        /// Ordered text record of events; several tests compare exact sequences, so the order in
        /// which the game raises events is part of what they check.
        /// </summary>
        private readonly List<string> log = new List<string>();
        /// <summary>
        /// Set by Fresh; tests move it to reposition the target that enemies chase and aim at.
        /// </summary>
        private Transform player;

        public EnemyTests()
        {
            // Only damage whose last flag marks the player as the target is kept; blows between
            // enemies are ignored.
            MessageBus.OnDamage += (_, amount, _, isPlayer) => { if (isPlayer) hits.Add(amount); };
            AbilityMessageBus.SpawnBullet += (_, data) => shots.Add(data);
            GameplayMessageBus.EnemyDeath += () => log.Add("death");
            GameplayMessageBus.MinibossDeath += index => log.Add("miniboss " + index);
            // Typed and custom XP drops both log entries starting with "xp", e.g. "xp Medium" and
            // "xp 7", so tests can count all XP drops with one prefix.
            GameplayMessageBus.SpawnXpPickup += (_, type) => log.Add("xp " + type);
            GameplayMessageBus.SpawnCustomXpPickup += (_, amount) => log.Add("xp " + amount);
            GameplayMessageBus.SpawnHealthPickup += _ => log.Add("health");
            GameplayMessageBus.SpawnCurrencyPickup += _ => log.Add("currency");
            GameplayMessageBus.SpawnEnemyLootPickup += (_, _) => log.Add("loot");
            BossMessageBus.BossArrival += _ => log.Add("arrival");
            // The Unity object check skips null audio events; the asset name is logged, e.g.
            // "BossMusic".
            AudioMessageBus.PlayAudioEvent += audio => { if (audio) log.Add(audio.name); };
            MessageBus.GameOver += won => log.Add("won " + won);
        }

        // A fresh scene (the last one must have logged no exception), the player at the origin.
        private void Fresh(params (StatName, float)[] playerStats)
        {
            // The previous scenario's exceptions are checked here, before Reset discards them, so
            // a failure inside a scenario shows up when the next one starts.
            Assert.Equal(0, Host.ExceptionCount);
            Host.Reset();
            Services();
            var config = PlayerStats();
            // Overrides go into the config before the player is built, so stats such as
            // EnemyOneHitChance or EnemySpeedReduction apply from the first frame.
            foreach (var (stat, value) in playerStats)
                config.stats[stat] = value;
            player = Player(config).transform;
            // Cleared after the player exists, so nothing raised while setting up the scene counts
            // toward a test.
            hits.Clear();
            shots.Clear();
            log.Clear();
        }

        /// <summary>
        /// Runs the given seconds, then counts every recorded hit above the threshold since Fresh,
        /// not just those in this window; the default of -99 counts all hits.
        /// </summary>
        private int HitsAfter(float seconds, float above = -99)
        {
            Run(seconds);
            return hits.Count(amount => amount > above);
        }

        // Runs each step's seconds and checks how many hits above the given damage the player has taken by then.
        private void Expect(float above, params (float seconds, int hits)[] steps)
        {
            // Counts are running totals: (1.2f, 0), (0.5f, 1) means no hit by 1.2 s and one by 1.7
            // s. With above set to 30, only the bosses' 50-damage specials count, not their
            // 3-damage normal attacks.
            foreach (var (seconds, count) in steps)
                Assert.Equal(count, HitsAfter(seconds, above));
        }

        /// <summary>
        /// The live enemy collection; tests index into it by spawn order and expect dead or wiped
        /// enemies to leave it.
        /// </summary>
        private static List<Enemy> Enemies => Collector<Enemy>.collection;


        /// <summary>
        /// The default 1000 damage kills a 100-health enemy with one effect; the resulting events
        /// are raised before this returns, so the log can be checked right after.
        /// </summary>
        private static void Hit(Enemy enemy, float damage = 1000) => enemy.effectInvoker.AddEffect(new CriticalDamageEffect(damage));

        /// <summary>
        /// Relies on the telegraph being the swiper's second child at runtime.
        /// </summary>
        private static GameObject Telegraph(Component swiper) => swiper.transform.GetChild(1).gameObject;

        /// <summary>
        /// Works on a copy, so the prefab stays unchanged and can be placed again; the position
        /// goes through the navmesh call so the agent and the transform agree.
        /// </summary>
        private static T Place<T>(T prefab, float x) where T : Enemy
        {
            var enemy = Object.Instantiate(prefab);
            enemy.SetNavMeshPosition(new Vector3(x, 0, 0));
            return enemy;
        }

        /// <summary>
        /// Every enemy built here has 100 health, an area of effect of 3 and the given normal and
        /// special damage.
        /// </summary>
        private static StatResourceConfig Stats(float damage, float specialDamage = 0)
        {
            var stats = EnemyStats(100, damage);
            stats.stats[StatName.AreaOfEffect] = 3;
            stats.stats[StatName.SpecialDamage] = specialDamage;
            return stats;
        }

        /// <summary>
        /// A null parent leaves the object at the scene root; x and z are local offsets from the
        /// parent.
        /// </summary>
        private static GameObject Child(Component parent, float x = 0, float z = 0)
        {
            var child = new GameObject();
            child.transform.SetParent(parent ? parent.transform : null);
            child.transform.localPosition = new Vector3(x, 0, z);
            return child;
        }

        /// <summary>
        /// The component is added to a prefab named after its type, with fields set by name.
        /// </summary>
        private static T Pre<T>(params (string, object)[] fields) where T : Component => Add<T>(Prefab(typeof(T).Name), fields);

        /// <summary>
        /// The component lives on a new child of the parent rather than on the parent itself.
        /// </summary>
        private static T Part<T>(Component parent, params (string, object)[] fields) where T : Component => Add<T>(Child(parent), fields);

        /// <summary>
        /// Adds the finder to the given object with the range and isHostileToPlayer flag set; the
        /// flag defaults to true.
        /// </summary>
        private static CircleAreaTargetFinder Finder(Component on, float range, bool hostile = true) =>
            Add<CircleAreaTargetFinder>(on.gameObject, ("range", range), ("isHostileToPlayer", hostile));

        /// <summary>
        /// Telegraph prefab with a LineRenderer on a child object.
        /// </summary>
        private static T WithRenderer<T>() where T : Component
        {
            var telegraph = Pre<T>();
            Part<LineRenderer>(telegraph);
            return telegraph;
        }

        /// <summary>
        /// Beam prefab whose rectangular finder is hostile to the player; the wall test also
        /// instantiates it directly, without an enemy.
        /// </summary>
        private static LaserRectangleShape Laser()
        {
            var laser = Pre<LaserRectangleShape>();
            Add<RectangularTargetFinder>(laser.gameObject, ("isHostileToPlayer", true));
            Set(laser, ("laserVfx", Add<VisualEffect>(laser.gameObject)), ("beamEnd", Child(laser).transform), ("hitVfxPrefab", Vfx("Hit")));
            return laser;
        }

        /// <summary>
        /// Zero damage, a reach of 0.01, no following and no health packs, so it serves as a
        /// passive target and as spawn filler.
        /// </summary>
        private static AttackingEnemy Dummy()
        {
            var dummy = Enemy<AttackingEnemy, EnemyCombatMelee>("Dummy", Stats(0), Reach(0.01f, 0.01f));
            Set(dummy, ("isFollowingPlayer", false), ("baseHealthPackDropChance", 0f));
            return dummy;
        }

        /// <summary>
        /// Dash speed 15 with an overshoot of 4 carries a dasher placed at x 5 past the player to
        /// below x -3. Knockback 10 pushes enemies in its path aside, and the 1.5 range finder sits
        /// on the dasher itself.
        /// </summary>
        private static AttackingEnemy Dasher()
        {
            var dasher = Attacker<EnemyCombatDash>(Reach(5, 1.5f, 5), ("dashSpeed", 15f),
                ("overshootDistance", 4f), ("telegraphPrefab", WithRenderer<RectTelegraphScaler>()), ("dashVfxPrefab", Vfx("Dash")),
                ("dashModifiers", new PermanentModifierEffect(new ModifierDictionary())), ("knockbackAgainstEnemies", new KnockbackData { velocity = 10f }));
            Finder(dasher, 1.5f, false);
            return dasher;
        }

        // A wall on the obstacle layer, across the x axis at x.
        private static GameObject Wall(float x, float z = 0)
        {
            // The layer is looked up by name; the box is 0.5 thick along x, 3 tall and 4 wide
            // along z, centred at height 1, so its faces lie 0.25 either side of x.
            var wall = new GameObject("Wall") { layer = LayerMask.NameToLayer("Obstacle") };
            wall.transform.position = new Vector3(x, 1, z);
            Add<BoxCollider>(wall).size = new Vector3(0.5f, 3, 4);
            return wall;
        }

        /// <summary>
        /// Damage 3, prefab named after the combat type.
        /// </summary>
        private static AttackingEnemy Attacker<TCombat>(WeaponData reach, params (string, object)[] fields) where TCombat : Component =>
            Enemy<AttackingEnemy, TCombat>(typeof(TCombat).Name, Stats(3), reach, fields);

        private static T Swiper<T>(WeaponData reach) where T : AttackingEnemy
        {
            var swiper = Enemy<T, EnemyCombatSwipe>("Swiper", Stats(3), reach);
            Child(swiper).AddComponent<RectTransform>().gameObject.AddComponent<Image>();
            return swiper;
        }

        // Stands at x; its special deals 50 damage, its normal attack 3.
        private static Enemy Boss<TCombat>(float x, float warmUp, WeaponData normal, params (string, object)[] fields) where TCombat : EnemyCombatBoss
        {
            // The special's weapon data and warm-up are appended after the caller's fields;
            // Stats(3, 50) gives normal attacks 3 damage and the special 50.
            var boss = Enemy<AttackingEnemy, TCombat>("Boss", Stats(3, 50), normal,
                fields.Append(("specialAttackWeaponData", Reach(6, 6, 2))).Append(("specialWarmupTime", warmUp)).ToArray());
            Set(boss, ("isFollowingPlayer", false));
            return Place(boss, x);
        }

        private static EnemySpawner Spawner(SpawnerConfig config, params (string, object)[] fields)
        {
            // The prefab is kept inactive while its fields are set, and the copy is activated only
            // after instantiation, so the spawner starts with its configuration already in place.
            var saved = EnemySpawner(config, 30, 5f);
            saved.gameObject.SetActive(false);
            Set(saved, fields);
            var spawner = Object.Instantiate(saved);
            spawner.gameObject.SetActive(true);
            return spawner;
        }

        // One wave per entry, adding maxHealth to its enemies, whose XP drops are medium.
        private static SpawnerConfig Waves(params (Enemy enemy, int count, float maxHealth)[] waves)
        {
            // Each entry becomes its own single-enemy dictionary, hence one wave per entry.
            var config = Cywar.Example.PlayScene.Waves(waves.Select(w => new Dictionary<Enemy, int> { { w.enemy, w.count } }).ToArray());
            for (int i = 0; i < waves.Length; i++)
            {
                var wave = config.waves[i];
                // Flat MaxHealth bonus per wave, e.g. a 100-health dummy with 100 added spawns at
                // 200.
                wave.modifiers = Modifiers((StatName.MaxHealth, waves[i].maxHealth, ModifierType.Flat));
                // The drop rates are handled as a boxed value so the reflection write lands on
                // that box, which is then unboxed back; the wave itself is copied out, edited and
                // stored back into the array.
                object rates = wave.dropRates;
                Set(rates, ("extraXpDropsNormal", 1f));
                wave.dropRates = (WaveExtraXpDropRates)rates;
                config.waves[i] = wave;
            }
            return config;
        }

        [Fact]
        public void WavesSpawnAroundThePlayerWithTheirModifiersOnTimeAndWhenEnemiesDie()
        {
            // Halving enemy speed makes the spawned dummy report a MovementSpeed of 1.
            Fresh((StatName.EnemySpeedReduction, 0.5f));
            Spawner(Waves((Dummy(), 1, 100)), ("subWaveInterval", 2f), ("subWaveStartAmount", 2));
            // No spawn by 0.9 s, exactly one by 1.2 s.
            Run(0.9f);
            Assert.Empty(Enemies);
            Run(0.3f);
            var first = Assert.Single(Enemies);
            // Spawned in a ring between 12 and 14 units from the player, who is at the origin.
            Assert.InRange(first.transform.position.magnitude, 12f, 14f);
            // 100 base health plus the wave's 100.
            Assert.Equal(200f, Health(first));
            Assert.Equal(1f, first.StatContainer.GetStatValue(StatName.MovementSpeed));
            Hit(first);
            Assert.Contains("xp Medium", log);
            // A dying enemy is replaced, so one remains a second after the kill.
            Run(1f);
            Assert.Single(Enemies);
            // Slip: without a night mode the spawn rate modifier was 0 and every sub-wave spawned nothing.
            Run(1.2f);
            Assert.Equal(2, Enemies.Count);
            Run(3f);
            Assert.Equal(4, Enemies.Count);
            // A kill and a wipe still leave 4 enemies right after, and only the kill adds a second
            // XP entry.
            Hit(Enemies[0]);
            Enemies[0].Wipe();
            Assert.Equal(4, Enemies.Count);
            Assert.Equal(2, log.Count(e => e.StartsWith("xp")));
        }

        [Fact]
        public void TheSpawnerFollowsTheMissionTimelineAndTheGameModesAndStopsAtGameOver()
        {
            Fresh();
            // Two normal waves and a boss wave; a null config makes the spawner take its waves
            // from this setup.
            var setup = new EnemySpawnerSetup { spawnerConfig = Waves((Dummy(), 1, 0), (Dummy(), 3, 100)), spawnerConfigBossWave = Waves((Dummy(), 1, 300)) };
            Spawner(null, ("enemySpawnerSetup", setup), ("subWaveInterval", 2f), ("subWaveStartAmount", 1), ("subWaveIncreaseAmount", 2),
                ("teleportToFrontInterval", 1f), ("despawnRange", 20f), ("maxEnemies", 6));
            Run(1.1f);
            // The first wave adds 0, so the dummy keeps its base 100.
            Assert.Equal(100f, Health(Assert.Single(Enemies)));
            GameplayMessageBus.InvokeOnNextEnemyWave();
            Run(1f);
            // After the wave advances, the new spawn has 100 plus 100.
            Assert.Equal(200f, Health(Enemies[1]));
            GameplayMessageBus.InvokeOnIncreaseSubwaveAmount();
            Run(2.2f);
            // Raising the sub-wave amount brings the count to 5 by this point.
            Assert.Equal(5, Enemies.Count);
            GameplayMessageBus.InvokeOnSpawnFinalBoss();
            Run(1f);
            // The boss wave's spawn is sixth, with 100 plus 300.
            Assert.Equal(400f, Health(Enemies[5]));
            // Moving an enemy 100 units away, beyond the despawn range of 20, makes the spawner
            // bring it back in front of the player, between z 8 and 14, while the count sits at
            // the maximum of 6.
            Enemies[0].SetNavMeshPosition(new Vector3(100, 0, 0));
            Run(1f);
            Assert.Equal(6, Enemies.Count);
            Assert.InRange(Enemies[0].transform.position.z, 8f, 14f);
            // After game over, wiping one enemy drops the count to 5 and nothing spawns in the
            // next 6 s.
            MessageBus.InvokeGameOver(false);
            Enemies[1].Wipe();
            Run(6f);
            Assert.Equal(5, Enemies.Count);

            Fresh();
            // Elite mode with an injected flat +1000: each spawn has 100 base, 500 from the wave
            // and 1000 from the mode, i.e. 1600.
            Spawner(null, ("enemySpawnerSetup", new EnemySpawnerSetup { spawnerConfigEliteMode = Waves((Dummy(), 2, 500)) }))
                .InjectDataForGamemodes(Modifiers((StatName.MaxHealth, 1000, ModifierType.Flat)), 2f, false, true);
            Run(1.3f);
            Assert.Equal(new[] { 1600f, 1600f, 1600f }, Enemies.Select(Health));

            Fresh();
            // The side mission's wave is used for the second spawn: 100 plus 700 gives 800.
            Spawner(Waves((Dummy(), 1, 0))).InjectDataForSideMission(new EnemySpawnerSetup { spawnerConfig = Waves((Dummy(), 2, 700)) }, 1, 1);
            Run(1.3f);
            Assert.Equal(800f, Health(Enemies[1]));
        }

        [Fact]
        public void BossesArriveAFrameLaterNearThePlayerAndTheFinalOneEndsTheGameWhenItDies()
        {
            Fresh();
            var miniboss = Dummy();
            Set(miniboss, ("enemyTags", new[] { EnemyTag.Miniboss }));
            var final = Dummy();
            // This component on the final boss is what ends the game when the boss is killed.
            final.gameObject.AddComponent<EndGameOnDisable>();
            // Created inactive so the audio field and pool entries are in place before the spawner
            // enables.
            var spawner = Add<BossSpawner>(Inactive("BossSpawner"), ("endBossSpawnAudio", Asset<AudioEvent>("BossMusic")));
            var setup = spawner.mainSetup;
            setup.minibossPrefabPool.Add(miniboss);
            setup.endbossPrefabPool.Add(final);
            // The miniboss spawns with 100 plus 50, i.e. 150.
            setup.minibossModifiers.Add(Modifiers((StatName.MaxHealth, 50, ModifierType.Flat)));
            setup.customXpAmounts.Add(7);
            spawner.gameObject.SetActive(true);

            // The request spawns nothing at once; the boss appears one frame later.
            GameplayMessageBus.InvokeOnSpawnMiniboss(false);
            Assert.Empty(Enemies);
            Run(Frame);
            var boss = Assert.Single(Enemies);
            // Placed 25 to 30 units from the player.
            Assert.InRange(boss.transform.position.magnitude, 25f, 30f);
            Assert.Equal(150f, Health(boss));
            Hit(boss);
            // Exact order of a miniboss death: death, miniboss index, custom XP of 7, currency,
            // loot.
            Assert.Equal(new[] { "death", "miniboss 0", "xp 7", "currency", "loot" }, log);

            log.Clear();
            GameplayMessageBus.InvokeOnSpawnFinalBoss();
            Run(Frame);
            // The boss music is played before the arrival event.
            Assert.Equal(new[] { "BossMusic", "arrival" }, log);
            Hit(Enemies[0]);
            // After the two arrival entries, the win is logged before the boss's own death and XP
            // drop.
            Assert.Equal(new[] { "won True", "death", "xp 7" }, log.Skip(2).Take(3));
        }

        [Fact]
        public void EnemiesCountWhileActiveFallToTheWeakpointAndDropTheirPickupsAndCratesBreak()
        {
            // A one-hit chance of 1 lets any blow kill an enemy flagged weak.
            Fresh((StatName.EnemyOneHitChance, 1f));
            var weak = Dummy();
            Set(weak, ("baseHealthPackDropChance", 1f));
            var strong = Dummy();
            // Clearing weakEnemy exempts this one from the one-hit rule.
            Set(strong, ("weakEnemy", false));
            weak = Place(weak, 5);
            strong = Place(strong, 5);
            // 10 damage kills the weak dummy outright, and a health-pack chance of 1 adds the
            // "health" entry.
            Hit(weak, 10);
            Assert.Equal(new[] { strong }, Enemies);
            Assert.Equal(new[] { "death", "xp Small", "health", "currency", "loot" }, log);
            Hit(strong, 10);
            // The strong dummy survives with its health between 80 and 95.
            Assert.InRange(Health(strong), 80f, 95f);
            strong.Wipe();
            Assert.Empty(Enemies);
            Assert.Equal(6, log.Count);

            // Components are added while the object is inactive and take effect when it is
            // activated.
            var crate = Inactive("Crate");
            Add<EffectInvoker>(crate);
            Add<Destructible>(crate);
            crate.SetActive(true);
            crate.GetComponent<EffectInvoker>().AddEffect(new CriticalDamageEffect(1));
            // A single point of damage breaks the crate: it deactivates and its last event is a
            // currency drop.
            Assert.False(crate.activeSelf);
            Assert.Equal("currency", log.Last());
        }

        [Fact]
        public void AttackersWalkUpToThePlayerAttackInRangeAndStandStillWhenStunnedOrFrozen()
        {
            Fresh();
            var soldier = Place(Soldier(), 6f);
            Run(0.5f);
            // Within half a second the soldier turns to face down negative x, toward the player.
            Assert.True(soldier.transform.forward.x < -0.9f);
            soldier.AddStun();
            Run(1f);
            soldier.RemoveStun();
            soldier.AddFreeze();
            Run(1f);
            // With precision 0 this accepts x from 4.5 to 5.5: the soldier moved about a unit in
            // the first half second, then held still while stunned and while frozen, dealing no
            // damage.
            Assert.Equal(5f, soldier.transform.position.x, 0);
            Assert.Empty(hits);
            soldier.RemoveFreeze();
            // Once free it lands at least two hits in 3 s and stops between x 2.5 and 3.
            Assert.True(HitsAfter(3f) >= 2);
            Assert.InRange(soldier.transform.position.x, 2.5f, 3f);
        }

        [Fact]
        public void MeleeShotsJammersAndTurretsHurtThePlayer()
        {
            Fresh();
            // At 2.5 the soldier starts within reach of the player.
            Place(Soldier(), 2.5f);
            Assert.True(HitsAfter(2f) >= 2);

            Fresh();
            Place(Shooter(), 6f);
            Assert.True(HitsAfter(2f) >= 1);
            // Every spawned bullet carries the flag that lets it hurt the player.
            Assert.All(shots, shot => Assert.True(shot.isHostileToPlayer));

            Fresh();
            // With no cooldown variance the jammer fires on a fixed 0.2 s rhythm.
            var jammer = Attacker<EnemyCombatJammer>(Reach(10, 10, 0.2f), ("bulletPrefab", Bullet()), ("cooldownVariance", 0f));
            var muzzleParent = Child(jammer);
            Set(jammer.GetComponent<EnemyCombatJammer>(), ("muzzleParent", muzzleParent.transform), ("muzzleTransform", Child(muzzleParent.transform).transform));
            Place(jammer, 6f);
            Run(3f);
            // Over 3 s the bullets go in exactly three distinct directions, at least one more than
            // 30 degrees off the straight line to the player.
            var directions = shots.Select(s => s.rotation * Vector3.forward).ToList();
            Assert.Equal(3, directions.Distinct().Count());
            Assert.Contains(directions, d => Vector3.Angle(d, Vector3.left) > 30f);

            Fresh();
            var turret = Enemy<TurretAttackingEnemy, EnemyCombatTurret>("Turret", Stats(3), Reach(10, 10, 0.2f), ("bulletPrefab", Bullet()));
            Set(turret, ("firstAttackCooldown", 1f));
            // Muzzles sit one unit either side of the turret on its local x.
            Set(turret.GetComponent<EnemyCombatTurret>(), ("muzzleL", Child(turret, -1).transform), ("muzzleR", Child(turret, 1).transform));
            Place(turret, 6f);
            // The first shot waits for firstAttackCooldown: none by 1.2 s, two by 3.2 s.
            Run(1.2f);
            Assert.Empty(shots);
            Run(2f);
            Assert.Equal(2, shots.Count);
            // The two shots start on opposite sides of the z axis, so the product of their z
            // values is negative.
            Assert.True(shots[0].startPosition.z * shots[1].startPosition.z < 0);
        }

        [Fact]
        public void RingsRiftsSlingsAndLasersHurtThePlayerOnlyWhenTheirDelayedBlowLands()
        {
            Fresh();
            var burst = Pre<ParasiteBurstVfxController>(("burstSpeed", 2f));
            Set(burst, ("visualEffect", Add<VisualEffect>(burst.gameObject)), ("targetFinder", Finder(burst, 0.1f)));
            Place(Attacker<EnemyCombatParasite>(Reach(4, 4, 5), ("cooldownVariance", 0f), ("parasiteBurstPrefab", burst)), 3.5f);
            // The burst travels before it can hit: no damage by 1.2 s, one hit by 1.7 s.
            Expect(-99, (1.2f, 0), (0.5f, 1));

            Fresh();
            // The rift explodes 1 s after it is placed.
            var rift = Pre<RiftExplosionVfxController>(("explosionVfxPrefab", Vfx("Explosion")), ("explosionDelay", 1f));
            Set(rift, ("telegraph", Child(rift)));
            Place(Attacker<EnemyCombatRift>(Reach(3, 3, 5), ("cooldownVariance", 0f), ("riftExplosionPrefab", rift)), 3f);
            // Nothing by 1.2 s, one hit by 1.5 s.
            Expect(-99, (1.2f, 0), (0.3f, 1));

            Fresh();
            var zone = Pre<SlingerImpactVfxController>();
            Part<MeshRenderer>(zone);
            Set(zone, ("explosionVfx", Child(zone)), ("targetFinder", Finder(zone, 1.5f, false)));
            Place(Attacker<EnemyCombatSlinger>(Reach(8, 8, 5),
                ("projectilePrefab", Pre<ArcingMovement>(("flightDuration", 1f))), ("impactZonePrefab", zone)), 6f);
            Expect(-99, (1.2f, 0), (0.3f, 1));

            Fresh();
            Place(Attacker<EnemyCombatLaser>(Reach(8, 8, 5),
                ("laserPrefab", Laser()), ("lineTelegraphPrefab", WithRenderer<LineTelegraph>())), 6f);
            // The laser's blow lands between 0.2 and 0.5 s.
            Expect(-99, (0.2f, 0), (0.3f, 1));
        }

        [Fact]
        public void DashersAndCommandersDashPastThePlayerAndKamikazesBlowUp()
        {
            Fresh();
            var dasher = Dasher();
            var bystander = Place(Dummy(), 2f);
            // The bystander stands just off the dasher's path, at z 0.5.
            bystander.transform.position = new Vector3(2, 0, 0.5f);
            dasher = Place(dasher, 5f);
            // One dash, one hit; the dasher ends below x -3, and the bystander is knocked beyond z
            // 1.5.
            Assert.Equal(1, HitsAfter(1.4f));
            Assert.True(dasher.transform.position.x < -3f);
            Assert.True(bystander.transform.position.z > 1.5f);

            // Normal reach (2, 2.5, 3) plus a dash special with weapon data (6, 1.5, 10) and a
            // single dash; the given warm-up sets when the special first becomes available.
            AttackingEnemy Commander(float warmUp)
            {
                var prefab = Attacker<EnemyCombatCommander>(Reach(2, 2.5f, 3f),
                    ("specialAttackWeaponData", Reach(6, 1.5f, 10)), ("specialWarmupTime", warmUp), ("telegraphPrefab", WithRenderer<RectTelegraphScaler>()),
                    ("dashVfxPrefab", Vfx("Dash")), ("dashSpeed", 15f), ("overshootDistance", 4f), ("dashes", 1));
                Finder(prefab, 1.5f, false);
                return Place(prefab, 2.5f);
            }

            Fresh();
            var commander = Commander(2f);
            // In the first 2 s it hits once with its normal attack and stays on its side; by 4.5 s
            // its dash has hit and carried it past the player.
            Assert.Equal(1, HitsAfter(2f));
            Assert.True(commander.transform.position.x > 1f);
            Assert.Equal(2, HitsAfter(2.5f));
            Assert.True(commander.transform.position.x < -1f);
            // Its warm-up ends in the middle of a normal attack: the special follows once that attack is over.
            Fresh();
            commander = Commander(0.5f);
            Run(4.5f);
            Assert.True(commander.transform.position.x < -1f);

            Fresh();
            // No weapon data; the kamikaze explodes after its 1 s fuse.
            var kamikaze = Enemy<KamikazeEnemy, MaterialSwapper>("Kamikaze", Stats(10), null);
            Set(kamikaze, ("fuseTime", 1f), ("explosionParticles", Vfx("Explosion")));
            kamikaze.gameObject.AddComponent<MaterialSwapper>();
            Finder(kamikaze, 1, false);
            kamikaze = Place(kamikaze, 3.5f);
            // Still active with no hit at 1 s, then one hit and gone by 1.3 s.
            Assert.Equal(0, HitsAfter(1f));
            Assert.True(kamikaze.gameObject.activeSelf);
            Assert.Equal(1, HitsAfter(0.3f));
            Assert.False(kamikaze.gameObject.activeSelf);
        }

        [Fact]
        public void SwipersHitOncePerSweepWhatTheirRayReachesRidersChargeAndAegisShieldsTheFront()
        {
            Fresh();
            var soldier = Place(Swiper<SoldierAttackingEnemy>(Reach(2, 2.5f)), 2.5f);
            Run(0.2f);
            // The telegraph shows during the sweep and is hidden again once the single hit has
            // landed.
            Assert.True(Telegraph(soldier).activeSelf);
            Assert.Equal(1, HitsAfter(0.8f));
            Assert.False(Telegraph(soldier).activeSelf);
            // In damage range (the player's hit radius counts) but beyond the ray's reach, or sweeping behind itself: no hit.
            foreach (var (x, baseAngle) in new[] { (3.2f, 0f), (2.5f, 180f) })
            {
                Fresh();
                var swiper = Swiper<SoldierAttackingEnemy>(Reach(2, 2.5f));
                swiper.GetComponent<EnemyCombatSwipe>().baseAngle = baseAngle;
                Set(swiper, ("isFollowingPlayer", false));
                Place(swiper, x);
                Assert.Equal(0, HitsAfter(1.5f));
            }

            // Slip: the rider's state cases were empty, it looked into the player's position, and its swipe was not serialized.
            Fresh();
            // After one frame the rider faces negative x; by 2.7 s it has charged to below x 5.5,
            // shows its telegraph, and hides it within the next second.
            var rider = Place(Swiper<RiderAttackingEnemy>(Reach(4, 2)), 10f);
            Run(Frame);
            Assert.True(rider.transform.forward.x < -0.9f);
            Run(2.7f);
            Assert.True(rider.transform.position.x < 5.5f);
            Assert.True(Telegraph(rider).activeSelf);
            Run(1f);
            Assert.False(Telegraph(rider).activeSelf);
            // The stand-in validates every copy, as the editor does: only the attribute shows what a built game copies.
            Assert.True(typeof(RiderAttackingEnemy).GetField("enemyCombatSwipe", Private).IsDefined(typeof(SerializeField), false));

            Fresh();
            // Damage variance 0 keeps the blows below exact.
            var aegis = Enemy<AegisAttackingEnemy, EnemyCombatMelee>("Aegis", Stats(3), Reach(1, 1));
            Set(aegis, ("damageVariance", 0));
            aegis = Place(aegis, 10f);
            Run(Frame);
            // A 20-damage effect whose last argument is the origin, in front of the aegis at x 10,
            // which faces negative x, takes only 10 health.
            aegis.effectInvoker.AddEffect(new CriticalDamageEffect(20, 0, 1, true, Vector3.zero));
            Assert.Equal(90f, Health(aegis));
            // The same blow given (20, 0, 0), behind the aegis, takes the full 20.
            aegis.effectInvoker.AddEffect(new CriticalDamageEffect(20, 0, 1, true, new Vector3(20, 0, 0)));
            Assert.Equal(70f, Health(aegis));
        }

        [Fact]
        public void WallsBlockTheLineOfSightAndShortenDashesAndLaserBeams()
        {
            Fresh();
            // The wall at 1.5 stands between the attacker at 2.5 and the player at the origin: no
            // hits until it is deactivated.
            var wall = Wall(1.5f);
            var attacker = Attacker<EnemyCombatMelee>(Reach(3, 3, 0.5f));
            Set(attacker, ("isFollowingPlayer", false));
            Place(attacker, 2.5f);
            Assert.Equal(0, HitsAfter(1f));
            wall.SetActive(false);
            Assert.True(HitsAfter(1f) > 0);

            Fresh();
            // The wall at -1.5 stops the dash at its near face, between x -1.8 and -1.25, instead
            // of carrying the dasher past -3.
            Wall(-1.5f);
            var dasher = Place(Dasher(), 5f);
            Assert.Equal(1, HitsAfter(1.4f));
            Assert.InRange(dasher.transform.position.x, -1.8f, -1.25f);

            Fresh();
            var laser = Object.Instantiate(Laser());
            laser.transform.position = new Vector3(0, 0, 5);
            laser.transform.rotation = Quaternion.LookRotation(Vector3.right);
            Wall(3f, 5);
            Run(Frame);
            // The beam from (0, 0, 5) toward positive x reaches the wall's near face at 3 - 0.25 =
            // 2.75.
            Assert.Equal(2.75f, laser.GetComponent<RectangularTargetFinder>().length, 2);
        }

        [Fact]
        public void BossesUseTheirSpecialsAfterTheirWarmUpAndThenOnTheirCooldown()
        {
            Fresh();
            var strike = Pre<BerserkerVfxController>(("animationDuration", 0.5f));
            // The strike's finder is 8 long and 2 wide, centred 4 behind its object on z.
            Set(strike, ("anim", Part<Animation>(strike)), ("telegraph", Child(strike)), ("rectangularTargetFinder",
                Add<RectangularTargetFinder>(Child(strike, 0, -4), ("length", 8f), ("width", 2f), ("isHostileToPlayer", true))));
            Boss<EnemyCombatBossBerserker>(4, 1, Reach(0.1f, 0.1f), ("vfxPrefab", strike));
            // Counting only 50-damage specials: none by 1.2 s, the first by 1.5 s, no second by
            // 3.2 s, the second by 3.8 s.
            Expect(30, (1.2f, 0), (0.3f, 1), (1.7f, 1), (0.6f, 2));

            Fresh();
            var slam = Pre<TyrantVfxController>();
            Set(slam, ("targetFinder", Finder(slam, 1)), ("telegraph", Child(slam).transform),
                ("takeoffVfx", Part<TurnOffAfterTime>(slam)), ("landingVfx", Part<TurnOffAfterTime>(slam)));
            var tyrant = Boss<EnemyCombatBossTyrant>(4, 1, Reach(0.1f, 0.1f), ("vfxPrefab", slam), ("trail", Child(null)));
            // After the warm-up the tyrant is parked far below x -1000 while airborne; the player
            // is then moved.
            Run(2.5f);
            Assert.True(tyrant.transform.position.x < -1000);
            player.position = new Vector3(3, 0, 3);
            // One special hit lands, and the tyrant comes down exactly on the player's new
            // position.
            Assert.Equal(1, HitsAfter(2.8f, 30));
            Assert.Equal(new Vector3(3, 0, 3), tyrant.transform.position);

            // Slip: the deadeye's bullets were not hostile to the player and never hurt it.
            Fresh();
            Boss<EnemyCombatBossDeadeye>(6, 3, Reach(8, 8, 0.5f), ("bulletPrefab", Bullet()), ("laserPrefab", Laser()),
                ("lineTelegraphPrefab", WithRenderer<LineTelegraph>()), ("muzzleTransform", Child(null, 6).transform));
            // Normal bullets hit at least twice in the first 3 s.
            Assert.True(HitsAfter(3f) >= 2);
            // No special hit at 3 s, one by 3.5 s; after moving the player to z 6, two specials in
            // total by 6 s.
            Expect(30, (0, 0), (0.5f, 1));
            player.position = new Vector3(0, 0, 6);
            Assert.Equal(2, HitsAfter(2.5f, 30));

            Fresh();
            var missile = Pre<DemolitionistVfxController>();
            Set(missile, ("impact", Child(missile)), ("telegraph", Child(missile).transform), ("circleAreaTargetFinder", Finder(missile, 1)));
            // All three missile sockets share one transform.
            var socket = Child(null).transform;
            Boss<EnemyCombatBossDemolitionist>(4, 0.5f, Reach(0.1f, 0.1f), ("vfxPrefab", missile), ("missilePrefab", Vfx("Missile")),
                ("missileSocketTransforms", new[] { socket, socket, socket }), ("specialAttackProjectileInterval", 0.5f),
                ("specialAttackProjectileHitDelay", 1f), ("specialAttackProjectileAoE", 3f),
                ("specialAttackMinimumDistanceToCenter", 0.99f), ("specialAttackProjectileRadius", 2.5f));
            // Warm-up 0.5, 0.5 s between missiles and a 1 s delay to impact: none by 1.7 s, three
            // special hits by 3 s.
            Expect(30, (1.7f, 0), (1.3f, 3));
        }
    }
}
