/*
 * Tests that assemble weapon abilities from prefab parts, arm a player with them, place stationary
 * enemies, and then advance time to check shots, damage, effects and timing. The constructor
 * subscribes to AbilityMessageBus so that each fired ability and each spawned bullet is counted
 * under its own object in fired. Fired reads that count and returns zero for keys never seen.
 * Target builds enemies with no damage variance that do not follow the player, and Hurt measures
 * damage as max health minus current health, so expected damage can be stated exactly. Arm reads
 * cooldownMultiplier, so a test must set that field before calling Arm.
 */
using System.Collections.Generic;
using System.Linq;
using Audio;
using Core.Messaging;
using Movement;
using Pawn;
using Pawn.Effects;
using Pawn.Effects.Abilities;
using Pawn.Effects.ConcreteEffects;
using Pawn.Effects.Senders.Users;
using Pawn.Effects.TargetFinders;
using Pawn.Enemies;
using Pawn.Enemies.Combat;
using Pawn.Player;
using Pawn.Spawning;
using Pawn.Stats;
using Pawn.Weapons;
using UnityEngine;
using UnityEngine.VFX;
using Xunit;
using static Cywar.Example.PlayScene;

namespace Cywar.Tests
{
    public class WeaponTests : SceneTest
    {
        /// <summary>
        /// Set by Arm, so local functions such as Hit in the barrier test can reach the armed
        /// player.
        /// </summary>
        private Player player;
        /// <summary>
        /// Copied into the player's stats only when Arm runs; later changes have no effect.
        /// </summary>
        private float cooldownMultiplier = 1;
        /// <summary>
        /// Keys are ability objects (from AbilityFire) and bullet objects (from SpawnBullet), each
        /// counted separately.
        /// </summary>
        private readonly Dictionary<object, int> fired = new Dictionary<object, int>();

        private class EnableCounter : MonoBehaviour
        {
            /// <summary>
            /// Static and reset in the constructor; the laser tests use it to count how many times
            /// laser-hit effect instances are enabled.
            /// </summary>
            public static int count;
            private void OnEnable() => count++;
        }

        public WeaponTests()
        {
            EnableCounter.count = 0;
            AbilityMessageBus.AbilityFire += a => fired[a] = Fired(a) + 1;
            AbilityMessageBus.SpawnBullet += (b, d) => fired[b] = Fired(b) + 1;
        }

        /// <summary>
        /// Returns 0 for an object that has never fired, so tests can assert on weapons that were
        /// never triggered.
        /// </summary>
        private int Fired(object key) => fired.TryGetValue(key, out int n) ? n : 0;

        /// <summary>
        /// Regeneration is set to 0 so damage taken by the player is never healed, letting the
        /// barrier test compare Hurt values exactly; a crit value of 1 is used where every hit
        /// should crit.
        /// </summary>
        private Player Arm(float crit, params WeaponAbility[] abilities)
        {
            Services();
            var stats = PlayerStats();
            stats.stats[StatName.CriticalChance] = crit;
            stats.stats[StatName.Regeneration] = 0;
            stats.stats[StatName.CooldownMultiplier] = cooldownMultiplier;
            player = Player(stats);
            foreach (var ability in abilities)
                player.abilityController.AddAbilityLevel(ability);
            return player;
        }

        /// <summary>
        /// Default health 1000 keeps targets alive through every test unless a smaller value is
        /// passed; no damage variance makes each hit deal a fixed amount.
        /// </summary>
        private static Enemy Target(float x, float z, float health = 1000)
        {
            var enemy = Object.Instantiate(Add<AttackingEnemy>(Enemy<AttackingEnemy, EnemyCombatMelee>("Target", EnemyStats(health),
                Reach(1f, 1f)).gameObject, ("damageVariance", 0), ("isFollowingPlayer", false)));
            enemy.transform.position = new Vector3(x, 0, z);
            return enemy;
        }

        private static float Hurt(Pawn.Pawn pawn) => pawn.MaxHealth - Health(pawn);

