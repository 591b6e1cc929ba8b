/*
 * Tests that drive the game's visual-effect components in a play scene and check which effect
 * objects are enabled, where, for how long, and which shader and animator values change. A marker
 * component is put on each effect prefab. Its static list and wake counter show which instances
 * the game enables and how many separate copies it creates. The constructor resets that static
 * state, because xUnit makes a new class instance for each test while statics persist. Spawner
 * builds a fully wired VfxSpawner before activating it. Each test then advances time with Run and
 * checks state just before and just after each expected deadline.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Cywar.Example;
using Pawn;
using Pawn.Effects.ConcreteEffects;
using Pawn.Effects.TargetFinders;
using Pawn.Enemies;
using Pawn.Enemies.Combat;
using Pawn.Enemies.Vfx;
using Pawn.Spawning;
using Pawn.Stats;
using Pawn.Weapons;
using UnityEngine;
using UnityEngine.VFX;
using UnityEngine.VFX.Utility;
using Xunit;
using Core.Messaging;

namespace Cywar.Tests
{
    public class VfxTests : SceneTest
    {
        /// <summary>Put on effect prefabs to see which instances the game wakes and enables.</summary>
        private class Seen : MonoBehaviour
        {
            /// <summary>
            /// Static, so every marked copy reports into one list; tests clear it right before the
            /// action they observe, so afterwards it holds only the instances that action enabled.
            /// </summary>
            public static readonly List<Seen> Enabled = new List<Seen>();
            /// <summary>
            /// Awake runs once per object, so this counts distinct effect instances created; a
            /// value that stops growing across repeated spawns shows the game reused pooled
            /// objects.
            /// </summary>
            public static int Woken;
            /// <summary>
            /// Set by Effect to the same name the effect is stored under, so an assertion can tell
            /// which effect the game enabled.
            /// </summary>
            public string kind;
            private void Awake() => Woken++;
            private void OnEnable() => Enabled.Add(this);
        }

        /// <summary>Counts the output events of the VisualEffect beside it.</summary>
        private class Heard : VFXOutputEventAbstractHandler
        {
            /// <summary>
            /// The replay test expects this to reach 1 after the first play and 2 after the
            /// component is toggled.
            /// </summary>
            public int count;
            public override void OnVFXOutputEvent(VFXEventAttribute eventAttribute) => count++;
        }

        /// <summary>
        /// These strings are passed to PlayScene.Set as field names on VfxSpawner; each local kind
        /// also gets a matching "&lt;kind&gt;Parent" pool transform, while shared kinds get only
        /// the effect itself.
        /// </summary>
        private static readonly string[] LocalKinds =
            { "laserMuzzle", "laserHit", "gunMuzzle", "gunHit", "photonBlasterMuzzle", "photonBlasterHit", "gatlingImpactHit", "plasmaNovaHit" };
        private static readonly string[] SharedKinds =
            { "playerDeathExplosion", "bossDeathExplosion", "pickupXP", "pickupCurrency", "pickupHealth", "enemySpawn", "enemyWipe", "currencyXpBoost" };

        /// <summary>
        /// Clears the shared marker state so counts from an earlier test cannot leak into this one.
        /// </summary>
        public VfxTests()
        {
            Seen.Enabled.Clear();
            Seen.Woken = 0;
        }

        /// <summary>
        /// Builds an effect that turns itself off after time seconds and tags it with the kind it
        /// stands for, so every copy the game makes of it carries the marker too.
        /// </summary>
        private static TurnOffAfterTime Effect(string kind, float time)
        {
            var vfx = PlayScene.Vfx(kind, time);
            PlayScene.Add<Seen>(vfx.gameObject).kind = kind;
            return vfx;
        }

        /// <summary>The scene's VfxSpawner with marked effect prefabs, each lasting the given time.</summary>
        private static void Spawner(float time)
        {
            // The spawner is added to an inactive object and activated only at the end, so its
            // Unity callbacks see every field already set.
            var spawner = PlayScene.Add<VfxSpawner>(PlayScene.Inactive("VfxSpawner"));
            foreach (var kind in LocalKinds)
                PlayScene.Set(spawner, (kind, Effect(kind, time)), (kind + "Parent", new GameObject(kind + "Pool").transform));
            foreach (var kind in SharedKinds)
                PlayScene.Set(spawner, (kind, Effect(kind, time)));
            spawner.gameObject.SetActive(true);
        }

        private static GameObject Child(GameObject parent, string name)
        {
            var child = new GameObject(name);
            child.transform.SetParent(parent.transform);
            return child;
        }

        [Fact]
        public void EachVfxEventSpawnsItsPooledEffectInPlaceAndTheEffectReturnsToThePoolAfterItsTime()
        {
            Spawner(0.5f);
            var position = new Vector3(3, 0, -2);
            var rotation = Quaternion.Euler(0, 90, 0);
            var dying = new GameObject("DyingEnemy");
            dying.transform.position = position;
            dying.transform.rotation = rotation;
            // The death effect belongs to this object rather than to the spawner, but it is built
            // with Effect, so it is marked like the others.
            PlayScene.Add<PlayDeathVfxOnDisable>(dying, ("deathVfx", Effect("enemyDeath", 0.5f)));
            // Each row holds the effect name, the action that should trigger it, the expected
            // height above position, and the expected uniform scale. Local kinds are expected one
            // unit up; gatling and plasma nova pass 2 and 3 and expect that scale. The enemyDeath
            // row flips dying's active state, so the first call disables it and makes
            // PlayDeathVfxOnDisable play its own effect.
            var spawns = new (string kind, Action spawn, float up, float scale)[]
            {
                ("laserMuzzle", () => VfxMessageBus.InvokeSpawnLaserMuzzle(position, rotation), 1, 1),
                ("laserHit", () => VfxMessageBus.InvokeSpawnLaserHit(position, rotation), 1, 1),
                ("gunMuzzle", () => VfxMessageBus.InvokeSpawnGunMuzzle(position, rotation), 1, 1),
                ("gunHit", () => VfxMessageBus.InvokeSpawnGunHit(position, rotation), 1, 1),
                ("photonBlasterMuzzle", () => VfxMessageBus.InvokeSpawnPhotonBlasterMuzzle(position, rotation), 1, 1),
                ("photonBlasterHit", () => VfxMessageBus.InvokeSpawnPhotonBlasterHit(position, rotation), 1, 1),
                ("gatlingImpactHit", () => VfxMessageBus.InvokeSpawnGatlingImpactHit(position, rotation, 2f), 1, 2),
                ("plasmaNovaHit", () => VfxMessageBus.InvokeSpawnPlasmaNovaHit(position, rotation, 3f), 1, 3),
                ("playerDeathExplosion", () => VfxMessageBus.InvokeSpawnPlayerDeathExplosion(position, rotation), 0, 1),
                ("enemyDeath", () => dying.SetActive(!dying.activeSelf), 0, 1),
                ("pickupXP", () => VfxMessageBus.InvokeSpawnPickupXP(position, rotation), 0, 1),
                ("pickupCurrency", () => VfxMessageBus.InvokeSpawnPickupCurrency(position, rotation), 0, 1),
                ("pickupHealth", () => VfxMessageBus.InvokeSpawnPickupHealth(position, rotation), 0, 1),
                ("enemySpawn", () => VfxMessageBus.InvokeSpawnEnemySpawn(position, rotation), 0, 1),
                ("enemyWipe", () => VfxMessageBus.InvokeSpawnEnemyWipe(position, rotation), 0, 1),
                ("currencyXpBoost", () => VfxMessageBus.InvokeSpawnCurrencyXpBoost(position, rotation), 0, 1),
            };

            var spawned = new List<Seen>();
            foreach (var (kind, spawn, up, scale) in spawns)
            {
                // Clearing before each trigger lets Assert.Single prove that exactly one instance
                // was enabled per event.
                Seen.Enabled.Clear();
                spawn();
                var vfx = Assert.Single(Seen.Enabled);
                Assert.Equal(kind, vfx.kind);
                // Unity's == on Vector3 and Quaternion compares approximately, which tolerates
                // float rounding in the spawned transform.
                Assert.True(vfx.transform.position == position + up * Vector3.up, kind);
                Assert.True(vfx.transform.rotation == rotation, kind);
                Assert.True(vfx.transform.localScale == scale * Vector3.one, kind);
                spawned.Add(vfx);
            }
            // All effects were given a 0.5 s lifetime: at 0.4 s they must still be on, and by 0.6
            // s every one must be off.
            Run(0.4f);
            Assert.All(spawned, vfx => Assert.True(vfx.gameObject.activeSelf));
            Run(0.2f);
            Assert.All(spawned, vfx => Assert.False(vfx.gameObject.activeSelf));

            // The first round left dying inactive; reactivating it lets the enemyDeath toggle
            // disable it again in the second round.
            dying.SetActive(true);
            Seen.Enabled.Clear();
            foreach (var entry in spawns)
                entry.spawn();
            // The second round must re-enable the very same instances in the same order, and Woken
            // must stay at one per row, so no new copies were made.
            Assert.Equal(spawned, Seen.Enabled);
            Assert.Equal(spawns.Length, Seen.Woken);
        }

        [Fact]
        public void AHitSwapsThePlayersMaterialsForTheHitTimeAndGlowsFadeOrHoldAsAsked()
        {
            PlayScene.Services();
            var player = PlayScene.Player();
            var hitMaterial = new Material((Shader)null);
            Host.SetField(player.GetComponent<MaterialSwapper>(), "swapMaterial", hitMaterial);
            var renderer = player.GetComponentInChildren<MeshRenderer>();
            renderer.sharedMaterial = new Material((Shader)null);
            // own is read after a frame, so it is whatever the renderer holds once the scene has
            // run, not necessarily the material assigned just above.
            Run(Frame);
            var own = renderer.sharedMaterial;

            // Damage must show the hit material at once, keep it through 0.05 s, and restore
            // exactly one material, own, by 0.15 s.
            player.ReceiveDamage(new DamageData { amount = 10 });
            Assert.Same(hitMaterial, renderer.sharedMaterial);
            Run(0.05f);
            Assert.Same(hitMaterial, renderer.sharedMaterial);
            Run(0.1f);
            Assert.Equal(new[] { own }, renderer.sharedMaterials);

            // Invulnerability sets the glow to full white at once; after removal it fades, about
            // half-way at 0.25 s and gone by 0.55 s.
            player.AddInvulnerable();
            Assert.Equal((1f, Color.white), (own.GetFloat("_EffectToggle"), own.GetColor("_EffectColor")));
            player.RemoveInvulnerable();
            Run(0.25f);
            Assert.InRange(own.GetFloat("_EffectToggle"), 0.3f, 0.7f);
            Run(0.3f);
            Assert.Equal(0f, own.GetFloat("_EffectToggle"));

            // Reviving glows green and holds at full strength through 2.9 s, then is off by 3.6 s.
            MessageBus.InvokeOnRevive();
            Assert.Equal((1f, Color.green), (own.GetFloat("_EffectToggle"), own.GetColor("_EffectColor")));
            Run(2.9f);
            Assert.Equal(1f, own.GetFloat("_EffectToggle"));
            Run(0.7f);
            Assert.Equal(0f, own.GetFloat("_EffectToggle"));
        }

        [Fact]
        public void ThePawnsStateAndAttacksSetTheAnimatorsParameters()
        {
            PlayScene.Services();
            var player = PlayScene.Player();
            var animator = player.GetComponentInChildren<Animator>();
            // A touch followed by a drag sideways must make the player count as moving with Melee
            // 1; releasing must return it to idle.
            Host.Touch(new Vector2(500, 500));
            Run(0.1f);
            Host.Touch(new Vector2(600, 500));
            Run(0.1f);
            Assert.Equal((false, true, 1f), (animator.GetBool("Idle"), animator.GetBool("Moving"), animator.GetFloat("Melee")));
            Host.ReleaseTouch();
            Run(0.1f);
            Assert.Equal((true, false), (animator.GetBool("Idle"), animator.GetBool("Moving")));

            var reach = PlayScene.Reach(10f, 10f, 2f);
            reach.baseAttackSpeedMultiplier = 2f;
            // Attack-speed multiplier 2 must reach the animator as AttackSpeed 2, and the ranged
            // weapon mode must set Melee to 0.
            var prefab = PlayScene.Enemy<AttackingEnemy, EnemyCombatProjectile>("Shooter", PlayScene.EnemyStats(), reach,
                ("bulletPrefab", PlayScene.Bullet("EnemyBullet")), ("weaponMode", PawnCombat.WeaponMode.Ranged));
            var shooter = UnityEngine.Object.Instantiate(prefab);
            shooter.transform.position = new Vector3(player.transform.position.x + 4, 0, 0);
            var shooterAnimator = shooter.GetComponentInChildren<Animator>();
            // Steps frame by frame, for at most 90 frames, until the shooter placed 4 units beside
            // the player starts attacking, so the test does not depend on exact timing.
            for (int frame = 0; frame < 90 && !shooterAnimator.GetBool("Attacking"); frame++)
                Run(Frame);
            Assert.Equal((true, false, false, 0f, 2f), (shooterAnimator.GetBool("Attacking"), shooterAnimator.GetBool("Idle"),
                shooterAnimator.GetBool("Moving"), shooterAnimator.GetFloat("Melee"), shooterAnimator.GetFloat("AttackSpeed")));
        }

        [Fact]
        public void AFakeProjectileFliesFromMuzzleToHitOverItsWholeDuration()
        {
            Spawner(5f);
            var tracer = PlayScene.Add<FakeProjectile>(new GameObject("Tracer"));
            // Setting the path at once enables one gunMuzzle effect one unit above the start and
            // turns the tracer to face +x, the direction from start to end.
            tracer.SetPath(new Vector3(0, 0, 2), new Vector3(10, 0, 2), 2f);
            var muzzle = Assert.Single(Seen.Enabled);
            Assert.Equal("gunMuzzle", muzzle.kind);
            Assert.True(muzzle.transform.position == new Vector3(0, 1, 2));
            Assert.True(tracer.transform.forward == Vector3.right);

            // Half-way through the 2 s flight the tracer should be near x = 5, with no hit effect
            // yet; after 2.1 s it is off and a gunHit appears one unit above the end point.
            Run(1f);
            Assert.InRange(tracer.transform.position.x, 4f, 6f);
            Assert.Single(Seen.Enabled);
            Run(1.1f);
            Assert.False(tracer.gameObject.activeSelf);
            Assert.Equal("gunHit", Seen.Enabled.Last().kind);
            Assert.True(Seen.Enabled.Last().transform.position == new Vector3(10, 1, 2));
        }

        [Fact]
        public void SpawnPointsFlashTrailsRestartEffectsReplayAndRotatorsSpin()
        {
            var point = PlayScene.Inactive("SpawnPoint");
            var mark = Child(point, "Visualization");
            // The visualization must stay hidden when the point activates, then show on Animate
            // for about visualizationDuration: still on at 0.45 s, off by 0.55 s.
            PlayScene.Add<SpawnPoint>(point, ("visualizationDuration", 0.5f), ("visualization", mark));
            point.SetActive(true);
            Assert.False(mark.activeSelf);
            point.GetComponent<SpawnPoint>().Animate();
            Assert.True(mark.activeSelf);
            Run(0.45f);
            Assert.True(mark.activeSelf);
            Run(0.1f);
            Assert.False(mark.activeSelf);

            var bullet = PlayScene.Inactive("Bullet");
            var trail = PlayScene.Add<TrailRenderer>(Child(bullet, "Trail"));
            PlayScene.Add<ClearTrailOnEnable>(bullet);
            // After the bullet is re-enabled, the trail must stay non-emitting for that frame and
            // resume only after one frame runs.
            bullet.SetActive(true);
            bullet.SetActive(false);
            Assert.False(trail.emitting);
            bullet.SetActive(true);
            Assert.False(trail.emitting);
            Run(Frame);
            Assert.True(trail.emitting);

            var burst = PlayScene.Inactive("Burst");
            var effect = PlayScene.Add<VisualEffect>(burst);
            var heard = PlayScene.Add<Heard>(burst);
            var replay = PlayScene.Add<PlayVisualEffectOnEnable>(burst);
            // With Lifetime 0.5, one play produces one output event within 0.6 s; disabling and
            // re-enabling PlayVisualEffectOnEnable must play it again and give a second event.
            effect.SetFloat("Lifetime", 0.5f);
            burst.SetActive(true);
            Run(0.6f);
            Assert.Equal(1, heard.count);
            replay.enabled = false;
            replay.enabled = true;
            Run(0.6f);
            Assert.Equal(2, heard.count);

            var rotator = PlayScene.Add<WeaponRotator>(new GameObject("Rotator"));
            // At 90 degrees per second, one second should turn the rotator about 90 degrees of
            // yaw; the 3-degree margin allows for frame steps.
            rotator.Speed = 90f;
            Run(1f);
            Assert.InRange(rotator.transform.eulerAngles.y, 87f, 93f);
        }

        [Fact]
        public void TelegraphsAreScaledAndPlacedAsTheirCallersAsk()
        {
            var tyrantVfx = PlayScene.Inactive("TyrantVfx");
            var telegraph = Child(tyrantVfx, "Telegraph");
            var tyrant = PlayScene.Add<TyrantVfxController>(tyrantVfx, ("targetFinder", PlayScene.Add<CircleAreaTargetFinder>(tyrantVfx)),
                ("telegraph", telegraph.transform), ("takeoffVfx", PlayScene.Add<TurnOffAfterTime>(Child(tyrantVfx, "Takeoff"))),
                ("landingVfx", PlayScene.Add<TurnOffAfterTime>(Child(tyrantVfx, "Landing"))));
            tyrantVfx.SetActive(true);
            // Initialize sets the finder range to the radius and scales the telegraph to the
            // diameter in x and z (4 gives 8), but leaves it hidden.
            tyrant.Initialize(4f);
            Assert.Equal(4f, tyrant.targetFinder.range);
            Assert.True(telegraph.transform.localScale == new Vector3(8, 1, 8));
            Assert.False(telegraph.activeSelf);

            var dash = PlayScene.Inactive("DashTelegraph");
            var plane = Child(dash, "Plane");
            var planeRenderer = PlayScene.Add<MeshRenderer>(plane);
            var scaler = PlayScene.Add<RectTelegraphScaler>(dash);
            dash.SetActive(true);
            // For width 2 and length 8 the plane is scaled to a tenth of each, (0.2, 1, 0.8), and
            // moved forward by half the length, z = 4, just above the ground; texture tiling is
            // expected to be (1, 2), and the texture offset's y then scrolls with Time.time modulo
            // 1.
            scaler.ChangeToScale(2f, 8f);
            Assert.True(plane.transform.localScale == new Vector3(0.2f, 1, 0.8f));
            Assert.True(plane.transform.localPosition == new Vector3(0, 0.05f, 4));
            Assert.Equal(new Vector2(1, 2), planeRenderer.material.GetTextureScale("_MainTex"));
            Run(0.25f);
            Assert.Equal(Time.time % 1, planeRenderer.material.GetTextureOffset("_MainTex").y, 3);

            var laser = PlayScene.Inactive("LineTelegraph");
            var line = PlayScene.Add<LineRenderer>(Child(laser, "Line"));
            var lineTelegraph = PlayScene.Add<LineTelegraph>(laser);
            laser.SetActive(true);
            laser.transform.position = new Vector3(1, 1, 1);
            // Target height is ignored: from (1,1,1) toward (4,5,5) the flat direction is (3,0,4),
            // of length 5, or (0.6,0,0.8); 10 units along it gives the end point (7,1,9). The
            // width 0.5 is used at both ends.
            lineTelegraph.OvershootTargetPosition(new Vector3(4, 5, 5), 0.5f, 10f);
            Assert.True(line.GetPosition(0) == new Vector3(1, 1, 1));
            Assert.True(line.GetPosition(1) == new Vector3(7, 1, 9));
            Assert.Equal((0.5f, 0.5f), (line.startWidth, line.endWidth));
        }

        [Fact]
        public void TelegraphsStrikeAndCallBackAfterTheTimesTheirCallersAsk()
        {
            PlayScene.Services();
            var player = PlayScene.Player();

            var demolitionistVfx = PlayScene.Inactive("DemolitionistVfx");
            var impact = Child(demolitionistVfx, "Impact");
            var mark = Child(demolitionistVfx, "Telegraph");
            PlayScene.Add<CircleAreaTargetFinder>(demolitionistVfx, ("isHostileToPlayer", true));
            var demolitionist = PlayScene.Add<DemolitionistVfxController>(demolitionistVfx, ("impact", impact), ("telegraph", mark.transform));
            demolitionistVfx.SetActive(true);
            // The strike keeps the given x and z but sits at height 0.05, and its telegraph is
            // scaled to twice the radius 3; the hostile circle finder lets it damage the player.
            demolitionist.Initialize(1.5f, new DamageEffect(40), new Vector3(2, 3, 0), 3f);
            Assert.True(demolitionistVfx.transform.position == new Vector3(2, 0.05f, 0));
            Assert.True(mark.transform.localScale == new Vector3(6, 1, 6));

            var riftVfx = PlayScene.Inactive("RiftVfx");
            var riftMark = Child(riftVfx, "Telegraph");
            riftMark.SetActive(false);
            var rift = PlayScene.Add<RiftExplosionVfxController>(riftVfx, ("explosionVfxPrefab", PlayScene.Vfx("RiftExplosion")),
                ("explosionDelay", 1.2f), ("telegraph", riftMark));
            riftVfx.SetActive(true);
            int riftCalls = 0;
            // Launch shows the rift telegraph at the given scale; the callback is expected once
            // explosionDelay 1.2 s has passed.
            rift.Launch(3f, () => riftCalls++);
            Assert.True(riftMark.activeSelf && riftMark.transform.localScale == 3 * Vector3.one);

            var berserkerVfx = PlayScene.Inactive("BerserkerVfx");
            var anim = PlayScene.Add<Animation>(Child(berserkerVfx, "Slash"));
            var swing = Child(berserkerVfx, "Telegraph");
            var berserker = PlayScene.Add<BerserkerVfxController>(berserkerVfx, ("anim", anim), ("telegraph", swing), ("animationDuration", 2f));
            berserkerVfx.SetActive(true);
            // The telegraph starts visible and the slash hidden; PlayVfx swaps them and starts the
            // animation.
            Assert.True(swing.activeSelf && !anim.gameObject.activeSelf);
            berserker.PlayVfx();
            Assert.True(!swing.activeSelf && anim.gameObject.activeSelf && anim.isPlaying);
            berserker.ResetAnimation();

            var burstVfx = PlayScene.Inactive("ParasiteBurst");
            var burstEffect = PlayScene.Add<VisualEffect>(burstVfx);
            var burst = PlayScene.Add<ParasiteBurstVfxController>(burstVfx, ("visualEffect", burstEffect),
                ("targetFinder", PlayScene.Add<CircleAreaTargetFinder>(burstVfx, ("isHostileToPlayer", true))));
            burstVfx.SetActive(true);
            int burstHits = 0;
            // The given radius must reach the effect as MaxRadius, and the effect's Speed is
            // expected to be 3.
            burst.Launch(new Vector3(0, 0, 4), 3.5f, () => burstHits++);
            Assert.Equal((3.5f, 3f), (burstEffect.GetFloat("MaxRadius"), burstEffect.GetFloat("Speed")));

            // Health is read before time runs, so later asserts can tell when the demolitionist's
            // strike lands.
            float health = player.GetResourceValue(ResourceName.Health);
            Run(0.95f);
            // Timeline checked here: impact and burst callback between 0.95 s and 1.05 s, with no
            // damage yet; rift callback and telegraph off by 1.25 s; player damage by 1.55 s while
            // all three objects remain active; each of them turned off by 2.65 s, with the burst
            // callback still called only once.
            Assert.Equal((false, 0), (impact.activeSelf, burstHits));
            Run(0.1f);
            Assert.Equal((true, health, 1, 0), (impact.activeSelf, player.GetResourceValue(ResourceName.Health), burstHits, riftCalls));
            Run(0.2f);
            Assert.True(riftCalls == 1 && !riftMark.activeSelf);
            Run(0.3f);
            Assert.True(player.GetResourceValue(ResourceName.Health) < health);
            Assert.True(demolitionistVfx.activeSelf && berserkerVfx.activeSelf && burstVfx.activeSelf);
            Run(1.1f);
            Assert.Equal(1, burstHits);
            Assert.True(!demolitionistVfx.activeSelf && !berserkerVfx.activeSelf && !burstVfx.activeSelf);
        }
    }
}
