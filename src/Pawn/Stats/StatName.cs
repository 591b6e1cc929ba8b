/*
 * Defines the stat, modifier kind and resource names. Their explicit numbers are what code and
 * saved data store. Gaps between values let new members fit next to related ones without
 * renumbering existing ones. A renumbered member would quietly map stored integers to a different
 * name.
 */
namespace Pawn.Stats
{
    /// <summary>
    /// Stat names of player.
    /// </summary>
    public enum StatName
    {
        /// <summary>
        /// Zero is the default for any enum, so an unassigned StatName reads as MaxHealth.
        /// </summary>
        MaxHealth = 0,
        Regeneration = 10,
        Damage = 25,
        SpecialDamage = 26,
        DamageOverTime = 28,
        DamageMultiplier = 30,
        DamageReduction = 40,
        MovementSpeed = 50,
        MovementSpeedMultiplier = 51,
        CriticalChance = 60,
        CriticalChancePhotonBlaster = 61,
        CriticalMultiplier = 70,
        GetHitChance = 80,
        Projectiles = 90,
        ProjectilesLightningGauntlet = 91,
        ProjectilesPlasmaCannon = 92,
        ProjectilesLaserOrb = 93,
        ProjectileSpeed = 100,
        ProjectileSpeedMultiplier = 101,
        Duration = 102,
        DurationMultiplier = 103,
        Cooldown = 110,
        CooldownMultiplier = 111,
        ProjectileInterval = 115,
        AreaOfEffect = 120,
        AreaOfEffectMultiplier = 121,
        Hitbox = 125,
        Range = 130,
        Piercing = 140,
        KnockbackMultiplier = 150,
        EffectResistance = 151,
        ShieldCount = 170,
        UltimateDuration = 180,
        UltimateDamageMultiplier = 190,
        
        // meta
        AbilitySlots = 200,
        
        
        // player only
        PickupRange = 210,
        PickupRangeMultiplier = 211,
        XpValueMultiplier = 220,
        CurrencyMultiplier = 230,
        EnemyOneHitChance = 310,
        EnemySpeedReduction = 320,
        ExtraDraftOptionChance =330,
        HealthPackDropChance = 340,
        Redraft = 350,
        Revive = 360,
    }

    /// <summary>
    /// Type of modifier.
    /// </summary>
    public enum ModifierType
    {
        /// <summary>
        /// No member is zero, so a default ModifierType holds 0, which matches none of these names.
        /// </summary>
        Flat = 100,
        PercentAdd = 200, // actually adds up the percent *before* multiplying 
        PercentMult = 300, // e.g. 2 * 1.1 * 1.2
    }
    
    /// <summary>
    /// Resource names
    /// </summary>
    public enum ResourceName
    {
        /// <summary>
        /// Being zero, Health is also what any unassigned ResourceName field holds.
        /// </summary>
        Health = 0,
    }
}