        /// <summary>
        /// The six defaults come first, including ProjectileInterval 0.1; extra pairs are appended
        /// after them, so a stat given in more appears twice in the array handed to Stats.
        /// </summary>
        private static StatResourceConfig WeaponStats(float damage, float cooldown, float range, float speed, float projectiles,
            params (StatName, float)[] more)
        {
            return Stats(0, new[] { (StatName.Damage, damage), (StatName.Cooldown, cooldown), (StatName.Range, range),
                (StatName.ProjectileSpeed, speed), (StatName.Projectiles, projectiles), (StatName.ProjectileInterval, 0.1f) }
                .Concat(more).ToArray());
        }

        private static WeaponAbility Ability<T>(string name, StatResourceConfig stats, params (string, object)[] fields) where T : WeaponCombat
        {
            return Ability(Weapon<T>(name, fields), stats);
        }

        /// <summary>
        /// Each weapon gets a child named Muzzle assigned to its muzzle field before it is wrapped
        /// into a WeaponAbility named after the weapon.
        /// </summary>
        private static WeaponAbility Ability(WeaponCombat weapon, StatResourceConfig stats)
        {
            var muzzle = new GameObject("Muzzle");
            muzzle.transform.SetParent(weapon.transform);
            Set(weapon, ("muzzle", muzzle.transform));
            return WeaponAbility<WeaponAbility>(weapon.name, weapon, stats);
        }

        /// <summary>
        /// Builds a prefab whose T component has its circleAreaTargetFinder field pointing at a
        /// CircleAreaTargetFinder on the same object.
        /// </summary>
        private static T Thing<T>(string name, params (string, object)[] fields) where T : Component
        {
            var area = Add<CircleAreaTargetFinder>(Prefab(name));
            return Add<T>(area.gameObject, fields.Append(("circleAreaTargetFinder", area)).ToArray());
        }

        [Fact]
        public void GunBulletsHitTheNearestEnemyInRangeOnceEachWithCritsKnockbackAndPiercing()
        {
            int hitVfx = 0;
            var progress = new List<float>();
            VfxMessageBus.SpawnGunHit += (p, r) => hitVfx++;
            var gun = Gun();
            AbilityMessageBus.RefreshCooldown += (a, v) => { if (a == gun) progress.Add(v); };
            Set(gun, ("statResourceConfig", WeaponStats(10, 1, 12, 20, 2, (StatName.Piercing, 1))));
            // Cooldown 1 times multiplier 0.5 gives a 0.5 s cooldown. This must be set before Arm,
            // which copies it into the stats.
            cooldownMultiplier = 0.5f;
            Arm(1, gun);
            // At x = -20 the enemy is outside range 12, so nothing fires in the first 0.5 s.
            var far = Target(-20, 0);
            Run(0.5f);
            Assert.Equal(0, Fired(gun));

            var line = new[] { Target(0, 4), Target(0, 7), Target(0, 10), far };
            Run(1.4f);

            // Six bullets means three volleys of two. Every hit is a crit; the first two targets
            // take 120 each, that is 6 bullets times 20, because Piercing 1 lets each bullet pass
            // the first enemy and hit the second. The third target takes nothing, and 6 bullets
            // times 2 hits gives 12 hit effects.
            Assert.Equal(6, Fired(gun));
            Assert.Equal(new[] { 120f, 120f, 0f, 0f }, line.Select(Hurt));
            Assert.True(line[0].transform.position.z > 4.5f);
            Assert.Equal(12, hitVfx);
            // Cooldown progress values are reported many times; they stay at or below 1 and drop
            // near 0 after a shot.
            Assert.True(progress.Count > 10 && progress.Max() <= 1 && progress.Min() < 0.1f);
        }

