/*
 * Drives the player's ability system through a running scene and checks the results as numbers.
 * The constructor builds a player whose Projectiles and AbilitySlots stats are zero and records
 * the base damage of every spawned bullet. Helpers build modules, augmentations and levelled
 * weapons by setting serialized fields by name, reaching WeaponAbility's non-public nested types
 * by reflection. Each test gives abilities through the AbilityController in the draft's order
 * (level, unlock, augment), advances time with Run, then asserts stats, health, weapon objects and
 * values sent on the message buses.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using Core.Loading;
using Core.Messaging;
using Pawn;
using Pawn.Effects.Abilities;
using Pawn.Effects.ConcreteEffects;
using Pawn.Effects.Senders;
using Pawn.Enemies;
using Pawn.Enemies.Combat;
using Pawn.Spawning;
using Pawn.Stats;
using Pawn.Weapons;
using UnityEngine;
using Xunit;
using static Cywar.Example.PlayScene;
using static Pawn.Stats.StatName;
using Object = UnityEngine.Object;
using PlayerPawn = Pawn.Player.Player;

namespace Cywar.Tests
{
    public class AbilityTests : SceneTest
    {
        private readonly PlayerPawn player;
        private readonly AbilityController abilities;
        /// <summary>
        /// Holds each spawned bullet's base damage in spawn order. Weapon tests read First() for
        /// the first shot and Last() for the latest, which shows the level and augmentation
        /// modifiers in effect.
        /// </summary>
        private readonly List<float> shotDamages = new List<float>();

        public AbilityTests()
        {
            Services();
            var config = PlayerStats();
            config.stats[Projectiles] = 0;
            config.stats[AbilitySlots] = 0;
            player = Player(config);
            abilities = player.abilityController;
            AbilityMessageBus.SpawnBullet += (bullet, data) => shotDamages.Add(data.baseDamage);
        }

        /// <summary>
        /// Reads the value from the player's StatContainer as it stands now, with every modifier
        /// added so far. For example, MaxHealth 300 plus a 10 module level reads 310.
        /// </summary>
        private float Stat(StatName stat) => player.StatContainer.GetStatValue(stat);
        private static void Hit(Pawn.Pawn pawn, float amount) => pawn.ReceiveDamage(new DamageData { amount = amount });

        /// <summary>
        /// Wraps one flat modifier on one stat as a permanent effect. Used as a weapon level,
        /// Mod(Damage, 5f) raises Damage from 10 to 15.
        /// </summary>
        private static PermanentModifierEffect Mod(StatName stat, float value) =>
            new PermanentModifierEffect(Modifiers((stat, value, ModifierType.Flat)));

        /// <summary>
        /// A null effect gives levels that change no stat; maxLevel defaults to 5.
        /// </summary>
        private static ModuleAbility Module(string name, PermanentModifierEffect effect = null, int maxLevel = 5) =>
            Asset<ModuleAbility>(name, ("abilityType", AbilityType.Module), ("maxLevel", maxLevel), ("permanentModifierEffect", effect));

        private static T Aug<T>(params (string field, object value)[] fields) where T : ModuleAugmentation => Asset<T>(typeof(T).Name, fields);

        // a one-level module with one augmentation, levelled, unlocked and augmented as the draft does
        private ModuleAbility Augment(string name, ModuleAugmentation augmentation, PermanentModifierEffect effect = null, Sprite sprite = null)
        {
            // With maxLevel 1, the single AddAbilityLevel below takes the module to its top level.
            // The effect and sprite travel in augmentation slot 0, the only slot.
            var module = Module(name, null, 1);
            Set(module, ("moduleAugmentations", new[] { new ModuleAbility.ModuleAugmentationData
                { augmentation = augmentation, permanentModifierEffect = effect, sprite = sprite } }));
            abilities.AddAbilityLevel(module);
            module.UnlockAugmentations();
            abilities.AugmentAbility(module, 0);
            return module;
        }

        /// <summary>
        /// WeaponLevel and WeaponAugmentationData are non-public nested types, so they are looked
        /// up by name. GetNestedType gives null for an unknown name, and Activator.CreateInstance
        /// then throws.
        /// </summary>
        private static Type Hidden(string type) => typeof(WeaponAbility).GetNestedType(type, BindingFlags.NonPublic);

        private static object Nested(string type, params (string field, object value)[] fields)
        {
            var value = Activator.CreateInstance(Hidden(type));
            Set(value, fields);
            return value;
        }

        /// <summary>
        /// Argument n becomes what level n adds; null gives a level that adds nothing, as Gun(null,
        /// ...) uses for level one. The field is a list of the hidden type, so the list is made
        /// with MakeGenericType and filled through IList.
        /// </summary>
        private static T Levelled<T>(WeaponCombat prefab, StatResourceConfig stats, params PermanentModifierEffect[] levels) where T : WeaponAbility
        {
            var ability = WeaponAbility<T>(prefab.name, prefab, stats, 0);
            var list = (IList)Activator.CreateInstance(typeof(List<>).MakeGenericType(Hidden("WeaponLevel")));
            foreach (var effect in levels)
                list.Add(Nested("WeaponLevel", ("permanentModifierEffect", effect)));
            Set(ability, ("weaponLevels", list));
            return ability;
        }

        private static WeaponCombatProjectile GunPrefab(string name)
        {
            var gun = Weapon<WeaponCombatProjectile>(name, ("bulletPrefab", Bullet()));
            new GameObject("Muzzle").transform.SetParent(gun.transform);
            Set(gun, ("muzzle", gun.transform.GetChild(0)));
            return gun;
        }

        /// <summary>
        /// These are the base numbers the tests trace from: Damage 10, Cooldown 0.5, one
        /// projectile. Levels add on top; for example, Gun(null, +5, +5) after three levels gives
        /// 10 + 5 + 5 = 20.
        /// </summary>
        private static WeaponAbility Gun(params PermanentModifierEffect[] levels) =>
            Levelled<WeaponAbility>(GunPrefab("Gun"), Stats(0, (Damage, 10f), (Cooldown, 0.5f), (StatName.Range, 12f), (ProjectileSpeed, 20f),
                (Projectiles, 1f), (ProjectileInterval, 0.1f)), levels);

        // Gives the gun one augmentation, levels it up twice with an enemy to shoot at and augments it.
        private void LevelAndAugment(WeaponAbility gun, params (string field, object value)[] augmentation)
        {
            // The field's element type is the hidden WeaponAugmentationData, so
            // Array.CreateInstance builds an array of that exact type instead of an object[].
            var augmentations = Array.CreateInstance(Hidden("WeaponAugmentationData"), 1);
            augmentations.SetValue(Nested("WeaponAugmentationData", augmentation), 0);
            Set(gun, ("weaponAugmentations", augmentations));
            Spawn(6, 0, ("isFollowingPlayer", false));
            abilities.AddAbilityLevel(gun);
            abilities.AddAbilityLevel(gun);
            gun.UnlockAugmentations();
            abilities.AugmentAbility(gun, 0);
        }

        /// <summary>
        /// Fields are set on the prefab, so the clone that Instantiate returns carries them. The
        /// EffectResistance value of 1 is what makes the Breaker test's enemy fully resistant.
        /// </summary>
        private static AttackingEnemy Spawn(float x, float resistance, params (string field, object value)[] fields)
        {
            var stats = EnemyStats(1000);
            stats.stats[EffectResistance] = resistance;
            var prefab = Enemy<AttackingEnemy, EnemyCombatMelee>("Soldier", stats, Reach(2f, 2.5f));
            Set(prefab, fields);
            var enemy = Object.Instantiate(prefab);
            enemy.transform.position = new Vector3(x, 0, 0);
            enemy.InjectDependenciesForEnemy(new ModifierDictionary(), new ModifierDictionary());
            return enemy;
        }

        /// <summary>
        /// The first level uses the null entry, so the first shot deals the base 10 and one weapon
        /// sits under WeaponParent. The next two levels add 5 each, so after Run(0.6f), longer than
        /// the 0.5 cooldown, the latest shot deals 20. AbilityChanged fires once per level with one
        /// weapon each time, so changes reaches 3, and the weapon is never duplicated.
        /// </summary>
        [Fact]
        public void LevellingAWeaponInstantiatesItAndAddsEachLevelsModifiersToItsStats()
        {
            int changes = 0;
            AbilityController.AbilityChanged += data => changes += data.weapons.Count;
            var gun = Gun(null, Mod(Damage, 5f), Mod(Damage, 5f));
            Spawn(6, 0, ("isFollowingPlayer", false));
            // Output is captured only around the first level, and try/finally restores the real
            // writer even if the call throws.
            var (console, log) = (Console.Out, new StringWriter());
            Console.SetOut(log);
            try { abilities.AddAbilityLevel(gun); }
            finally { Console.SetOut(console); }
            Run(0.2f);

            Assert.Equal((1, 1, 10f), (WeaponParent.Transform.childCount, changes, shotDamages.First()));
            Assert.Equal(new Ability[] { gun }, abilities.weaponAbilities);
            Assert.Contains("gainedAbility", log.ToString());
            abilities.AddAbilityLevel(gun);
            abilities.AddAbilityLevel(gun);
            Run(0.6f);
            Assert.Equal((1, 3, 20f), (WeaponParent.Transform.childCount, changes, shotDamages.Last()));
        }

        /// <summary>
        /// Level one spawns 2 copies (Projectiles 2) and level two makes 3. A module adding 1 to
        /// the player's Projectiles makes 4, so the player's stat adds to the weapon's. Every copy
        /// must sit 2 units from the ring's centre. In 0.5 s the ring must turn about 45 degrees,
        /// that is, about 90 degrees per second.
        /// </summary>
        [Fact]
        public void MultipleSpawnWeaponOrbitsCopiesRebuiltOnLevelUpAndPlayerStatChanges()
        {
            var orb = Weapon<WeaponCombat>("Orb");
            new GameObject("Hitbox").transform.SetParent(orb.transform);
            var orbs = Levelled<MultipleSpawnWeaponAbility>(orb, Stats(0, (Projectiles, 2f), (AreaOfEffect, 2f), (ProjectileSpeed, 90f), (Hitbox, 1f)),
                null, Mod(Projectiles, 1f));
            Set(orbs, ("weaponRotatorPrefab", Add<WeaponRotator>(Prefab("Rotator"))));
            void Expect(int count)
            {
                Run(Frame);
                var ring = WeaponParent.Transform.GetChild(0);
                Assert.Equal(count, ring.childCount);
                for (int i = 0; i < count; i++)
                    Assert.Equal(2f, ring.GetChild(i).localPosition.magnitude, 3);
            }

            abilities.AddAbilityLevel(orbs);
            Expect(2);
            float angle = WeaponParent.Transform.GetChild(0).eulerAngles.y;
            Run(0.5f);
            Assert.InRange(WeaponParent.Transform.GetChild(0).eulerAngles.y - angle, 40f, 50f);
            abilities.AddAbilityLevel(orbs);
            Expect(3);
            abilities.AddAbilityLevel(Module("Projectiles", Mod(Projectiles, 1f)));
            Expect(4);
        }

        /// <summary>
        /// MultipleModuleAbility applies its own entry at each level: 300 + 10 = 310, then + 20 =
        /// 330. The 200 hit leaves 130, so no later heal reaches the cap. Two Boost picks heal 50
        /// each and take CooldownMultiplier from 1 to 0.8; two Repair picks heal 20 each, so +140
        /// in all. Each ability is listed once however often it is picked.
        /// </summary>
        [Fact]
        public void ModulesAddTheirModifiersPerLevelAndInstantAbilitiesRunTheirEffectsAtEachPick()
        {
            var maxHealth = Asset<MultipleModuleAbility>("MaxHealth", ("abilityType", AbilityType.Module), ("maxLevel", 2),
                ("permanentModifierEffects", new List<PermanentModifierEffect> { Mod(MaxHealth, 10f), Mod(MaxHealth, 20f) }));
            var boost = Asset<ModuleInstantAbility>("Boost", ("abilityType", AbilityType.Module), ("permanentModifierEffect", Mod(CooldownMultiplier, -0.1f)));
            boost.instantEffects.Add(new HealEffect(50, ModifierType.Flat));
            var repair = Asset<InstantAbility>("Repair", ("abilityType", AbilityType.Fallback));
            repair.instantEffects.Add(new HealEffect(20, ModifierType.Flat));

            abilities.AddAbilityLevel(maxHealth);
            Assert.Equal(310f, Stat(MaxHealth));
            abilities.AddAbilityLevel(maxHealth);
            Assert.Equal(330f, Stat(MaxHealth));
            Hit(player, 200);
            float hurt = Health(player);
            abilities.AddAbilityLevel(boost);
            abilities.AddAbilityLevel(boost);
            Assert.Equal((hurt + 100, 0.8f), (Health(player), (float)Math.Round(Stat(CooldownMultiplier), 3)));
            abilities.AddAbilityLevel(repair);
            abilities.AddAbilityLevel(repair);
            Assert.Equal(hurt + 140, Health(player));
            Assert.Equal(new Ability[] { maxHealth, boost }, abilities.moduleAbilities);
            Assert.Equal(new Ability[] { repair }, abilities.fallbackAbilities);
        }

        /// <summary>
        /// Level one adds nothing, level two adds +5 and the augmentation's weaponLevel adds +100,
        /// so the Gun2 clone shoots 10 + 5 + 100 = 115 as the only weapon. Reassigning sprite lets
        /// the second Assert.Same check the Armor module's own sprite; Armor's +50 gives MaxHealth
        /// 350.
        /// </summary>
        [Fact]
        public void AugmentingSwapsTheWeaponReappliesLevelsAndAddsModifiersAndSprite()
        {
            var gun = Gun(null, Mod(Damage, 5f));
            var sprite = new Sprite();
            LevelAndAugment(gun, ("weaponPrefab", GunPrefab("Gun2")), ("sprite", sprite),
                ("weaponLevel", Nested("WeaponLevel", ("permanentModifierEffect", Mod(Damage, 100f)))));
            Run(0.2f);

            Assert.Equal((1, "Gun2(Clone)", 115f), (WeaponParent.Transform.childCount, WeaponParent.Transform.GetChild(0).name, shotDamages.Last()));
            Assert.Same(sprite, gun.CurrentSprite);
            var armor = Augment("Armor", null, Mod(MaxHealth, 50f), sprite = new Sprite());
            Assert.Equal(350f, Stat(MaxHealth));
            Assert.Same(sprite, armor.CurrentSprite);
        }

        /// <summary>
        /// If the levels were applied again without a new prefab, damage would read 10 + 3 + 4 + 3
        /// + 4 + 30 = 54; 47 shows each level counts once.
        /// </summary>
        [Fact]
        public void AugmentingWithoutAPrefabAddsTheLevelsOnlyOnce()
        {
            var gun = Gun(Mod(Damage, 3f), Mod(Damage, 4f));
            LevelAndAugment(gun, ("weaponLevel", Nested("WeaponLevel", ("permanentModifierEffect", Mod(Damage, 30f)))));
            Run(0.6f);
            Assert.Equal((1, 47f), (WeaponParent.Transform.childCount, shotDamages.Last())); // 10 + 3 + 4 + 30
        }

        /// <summary>
        /// LoadUnlockStatus runs after both PlayerPreferences flags are set, so MissileRain is
        /// never offered but AreaOfEffect is. After the picks, Damage and Cooldown sit at max level
        /// 2, and only Damage, whose augmentation flag is set, stays in the draft. With two lootbox
        /// choices left, the lootbox fills up to 4 with lootboxFallbackAbility.
        /// </summary>
        [Fact]
        public async Task DraftLootboxAndHoverFollowUnlocksSlotsAndLevelsAndLootboxReturnsAfterAnInstantPick()
        {
            PlayerPreferences.isModuleUnlockedAOE = true;
            PlayerPreferences.isAugUnlockedDamage = true;
            var holder = Asset<AbilityHolder>("AbilityHolder");
            var all = new Dictionary<string, Ability>();
            // Each private Ability-typed field of AbilityHolder gets a 2-level module named after
            // the field, so the asserts can refer to it by that name.
            foreach (var field in typeof(AbilityHolder).GetFields(BindingFlags.NonPublic | BindingFlags.Instance).Where(f => f.FieldType == typeof(Ability)))
                Set(holder, (field.Name, all[field.Name] = Module(field.Name, null, 2)));
            var repair = Asset<InstantAbility>("Repair", ("abilityType", AbilityType.Fallback));
            Set(holder, ("abilities", all.Values.Where(a => a.name != "lootboxFallbackAbility").Append(repair).ToList()));
            holder.LoadUnlockStatus();
            var offered = holder.GetRandomAbilities(100).ToList();
            Assert.DoesNotContain(all["abilityMissileRain"], offered);
            Assert.Contains(all["abilityAreaOfEffect"], offered);
            Assert.Equal(3, holder.GetRandomAbilities(3).Count());

            foreach (var name in new[] { "abilityDamage", "abilityDamage", "abilityCooldown", "abilityCooldown", "abilityDuration", "abilityMaxHealth" })
                abilities.AddAbilityLevel(all[name]);
            // Ordinal order compares character codes, so Repair sorts ahead of the lowercase
            // names.
            IEnumerable<string> Names(IEnumerable<Ability> list) => list.Select(a => a.name).OrderBy(n => n, StringComparer.Ordinal);
            Assert.Equal(new[] { "Repair", "abilityDamage", "abilityDuration", "abilityMaxHealth" }, Names(holder.GetRandomAbilities(100)));
            Assert.Equal(new[] { "abilityDuration", "abilityMaxHealth", "lootboxFallbackAbility", "lootboxFallbackAbility" },
                Names(holder.GetRandomAbilitiesForLootbox(4)));

            // Damage, Cooldown, Duration and MaxHealth were picked in that order, so Cooldown
            // shows slot 1 and the new AreaOfEffect shows 4.
            var shown = new List<(AbilityType, int)>();
            DraftMessageBus.ShowDraftHoverPreview += (type, slot) => shown.Add((type, slot));
            foreach (var name in new[] { "abilityCooldown", "abilityAreaOfEffect" })
                DraftMessageBus.InvokeOnHoverAbility(all[name]);
            DraftMessageBus.InvokeOnHoverAbility(repair);
            Assert.Equal(new[] { (AbilityType.Module, 1), (AbilityType.Module, 4), (AbilityType.Fallback, -1) }, shown);

            // After Repair is picked, the lootbox roll runs on another task with a 10 s limit. If
            // the roll never ends, WhenAny returns the delay and Assert.Same fails instead of
            // blocking the test. All 4 results must be Duration, MaxHealth or Repair.
            abilities.AddAbilityLevel(repair);
            var roll = Task.Run(() => holder.GetRandomAbilitiesForLootbox(4).ToList());
            Assert.Same(roll, await Task.WhenAny(roll, Task.Delay(10000)));
            Assert.Equal(4, (await roll).Count(a => a == all["abilityDuration"] || a == all["abilityMaxHealth"] || a == repair));
        }

        /// <summary>
        /// With MaxHealth 300, the 75%, 50% and 25% thresholds are 225, 150 and 75. Taking 100
        /// leaves 200 and turns on Haste; 60 more leaves 140 and adds 5 to Regeneration 2; 80 more
        /// leaves 60 and takes CooldownMultiplier from 1 to 0.6. Healing 300 turns all three off.
        /// </summary>
        [Fact]
        public void AdrenalineRejuvenationAndHasteBoostUnderTheirOwnHealthThresholds()
        {
            Augment("Cooldown", Aug<AdrenalineAugmentation>(("adrenalineMinHpPercentage", .25f), ("adrenalineAdditionalCooldownReduction", -.4f)));
            Augment("Regeneration", Aug<RejuvenationAugmentation>(("rejuvenationMinHpPercentage", .5f), ("rejuvenationAdditionalHealing", 5f)));
            Augment("MovementSpeed", Aug<HasteAugmentation>(("hasteMinHpPercentage", .75f), ("hasteAdditionalMovementSpeed", .25f)));
            void Expect(float cooldown, float regeneration, float speed) => Assert.Equal((cooldown, regeneration, speed),
                ((float)Math.Round(Stat(CooldownMultiplier), 3), Stat(Regeneration), Stat(MovementSpeedMultiplier)));

            Hit(player, 100); // 2/3 of max health, then under a half, then under a quarter
            Expect(1f, 2f, 1.25f);
            Hit(player, 60);
            Expect(1f, 7f, 1.25f);
            Hit(player, 80);
            Expect(0.6f, 7f, 1.25f);
            player.Heal(300);
            Expect(1f, 2f, 1f);
        }

        /// <summary>
        /// After 1.1 s without damage, the 1 s Swiftness wait has passed, giving speed 1.5. The
        /// 75-point shield (25% of 300) absorbs the first 50, leaving 25/75 ≈ 0.33, and the hit
        /// drops speed to 1. The second 50 empties the shield and costs about 25 health. By 2.7 s
        /// after that hit, past the 2 s wait plus the 0.5 s recharge, the shield is full.
        /// </summary>
        [Fact]
        public void SwiftnessAndProtectionRechargeAfterTimeWithoutDamage()
        {
            var shield = new List<float>();
            MessageBus.OnProtectionValueChange += shield.Add;
            Augment("MovementSpeed", Aug<SwiftnessAugmentation>(("swiftnessMinNoDamageTime", 1f), ("swiftnessAdditionalMovementSpeed", .5f)));
            Augment("MaxHealth", Aug<ProtectionAugmentation>(("protectionHpPercentage", .25f), ("protectionRegenerationMinNoDamageTime", 2f), ("protectionRechargeDuration", .5f)));
            Assert.Equal(1f, shield.Last());
            Run(1.1f);
            Assert.Equal(1.5f, Stat(MovementSpeedMultiplier));

            Hit(player, 50);
            Assert.Equal((300f, 1f), (Health(player), Stat(MovementSpeedMultiplier)));
            Assert.InRange(shield.Last(), 0.3f, 0.37f);
            Hit(player, 50);
            Assert.InRange(Health(player), 271f, 279f);
            Assert.Equal(0f, shield.Last());
            Run(0.8f);
            Assert.Equal(1f, Stat(MovementSpeedMultiplier));
            Run(0.4f);
            Assert.Equal(1.5f, Stat(MovementSpeedMultiplier));
            Run(1.5f);
            Assert.Equal(1f, shield.Last());
        }

        /// <summary>
        /// The first 50 is absorbed whole; the second takes the shield's last 25 and the rest from
        /// health. Regeneration must still show within 5.1 s, although the shield waits 10 s.
        /// </summary>
        [Fact]
        public void AHitTheShieldAbsorbsWholeDoesNotStopRegenerationAfterLaterHits()
        {
            Augment("MaxHealth", Aug<ProtectionAugmentation>(("protectionHpPercentage", .25f), ("protectionRegenerationMinNoDamageTime", 10f)));
            Hit(player, 50);
            Assert.Equal(300f, Health(player));
            Hit(player, 50);
            float hurt = Health(player);
            Run(5.1f);
            Assert.Equal(hurt + 2, Health(player)); // Regeneration 2
        }

        /// <summary>
        /// A 1000 hit on 300 health leaves 1 and starts 1 s of invulnerability, so a 50 hit 0.1 s
        /// later changes nothing. After 3.3 s in all, past the 3 s cooldown, a second lethal hit
        /// again leaves 1.
        /// </summary>
        [Fact]
        public void TenacitySurvivesALethalHitThenCoolsDownOnTheMaxHealthModule()
        {
            Ability cooling = null;
            AbilityMessageBus.RefreshCooldown += (ability, value) => cooling = ability;
            var maxHealth = Augment("ModuleAbility_MaxHealth", Aug<TenacityAugmentation>(("tenacityInvulnerabilityDuration", 1f), ("tenacityCooldownDuration", 3f)));

            Hit(player, 1000);
            Assert.Equal(1f, Health(player));
            Run(0.1f);
            Hit(player, 50); // invulnerable
            Assert.Equal(1f, Health(player));
            Assert.Same(maxHealth, cooling);
            Run(3.2f);
            Hit(player, 1000);
            Assert.Equal((1f, true), (Health(player), player.gameObject.activeSelf));
        }

        /// <summary>
        /// With every augmentation chance at 1 and the enemy's own drop chances at 0, the kill must
        /// give exactly one health pack, one coin and a 10-point heal. The earlier 100 damage keeps
        /// that heal below the cap.
        /// </summary>
        [Fact]
        public void AbsorptionHealsFortuneAndLootAddDropsOnEachKill()
        {
            int healthPacks = 0, coins = 0;
            GameplayMessageBus.SpawnHealthPickup += position => healthPacks++;
            GameplayMessageBus.SpawnCurrencyPickup += position => coins++;
            Hit(player, 100);
            float hurt = Health(player);
            Augment("Regeneration", Aug<AbsorptionAugmentation>(("absorptionChance", 1f), ("absorptionAmount", 10f)));
            Augment("CurrencyMultiplier", Aug<FortuneAugmentation>(("fortuneAdditionalDroprate", 1f)));
            Augment("PickupRange", Aug<LootAugmentation>(("lootAdditionalChance", 1f)));
            Hit(Spawn(8, 0, ("baseHealthPackDropChance", 0f), ("currencyDropChance", 0f)), 5000);
            Assert.Equal((1, 1, hurt + 10), (healthPacks, coins, Health(player)));
        }

        [Fact]
        public void CurrencyIsMultipliedByThePlayersCurrencyMultiplierAndByGreed()
        {
            Augment("CurrencyMultiplier", Aug<GreedAugmentation>(("greedRewardMultiplier", 2f)), Mod(CurrencyMultiplier, .5f));
            player.effectInvoker.AddEffect(new CurrencyEffect(10));
            Assert.Equal(30, PlayerPreferences.currency); // 10 × 1.5 × 2
        }

        /// <summary>
        /// With EffectResistance at 1, the knockback (10 units/s for 0.5 s) must still move the
        /// enemy more than 3 units. For the next 0.6 s it must not move, and within another 1 s it
        /// must have moved more than 0.5 back toward smaller x.
        /// </summary>
        [Fact]
        public void BreakerLetsKnockbackThroughResistanceAndStaggerStunsAfterIt()
        {
            var enemy = Spawn(20, 1); // fully resistant, walking in
            float X() => enemy.transform.position.x;
            Augment("Knockback", Aug<BreakerAugmentation>());
            Augment("Knockback2", Aug<StaggerAugmentation>(("staggerStunMaxDuration", 1f)));
            float before = X();
            enemy.ApplyKnockback(new KnockbackData { direction = Vector3.right, velocity = 10, duration = .5f });
            Run(0.6f);
            float knocked = X();
            Assert.True(knocked > before + 3);
            Run(0.6f);
            Assert.Equal(knocked, X(), 3);
            Run(1f);
            Assert.True(X() < knocked - .5f);
        }

        /// <summary>
        /// Four 1 s Hack ticks fit in 4.2 s. The list keeps the LevelUp values in the order they
        /// were raised.
        /// </summary>
        [Fact]
        public void HackGivesXpEveryIntervalAndKernelAddsALevelEveryNLevels()
        {
            var levels = new List<int>();
            GameplayMessageBus.LevelUp += levels.Add;
            Augment("XpMultiplier", Aug<KernelAugmentation>(("kernelLevelBeforeExtraLevelUp", 2)));
            Augment("XpMultiplier2", Aug<HackAugmentation>(("hackAutoXpGainInterval", 1f), ("hackAutomaticXpPercentage", .5f)));
            Run(4.2f);
            Assert.Equal(new[] { 2, -1, 4, -1 }, levels);
        }

        /// <summary>
        /// Run times add up, so the checks fall at 0.1, 2.0, 3.2, 5.0 and 6.2 s. Pulses every 3 s,
        /// each lasting 1.5 s, put these checks inside, outside, inside, outside and inside a
        /// pulse. During a pulse, CooldownMultiplier is 1 - 0.4 = 0.6 and PickupRangeMultiplier is
        /// 1 + 45 = 46.
        /// </summary>
        [Fact]
        public void DischargeAndMagnetPulseEveryIntervalForTheWholeRun()
        {
            Augment("Cooldown", Aug<DischargeAugmentation>(("dischargeInterval", 3f), ("dischargeActiveTime", 1.5f), ("dischargeAdditionalCooldownReduction", -.4f)));
            Augment("PickupRange", Aug<MagnetAugmentation>(("magnetAdditionalRange", 45f), ("magnetInterval", 3f), ("magnetActiveTime", 1.5f)));
            foreach (var (time, active) in new[] { (.1f, true), (1.9f, false), (1.2f, true), (1.8f, false), (1.2f, true) })
            {
                Run(time);
                Assert.Equal(active ? (.6f, 46f) : (1f, 1f), ((float)Math.Round(Stat(CooldownMultiplier), 3), Stat(PickupRangeMultiplier)));
            }
        }
    }
}
