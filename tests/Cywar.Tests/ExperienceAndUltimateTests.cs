/*
 * Drives experience gain and the three ultimates through a built play scene and checks what the
 * message buses report. Each test wires listeners, builds services and a player with the PlayScene
 * helpers, then advances time with Run or Host and asserts on the recorded calls. The constructor
 * subscribes to the bullet-spawn and audio buses, so every test can inspect fired projectiles
 * (stamped with Time.time) and played sounds. Probe is added to prefabs so that each copy the game
 * creates registers itself in a static list. Start follows a fixed order: the ultimate is selected
 * before the services and the player exist.
 */
using System.Collections.Generic;
using System.Linq;
using Audio;
using Core.Loading;
using Core.Messaging;
using Cywar.Example;
using Pawn;
using Pawn.Effects.Abilities;
using Pawn.Effects.ConcreteEffects;
using Pawn.Effects.TargetFinders;
using Pawn.Enemies;
using Pawn.Enemies.Combat;
using Pawn.Enemies.ConcreteEnemies;
using Pawn.Spawning;
using Pawn.Stats;
using Pawn.Ultimates;
using Pawn.Ultimates.ConcreteUltimates;
using Pawn.Ultimates.ConcreteUltimates.Parts;
using Pawn.Weapons;
using Tracking;
using UnityEngine;
using Xunit;

namespace Cywar.Tests
{
    public class ExperienceAndUltimateTests : SceneTest
    {
        /// <summary>Test-side marker: lets a test find the pooled copies the game makes of a prefab.</summary>
        private class Probe : MonoBehaviour
        {
            /// <summary>
            /// Static, so copies from every test land here; the constructor clears it, and xUnit
            /// builds a fresh class instance for each test.
            /// </summary>
            public static readonly List<GameObject> copies = new List<GameObject>();
            /// <summary>
            /// Awake runs when a copy first becomes active, so prefabs built inactive by the game
            /// are recorded only once they wake.
            /// </summary>
            private void Awake() => copies.Add(gameObject);
        }

        /// <summary>
        /// The time is read when the SpawnBullet message arrives; the barrage test uses it to group
        /// bullets into rings and measure the gaps between them.
        /// </summary>
        private readonly List<(float time, ProjectileData data)> bullets = new List<(float, ProjectileData)>();
        private readonly List<AudioEvent> sounds = new List<AudioEvent>();

        public ExperienceAndUltimateTests()
        {
            Probe.copies.Clear();
            AbilityMessageBus.SpawnBullet += (prefab, data) => bullets.Add((Time.time, data));
            AudioMessageBus.PlayAudioEvent += sounds.Add;
        }

        /// <summary>
        /// The cooldown is fixed at 1 second, and an empty level-up dictionary means level-ups
        /// leave these ultimates' stats unchanged.
        /// </summary>
        private static Ultimate UltimateAsset(UltimatePrefab prefab, int charge, params (StatName stat, float value)[] stats)
        {
            return PlayScene.Asset<Ultimate>("Ultimate_" + prefab.name, ("prefab", prefab), ("chargeAmountNeeded", charge),
                ("cooldownDuration", 1f), ("statResourceConfig", PlayScene.Stats(0, stats)), ("levelUpModifierDictionary", new ModifierDictionary()));
        }

        /// <summary>Selects the ultimate as the menu does, then builds services and player and lets the spawner start.</summary>
        private static Pawn.Player.Player Start(Ultimate ultimate, StatResourceConfig playerStats = null)
        {
            UltimateMessageBus.InvokeOnSelectUltimate(ultimate);
            PlayScene.Services();
            var player = PlayScene.Player(playerStats);
            // Gives the spawner time to instantiate the selected ultimate, so a key press right
            // after Start has something to trigger.
            Run(0.1f);
            return player;
        }

        private static AttackingEnemy Place(Vector3 position, float health = 100)
        {
            var prefab = PlayScene.Enemy<AttackingEnemy, EnemyCombatMelee>("Soldier", PlayScene.EnemyStats(health, 3, 0), PlayScene.Reach(2f, 2.5f));
            var enemy = Object.Instantiate(prefab);
            enemy.transform.position = position;
            return enemy;
        }

