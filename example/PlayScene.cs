/*
 * Builds a play scene from code with a few helpers: Inactive and Prefab make objects, Add fetches
 * or adds a component, and Asset makes a ScriptableObject, each passing its (field, value) pairs
 * through Set to Host.SetField. Objects that need configuring are created inactive and switched on
 * only after all their fields are set, so their wake-up code sees the finished setup. Prefabs are
 * active objects kept under one inactive holder, so they stay dormant where they are. The builders
 * feed one another: Stats feeds the weapon, agent, enemy and ultimate configs, Bullet feeds Gun,
 * Shooter and Barrage, and Build calls them in the order a run needs.
 */
using System.Collections.Generic;
using Core.Input;
using GameState;
using Movement;
using Pawn;
using Pawn.Agents;
using Pawn.Effects;
using Pawn.Effects.Abilities;
using Pawn.Effects.ConcreteEffects;
using Pawn.Effects.Senders;
using Pawn.Effects.Senders.Users;
using Pawn.Effects.TargetFinders;
using Pawn.Enemies;
using Pawn.Enemies.Combat;
using Pawn.Enemies.ConcreteEnemies;
using Pawn.Player;
using Pawn.Spawning;
using Pawn.Stats;
using Pawn.Ultimates;
using Pawn.Weapons;
using UnityEngine;

namespace Cywar.Example
{
    /// <summary>
    /// Builds in code what a saved play scene and its prefabs and assets hold: Unity's part, no game behaviour.
    /// </summary>
    public static class PlayScene
    {
        /// <summary>
        /// Created lazily by Prefabs on first use, then shared by every prefab this class makes.
        /// </summary>
        private static GameObject prefabHolder;

        /// <summary>Prefabs live under this inactive holder, so they never run.</summary>
        public static Transform Prefabs
        {
            get
            {
                // Built on the first request and switched off at once, so every child parented to
                // it is inactive in the hierarchy.
                if (!prefabHolder)
                {
                    prefabHolder = new GameObject("Prefabs");
                    prefabHolder.SetActive(false);
                }
                return prefabHolder.transform;
            }
        }

        /// <summary>
        /// Pairs are applied in order, so a field named twice keeps the later value.
        /// </summary>
        public static void Set(object target, params (string field, object value)[] fields)
        {
            foreach (var (field, value) in fields)
                Host.SetField(target, field, value);
        }

        /// <summary>A new object that wakes only when activated, after its fields are set.</summary>
        public static GameObject Inactive(string name, Transform parent = null)
        {
            var gameObject = new GameObject(name);
            gameObject.SetActive(false);
            // Without a parent the object stays at the scene root.
            if (parent != null)
                gameObject.transform.SetParent(parent);
            return gameObject;
        }

        /// <summary>
        /// Returns the object's existing component of type T if it has one, so a second Add
        /// configures that same component rather than adding another; the fields are then set on
        /// it.
        /// </summary>
        public static T Add<T>(GameObject gameObject, params (string field, object value)[] fields) where T : Component
        {
            var component = gameObject.GetComponent<T>();
            if (component == null)
                component = gameObject.AddComponent<T>();
            Set(component, fields);
            return component;
        }

        /// <summary>A prefab: an active object kept under the inactive holder.</summary>
        public static GameObject Prefab(string name)
        {
            var gameObject = new GameObject(name);
            // The prefab's own active flag stays on, so a copy instantiated outside the holder
            // starts active.
            gameObject.transform.SetParent(Prefabs);
            return gameObject;
        }

        /// <summary>
        /// Each call creates a separate in-memory instance, even when a name repeats.
        /// </summary>
        public static T Asset<T>(string name, params (string field, object value)[] fields) where T : ScriptableObject
        {
            var asset = ScriptableObject.CreateInstance<T>();
            asset.name = name;
            Set(asset, fields);
            return asset;
        }

        public static StatResourceConfig Stats(float health, params (StatName stat, float value)[] stats)
        {
            var config = Asset<StatResourceConfig>("Stats");
            // A health of zero or less leaves MaxHealth and Health unset, which the weapon and
            // ultimate configs rely on by passing 0; a health of 300 gives MaxHealth 300 and
            // Health 300. The extra pairs are applied afterwards, so one that names MaxHealth
            // overrides the health argument.
            if (0 < health)
            {
                config.stats[StatName.MaxHealth] = health;
                config.resources[ResourceName.Health] = health;
            }
            foreach (var (stat, value) in stats)
                config.stats[stat] = value;
            return config;
        }