        [Fact]
        public void AGunAboveItsTargetFiresLevelAndFiresAgainAfterBeingTurnedOffAndOn()
        {
            var rotations = new List<Quaternion>();
            AbilityMessageBus.SpawnBullet += (b, d) => rotations.Add(d.rotation);
            Arm(0, Gun());
            // Lifting the weapon parent one unit puts the gun above the target; every bullet
            // rotation must still point level, with a forward y of 0.
            WeaponParent.Transform.GetComponent<FollowPlayerMovement>().offset = Vector3.up;
            Target(0, 4);
            Run(0.2f);
            var weapon = WeaponParent.Transform.GetChild(0).GetComponent<WeaponCombatProjectile>();
            // Toggling the weapon component off and on must not stop it: three shots are still
            // expected in 0.9 s.
            weapon.enabled = false;
            weapon.enabled = true;
            Run(0.7f);
            Assert.Equal(3, rotations.Count);
            Assert.All(rotations, r => Assert.Equal(0f, (r * Vector3.forward).y, 3));
        }

        [Fact]
        public void ImpactBulletSplashesAroundItsLastHit()
        {
            float splashScale = 0;
            VfxMessageBus.SpawnGatlingImpactHit += (p, r, scale) => splashScale = scale;
            var prefab = Prefab("Impact");
            Add<BulletMover>(prefab);
            Add<CircleAreaTargetFinder>(prefab);
            Add<CircleAreaTargetFinder>(Prefab("Splash")).transform.SetParent(prefab.transform);
            var impact = Add<RememberingBulletImpact>(prefab, ("doSplashDamage", true), ("baseExplosionRadius", 3f),
                ("bulletType", BulletType.GatlingImpact), ("scalableProjectileVfx", prefab.transform));
            var gun = Gun(impact);
            Set(gun, ("statResourceConfig", WeaponStats(10, 5, 12, 20, 1)));
            Arm(0, gun);
            // near is about 2.7 from the hit target, inside splash radius 3; away is about 6.1
            // away, so it takes nothing.
            var hit = Target(0, 5);
            var near = Target(2.5f, 4);
            var away = Target(6, 4);
            Run(0.5f);

            Assert.Equal(new[] { 10f, 10f, 0f }, new[] { hit, near, away }.Select(Hurt));
            Assert.Equal(3 * 1.4285715f, splashScale, 3);
        }

        [Fact]
        public void PhotonBlastersFireSidePairsForwardBurstCritsCutCooldownReplicaCritsFireBack()
        {
            var shots = new List<(RememberingBullet bullet, Vector3 position, float yaw)>();
            AbilityMessageBus.SpawnBullet += (b, d) => shots.Add((b, d.startPosition, d.rotation.eulerAngles.y));
            var stats = WeaponStats(10, 1, 12, 20, 1);
            Arm(1, Ability<WeaponCombatPhotonBlaster>("Blaster", stats, ("bulletPrefab", Bullet("Photon"))),
                Ability<WeaponCombatPhotonBlasterBurst>("Burst", stats, ("bulletPrefab", Bullet("BurstPhoton"))),
                Ability<WeaponCombatPhotonBlasterReplica>("Replica", stats, ("bulletPrefab", Bullet("ReplicaPhoton")))).transform.rotation = Quaternion.Euler(0, 90, 0);
            var front = Target(5, 0);
            var back = Target(-5, 0);
            Run(1.4f);

            // Per-prefab counts over 1.4 s: 4 Photon, 10 BurstPhoton and 8 ReplicaPhoton. All
            // shots start half a unit to the side. 18 travel at yaw 90 and 4 at yaw 270. With
            // every hit a crit at 20, back's 80 matches the four backward shots, and front takes
            // 16 hits.
            Assert.Equal(new[] { 4, 10, 8 }, new[] { "Photon", "BurstPhoton", "ReplicaPhoton" }.Select(n => shots.Count(s => s.bullet.name == n)));
            Assert.All(shots, s => Assert.Equal(0.5f, Mathf.Abs(s.position.z), 1));
            Assert.Equal(new[] { 18, 4 }, new[] { 90, 270 }.Select(y => shots.Count(s => Mathf.Abs(s.yaw - y) < 0.1f)));
            Assert.Equal(4 * 20, Hurt(back));
            Assert.Equal(16 * 20, Hurt(front));
        }