        /// <summary>
        /// The enemy is placed at (40, 0, 40), away from the areas the ultimates hit, and takes far
        /// more damage than any health used here. It dies at once and counts as one kill for
        /// charging.
        /// </summary>
        private static void Kill() => Place(new Vector3(40, 0, 40)).effectInvoker.AddEffect(new DamageEffect(100000));

        /// <summary>
        /// Signed shortest turn from one angle to another, in [-180, 180). Example: from 350 to 10
        /// gives (-340 + 540) % 360 - 180 = 20, and from 0 to 359 gives 899 % 360 - 180 = -1, so a
        /// wrap past 0 does not read as a large error.
        /// </summary>
        private static float Turn(float from, float to) => ((to - from) % 360 + 540) % 360 - 180;

        private static void PressUltimate()
        {
            Host.PressKey(KeyCode.Space);
            // One frame lets the game read the key press before the test asserts.
            Host.Step(Frame);
        }

        [Fact]
        public void ExperienceFromPickupsCustomAndPercentualLevelsUpWithCarryOverAndDraftPickReChecks()
        {
            // The XP needed grows by 5 per level (5, 10, 15, 20, ...). Pickups and custom amounts
            // are doubled by XpValueMultiplier, while the percentual gain is a share of the
            // current requirement.
            var reports = new List<(float current, float needed)>();
            var levelUps = new List<int>();
            var tracked = new List<int>();
            GameplayMessageBus.OnPlayerGetsExperience += (current, needed) => reports.Add((current, needed));
            GameplayMessageBus.LevelUp += levelUps.Add;
            TrackingMessageBus.LevelUp += tracked.Add;
            var stats = PlayScene.PlayerStats();
            stats.stats[StatName.XpValueMultiplier] = 2f;
            PlayScene.Services(PlayScene.Experience(small: 1, medium: 3, large: 5, level0: 5, lineDerivative: 5));
            PlayScene.Player(stats);

            GameplayMessageBus.InvokeGiveXpToPlayer(XpPickupType.Medium);   // 3 x 2 = 6 of 5: level 2, 1 carried over
            GameplayMessageBus.InvokeGiveXpCustomAmountToPlayer(2);        // + 4
            // Not doubled: 5 + 0.5 × 10 = 10 meets the requirement exactly, which leaves the (0,
            // 15) report.
            GameplayMessageBus.InvokeGiveXpPercentualToPlayer(0.5f);       // + half of 10: level 3
            GameplayMessageBus.InvokeGiveXpCustomAmountToPlayer(20);       // + 40 of 15: one level-up, 25 carried over
            // Only one level is taken per gain; the leftover 25 of 20 becomes a second level-up
            // only when a draft pick re-checks it.
            GameplayMessageBus.InvokeDraftEntryPicked();                   // 25 of 20: the second level-up
            // A re-check with 5 of 25 reports again but does not level, so reports get a repeated
            // (5, 25).
            GameplayMessageBus.InvokeDraftEntryPicked();
            GameplayMessageBus.InvokeGiveXpToPlayer(XpPickupType.Small);

            // Pairs are (current, needed) after each call in order; the last one is 5 + 1 × 2 = 7
            // from the small pickup.
            Assert.Equal(new[] { (1f, 10f), (5f, 10f), (0f, 15f), (25f, 20f), (5f, 25f), (5f, 25f), (7f, 25f) }, reports);
            Assert.Equal(new[] { 2, 3, 4, 5 }, levelUps);
            // Tracking reports the same levels as gameplay while no extra level-up is involved.
            Assert.Equal(new[] { 2, 3, 4, 5 }, tracked);

            // Initialize(null) activates the augmentation, which takes part in later level-ups.
            var kernel = PlayScene.Asset<KernelAugmentation>("Kernel", ("kernelLevelBeforeExtraLevelUp", 3));
            kernel.Initialize(null);
            levelUps.Clear();
            tracked.Clear();
            GameplayMessageBus.InvokeGiveXpCustomAmountToPlayer(9);        // 25 of 25: level 6, a multiple of 3: extra level 7
            // The extra level-up reaches the gameplay bus as -1, while tracking receives its real
            // level, 7.
            Assert.Equal(new[] { 6, -1 }, levelUps);
            Assert.Equal(new[] { 6, 7 }, tracked);
            // Both levels consumed the XP, so nothing carries over and level 7 needs 35.
            Assert.Equal((0f, 35f), reports.Last());
            GameplayMessageBus.InvokeGiveXpPercentualToPlayer(1f);         // level 8: no extra
            // Level 8 is not a multiple of 3, so it is reported plainly with no extra level.
            Assert.Equal(new[] { 6, -1, 8 }, levelUps);
        }