        public static ModifierDictionary Modifiers(params (StatName stat, float value, ModifierType type)[] modifiers)
        {
            var dictionary = new ModifierDictionary();
            foreach (var (stat, value, type) in modifiers)
                dictionary[stat] = new Modifier(value, type);
            return dictionary;
        }

        public static TurnOffAfterTime Vfx(string name, float time = 1f)
        {
            // Each call makes a new prefab, even for a name already used.
            return Add<TurnOffAfterTime>(Prefab(name), ("timeTillTurnOff", time));
        }

        public static PassiveSkillHolder PassiveSkills()
        {
            var holder = Asset<PassiveSkillHolder>("PassiveSkillHolder");
            // Each pair links a field of PassiveSkillHolder to the stat its skill affects.
            var skills = new (string field, StatName stat)[]
            {
                ("projectiles", StatName.Projectiles), ("critMultiplier", StatName.CriticalMultiplier),
                ("getHitChance", StatName.GetHitChance), ("cooldown", StatName.CooldownMultiplier),
                ("damage", StatName.DamageMultiplier), ("moveSpeed", StatName.MovementSpeedMultiplier),
                ("maxHealth", StatName.MaxHealth), ("knockback", StatName.KnockbackMultiplier),
                ("projectileSpeed", StatName.ProjectileSpeedMultiplier), ("critChance", StatName.CriticalChance),
                ("duration", StatName.DurationMultiplier), ("abilitySlots", StatName.AbilitySlots),
                ("dmgReduction", StatName.DamageReduction), ("xpMultiplier", StatName.XpValueMultiplier),
                ("currencyMultiplier", StatName.CurrencyMultiplier), ("pickupRange", StatName.PickupRangeMultiplier),
                ("areaOfEffect", StatName.AreaOfEffectMultiplier), ("regeneration", StatName.Regeneration),
                ("extraDraftOptionChance", StatName.ExtraDraftOptionChance), ("enemyOneHitChance", StatName.EnemyOneHitChance),
                ("enemySpeedReduction", StatName.EnemySpeedReduction), ("healthPackDropChance", StatName.HealthPackDropChance),
                ("redraft", StatName.Redraft), ("revive", StatName.Revive),
            };
            foreach (var (field, stat) in skills)
            {
                // Only the affected stat differs; all 24 skills share the same level and cost
                // values.
                var skill = Asset<PassiveSkill>("PassiveSkill_" + field, ("affectedStat", stat), ("effectPerLevel", 1f),
                    ("maxLevel", 5), ("initialCost", 100), ("costMultiplierPerLevel", 2f));
                // Each skill is stored twice: in its named holder field and, in table order, in
                // passiveSkills.
                Set(holder, (field, skill));
                holder.passiveSkills.Add(skill);
            }
            return holder;
        }

        /// <summary>Camera, weapon parent, input, timescale, experience, bullet and VFX spawners, ultimate spawner.</summary>
        public static void Services(ExperienceConfig experienceConfig = null)
        {
            // The root stays inactive while its children are built, so no service wakes before all
            // are configured.
            var services = Inactive("Services");
            Add<Camera>(Inactive("Main Camera", services.transform));
            // WeaponParent and FollowPlayerMovement share one object, as UltimateSpawner and
            // FollowPlayerMovement do further down.
            Add<FollowPlayerMovement>(Add<WeaponParent>(Inactive("WeaponParent", services.transform)).gameObject);
            Add<InputController>(services);
            Add<TimescaleController>(services);
            // A config from the caller is used as given; otherwise a fresh one comes from
            // Experience with its defaults 1, 3, 5, 5 and 5.
            Add<ExperienceController>(services, ("experienceConfig", experienceConfig ?? Experience()));
            Add<RememberingBulletSpawner>(services);
            var vfxSpawner = Add<VfxSpawner>(Inactive("VfxSpawner", services.transform));
            // Every kind here gets two fields: the prefab under its own name and a pool parent
            // under the name plus "Parent". For example, laserHit and laserHitParent, where the
            // parent is an inactive child named laserHitPool.
            foreach (var kind in new[] { "laserMuzzle", "laserHit", "gunMuzzle", "gunHit", "photonBlasterMuzzle", "photonBlasterHit", "gatlingImpactHit", "plasmaNovaHit" })
                Set(vfxSpawner, (kind, Vfx(kind)), (kind + "Parent", Inactive(kind + "Pool", vfxSpawner.transform).transform));
            // These kinds get a prefab field but no pool parent.
            foreach (var kind in new[] { "playerDeathExplosion", "bossDeathExplosion", "pickupXP", "pickupCurrency", "pickupHealth", "enemySpawn", "enemyWipe", "currencyXpBoost" })
                Set(vfxSpawner, (kind, Vfx(kind)));
            // The pool children are switched on while the spawner itself is still inactive, so
            // they wake only with it. The loop walks a copied list rather than the live child
            // order.
            foreach (Transform child in Children(vfxSpawner.transform))
                child.gameObject.SetActive(true);
            Add<FollowPlayerMovement>(Add<UltimateSpawner>(Inactive("UltimateSpawner", services.transform)).gameObject);
            // Each child ends up active in itself, so all of them wake together when the root is
            // switched on below.
            foreach (Transform child in Children(services.transform))
                child.gameObject.SetActive(true);
            services.SetActive(true);
        }