        [Fact]
        public void CyberBurstShockwaveNeedsAnEnemyInRangeUnlessContinuous()
        {
            var burst = Ability<WeaponCombatCyberBurst>("CyberBurst", WeaponStats(10, 1, 5, 10, 1, (StatName.AreaOfEffect, 4)), ("continousInterval", false),
                ("cyberBurstPrefab", Thing<CyberBurst>("Wave")));
            var continuous = Ability<WeaponCombatCyberBurst>("Continuous", WeaponStats(1, 1, 5, 10, 1, (StatName.AreaOfEffect, 4)),
                ("cyberBurstPrefab", Thing<CyberBurst>("ContinuousWave")));
            Arm(0, burst, continuous);
            var far = Target(9, 0);
            // far at 9 is beyond range 5, so the first burst never fires, while the continuous one
            // fires twice in 1.5 s with its 1 s cooldown.
            Run(1.5f);
            Assert.Equal(0, Fired(burst));
            Assert.Equal(2, Fired(continuous));

            var near = Target(0, -3);
            Run(0.5f);
            // An enemy 3 units away lets the burst fire within 0.5 s; the wave hurts it by 10 and
            // does not reach far.
            Assert.Equal(1, Fired(burst));
            Assert.Equal(10, Hurt(near));
            Assert.Equal(0, Hurt(far));
        }

        [Fact]
        public void IonBarrierChargesShieldThePlayerAndBreakAfterGraceWithAShockwave()
        {
            var barrier = Add<IonBarrier>(Prefab("Barrier"), ("colors", new List<Color> { Color.red, Color.green }),
                ("GainFirstShieldSize", new AnimationCurve()));
            // Adds a T component on its own prefab, parents it under the barrier, and stores it in
            // the barrier field of the same name.
            void Part<T>(string field) where T : Component
            {
                var part = Add<T>(Prefab(field));
                part.transform.SetParent(barrier.transform);
                Set(barrier, (field, part));
            }
            new[] { "ShieldMesh", "ShieldGainMesh", "ShieldLoseMesh" }.ToList().ForEach(Part<MeshRenderer>);
            Part<Animator>("ShieldGainAndLoseAnimatior");
            Part<Light>("ShieldLight");
            var weapon = Weapon<WeaponCombatIonBarrierShockwave>("IonBarrier", ("ionBarrier", barrier), ("cyberBurstPrefab", Thing<CyberBurst>("Shockwave")));
            barrier.transform.SetParent(weapon.transform);
            var ion = Ability(weapon, WeaponStats(10, 2, 5, 20, 1, (StatName.ShieldCount, 2), (StatName.Duration, 0.5f), (StatName.AreaOfEffect, 4)));
            Arm(0, ion);
            var near = Target(3, 0);
            var light = WeaponParent.Transform.GetComponentInChildren<Light>(true);
            // Each hit is a 50-damage critical effect applied straight to the player.
            void Hit() => player.effectInvoker.AddEffect(new CriticalDamageEffect(50));

            // The first hit at 0.2 s is fully blocked. By 0.8 s the shield has broken: the light
            // is off, a shockwave has hurt near by 10, and the next hit gets through for more than
            // 40.
            Run(0.2f);
            Hit();
            Assert.Equal(0, Hurt(player));
            Run(0.6f);
            Assert.False(light.gameObject.activeSelf);
            Assert.Equal(10, Hurt(near));
            Hit();
            float hurt = Hurt(player);
            Assert.True(hurt > 40);

            // After recharging, the light is green; one blocked hit later it turns red, a second
            // shockwave brings near to 20, and a further hit is blocked, leaving the player's
            // damage unchanged.
            Run(4.6f);
            Assert.Equal(Color.green, light.color);
            Hit();
            Run(0.6f);
            Assert.Equal(Color.red, light.color);
            Assert.Equal(20, Hurt(near));
            Hit();
            Assert.Equal(hurt, Hurt(player));
        }