        [Fact]
        public void TheSelectedUltimateIsSavedAndSpawnedUnderTheSpawnerWithItsData()
        {
            var selected = new List<Ultimate>();
            var recharges = new List<float>();
            UltimateMessageBus.OnSelectUltimate += selected.Add;
            UltimateMessageBus.OnUltimateRecharge += recharges.Add;
            var barrage = PlayScene.Barrage(chargeNeeded: 4);
            // The Probe on the ultimate prefab reveals the instance the spawner creates.
            PlayScene.Add<Probe>(barrage.prefab.gameObject);
            Start(barrage);

            // The barrage is saved as ultimate number 1.
            Assert.Equal(1, PlayerPreferences.currentUltimate);
            Assert.Equal(new[] { barrage }, selected);
            // Single also proves the spawner made exactly one instance, and that it sits under the
            // UltimateSpawner.
            var spawned = Probe.copies.Single();
            Assert.NotNull(spawned.transform.parent.GetComponent<UltimateSpawner>());
            Assert.NotNull(spawned.GetComponent<UltimateBarrage>());
            Kill();
            // One kill toward a charge of 4 reports the fraction 1 / 4.
            Assert.Equal(new[] { 0.25f }, recharges);

            // Selecting no ultimate resets the saved choice to 0.
            UltimateMessageBus.InvokeOnSelectUltimate(null);
            Assert.Equal(0, PlayerPreferences.currentUltimate);
        }

        [Fact]
        public void TheUltimateChargesByKillsFiresOnTheKeyThenRunsItsDurationAndCooldownAndGrowsWithLevelUps()
        {
            var recharges = new List<float>();
            var durations = new List<float>();
            var cooldowns = new List<float>();
            UltimateMessageBus.OnUltimateRecharge += recharges.Add;
            UltimateMessageBus.OnUltimateDurationTick += durations.Add;
            UltimateMessageBus.OnUltimateCooldownTick += cooldowns.Add;
            var barrage = PlayScene.Barrage(chargeNeeded: 2);
            // A Flat +5 damage modifier applies once per level-up, so the asserted 20 means a base
            // of 15.
            barrage.levelUpModifierDictionary[StatName.Damage] = new Modifier(5f, ModifierType.Flat);
            Start(barrage);

            PressUltimate();
            // One kill of two gives half a charge, so the second press still fires nothing.
            Kill();
            PressUltimate();
            Assert.Empty(bullets);
            Kill();
            // Charge is reported as a fraction, 1 / 2 and then 2 / 2.
            Assert.Equal(new[] { 0.5f, 1f }, recharges);
            GameplayMessageBus.InvokeGiveXpPercentualToPlayer(1f);  // a level-up: damage 15 + 5
            PressUltimate();
            // One press fires one ring of eight bullets right away.
            Assert.Equal(8, bullets.Count);
            Assert.All(bullets, b => Assert.Equal(20f, b.data.baseDamage));

            Kill();                                                 // kills while it runs do not charge
            // The duration is reported as a fraction that falls from near 1 and is still above
            // half after one second. Reports come often (more than 20), and the order check shows
            // they never rise.
            Run(1f);
            Assert.Equal(new[] { 0.5f, 1f }, recharges);
            Assert.True(durations.Count > 20 && durations.First() > 0.9f && durations.Last() < 0.55f);
            Assert.Equal(durations.OrderByDescending(d => d), durations);
            Assert.Empty(cooldowns);
            // Once the duration ends, the charge resets to 0 and cooldown ticks begin. Their
            // fraction starts low and later climbs past 0.95.
            Run(1.1f);
            Assert.Equal(0f, recharges.Last());
            Assert.True(durations.Last() < 0.05f);
            Assert.True(cooldowns.Count > 0 && cooldowns.Last() < 0.2f);

            Kill();
            Kill();
            PressUltimate();                                        // on cooldown: neither charged nor fired
            int fired = bullets.Count;
            Run(0.2f);
            Assert.Equal(fired, bullets.Count);
            // Kills during the cooldown add no recharge report, so the count stays at the three
            // from before.
            Assert.Equal(3, recharges.Count);
            Run(5f);
            Assert.True(cooldowns.Last() > 0.95f);
            Kill();
            Kill();
            // After the cooldown, two kills charge the ultimate again in the same steps.
            Assert.Equal(new[] { 0.5f, 1f }, recharges.Skip(3));
            PressUltimate();
            Assert.Equal(fired + 8, bullets.Count);
        }

