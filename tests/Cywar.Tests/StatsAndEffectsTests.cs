/*
 * Checks stat and effect mechanics on a player and on soldier, aegis and crate objects placed
 * around it. It covers how modifiers combine and are removed, and how the effect invoker runs
 * instant, durational, repeating and permanent effects. It also covers how damage, healing, crowd
 * control and field-wide effects land, and which targets senders and finders reach. Scene builds
 * services and a player with zero damage variance but steps no frame, so tests that need an effect
 * to start step a frame themselves. Enemies are copies of a Soldier prefab placed with Place, and
 * results are read from stats, health, activity and static bus events.
 */
using System.Collections.Generic;
using System.Linq;
using Core.Loading;
using Core.Messaging;
using Cywar.Example;
using Pawn.Agents;
using Pawn.Effects;
using Pawn.Effects.Abilities;
using Pawn.Effects.CommandPattern;
using Pawn.Effects.ConcreteEffects;
using Pawn.Effects.Senders;
using Pawn.Effects.Senders.AreaEffectSenders;
using Pawn.Effects.TargetFinders;
using Pawn.Enemies;
using Pawn.Enemies.Combat;
using Pawn.Enemies.ConcreteEnemies;
using Pawn.Spawning;
using Pawn.Stats;
using Pawn.Ultimates;
using Tracking;
using UnityEngine;
using Xunit;
using PlayerPawn = Pawn.Player.Player;

namespace Cywar.Tests
{
    public class StatsAndEffectsTests : SceneTest
    {
        private static PlayerPawn Scene()
        {
            PlayScene.Services();
            var player = PlayScene.Player();
            Host.SetField(player, "damageVariance", 0);
            return player;
        }

        /// <summary>
        /// Instantiates a copy and moves it; each copy of one prefab has its own health and stats,
        /// which the multi-enemy tests rely on.
        /// </summary>
        private static T Place<T>(T prefab, Vector3 position) where T : Component
        {
            var copy = Object.Instantiate(prefab);
            copy.transform.position = position;
            return copy;
        }

        /// <summary>
        /// Zero variance and the given tags are set on the prefab before any copy is placed, so
        /// every copy shares them.
        /// </summary>
        private static AttackingEnemy Soldier(params EnemyTag[] tags)
        {
            var soldier = PlayScene.Soldier();
            PlayScene.Set(soldier, ("damageVariance", 0), ("enemyTags", tags));
            return soldier;
        }

        /// <summary>
        /// The object stays inactive while its invoker, collector and Destructible are added, so
        /// all three exist when it activates.
        /// </summary>
        private static Destructible Crate(Vector3 position)
        {
            var gameObject = PlayScene.Inactive("Crate");
            gameObject.transform.position = position;
            PlayScene.Add<EffectInvoker>(gameObject);
            PlayScene.Add<DestructibleCollector>(gameObject);
            var crate = PlayScene.Add<Destructible>(gameObject);
            gameObject.SetActive(true);
            return crate;
        }

        /// <summary>
        /// Each sender gets its own one-effect list; a positive range is passed in a second
        /// PlayScene.Add call on the same object, whose result is returned.
        /// </summary>
        private static T Sender<T>(Effect effect, float range = 0) where T : EffectSender
        {
            var sender = PlayScene.Add<T>(new GameObject("Sender"), ("effects", new List<Effect> { effect }));
            return range > 0 ? PlayScene.Add<T>(sender.gameObject, ("range", range)) : sender;
        }

        private static float Stat(Pawn.Pawn pawn, StatName stat) => pawn.StatContainer.GetStatValue(stat);
        private static float Speed(Pawn.Pawn pawn) => Stat(pawn, StatName.MovementSpeed);
        /// <summary>
        /// A property, so each use builds a new dictionary of +1 flat movement speed.
        /// </summary>
        private static ModifierDictionary FasterByOne => PlayScene.Modifiers((StatName.MovementSpeed, 1f, ModifierType.Flat));