        [Fact]
        public void MissileRainLandsOnePerIntervalOnTheTargetsArea()
        {
            var missile = Add<VisualEffect>(Prefab("Missile")).gameObject;
            var rain = Add<MissileRain>(Prefab("Rain"), ("missilePrefab", Add<PathfollowingMissile>(missile)), ("targetSpread", 0f));
            Arm(0, Ability<WeaponCombatMissileRain>("MissileRain", WeaponStats(10, 5, 10, 11, 3, (StatName.ProjectileInterval, 0.2f),
                (StatName.AreaOfEffect, 2)), ("missileRainPrefab", rain)));
            var target = Target(6, 0);
            var near = Target(6, 2.5f);
            var aside = Target(6, 6);
            // No missile has landed by 0.9 s, the first lands by 1.1 s, and by 1.6 s all three
            // have struck; target and near take 3 times 10, while aside, 6 units off, takes none.
            Run(0.9f);
            Assert.Equal(0, Hurt(target));
            Run(0.2f);
            Assert.Equal(10, Hurt(target));
            Run(0.5f);
            Assert.Equal(new[] { 30f, 30f, 0f }, new[] { target, near, aside }.Select(Hurt));
        }

        [Fact]
        public void SatelliteBombsDropOnRandomEnemiesInRange()
        {
            var bomb = Thing<SatelliteBomb>("Bomb");
            var ability = Ability<WeaponCombatSatelliteBomb>("SatelliteBomb", WeaponStats(10, 1, 6, 1, 1, (StatName.Duration, 0.3f)),
                ("bombPrefab", bomb));
            Arm(0, ability);
            // The first two enemies are 4 units away, inside range 6; the third, at 20, is
            // outside.
            var enemies = new[] { Target(4, 0), Target(0, -4), Target(20, 0) };
            Run(0.2f);
            Assert.Equal(0, enemies.Sum(Hurt));
            Run(4.6f);

            // Five drops in 4.8 s at 10 damage each give 50 in total, split so that both in-range
            // enemies took some and the out-of-range one took none.
            Assert.Equal(5, Fired(ability));
            Assert.Equal(50, enemies.Sum(Hurt));
            Assert.True(Hurt(enemies[0]) > 0 && Hurt(enemies[1]) > 0);
        }

        [Fact]
        public void NukeDoublesInnerDamageAndKillingThereDoesNotBreakItsBlast()
        {
            int kills = 0;
            GameplayMessageBus.EnemyDeath += () => kills++;
            var nuke = Thing<SatelliteBombNuke>("Nuke", ("telegraph", Add<VisualEffect>(Prefab("Telegraph"))));
            var center = Add<CircleAreaTargetFinder>(Prefab("Center"));
            center.transform.SetParent(nuke.transform);
            Set(nuke, ("centerAreaTargetFinder", center));
            Arm(0, Ability<WeaponCombatSatelliteBomb>("Nuke", WeaponStats(15, 10, 3.5f, 1, 1, (StatName.Duration, 0.3f)), ("bombPrefab", nuke)));
            // inner has 25 health, so a doubled 30 kills it, while outer and beside take the plain
            // 15. Killing inner mid-blast must not stop the others from being damaged, and exactly
            // one death event is expected.
            var inner = Target(4, 0, 25);
            var outer = Target(4, 2.5f, 25);
            var beside = Target(4, -2.5f, 40);
            Run(0.5f);

            Assert.Equal(1, kills);
            Assert.False(inner.gameObject.activeSelf);
            Assert.Equal(new[] { 15f, 15f }, new[] { outer, beside }.Select(Hurt));
        }

        private static LaserRectangleShape Beam(AudioEvent hitAudio = null)
        {
            var beam = Prefab("Beam");
            Add<RectangularTargetFinder>(beam);
            var end = Prefab("BeamEnd").transform;
            end.SetParent(beam.transform);
            // Hit effects last 0.05 s and carry EnableCounter, so each time a copy is enabled the
            // count goes up.
            var hitVfx = Vfx("LaserHit", 0.05f);
            Add<EnableCounter>(hitVfx.gameObject);
            return Add<LaserRectangleShape>(beam, ("laserVfx", Add<VisualEffect>(beam)), ("beamEnd", end),
                ("hitVfxPrefab", hitVfx), ("hitAudio", hitAudio), ("forgetDelay", 0.4f), ("soundCooldown", 3f));
        }