        [Fact]
        public void BarrageFiresJitteredRingsThroughTheBulletSpawnerThatHurtEnemiesAndPlaysItsSound()
        {
            var burst = PlayScene.Asset<AudioEvent>("BarrageBurst");
            var barrage = PlayScene.Barrage(chargeNeeded: 0);
            PlayScene.Set(barrage.prefab, ("barrageBurstAudio", burst));
            Start(barrage);
            // Eight enemies 3 units out, one on each 45° ring direction, so each bullet has its
            // own target.
            Enumerable.Range(0, 8).Select(i => Place(Quaternion.Euler(0, 45 * i, 0) * Vector3.forward * 3f)).ToList();
            int kills = 0, hits = 0;
            GameplayMessageBus.EnemyDeath += () => kills++;
            MessageBus.OnDamage += (_, _, _, isPlayer) => { if (!isPlayer) hits++; };

            PressUltimate();
            Assert.Equal(8, bullets.Count);
            for (int i = 0; i < 8; i++)
            {
                float angle = bullets[i].data.rotation.eulerAngles.y;
                // Turn keeps the check valid for the bullet at 0°, whose yaw may read as just
                // under 360.
                Assert.InRange(Turn(45 * i, angle), -15f, 15f);
                // Bullets start on a ring of radius 1.5 around the player at the origin.
                Assert.Equal(1.5f, Vector3.Distance(Vector3.zero, bullets[i].data.startPosition), 3);
            }
            // At least one bullet leaves its exact 45° line by more than 0.1°, which shows jitter
            // is applied, but never by more than 15°.
            Assert.Contains(bullets.Take(8).Select((b, i) => Mathf.Abs(Turn(45 * i, b.data.rotation.eulerAngles.y))), jitter => jitter > 0.1f);
            Run(0.2f);
            Assert.Equal(8, hits);                                  // a bullet whose jitter reaches two enemies hurts only the first

            // About 2.3 s in total with a new ring every 0.25 s gives 8 or 9 rings, each complete,
            // each with one burst sound.
            Run(2f);
            int rings = bullets.Count / 8;
            Assert.InRange(rings, 8, 9);
            Assert.Equal(0, bullets.Count % 8);
            Assert.Equal(rings, sounds.Count(s => s == burst));
            // Spawn times are grouped by ring; consecutive rings must be 0.25 s apart, within 0.04
            // s for frame steps.
            Assert.True(bullets.Select(b => b.time).Distinct().Zip(bullets.Select(b => b.time).Distinct().Skip(1), (a, b) => b - a)
                .All(gap => Mathf.Abs(gap - 0.25f) < 0.04f));
            // Repeated rings finish all eight enemies.
            Assert.Equal(8, kills);
            PressUltimate();                                        // needing no charge, it still waits for its cooldown
            Assert.Equal(rings * 8, bullets.Count);
        }

        [Fact]
        public void TheBarrageFiresItsRingAroundThePlayerWhereverItStands()
        {
            var player = Start(PlayScene.Barrage(chargeNeeded: 0));
            player.transform.position = new Vector3(5, 0, 0);
            // One frame lets the move take effect before the ring is centred on the player.
            Run(Frame);
            PressUltimate();
            // Every start point lies 1.5 from the new position, not from the origin.
            Assert.All(bullets, b => Assert.Equal(1.5f, Vector3.Distance(new Vector3(5, 0, 0), b.data.startPosition), 3));
        }