        /// <summary>
        /// Copies the current children by index into a snapshot that later reparenting or new
        /// children do not change.
        /// </summary>
        private static List<Transform> Children(Transform parent)
        {
            var children = new List<Transform>();
            for (int i = 0; i < parent.childCount; i++)
                children.Add(parent.GetChild(i));
            return children;
        }

        public static ExperienceConfig Experience(float small = 1, float medium = 3, float large = 5, float level0 = 5, float lineDerivative = 5)
        {
            return Asset<ExperienceConfig>("ExperienceConfig", ("small", small), ("medium", medium), ("large", large),
                ("level0", level0), ("lineDerivative", lineDerivative));
        }

        /// <summary>
        /// Health 300 fills MaxHealth and Health; multipliers start at 1, critical chance at 0.1
        /// with a multiplier of 2, and Revive at 0.
        /// </summary>
        public static StatResourceConfig PlayerStats(float health = 300)
        {
            return Stats(health, (StatName.MovementSpeed, 5f), (StatName.Regeneration, 2f), (StatName.MovementSpeedMultiplier, 1f),
                (StatName.DamageMultiplier, 1f), (StatName.CooldownMultiplier, 1f), (StatName.CriticalChance, 0.1f),
                (StatName.CriticalMultiplier, 2f), (StatName.XpValueMultiplier, 1f), (StatName.CurrencyMultiplier, 1f), (StatName.Revive, 0f),
                (StatName.KnockbackMultiplier, 1f), (StatName.ProjectileSpeedMultiplier, 1f), (StatName.AreaOfEffectMultiplier, 1f),
                (StatName.DurationMultiplier, 1f), (StatName.PickupRangeMultiplier, 1f));
        }

        /// <summary>The Player pawn, awake at the origin. Call Services first (its start weapon goes under WeaponParent).</summary>
        public static Player Player(StatResourceConfig config = null, PassiveSkillHolder passiveSkills = null)
        {
            // Built inactive so that Player, AbilityController and MaterialSwapper are all present
            // and configured before any of them wakes.
            var gameObject = Inactive("Player");
            gameObject.layer = LayerMask.NameToLayer("Player");
            // Lifted by 1 so that, with the default height of 2, the capsule runs from the
            // object's origin up to 2.
            Add<CapsuleCollider>(gameObject).center = new Vector3(0, 1, 0);
            var model = Inactive("Model", gameObject.transform);
            Add<Animator>(model);
            Add<MeshRenderer>(model);
            // Switched on inside the still inactive player, so the model wakes together with it.
            model.SetActive(true);
            // Without arguments, each call builds fresh stats and passive skills that no other
            // player shares.
            var player = Add<Player>(gameObject, ("config", config ?? PlayerStats()),
                ("passiveSkillHolder", passiveSkills ?? PassiveSkills()), ("model", model), ("rebootVfx", Vfx("Reboot")), ("deathVfx", Vfx("PlayerDeath")));
            Add<AbilityController>(gameObject);
            Add<MaterialSwapper>(gameObject, ("swapMaterial", new Material((Shader)null)));
            gameObject.SetActive(true);
            return player;
        }

        /// <summary>
        /// The model prefab carries an Animator and a SkinnedMeshRenderer; start abilities are
        /// appended in the given order.
        /// </summary>
        public static Agent Agent(StatResourceConfig config, params Ability[] startAbilities)
        {
            var model = Prefab("AgentModel");
            Add<Animator>(model);
            Add<SkinnedMeshRenderer>(model);
            var agent = Asset<Agent>("Agent_Soldier", ("id", 1), ("prefab", model), ("statResourceConfig", config));
            agent.startAbilities.AddRange(startAbilities);
            return agent;
        }