        private static WeaponAbility Laser<T>(LaserRectangleShape beam, StatResourceConfig stats) where T : WeaponCombatRectangleProjectile
        {
            var weapon = Weapon<T>(typeof(T).Name, ("rectanglePrefab", beam));
            // Only the laser star gets a rotator; every laser weapon gets a FollowPlayerMovement
            // assigned to its field.
            if (weapon is WeaponCombatLaserStar)
                Add<WeaponRotator>(weapon.gameObject);
            Set(weapon, ("followPlayerMovement", Add<FollowPlayerMovement>(weapon.gameObject)));
            return Ability(weapon, stats);
        }

        /// <summary>
        /// Passing true includes inactive beams, so beams that were turned off and kept for reuse
        /// are still counted.
        /// </summary>
        private static LaserRectangleShape[] Beams() => WeaponParent.Transform.GetComponentsInChildren<LaserRectangleShape>(true);

        [Fact]
        public void LaserBeamsAimSpreadForgetTurnOffAndShowHitsAgainWhenReused()
        {
            int sounds = 0;
            var hitAudio = Asset<AudioEvent>("LaserHitAudio");
            AudioMessageBus.PlayAudioEvent += a => sounds += a == hitAudio ? 1 : 0;
            Arm(0, Laser<WeaponCombatRectangleProjectile>(Beam(hitAudio), WeaponStats(10, 2, 8, 1, 2, (StatName.Duration, 1))));
            // spread is at 45 degrees, about 5 units out; other is at 7, also within range 8, but
            // only two beams fire and they go to the first two.
            var nearest = Target(5, 0);
            var spread = Target(3.54f, 3.54f);
            var other = Target(0, -7);
            Run(1.2f);

            // With a 1 s duration and forgetDelay 0.4, each beamed target is hit three times (30).
            // Each beam plays the hit sound once, leaving 2 sounds, and both beams end up inactive
            // but kept.
            Assert.Equal(new[] { 30f, 30f, 0f }, new[] { Hurt(nearest), Hurt(spread), Hurt(other) });
            Assert.Equal(2, sounds);
            Assert.Equal(2, Beams().Length);
            Assert.DoesNotContain(Beams(), beam => beam.gameObject.activeSelf);
            int vfx = EnableCounter.count;
            Assert.True(vfx > 6);

            // The second firing reuses the same two beam objects. By 2.4 s nearest has taken one
            // more hit (40) and two more sounds have played. The effect count must have grown by
            // more than the hits added beyond the first 60 damage, divided by 10.
            Run(1.2f);
            Assert.Equal(2, Beams().Length);
            Assert.Equal(40, Hurt(nearest));
            Assert.Equal(4, sounds);
            Assert.True(EnableCounter.count - vfx > (Hurt(nearest) + Hurt(spread) - 60) / 10);
        }

        [Fact]
        public void LaserPulsarFiresOneBeamScaledByProjectileCount()
        {
            Arm(0, Laser<WeaponCombatLaserPulsar>(Beam(), WeaponStats(10, 5, 8, 1, 3, (StatName.Duration, 0.3f))));
            var target = Target(5, 0);
            var aside = Target(5, 2.2f);
            Run(0.5f);

            // Only one beam object exists, and both targets, the second one 2.2 units to the side,
            // take 30, three times the base damage with Projectiles 3.
            Assert.Single(Beams());
            Assert.Equal(30, Hurt(target));
            Assert.Equal(30, Hurt(aside));
        }

        [Fact]
        public void LaserStarSpreadsBeamsAroundAndTurnsThem()
        {
            Arm(0, Laser<WeaponCombatLaserStar>(Beam(), WeaponStats(10, 5, 8, 30, 3, (StatName.Duration, 2))));
            // Enemies sit 5 units out at 0, 120, 240 and 60 degrees; the three beams start on the
            // first three, and the one at 60 is hit only after they turn, by 1.8 s.
            var enemies = new[] { 0, 120, 240, 60 }.Select(a => Quaternion.Euler(0, a, 0) * new Vector3(0, 0, 5))
                .Select(p => Target(p.x, p.z)).ToArray();
            Run(0.3f);
            Assert.Equal(3, Beams().Length);
            Assert.Equal(new[] { 10f, 10f, 10f, 0f }, enemies.Select(Hurt));
            Run(1.5f);
            Assert.Equal(10, Hurt(enemies[3]));
        }