        [Fact]
        public void FlameGrenadeFliesInAnArcThenExplodesAndBurnsEnemiesAndDestructiblesInItsCircle()
        {
            var launch = PlayScene.Asset<AudioEvent>("Launch");
            var impact = PlayScene.Asset<AudioEvent>("Impact");
            // The grenade's area finder, flame visual child and Probe are set up on the prefab, so
            // the placed copy can be found and checked.
            var grenade = PlayScene.Prefab("FlameGrenade");
            var vfx = new GameObject("Flames");
            vfx.transform.SetParent(grenade.transform);
            PlayScene.Add<CircleAreaTargetFinder>(grenade);
            PlayScene.Add<Probe>(grenade);
            PlayScene.Add<FlameGrenade>(grenade, ("flameGrenadeVfx", vfx.transform), ("impactAudio", impact));
            var flyer = PlayScene.Add<FlameGrenadeFlyer>(PlayScene.Prefab("FlameGrenadeFlyer"));
            PlayScene.Add<Probe>(flyer.gameObject);
            // Impact lands after 1 s, 6 units ahead of the player (facing +z from the origin, the
            // asserted impact point being (0, 0, 6)), with a flame tick every 0.5 s.
            var prefab = PlayScene.Add<UltimateFlameGrenade>(PlayScene.Prefab("FlameGrenadeUltimate"), ("timeToImpact", 1f),
                ("impactDistance", 6f), ("flameInterval", 0.5f), ("flameGrenadePrefab", grenade.GetComponent<FlameGrenade>()),
                ("flameGrenadeFlyerPrefab", flyer), ("launchAudio", launch));
            // Explosion 10, flames 5 per tick, burning for 3 s in a radius of 3.
            Start(UltimateAsset(prefab, 0, (StatName.Damage, 10f), (StatName.DamageOverTime, 5f), (StatName.UltimateDuration, 3f),
                (StatName.AreaOfEffect, 3f)));
            // (1, 0, 6) is 1 from the impact point, and (0, 0, 11) is 5 away, outside the radius
            // of 3.
            var inside = Place(new Vector3(1, 0, 6));
            var outside = Place(new Vector3(0, 0, 11));
            // The crate is built inactive, so its components are all present before it wakes. At
            // (-2, 0, 5) it is about 2.24 from the impact point.
            var crate = PlayScene.Inactive("Crate");
            PlayScene.Add<Destructible>(crate);
            PlayScene.Add<DestructibleCollector>(crate);
            PlayScene.Add<Pawn.Effects.EffectInvoker>(crate);
            crate.transform.position = new Vector3(-2, 0, 5);
            crate.SetActive(true);
            float Health(Enemy e) => e.GetResourceValue(ResourceName.Health);

            PressUltimate();
            // Where(s => s) relies on Unity's object truth test to drop null audio events.
            Assert.Equal(new[] { launch }, sounds.Where(s => s));
            var flying = Probe.copies.Single(c => c.GetComponent<FlameGrenadeFlyer>());
            var burning = Probe.copies.Single(c => c.GetComponent<FlameGrenade>());
            Run(0.5f);
            // Halfway through the flight the flyer is about halfway along z and high in its arc,
            // and nothing has been hurt yet.
            Assert.InRange(flying.transform.position.z, 2.5f, 3.5f);
            Assert.True(flying.transform.position.y > 2f);
            Assert.Equal(100f, Health(inside));
            Assert.True(crate.activeSelf);
            Run(0.6f);
            // At 1.1 s the flyer has landed and switched off, and the grenade copy sits on the
            // impact point with its flames shown.
            Assert.False(flying.activeSelf);
            Assert.Equal(6f, flying.transform.position.z, 3);
            Assert.Equal(new Vector3(0, 0, 6), burning.transform.position);
            Assert.True(burning.transform.GetChild(0).gameObject.activeSelf);
            Assert.Equal(new[] { launch, impact }, sounds.Where(s => s));
            Assert.InRange(Health(inside), 83f, 92f);               // explosion 10 ± 2, and at most one flame
            // A destructible inside the circle is switched off by the explosion.
            Assert.False(crate.activeSelf);
            Run(3f);
            // Bounds: at most 12 + 7 × 6 = 54 and at least 8 + 3 × 5 = 23 damage over the burn,
            // allowing for tick timing and spread.
            Assert.InRange(Health(inside), 100f - 12 - 6 * 7, 100f - 8 - 5 * 3);
            Assert.Equal(100f, Health(outside));
            float burnt = Health(inside);
            Run(1f);
            Assert.False(burning.activeSelf || burning.transform.GetChild(0).gameObject.activeSelf);
            // After the 3 s duration the grenade and its flames are off and health stops falling.
            Assert.Equal(burnt, Health(inside));
        }