        public static RememberingBullet Bullet(string name = "Bullet", float range = 0.5f)
        {
            var gameObject = Prefab(name);
            Add<BulletMover>(gameObject);
            Add<CircleAreaTargetFinder>(gameObject, ("range", range));
            var bullet = Add<RememberingBullet>(gameObject, ("scalableProjectileVfx", gameObject.transform),
                ("hasKnockback", true));
            // Both are read back from the object, so the bullet refers to the very components
            // added above.
            Set(bullet, ("areaTargetFinder", gameObject.GetComponent<CircleAreaTargetFinder>()), ("bulletMover", gameObject.GetComponent<BulletMover>()));
            return bullet;
        }

        public static T Weapon<T>(string name, params (string field, object value)[] fields) where T : WeaponCombat
        {
            return Add<T>(Prefab(name), fields);
        }

        public static T WeaponAbility<T>(string name, WeaponCombat prefab, StatResourceConfig stats, int levels = 3,
            params (string field, object value)[] fields) where T : WeaponAbility
        {
            var ability = Asset<T>(name, ("weaponPrefab", prefab), ("statResourceConfig", stats), ("abilityType", AbilityType.Weapon));
            // weaponLevels and its element type WeaponLevel are not public, so both are reached by
            // reflection. New default entries are then appended, as many as levels, which is 3
            // unless given.
            var weaponLevels = (System.Collections.IList)typeof(WeaponAbility)
                .GetField("weaponLevels", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(ability);
            var levelType = typeof(WeaponAbility).GetNestedType("WeaponLevel", System.Reflection.BindingFlags.NonPublic);
            for (int i = 0; i < levels; i++)
                weaponLevels.Add(System.Activator.CreateInstance(levelType));
            // Extra fields are set after the levels, so a pair naming weaponLevels would replace
            // the list just filled.
            Set(ability, fields);
            return ability;
        }

        /// <summary>The projectile gun the example's agent starts with.</summary>
        public static WeaponAbility Gun(RememberingBullet bullet = null)
        {
            var gun = Weapon<WeaponCombatProjectile>("Gun", ("bulletPrefab", bullet ?? Bullet()));
            // A plain child of the gun prefab that becomes its muzzle field.
            var muzzle = new GameObject("Muzzle");
            muzzle.transform.SetParent(gun.transform);
            Set(gun, ("muzzle", muzzle.transform));
            // A health of 0 keeps MaxHealth and Health out of the weapon's stats.
            var stats = Stats(0, (StatName.Damage, 10f), (StatName.Cooldown, 0.5f), (StatName.Range, 12f),
                (StatName.ProjectileSpeed, 20f), (StatName.Projectiles, 1f), (StatName.ProjectileInterval, 0.1f));
            var ability = WeaponAbility<WeaponAbility>("Gun", gun, stats);
            // The display name is written through the m_Entry field of the inGameName object.
            Set(ability.inGameName, ("m_Entry", "Gun"));
            return ability;
        }

        public static WeaponData Reach(float detectRange, float damageRange, float cooldown = 1f)
        {
            var weaponData = new WeaponData();
            Set(weaponData, ("detectRange", detectRange), ("damageRange", damageRange), ("attackCooldown", cooldown));
            return weaponData;
        }

        /// <summary>An enemy prefab: the enemy, its combat and what they require.</summary>
        public static TEnemy Enemy<TEnemy, TCombat>(string name, StatResourceConfig stats, WeaponData weaponData = null,
            params (string field, object value)[] combatFields) where TEnemy : Enemy where TCombat : Component
        {
            var gameObject = Prefab(name);
            // Made with new GameObject rather than Inactive, so the model is active in itself
            // under the prefab.
            var model = new GameObject("Model");
            model.transform.SetParent(gameObject.transform);
            Add<Animator>(model);
            // Every enemy gets an empty tag array and its own death VFX prefab named after it,
            // e.g. SoldierDeath.
            var enemy = Add<TEnemy>(gameObject, ("config", stats), ("enemyTags", new EnemyTag[0]), ("deathVfx", Vfx(name + "Death")));
            var combat = Add<TCombat>(gameObject, combatFields);
            // Without weaponData, the combat component's field is left as it was.
            if (weaponData != null)
                Set(combat, ("weaponData", weaponData));
            return enemy;
        }

        public static StatResourceConfig EnemyStats(float health = 20, float damage = 3, float speed = 2)
        {
            return Stats(health, (StatName.Damage, damage), (StatName.MovementSpeed, speed), (StatName.MovementSpeedMultiplier, 1f));
        }

        /// <summary>A soldier that swipes, its telegraph an image in a child.</summary>
        public static SoldierAttackingEnemy Soldier(float speed = 2)
        {
            // Health 20 and damage 3; it detects at 2 and hits at 2.5 with the default 1 s
            // cooldown.
            var soldier = Enemy<SoldierAttackingEnemy, EnemyCombatSwipe>("Soldier", EnemyStats(20, 3, speed), Reach(2f, 2.5f));
            var telegraph = new GameObject("Telegraph");
            telegraph.transform.SetParent(soldier.transform);
            telegraph.AddComponent<RectTransform>();
            telegraph.AddComponent<UnityEngine.UI.Image>();
            return soldier;
        }

        public static AttackingEnemy Shooter()
        {
            var bullet = Bullet("EnemyBullet");
            // Health 15, damage 2 and speed 1.5; it detects and hits at 10 with a 2 s cooldown,
            // firing its own EnemyBullet prefab.
            return Enemy<AttackingEnemy, EnemyCombatProjectile>("Shooter", EnemyStats(15, 2, 1.5f), Reach(10f, 10f, 2f),
                ("bulletPrefab", bullet));
        }

        public static SpawnerConfig Waves(params Dictionary<Enemy, int>[] waves)
        {
            var config = Asset<SpawnerConfig>("SpawnerConfig");
            foreach (var enemies in waves)
            {
                // Each dictionary becomes one wave, in argument order. Its counts are copied into
                // a new WaveDictionary, so later edits to the dictionary do not reach the wave,
                // and the wave gets an empty modifier set.
                var wave = new WaveDictionary();
                foreach (var pair in enemies)
                    wave[pair.Key] = pair.Value;
                config.waves.Add(new Wave { waveDictionary = wave, modifiers = new ModifierDictionary() });
            }
            return config;
        }

        public static EnemySpawner EnemySpawner(SpawnerConfig config, int maxEnemies = 30, float timeBetweenSpawns = 10f, float spawnRange = 12f)
        {
            var gameObject = Inactive("EnemySpawner");
            var setup = new EnemySpawnerSetup { spawnerConfig = config };
            // The point provider is a plain object set as a field; spawnRange defaults to 12, with
            // a fixed variance of 2.
            var spawnPoints = new Pawn.Spawning.Components.SpawnPointProvider();
            Set(spawnPoints, ("spawnRange", spawnRange), ("spawnRangeVariance", 2f));
            var spawner = Add<EnemySpawner>(gameObject, ("enemySpawnerSetup", setup), ("maxEnemies", maxEnemies),
                ("timeBetweenSpawns", timeBetweenSpawns), ("spawnPointProvider", spawnPoints));
            // Switched on only after all fields are set, so the spawner wakes with its config: by
            // default at most 30 enemies and 10 s between spawns.
            gameObject.SetActive(true);
            return spawner;
        }

        public static Ultimate Barrage(int chargeNeeded = 5)
        {
            // The ultimate's prefab carries UltimateBarrage with a BarrageBullet prefab of its
            // own.
            var prefab = Add<Pawn.Ultimates.ConcreteUltimates.UltimateBarrage>(Prefab("Barrage"),
                ("delayBetweenBullets", 0.25f), ("bulletPrefab", Bullet("BarrageBullet")));
            var stats = Stats(0, (StatName.Damage, 15f), (StatName.UltimateDuration, 2f), (StatName.ProjectileSpeed, 15f));
            // chargeAmountNeeded defaults to 5; level-ups start with an empty modifier set.
            return Asset<Ultimate>("Ultimate_Barrage", ("id", 1), ("prefab", prefab), ("chargeAmountNeeded", chargeNeeded),
                ("cooldownDuration", 5f), ("statResourceConfig", stats), ("levelUpModifierDictionary", new ModifierDictionary()));
        }

        /// <summary>The example's whole play scene, with the menu calls made before the run.</summary>
        public static Player Build()
        {
            // The agent carries the player stats and the starting Gun; both selections are sent
            // before any service or the player exists.
            AgentMessageBus.InvokeOnSelectAgent(Agent(PlayerStats(), Gun()));
            UltimateMessageBus.InvokeOnSelectUltimate(Barrage());
            Services();
            var player = Player();
            // Speed 3.5 instead of the default 2.
            var soldier = Soldier(3.5f);
            var shooter = Shooter();
            // Two waves, drawn from the same two prefabs: 4 soldiers and 2 shooters, then 6 and 4.
            EnemySpawner(Waves(new Dictionary<Enemy, int> { { soldier, 4 }, { shooter, 2 } },
                new Dictionary<Enemy, int> { { soldier, 6 }, { shooter, 4 } }));
            return player;
        }
    }
}