        [Fact]
        public void StatsCombineModifiersFireEventsFallBackAndBoundHealth()
        {
            var player = Scene();
            float last = 0, byAmount = 0;
            player.OnStatValueChanged += (stat, value) => last = stat == StatName.MovementSpeed ? value : last;
            player.OnStatValueChangedByAmount += (stat, amount) => byAmount += amount;
            var source = new object();
            var flat = new Modifier(1, ModifierType.Flat);
            player.AddModifier(StatName.MovementSpeed, flat);
            player.AddModifier(StatName.MovementSpeed, new Modifier(0.5f, ModifierType.PercentAdd, source));
            player.AddModifier(StatName.MovementSpeed, new Modifier(0.5f, ModifierType.PercentAdd));
            player.AddModifier(StatName.MovementSpeed, new Modifier(1f, ModifierType.PercentMult, source));
            player.AddModifier(StatName.MovementSpeed, new Modifier(0.1f, ModifierType.PercentMult));
            // Flat adds first, PercentAdd values sum and PercentMult values multiply: (5 + 1) × (1
            // + 0.5 + 0.5) × (1 + 1) × (1 + 0.1) = 26.4.
            Assert.Equal((5 + 1) * 2 * 2 * 1.1f, Speed(player), 3);
            player.RemoveModifier(StatName.MovementSpeed, flat);
            Assert.True(player.RemoveAllModifierFromSource(source));
            // Without the flat 1 and the two source modifiers, 5 × 1.5 × 1.1 = 8.25 remains. The
            // last OnStatValueChanged value matches it, and the amounts summed over all changes
            // net to 8.25 − 5 = 3.25.
            Assert.Equal((8.25f, 8.25f, 3.25f), (Speed(player), last, byAmount));
            // A second call finds nothing left from that source and returns false.
            Assert.False(player.RemoveAllModifierFromSource(source));

            var stats = player.StatContainer;
            // Piercing reads 0 as a plain value and 1 through both fallbacks, while Revive reads 0
            // even through GetStatValueOne and needs GetStatValueOneNotZero to give 1.
            Assert.Equal((0f, 1f, 1f), (stats.GetStatValue(StatName.Piercing), stats.GetStatValueOne(StatName.Piercing),
                stats.GetStatValueOneNotZero(StatName.Piercing)));
            Assert.Equal((0f, 1f), (stats.GetStatValueOne(StatName.Revive), stats.GetStatValueOneNotZero(StatName.Revive)));

            player.AddModifier(StatName.MaxHealth, new Modifier(-0.5f, ModifierType.PercentAdd, source));
            // Halving max health to 150 pulls current health down with it; removing the modifier
            // restores the max but leaves health at 150.
            Assert.Equal((150f, 150f), (player.MaxHealth, Health(player)));
            player.RemoveAllModifierFromSource(source);
            Assert.Equal((300f, 150f), (player.MaxHealth, Health(player)));
            // Healing stops at the max and damage stops at zero, where the player is deactivated.
            player.Heal(1000);
            Assert.Equal(300f, Health(player));
            player.ReceiveDamage(new DamageData { amount = 1000 });
            Assert.Equal(0f, Health(player));
            Assert.False(player.gameObject.activeSelf);
        }