        [Fact]
        public void VoltageStrikesEnemiesInRangeAndChainsToTheNearestAtReducedDamage()
        {
            var bolt = Add<LightningGauntlet>(Prefab("Bolt"));
            Arm(0, Ability<WeaponCombatLightningGauntletVoltage>("Voltage", WeaponStats(10, 5, 3.5f, 10, 2),
                ("lightningGauntletPrefab", bolt), ("maxSpread", 1), ("spreadRange", 5f), ("spreadDamageMultiplier", 0.5f)));
            var struck = new[] { Target(3, 0), Target(-3, 0) };
            var chained = new[] { Target(7, 0), Target(-7.5f, 0) };
            var away = Target(20, 0);
            // The two enemies 3 units away are within range 3.5 and take 10 each. Each one chains
            // to the enemy 4 or 4.5 units beyond it, within spreadRange 5, at 10 times 0.5 = 5.
            // The enemy at 20 is too far from any struck one.
            Run(0.3f);

            Assert.All(struck, e => Assert.Equal(10, Hurt(e)));
            Assert.All(chained, e => Assert.Equal(5, Hurt(e)));
            Assert.Equal(0, Hurt(away));
        }

        [Fact]
        public void RazorBladesOrbitAndHitWhatTheyTouchOncePerForgetDelay()
        {
            var rotator = Add<WeaponRotator>(Prefab("Rotator"));
            Add<FollowPlayerMovement>(rotator.gameObject);
            var blade = Weapon<WeaponCombatRazorBlade>("Blade", ("forgetDelay", 0.5f), ("knockbackData", new KnockbackData()));
            Prefab("BladeModel").transform.SetParent(blade.transform);
            var razor = WeaponAbility<MultipleSpawnWeaponAbility>("Razor", blade, WeaponStats(10, 1, 1, 45, 2,
                (StatName.AreaOfEffect, 3), (StatName.Hitbox, 1)), 3, ("weaponRotatorPrefab", rotator));
            Arm(0, razor);
            var enemy = Target(0, 3);
            var side = Target(3, 0);
            var crate = Inactive("Crate");
            Add<EffectInvoker>(crate);
            Add<DestructibleCollector>(crate);
            Add<Destructible>(crate).gameObject.SetActive(true);
            crate.transform.position = new Vector3(0, 0, -3);
            // Two blades orbit; within 0.3 s they hit the enemy in front once and break the crate
            // behind the player, while the side enemy is not touched yet.
            Run(0.3f);
            Assert.Equal(2, WeaponParent.Transform.GetComponentsInChildren<WeaponCombatRazorBlade>().Length);
            Assert.Equal(new[] { 10f, 0f }, new[] { Hurt(enemy), Hurt(side) });
            Assert.False(crate.activeSelf);
            // After forgetDelay 0.5 the same enemy can be hit again (20 total) and is knocked back
            // past z = 3.2; within 2.2 s of total time the side enemy is also hit.
            Run(0.4f);
            Assert.Equal(20, Hurt(enemy));
            Assert.True(enemy.transform.position.z > 3.2f);
            Run(1.5f);
            Assert.True(Hurt(side) > 0);
        }

        [Fact]
        public void WeaponsSwitchOffOnlyWhenTheGameIsLost()
        {
            var gun = Gun();
            Arm(0, gun);
            Target(0, 5);
            Run(1f);
            // InvokeGameOver(true) leaves the gun firing, so at least 4 shots are counted after 2
            // s; InvokeGameOver(false) stops it, so the count stays the same and the weapon object
            // is deactivated.
            MessageBus.InvokeGameOver(true);
            Run(1f);
            int shots = Fired(gun);
            Assert.True(shots >= 4);
            MessageBus.InvokeGameOver(false);
            Run(1f);
            Assert.Equal(shots, Fired(gun));
            Assert.False(WeaponParent.Transform.GetChild(0).gameObject.activeSelf);
        }
    }
}