        [Fact]
        public void OverdriveGivesThePlayerItsModifiersForTheDurationAndAGlowThatFadesAtTheEnd()
        {
            var prefab = PlayScene.Add<UltimateOverdrive>(PlayScene.Prefab("Overdrive"), ("overdriveColor", Color.red),
                ("modifiers", PlayScene.Modifiers((StatName.MovementSpeedMultiplier, 1f, ModifierType.Flat))));
            UltimateMessageBus.InvokeOnSelectUltimate(UltimateAsset(prefab, 0, (StatName.UltimateDuration, 2f)));
            PlayScene.Services();
            var player = PlayScene.Player();
            // The renderer's materials property hands back an instance, so the test reads
            // materials[0] after setup; that instance is the one the ultimate later writes to.
            var material = new Material((Shader)null);
            player.GetComponentInChildren<MeshRenderer>().sharedMaterial = material;
            Run(0.1f);
            material = player.GetComponentInChildren<MeshRenderer>().materials[0];

            PressUltimate();
            Run(1f);
            // During the 2 s duration the Flat +1 raises the multiplier from 1 to 2, and the glow
            // is fully on in the given colour.
            Assert.Equal(2f, player.StatContainer.GetStatValue(StatName.MovementSpeedMultiplier));
            Assert.Equal(1f, material.GetFloat("_EffectToggle"));
            Assert.Equal(Color.red, material.GetColor("_EffectColor"));
            Run(1.2f);
            // At 2.2 s the modifier has been removed, while the glow toggle is part way through
            // fading.
            Assert.Equal(1f, player.StatContainer.GetStatValue(StatName.MovementSpeedMultiplier));
            Assert.InRange(material.GetFloat("_EffectToggle"), 0.1f, 0.9f);
            Run(0.5f);
            // By 2.7 s the fade has reached 0.
            Assert.Equal(0f, material.GetFloat("_EffectToggle"));
        }

        [Fact]
        public void UltimateHolderLoadsUnlocksAndUnlockingSavesAndTracksTheRightOne()
        {
            var tracked = new List<string>();
            TrackingMessageBus.UnlockUltimateOverdrive += () => tracked.Add("Overdrive");
            TrackingMessageBus.UnlockUltimateBarrage += () => tracked.Add("Barrage");
            TrackingMessageBus.UnlockUltimateFlameGrenade += () => tracked.Add("FlameGrenade");
            var holder = PlayScene.Asset<UltimateHolder>("UltimateHolder");
            var (overdrive, barrage, flame) = (PlayScene.Asset<Ultimate>("O"), PlayScene.Asset<Ultimate>("B"), PlayScene.Asset<Ultimate>("F"));
            holder.ultimates.AddRange(new[] { overdrive, barrage, flame });
            // Only the barrage has a saved unlock, so loading marks only the middle entry.
            PlayerPreferences.isUltimateUnlockedBarrageFire = true;

            holder.LoadUltimateUnlockStatus();
            Assert.Equal(new[] { false, true, false }, holder.ultimates.Select(u => u.isUnlocked));

            holder.UnlockUltimate(flame);
            // Unlocking saves under that ultimate's own preference and leaves the others as they
            // were.
            Assert.True(flame.isUnlocked && PlayerPreferences.isUltimateUnlockedFlameGrenade);
            Assert.False(PlayerPreferences.isUltimateUnlockedOverdrive);
            holder.UnlockUltimate(overdrive);
            Assert.True(PlayerPreferences.isUltimateUnlockedOverdrive);
            // Tracking fires once per UnlockUltimate call, in call order; the barrage was only
            // loaded, so it is not tracked.
            Assert.Equal(new[] { "FlameGrenade", "Overdrive" }, tracked);
        }
    }
}