        [Fact]
        public void AConfigFillsAWeaponsAndAnUltimatesOwnContainerWithoutAPawn()
        {
            var gun = PlayScene.Gun();
            var levels = (System.Collections.IList)typeof(WeaponAbility).GetField("weaponLevels",
                System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(gun);
            // The first entry of the private weaponLevels list gets a permanent +50% damage
            // modifier, set by reflection before the agent is selected.
            Host.SetField(levels[0], "permanentModifierEffect",
                new PermanentModifierEffect(PlayScene.Modifiers((StatName.Damage, 0.5f, ModifierType.PercentAdd))));
            AgentMessageBus.InvokeOnSelectAgent(PlayScene.Agent(PlayScene.PlayerStats(), gun));
            var barrage = PlayScene.Barrage(0);
            PlayScene.Set(barrage, ("levelUpModifierDictionary", PlayScene.Modifiers((StatName.Damage, 5f, ModifierType.Flat))));
            UltimateMessageBus.InvokeOnSelectUltimate(barrage);
            var damages = new List<float>();
            // Each spawned bullet reports its base damage, which shows the stats the firing weapon
            // or ultimate used.
            AbilityMessageBus.SpawnBullet += (bullet, data) => damages.Add(data.baseDamage);
            Scene();
            Place(Soldier(), new Vector3(6, 0, 0));
            Run(0.2f);
            // The first shot at the soldier carries 15, which includes the weapon level's +50%
            // bonus.
            Assert.Equal(15f, damages[0]);

            // A full level of experience is given, then Space fires the ultimate in one frame;
            // eight of its bullets carry 20, with the barrage's +5 flat level-up bonus included.
            GameplayMessageBus.InvokeGiveXpPercentualToPlayer(1f);
            damages.Clear();
            Host.PressKey(KeyCode.Space);
            Host.Step(Frame);
            Assert.Equal(8, damages.Count(d => d == 20f));
        }

        [Fact]
        public void TheInvokerRunsInstantDurationalAndPermanentEffectsAndRemovesThemEarly()
        {
            var player = Scene();
            var invoker = player.effectInvoker;
            invoker.AddEffect(new CriticalDamageEffect(10));
            // An instant effect applies on AddEffect with no frame stepped: 300 − 10 = 290.
            Assert.Equal(290f, Health(player));

            invoker.AddEffect(new DurationalModifierEffect(FasterByOne, 0.5f));
            // The durational modifier starts on its first tick; it still holds at about 0.43 s and
            // is gone after about 0.63 s, past its 0.5 s.
            Host.Step(Frame);
            Assert.Equal(6f, Speed(player));
            Run(0.4f);
            Assert.Equal(6f, Speed(player));
            Run(0.2f);
            Assert.Equal(5f, Speed(player));

            var early = new DurationalModifierEffect(FasterByOne, 10f);
            invoker.AddEffect(early);
            Host.Step(Frame);
            Assert.Equal(6f, Speed(player));
            // RemoveEffect takes the modifier away at once, 10 s early and without a frame.
            invoker.RemoveEffect(early);
            Assert.Equal(5f, Speed(player));

            var permanent = new PermanentModifierEffect(PlayScene.Modifiers((StatName.MovementSpeed, 1f, ModifierType.PercentMult)));
            invoker.AddEffect(permanent);
            Run(1f);
            // A PercentMult of 1 doubles 5 to 10 and, being permanent, still holds after a second
            // until it is removed.
            Assert.Equal(10f, Speed(player));
            invoker.RemoveEffect(permanent);
            Assert.Equal(5f, Speed(player));
        }

        [Fact]
        public void OverTimeEffectsRepeatForTheirDurationOrForEverAndRepeatedOnesStayActiveForTheirActiveTime()
        {
            var player = Scene();
            float experience = 0;
            // The handler keeps the latest fraction of the level reached, current divided by
            // needed.
            GameplayMessageBus.OnPlayerGetsExperience += (current, needed) => experience = current / needed;
            player.effectInvoker.AddEffect(new XpMultiplierHackEffect(null, 0.25f, 1f));
            player.effectInvoker.AddEffect(new CooldownDischargeEffect(null, -0.5f, 0.6f, 0.2f));
            player.effectInvoker.AddEffect(new PickupRangeMagnetEffect(null, 2f, 1f, 0.5f, false));
            float Cooldown() => Stat(player, StatName.CooldownMultiplier);
            float Pickup() => Stat(player, StatName.PickupRangeMultiplier);
            // Both multipliers start at 1, and the 0.5 and 3 readings are those bases with the
            // effects' -0.5 and 2 applied. The samples after each Run catch the two switching
            // between modified and base values, and they are still switching after two more
            // seconds.
            Host.Step(Frame);
            Assert.Equal((0.5f, 3f), (Cooldown(), Pickup()));
            Run(0.35f);
            Assert.Equal((1f, 3f), (Cooldown(), Pickup()));
            Run(0.3f);
            Assert.Equal((0.5f, 1f), (Cooldown(), Pickup()));
            Run(0.6f);
            Assert.Equal((1f, 3f), (Cooldown(), Pickup()));
            Run(2f);
            Assert.Equal((1f, 3f), (Cooldown(), Pickup()));
            Assert.Equal(0.75f, experience, 3);
            // A limited one whose duration (1 s) ends in its active phase takes its modifier away.
            player.effectInvoker.AddEffect(new CooldownDischargeEffect(null, -0.5f, 0.6f, 2f));
            Run(1.2f);
            Assert.Equal(1f, Cooldown());
        }

        [Fact]
        public void RefreshOrAddRefreshesTheSameSendersModifierEffectAndAddsAnotherSenders()
        {
            Scene();
            var enemy = Place(Soldier(), new Vector3(20, 0, 0));
            object first = new object(), second = new object();
            // The soldier's speed is 2, and the first source raises it to 3. Refreshing at 0.6 s
            // with the same source restarts the 1 s timer instead of stacking, so speed is still 3
            // at 1.2 s after the first add.
            enemy.effectInvoker.RefreshOrAddDurationalModifierEffect(new DurationalModifierEffect(FasterByOne, 1f, first));
            Run(0.6f);
            enemy.effectInvoker.RefreshOrAddDurationalModifierEffect(new DurationalModifierEffect(FasterByOne, 1f, first));
            Host.Step(Frame);
            Assert.Equal(3f, Speed(enemy));
            Run(0.6f);
            Assert.Equal(3f, Speed(enemy));
            // Another source adds a second effect, giving 4; after 1.1 s both have run out and
            // speed is back to 2.
            enemy.effectInvoker.RefreshOrAddDurationalModifierEffect(new DurationalModifierEffect(FasterByOne, 1f, second));
            Host.Step(Frame);
            Assert.Equal(4f, Speed(enemy));
            Run(1.1f);
            Assert.Equal(2f, Speed(enemy));
        }

        [Fact]
        public void DamageCriticalHitsShieldsHealingAndCurrencyReachThePawnAndTheTracking()
        {
            var player = Scene();
            var hits = new List<(float, bool)>();
            var tracked = new List<(ResourcePickupType, float)>();
            MessageBus.OnDamage += (position, amount, isCritical, isPlayer) => hits.Add((amount, isCritical));
            TrackingMessageBus.ResourceCollected += (type, amount) => tracked.Add((type, amount));
            var invoker = player.effectInvoker;
            invoker.AddEffect(new CriticalDamageEffect(10, 1f, 3f));
            invoker.AddEffect(new CriticalDamageEffect(10, 0f, 3f));
            invoker.AddEffect(new DamageEffect(40));
            // With a second argument of 1 the hit is critical and the multiplier 3 makes it 30;
            // with 0 it stays a plain 10. Health ends at 300 − 30 − 10 − 40 = 220.
            Assert.Equal(new[] { (30f, true), (10f, false), (40f, false) }, hits);
            Assert.Equal(220f, Health(player));
            invoker.AddEffect(new HealEffect(30, ModifierType.Flat));
            Assert.Equal(250f, Health(player));
            // PercentAdd 0.5 of the 300 max would add 150 but stops at 300; tracking records the
            // amounts as requested, 30 and 0.5, not as applied.
            invoker.AddEffect(new HealEffect(0.5f, ModifierType.PercentAdd));
            Assert.Equal(300f, Health(player));
            // Currency adds to the saved PlayerPreferences.currency and is tracked as an Estate
            // pickup.
            invoker.AddEffect(new CurrencyEffect(7));
            Assert.Equal(7, PlayerPreferences.currency);
            Assert.Equal(new[] { (ResourcePickupType.Health, 30f), (ResourcePickupType.Health, 0.5f), (ResourcePickupType.Estate, 7f) },
                tracked);

            var aegisPrefab = PlayScene.Enemy<AegisAttackingEnemy, EnemyCombatMelee>("Aegis", PlayScene.EnemyStats(100));
            Host.SetField(aegisPrefab, "damageVariance", 0);
            var aegis = Place(aegisPrefab, new Vector3(0, 0, 10));
            // The aegis at z = 10 takes only half, 10, from a hit placed at z = 20 beyond it, and
            // the full 20 from a hit placed at the origin.
            aegis.effectInvoker.AddEffect(new CriticalDamageEffect(20, 0, 1, true, new Vector3(0, 0, 20)));
            Assert.Equal(90f, Health(aegis));
            aegis.effectInvoker.AddEffect(new CriticalDamageEffect(20, 0, 1, true, new Vector3(0, 0, 0)));
            Assert.Equal(70f, Health(aegis));
        }

        [Fact]
        public void KnockbackStunFreezeMovementBlockAndInvulnerabilityHoldThePawnForTheirTime()
        {
            var player = Scene();
            int blocks = 0;
            MessageBus.OnBlock += position => blocks++;
            player.effectInvoker.AddEffect(new InvulnerableDurationalEffect(0.5f));
            Host.Step(Frame);
            player.ReceiveDamage(new DamageData { amount = 10 });
            Run(0.6f);
            player.ReceiveDamage(new DamageData { amount = 10 });
            var permanent = new InvulnerablePermanentEffect();
            player.effectInvoker.AddEffect(permanent);
            Run(2f);
            player.ReceiveDamage(new DamageData { amount = 10 });
            player.effectInvoker.RemoveEffect(permanent);
            player.ReceiveDamage(new DamageData { amount = 10 });
            // Two hits are blocked, one during the 0.5 s effect and one while the permanent effect
            // is in place. The hits at 0.6 s and after removal land: 300 − 20 = 280.
            Assert.Equal((2, 280f), (blocks, Health(player)));

            var soldier = Soldier();
            // Each soldier starts 10 units from the player on its own side, so a held one stays at
            // its start while free ones walk toward the origin.
            var knocked = Place(soldier, new Vector3(0, 0, -10));
            var stunned = Place(soldier, new Vector3(10, 0, 0));
            var blocked = Place(soldier, new Vector3(0, 0, 10));
            var frozen = Place(soldier, new Vector3(-10, 0, 0));
            var frozenLong = Place(soldier, new Vector3(-10, 0, 10));
            int explosions = 0;
            GameplayMessageBus.FreezeExplosion += position => explosions++;
            knocked.effectInvoker.AddEffect(new KnockbackEffect(0.5f, 4f, Vector3.right));
            stunned.effectInvoker.AddEffect(new StunDurationalEffect(1f));
            blocked.effectInvoker.AddEffect(new MovementBlockDurationalEffect(1f));
            frozen.effectInvoker.AddEffect(new FreezeDurationalEffect(0.2f));
            frozenLong.effectInvoker.AddEffect(new FreezeDurationalEffect(1.5f));
            Run(0.8f);
            // Knockback of 4 over 0.5 s moves about 2 along +x; the window allows for frame
            // stepping.
            Assert.InRange(knocked.transform.position.x, 1.6f, 2.2f);
            Assert.True(stunned.transform.position.x > 9.9f && Mathf.Abs(blocked.transform.position.z - 10) < 0.1f);
            Assert.True(frozen.IsFrozen && frozen.transform.position.x < -9.9f);
            Run(0.5f);
            // At 1.3 s the 1 s stun and block are over and both soldiers have moved toward the
            // player, while both frozen ones still report frozen.
            Assert.True(stunned.transform.position.x < 9.8f && blocked.transform.position.z < 9.8f);
            Assert.True(frozen.IsFrozen && frozenLong.IsFrozen);
            // The damage goes to the shorter freeze; 0.4 s later the test expects both freezes
            // over and two FreezeExplosion events in all.
            frozen.ReceiveDamage(new DamageData { amount = 1 });
            Run(0.4f);
            Assert.False(frozen.IsFrozen || frozenLong.IsFrozen);
            Assert.Equal(2, explosions);
        }

        [Fact]
        public void TimeSlowWipeAndModuleCooldownActOnTheWholeField()
        {
            var player = Scene();
            var soldier = Soldier();
            var enemies = new[] { Place(soldier, new Vector3(10, 0, 0)), Place(soldier, new Vector3(-10, 0, 0)),
                Place(Soldier(EnemyTag.Boss), new Vector3(0, 0, 10)), Place(Soldier(EnemyTag.Miniboss), new Vector3(0, 0, -10)) };
            // A -0.5 time slow halves every enemy's speed, 2 to 1, Boss and Miniboss included,
            // until it ends after 1 s.
            player.effectInvoker.AddEffect(new TimeSlowDurationalEffect(1f, -0.5f));
            Host.Step(Frame);
            Assert.All(enemies, enemy => Assert.Equal(1f, Speed(enemy)));
            Run(1.1f);
            Assert.All(enemies, enemy => Assert.Equal(2f, Speed(enemy)));

            int deaths = 0;
            GameplayMessageBus.EnemyDeath += () => deaths++;
            // The wipe kills the two untagged soldiers at once, raising EnemyDeath twice, and
            // leaves the Boss and Miniboss active.
            player.effectInvoker.AddEffect(new WipeAllEnemiesInstantEffect());
            Assert.Equal(new[] { false, false, true, true }, enemies.Select(enemy => enemy.gameObject.activeSelf));
            Assert.Equal(2, deaths);

            var progress = new List<float>();
            bool ready = false;
            AbilityMessageBus.RefreshCooldown += (ability, value) => progress.Add(value);
            // Progress values are reported as the 1 s cooldown runs; at 0.5 s the last one rounds
            // to 0.5, and the callback fires once the cooldown has run out.
            player.effectInvoker.AddEffect(new ModuleCooldownEffect(null, () => ready = true, 1f));
            Run(0.5f);
            Assert.Equal((false, 0.5f), (ready, (float)System.Math.Round(progress.Last(), 1)));
            Run(0.6f);
            Assert.True(ready);
            // OrderByDescending is stable, so the sequence equals its sorted copy only if no
            // report ever rose.
            Assert.Equal(progress.OrderByDescending(value => value), progress);
        }

        [Fact]
        public void SendersSendTheirEffectsToTheTargetsTheyFindEachItsOwnCopy()
        {
            var player = Scene();
            var soldier = Soldier();
            var near = Place(soldier, new Vector3(3, 0, 0));
            var far = Place(soldier, new Vector3(8, 0, 0));
            var crate = Crate(new Vector3(0, 0, 3));
            // The player sender reaches only the player; the enemy area sender reaches both
            // soldiers, 20 − 5 = 15, but not the crate.
            Sender<PlayerEffectSender>(new DamageEffect(10)).FindAndSend();
            Assert.Equal(290f, Health(player));
            Sender<EnemyAreaEffectSender>(new DamageEffect(5)).FindAndSend();
            Assert.Equal((15f, 20f, true), (Health(near), Health(far), crate.gameObject.activeSelf));
            // A circle of range 4 at the origin reaches the near soldier and the crate, which 5
            // damage destroys, but not the far soldier at 8.
            var circle = Sender<CircleAreaEffectSender>(new DamageEffect(5), 4f);
            circle.FindAndSend();
            Assert.Equal((10f, 20f, false), (Health(near), Health(far), crate.gameObject.activeSelf));
            // Made hostile to the player, the same circle reaches only the player.
            PlayScene.Set(circle, ("isHostileToPlayer", true));
            circle.FindAndSend();
            Assert.Equal((10f, 285f), (Health(near), Health(player)));

            // Each soldier gets its own copy of the durational effect, so both gain 1 speed and
            // both lose it when their copies end after 1 s.
            Sender<CircleAreaEffectSender>(new DurationalModifierEffect(FasterByOne, 1f), 10f).FindAndSend();
            Run(0.7f);
            Assert.Equal((3f, 3f), (Speed(near), Speed(far)));
            Run(0.4f);
            Assert.Equal((2f, 2f), (Speed(near), Speed(far)));
        }

        [Fact]
        public void FindersReturnTheEnemiesAndDestructiblesInsideOrOnlyThePlayerAndCanLeaveThemselvesOut()
        {
            var player = Scene();
            var soldier = Soldier();
            var near = Place(soldier, new Vector3(3, 0, 0));
            var far = Place(soldier, new Vector3(6.5f, 0, 0));
            var crate = Crate(new Vector3(0, 0, 3));
            var circle = PlayScene.Add<CircleAreaTargetFinder>(new GameObject("Circle"), ("range", 4f));
            // The player at the centre is left out while hostility is off, and the enemy comes
            // before the destructible in the result.
            Assert.Equal(new[] { near.effectInvoker, crate.effectInvoker }, circle.FindTargets());
            circle.SetPlayerHostility(true);
            Assert.Equal(new[] { player.effectInvoker }, circle.FindTargets());
            // At x = 20 the circle is farther than 4 from everything.
            circle.transform.position = new Vector3(20, 0, 0);
            Assert.Empty(circle.FindTargets());

            var rectangle = PlayScene.Add<RectangularTargetFinder>(new GameObject("Rectangle"), ("length", 6f), ("width", 1f));
            // Turned 90° about y, the 6 by 1 rectangle reaches the near soldier at 3 but not the
            // far one at 6.5; turned to -90° it reaches nothing.
            rectangle.transform.rotation = Quaternion.Euler(0, 90, 0);
            Assert.Equal(new[] { near.effectInvoker }, rectangle.FindTargets());
            rectangle.transform.rotation = Quaternion.Euler(0, -90, 0);
            Assert.Empty(rectangle.FindTargets());

            // A finder on the near soldier's own object includes that soldier itself;
            // FindTargetsWithoutSelf drops it and keeps the far one.
            var own = PlayScene.Add<CircleAreaTargetFinder>(near.gameObject, ("range", 3f));
            Assert.Equal(new[] { near.effectInvoker, far.effectInvoker }, own.FindTargets());
            Assert.Equal(new[] { far.effectInvoker }, own.FindTargetsWithoutSelf());
        }
    }
}
