/*
 * Drives a single player through the test host to check how it moves, takes and avoids damage,
 * heals, regenerates, dies and is revived, and how a selected agent shapes its loadout. Each test
 * builds services and a player through PlayScene, usually via PlayerWith, which zeroes damage
 * variance so health arithmetic comes out exact. Input arrives as touches and key presses, and
 * time advances in fixed 1/30 s frames. Results are read on the player and through handlers on
 * static message buses; most handlers are removed in finally blocks, and SceneTest nulls every
 * static delegate field before each test anyway.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Audio;
using Core.Loading;
using Core.Messaging;
using Cywar.Example;
using Pawn;
using Pawn.Agents;
using Pawn.Effects.ConcreteEffects;
using Pawn.Player;
using Pawn.Spawning;
using Pawn.Stats;
using Pawn.Ultimates;
using UnityEngine;
using Xunit;
using PawnState = Pawn.Pawn.PawnState;

namespace Cywar.Tests
{
    public class PlayerTests : SceneTest
    {
        /// <summary>
        /// Starts from PlayScene's player stat config with the given health and overwrites each
        /// listed stat; a stat listed twice keeps its last value, since each pair assigns the
        /// dictionary entry.
        /// </summary>
        private static StatResourceConfig Config(float health, params (StatName stat, float value)[] stats)
        {
            var config = PlayScene.PlayerStats(health);
            foreach (var (stat, value) in stats)
                config.stats[stat] = value;
            return config;
        }

        /// <summary>Services and a player without a selected agent, using its own config, with no damage variance.</summary>
        private static Player PlayerWith(params (StatName stat, float value)[] stats)
        {
            PlayScene.Services();
            var player = PlayScene.Player(Config(300, stats));
            // Zero variance makes every hit cost exactly its nominal amount, which the health sums
            // below rely on; the variance test builds its player without this.
            Host.SetField(player, "damageVariance", 0);
            Host.Step(Frame);
            return player;
        }


        /// <summary>
        /// Damage goes through the effect invoker, so GetHitChance evasion and invulnerability
        /// blocking apply to it, as the evasion test shows.
        /// </summary>
        private static void Hit(Player player, int damage) => player.effectInvoker.AddEffect(new DamageEffect(damage));

        /// <summary>
        /// A frame passes between the touch at the fixed start point and the offset one, so the
        /// pair reads as a drag, and the finger stays down until Host.ReleaseTouch. A screen offset
        /// of (100, 0) steers along +x and (0, 100) along +z, as the tests below check.
        /// </summary>
        private static void Drag(Vector2 towards)
        {
            Host.Touch(new Vector2(500, 500));
            Host.Step(Frame);
            Host.Touch(new Vector2(500, 500) + towards);
        }

        [Fact]
        public void ATouchDragSteersThePlayerAtItsSpeedAndLiftingTheFingerStopsIt()
        {
            var player = PlayerWith((StatName.MovementSpeedMultiplier, 2f));

            Drag(new Vector2(0, 100));
            Assert.Equal(PawnState.Moving, player.currentState);
            // Run steps whole 1/30 s frames with a float counter, so it can take one frame more
            // than the nominal second; the window below absorbs that.
            Run(1f);
            Assert.InRange(player.transform.position.z, 9.3f, 10.7f); // 5 × 2 per second along the pad's up
            Assert.InRange(player.transform.position.x, -0.01f, 0.01f);

            Host.ReleaseTouch();
            Host.Step(Frame);
            // The position is read one frame after the release and must not change during the
            // following half second.
            var stopped = player.transform.position;
            Run(0.5f);
            Assert.Equal(PawnState.Idle, player.currentState);
            Assert.Equal(stopped, player.transform.position);
        }

        [Fact]
        public void MovementBlockedOrKnockedBackThePlayerDoesNotSteer()
        {
            var player = PlayerWith();
            Drag(new Vector2(100, 0));
            player.effectInvoker.AddEffect(new MovementBlockDurationalEffect(1f));
            Host.Step(Frame); // the block starts on the effect's first tick
            float x = player.transform.position.x;
            Run(0.8f);
            Assert.Equal(x, player.transform.position.x, 3);
            // The 1 s block has run out by now and the drag is still held, so the player moves
            // along +x again.
            Run(0.5f);
            Assert.True(player.transform.position.x > 0.5f);

            // The sideways drag is still held while the knockback pushes along Vector3.back: x
            // staying put over 0.4 s shows steering is ignored during knockback, while z falls
            // below -1.
            var before = player.transform.position;
            player.effectInvoker.AddEffect(new KnockbackEffect(0.5f, 4f, Vector3.back));
            Run(0.4f);
            Assert.Equal(before.x, player.transform.position.x, 3);
            Assert.True(player.transform.position.z < -1f);
        }

        [Fact]
        public void ThePauseKeyStopsTimeSteeringAndTheUltimateKeyAndUnpausingBlocksTheUltimateForAFrame()
        {
            var player = PlayerWith();
            var paused = new List<bool>();
            int ultimates = 0;
            Action<bool> onPaused = paused.Add;
            Action onUltimate = () => ultimates++;
            MessageBus.OnGamePaused += onPaused;
            UltimateMessageBus.OnUltimateKeyPress += onUltimate;
            try
            {
                Host.PressKey(KeyCode.Escape);
                Host.Step(Frame);
                Assert.Equal(0f, Time.timeScale);
                Assert.Equal(new[] { true }, paused);

                Drag(new Vector2(100, 0));
                Host.PressKey(KeyCode.Space);
                // Run keeps stepping frames at timeScale 0; the checks after it show that neither
                // the held drag nor the Space press reached the player or the ultimate bus.
                Run(0.5f);
                Assert.Equal(PawnState.Idle, player.currentState);
                Assert.Equal(Vector3.zero, player.transform.position);
                Assert.Equal(0, ultimates);

                Host.ReleaseTouch();
                Host.PressKey(KeyCode.Escape);
                Host.Step(Frame);
                Assert.Equal(1f, Time.timeScale);
                Assert.Equal(new[] { true, false }, paused);
                // counts holds the ultimate-key total after each Space frame. The first press
                // right after unpausing is swallowed and the second counts, and after
                // InvokeDraftClosed the same pattern repeats, giving 0, 1, 1, 2.
                var counts = new List<int>();
                for (int i = 0; i < 2; i++)
                {
                    Host.PressKey(KeyCode.Space);
                    Host.Step(Frame);
                    counts.Add(ultimates);
                }
                GameplayMessageBus.InvokeDraftClosed();
                for (int i = 0; i < 2; i++)
                {
                    Host.PressKey(KeyCode.Space);
                    Host.Step(Frame);
                    counts.Add(ultimates);
                }
                Assert.Equal(new[] { 0, 1, 1, 2 }, counts);
            }
            finally
            {
                MessageBus.OnGamePaused -= onPaused;
                UltimateMessageBus.OnUltimateKeyPress -= onUltimate;
            }
        }

        [Fact]
        public void ThePlayerTakesItsLoadoutFromTheAgentSelectedBeforeItWakes()
        {
            PlayerPreferences.skillLevelMaxHealth = 2;
            PlayerPreferences.skillLevelMoveSpeed = 3;
            var gun = PlayScene.Gun();
            // The agent is selected before the player is created; its config, with 400 health,
            // replaces the player's own config of 100.
            AgentMessageBus.InvokeOnSelectAgent(PlayScene.Agent(Config(400), gun));
            PlayScene.Services();
            var player = PlayScene.Player(Config(100));
            Host.Step(Frame);

            // 402 is the agent's 400 plus the saved skillLevelMaxHealth of 2, and current health
            // starts full; the speed multiplier reads 4 with skillLevelMoveSpeed 3.
            Assert.Equal(402f, player.MaxHealth);
            Assert.Equal(402f, Health(player));
            Assert.Equal(4f, player.StatContainer.GetStatValue(StatName.MovementSpeedMultiplier));
            // Taking the gun raises it to level 1, registers it among the weapon abilities and
            // parents one weapon object under WeaponParent.
            Assert.Equal(1, gun.level);
            Assert.Contains(gun, player.abilityController.weaponAbilities);
            Assert.Equal(1, WeaponParent.Transform.childCount);
            // The player's only child is then a skinned mesh model, where without an agent it
            // keeps the child named "Model", as the next test shows.
            Assert.Equal(1, player.transform.childCount);
            Assert.NotNull(player.transform.GetChild(0).GetComponent<SkinnedMeshRenderer>());
        }

        [Fact]
        public void WithoutASelectedAgentThePlayerKeepsItsOwnConfigAndModel()
        {
            // The saved skillLevelMaxHealth of 2 has no effect without an agent: max health stays
            // at the config's 300.
            PlayerPreferences.skillLevelMaxHealth = 2;
            var player = PlayerWith();

            Assert.Equal(300f, player.MaxHealth);
            Assert.Equal(300f, Health(player));
            Assert.Equal(0, WeaponParent.Transform.childCount);
            Assert.Equal("Model", player.transform.GetChild(0).name);
        }

        [Fact]
        public void AHitVariesIsScaledByDamageReductionFlashesSoundsAndIsReported()
        {
            PlayScene.Services();
            // Built without PlayerWith, so damageVariance keeps its prefab value and hits vary.
            var player = PlayScene.Player(Config(300, (StatName.DamageReduction, 0.5f)));
            var hitAudio = PlayScene.Asset<AudioEvent>("HitAudio");
            Host.SetField(player, "hitAudio", hitAudio);
            var renderer = player.GetComponentInChildren<MeshRenderer>();
            // A fresh material gives the renderer a known first material, captured after one
            // frame, so the hit flash swapping it can be detected.
            renderer.sharedMaterial = new Material((Shader)null);
            Host.Step(Frame);
            var original = renderer.sharedMaterials[0];
            var amounts = new List<float>();
            int sounds = 0;
            Action<Vector3, float, bool, bool> onDamage = (position, amount, isCritical, isPlayer) => { if (isPlayer) amounts.Add(amount); };
            Action<AudioEvent> onAudio = audio => sounds += audio == hitAudio ? 1 : 0;
            MessageBus.OnDamage += onDamage;
            AudioMessageBus.PlayAudioEvent += onAudio;
            try
            {
                for (int i = 0; i < 20; i++)
                    player.effectInvoker.AddEffect(new CriticalDamageEffect(10f));
            }
            finally
            {
                MessageBus.OnDamage -= onDamage;
                AudioMessageBus.PlayAudioEvent -= onAudio;
            }

            Assert.Equal(20, amounts.Count);
            Assert.All(amounts, amount => Assert.Contains(amount, new[] { 4f, 4.5f, 5f, 5.5f, 6f })); // (10 ± 2) × 0.5
            // SceneTest seeds UnityEngine.Random with 1, so the drawn amounts repeat from run to
            // run; more than two distinct values shows the variance is really applied.
            Assert.True(amounts.Distinct().Count() > 2);
            // Health drops by exactly the reported amounts, so the damage event carries the value
            // applied after reduction.
            Assert.Equal(300f - amounts.Sum(), Health(player), 3);
            Assert.Equal(20, sounds);
            // Right after the hits the first material is another object, the flash; 0.2 s later
            // the captured original is back.
            Assert.NotSame(original, renderer.sharedMaterials[0]);
            Run(0.2f);
            Assert.Same(original, renderer.sharedMaterials[0]);
        }

        [Fact]
        public void AHitIsEvadedByTheGetHitChanceAndBlockedWhileInvulnerable()
        {
            var player = PlayerWith((StatName.GetHitChance, 0.5f));
            int evades = 0, blocks = 0, invulnerableHits = 0;
            Action<Vector3> onEvade = position => evades++;
            Action<Vector3> onBlock = position => blocks++;
            MessageBus.OnEvade += onEvade;
            MessageBus.OnBlock += onBlock;
            player.OnInvulnerableHit += () => invulnerableHits++;
            try
            {
                for (int i = 0; i < 20; i++)
                    Hit(player, 10);
                // A 0.5 hit chance should evade about half of 20 hits, and the 3 to 17 window
                // keeps the seeded draw loose; each landed hit costs exactly 10.
                Assert.InRange(evades, 3, 17);
                Assert.Equal(300f - 10 * (20 - evades), Health(player));

                player.effectInvoker.AddEffect(new InvulnerableDurationalEffect(1f));
                Host.Step(Frame);
                float health = Health(player);
                int evadesBefore = evades;
                for (int i = 0; i < 5; i++)
                    Hit(player, 10);
                // While invulnerable, each hit is blocked and raises OnInvulnerableHit without an
                // evade roll, so health and the evade count stay as they were.
                Assert.Equal((5, 5, health, evadesBefore), (blocks, invulnerableHits, Health(player), evades));

                // 1.1 s outlasts the 1 s effect, so the next hits are again evaded or land, and
                // none are blocked.
                Run(1.1f);
                for (int i = 0; i < 6; i++)
                    Hit(player, 10);
                Assert.Equal(5, blocks);
                Assert.Equal(health - 10 * (6 - (evades - evadesBefore)), Health(player));
                Assert.True(Health(player) < health);
            }
            finally
            {
                MessageBus.OnEvade -= onEvade;
                MessageBus.OnBlock -= onBlock;
            }
        }

        [Fact]
        public void AfterAHitThePlayerRegeneratesEveryFiveSecondsUpToMaxHealth()
        {
            var player = PlayerWith();
            Hit(player, 3);
            Assert.Equal(297f, Health(player));
            // Regeneration fires on a five second tick after the hit: nothing at 4.9 s, 2 health
            // just after 5 s, and later ticks stop at the 300 maximum.
            Run(4.9f);
            Assert.Equal(297f, Health(player));
            Run(0.2f);
            Assert.Equal(299f, Health(player)); // Regeneration 2
            Run(15f);
            Assert.Equal(300f, Health(player));
        }

        [Fact]
        public void HealsAddFlatPercentOfMaxOrPercentOfCurrentButNeverAboveMaxHealth()
        {
            var player = PlayerWith();
            Hit(player, 200);
            var heals = new List<float>();
            Action<Vector3, float> onHeal = (position, amount) => heals.Add(amount);
            MessageBus.OnHeal += onHeal;
            try
            {
                // Starting from 100 health, flat 10 gives 110, and PercentAdd 0.1 of the 300 max
                // adds 30 for 140. PercentMult 0.5 of the current 140 adds 70 for 210, and flat
                // 1000 is cut to the 90 that fits, so each heal event reports the amount actually
                // added.
                player.effectInvoker.AddEffect(new HealEffect(10f, ModifierType.Flat));
                player.effectInvoker.AddEffect(new HealEffect(0.1f, ModifierType.PercentAdd));
                player.effectInvoker.AddEffect(new HealEffect(0.5f, ModifierType.PercentMult));
                player.effectInvoker.AddEffect(new HealEffect(1000f, ModifierType.Flat));
            }
            finally
            {
                MessageBus.OnHeal -= onHeal;
            }
            Assert.Equal(new[] { 10f, 30f, 70f, 90f }, heals);
            Assert.Equal(300f, Health(player));
        }

        [Fact]
        public void AtZeroHealthThePlayerGoesDownIsRevivedOnceWithHalfHealthAShieldAndRegenerationThenLoses()
        {
            // The selected agent's config, with Revive 1, replaces the one PlayerWith passes, so
            // this player has one revive.
            AgentMessageBus.InvokeOnSelectAgent(PlayScene.Agent(Config(300, (StatName.Revive, 1f))));
            var player = PlayerWith();
            int revivable = 0;
            var gameOver = new List<bool>();
            var vfx = new List<string>();
            Action onRevivable = () => revivable++;
            Action<bool> onGameOver = gameOver.Add;
            Action<Vector3, Quaternion, TurnOffAfterTime> onVfx = (position, rotation, prefab) => vfx.Add(prefab.name);
            MessageBus.PlayerDeathRevivable += onRevivable;
            MessageBus.GameOver += onGameOver;
            VfxMessageBus.SpawnDeathVfx += onVfx;
            try
            {
                Hit(player, 10);
                // 10 then 1000 drops health to zero; with a revive left, the player is deactivated
                // and PlayerDeathRevivable fires instead of GameOver.
                Hit(player, 1000);
                Assert.False(player.gameObject.activeSelf);
                Assert.Equal((1, 0), (revivable, gameOver.Count));
                Assert.Equal(new[] { "PlayerDeath" }, vfx);

                // Reviving reactivates the player at half of its 300 max with a shield, so the hit
                // right after costs nothing; after 3.1 s the shield no longer holds.
                MessageBus.InvokeOnRevive();
                Host.Step(Frame);
                Assert.True(player.gameObject.activeSelf);
                Assert.Equal(150f, Health(player));
                Assert.Equal(new[] { "PlayerDeath", "Reboot" }, vfx);
                Hit(player, 10);
                Assert.Equal(150f, Health(player));

                Run(3.1f);
                Hit(player, 10);
                Assert.Equal(140f, Health(player));
                Run(5.1f);
                Assert.Equal(142f, Health(player)); // regeneration restarts after the revive

                // The revive is spent, so the second death raises GameOver with false and no
                // further PlayerDeathRevivable.
                Hit(player, 1000);
                Assert.False(player.gameObject.activeSelf);
                Assert.Equal(1, revivable);
                Assert.Equal(new[] { false }, gameOver);
            }
            finally
            {
                MessageBus.PlayerDeathRevivable -= onRevivable;
                MessageBus.GameOver -= onGameOver;
                VfxMessageBus.SpawnDeathVfx -= onVfx;
            }
        }

        [Fact]
        public void APlayerWithoutRevivesKilledLosesTheGameAndExplodes()
        {
            var player = PlayerWith();
            var gameOver = new List<bool>();
            int explosions = 0;
            // These handlers are not removed; the next test's SceneTest constructor nulls every
            // static delegate field in the game assembly.
            MessageBus.GameOver += gameOver.Add;
            VfxMessageBus.SpawnPlayerDeathExplosion += (position, rotation) => explosions++;
            Hit(player, 1000);
            Assert.Equal(new[] { false }, gameOver);
            Assert.Equal(1, explosions);
        }
    }
}
