/*
 * Stores integer levels, unlock flags, two selection indices and a currency count in PlayerPrefs,
 * one key per property. Every getter reads through to PlayerPrefs and every setter writes through,
 * with no cached copy, so two reads differ if anything wrote between them. Each key is the
 * property's own name taken by nameof, and a missing key reads as 0 or false.
 */
using UnityEngine;

namespace Core.Loading
{
    public static class PlayerPreferences
    {
        /// <summary>
        /// The key is the string produced by nameof(skillLevelAbilitySlots). Renaming this property
        /// moves it to a new key, and saved values then read as 0 again; the same holds for every
        /// property below.
        /// </summary>
        public static int skillLevelAbilitySlots
        {
            // The default of 0 means a fresh profile, or one wiped with PlayerPrefs.DeleteAll,
            // starts this level at 0.
            get => PlayerPrefs.GetInt(nameof(skillLevelAbilitySlots), 0);
            // There is no range check: negative or very large levels are stored as given, and any
            // cap lives with the callers.
            set => PlayerPrefs.SetInt(nameof(skillLevelAbilitySlots), value);
        }

        public static int skillLevelAreaOfEffect
        {
            // Only the level number is kept; nothing in this class turns it into a stat value.
            get => PlayerPrefs.GetInt(nameof(skillLevelAreaOfEffect), 0);
            set => PlayerPrefs.SetInt(nameof(skillLevelAreaOfEffect), value);
        }

        public static int skillLevelCooldown
        {
            // An increment such as skillLevelCooldown++ goes through both accessors: with 2
            // stored, it reads 2 and writes 3.
            get => PlayerPrefs.GetInt(nameof(skillLevelCooldown), 0);
            set => PlayerPrefs.SetInt(nameof(skillLevelCooldown), value);
        }

        public static int skillLevelCritChance
        {
            // Levels and unlock flags are separate keys, so raising a level does not unlock
            // anything, and unlocking does not raise a level.
            get => PlayerPrefs.GetInt(nameof(skillLevelCritChance), 0);
            set => PlayerPrefs.SetInt(nameof(skillLevelCritChance), value);
        }

        public static int skillLevelCritMultiplier
        {
            get => PlayerPrefs.GetInt(nameof(skillLevelCritMultiplier), 0);
            set => PlayerPrefs.SetInt(nameof(skillLevelCritMultiplier), value);
        }

        public static int skillLevelCurrencyMultiplier
        {
            get => PlayerPrefs.GetInt(nameof(skillLevelCurrencyMultiplier), 0);
            set => PlayerPrefs.SetInt(nameof(skillLevelCurrencyMultiplier), value);
        }

        public static int skillLevelDamage
        {
            get => PlayerPrefs.GetInt(nameof(skillLevelDamage), 0);
            // A set is visible to the next get at once. Unity writes PlayerPrefs to disk on
            // PlayerPrefs.Save or a normal quit, so a crash right after a set can lose the value.
            set => PlayerPrefs.SetInt(nameof(skillLevelDamage), value);
        }

        public static int skillLevelDmgReduction
        {
            get => PlayerPrefs.GetInt(nameof(skillLevelDmgReduction), 0);
            set => PlayerPrefs.SetInt(nameof(skillLevelDmgReduction), value);
        }

        public static int skillLevelDuration
        {
            get => PlayerPrefs.GetInt(nameof(skillLevelDuration), 0);
            set => PlayerPrefs.SetInt(nameof(skillLevelDuration), value);
        }

        public static int skillLevelEnemyOneHitChance
        {
            // This level has a matching unlock flag further down,
            // isSkillUnlockedEnemyOneHitChance, and the two are read and written independently.
            get => PlayerPrefs.GetInt(nameof(skillLevelEnemyOneHitChance), 0);
            set => PlayerPrefs.SetInt(nameof(skillLevelEnemyOneHitChance), value);
        }

        public static int skillLevelEnemySpeedReduction
        {
            get => PlayerPrefs.GetInt(nameof(skillLevelEnemySpeedReduction), 0);
            set => PlayerPrefs.SetInt(nameof(skillLevelEnemySpeedReduction), value);
        }

        public static int skillLevelExtraDraftOptionChance
        {
            get => PlayerPrefs.GetInt(nameof(skillLevelExtraDraftOptionChance), 0);
            set => PlayerPrefs.SetInt(nameof(skillLevelExtraDraftOptionChance), value);
        }

        public static int skillLevelGetHitChance
        {
            get => PlayerPrefs.GetInt(nameof(skillLevelGetHitChance), 0);
            set => PlayerPrefs.SetInt(nameof(skillLevelGetHitChance), value);
        }

        public static int skillLevelHealthPackDropChance
        {
            // The level here and isSkillUnlockedHealthPackDropChance are separate keys; either can
            // be nonzero while the other is not.
            get => PlayerPrefs.GetInt(nameof(skillLevelHealthPackDropChance), 0);
            set => PlayerPrefs.SetInt(nameof(skillLevelHealthPackDropChance), value);
        }

        public static int skillLevelKnockback
        {
            get => PlayerPrefs.GetInt(nameof(skillLevelKnockback), 0);
            set => PlayerPrefs.SetInt(nameof(skillLevelKnockback), value);
        }

        public static int skillLevelMaxHealth
        {
            get => PlayerPrefs.GetInt(nameof(skillLevelMaxHealth), 0);
            set => PlayerPrefs.SetInt(nameof(skillLevelMaxHealth), value);
        }

        public static int skillLevelMoveSpeed
        {
            get => PlayerPrefs.GetInt(nameof(skillLevelMoveSpeed), 0);
            set => PlayerPrefs.SetInt(nameof(skillLevelMoveSpeed), value);
        }

        public static int skillLevelPickupRange
        {
            get => PlayerPrefs.GetInt(nameof(skillLevelPickupRange), 0);
            // Only the level is stored here; the module and aug flags further down that share this
            // skill name use their own keys.
            set => PlayerPrefs.SetInt(nameof(skillLevelPickupRange), value);
        }

        public static int skillLevelProjectileSpeed
        {
            get => PlayerPrefs.GetInt(nameof(skillLevelProjectileSpeed), 0);
            set => PlayerPrefs.SetInt(nameof(skillLevelProjectileSpeed), value);
        }

        public static int skillLevelProjectiles
        {
            get => PlayerPrefs.GetInt(nameof(skillLevelProjectiles), 0);
            set => PlayerPrefs.SetInt(nameof(skillLevelProjectiles), value);
        }

        public static int skillLevelRedraft
        {
            get => PlayerPrefs.GetInt(nameof(skillLevelRedraft), 0);
            // Has a matching unlock flag, isSkillUnlockedRedraft, further down.
            set => PlayerPrefs.SetInt(nameof(skillLevelRedraft), value);
        }

        public static int skillLevelRegeneration
        {
            get => PlayerPrefs.GetInt(nameof(skillLevelRegeneration), 0);
            set => PlayerPrefs.SetInt(nameof(skillLevelRegeneration), value);
        }

        public static int skillLevelRevive
        {
            get => PlayerPrefs.GetInt(nameof(skillLevelRevive), 0);
            // Has a matching unlock flag, isSkillUnlockedRevive, further down.
            set => PlayerPrefs.SetInt(nameof(skillLevelRevive), value);
        }

        public static int skillLevelXpMultiplier
        {
            get => PlayerPrefs.GetInt(nameof(skillLevelXpMultiplier), 0);
            set => PlayerPrefs.SetInt(nameof(skillLevelXpMultiplier), value);
        }

        /// <summary>
        /// Only six skills have an unlock flag, and each of them matches a level key above; the
        /// other levels have no flag in this class.
        /// </summary>
        public static bool isSkillUnlockedEnemyOneHitChance
        {
            // A flag is stored as 1 for true and 0 for false. The getter tests for exactly 1, so a
            // key holding any other integer, such as 2 written straight through
            // PlayerPrefs.SetInt, reads as false.
            get => PlayerPrefs.GetInt(nameof(isSkillUnlockedEnemyOneHitChance), 0) == 1;
            // Writing false stores 0 rather than deleting the key; both read as false.
            set => PlayerPrefs.SetInt(nameof(isSkillUnlockedEnemyOneHitChance), value ? 1 : 0);
        }

        public static bool isSkillUnlockedEnemySpeedReduction
        {
            get => PlayerPrefs.GetInt(nameof(isSkillUnlockedEnemySpeedReduction), 0) == 1;
            set => PlayerPrefs.SetInt(nameof(isSkillUnlockedEnemySpeedReduction), value ? 1 : 0);
        }

        public static bool isSkillUnlockedExtraDraftOptionChance
        {
            get => PlayerPrefs.GetInt(nameof(isSkillUnlockedExtraDraftOptionChance), 0) == 1;
            set => PlayerPrefs.SetInt(nameof(isSkillUnlockedExtraDraftOptionChance), value ? 1 : 0);
        }

        public static bool isSkillUnlockedHealthPackDropChance
        {
            get => PlayerPrefs.GetInt(nameof(isSkillUnlockedHealthPackDropChance), 0) == 1;
            set => PlayerPrefs.SetInt(nameof(isSkillUnlockedHealthPackDropChance), value ? 1 : 0);
        }

        public static bool isSkillUnlockedRedraft
        {
            get => PlayerPrefs.GetInt(nameof(isSkillUnlockedRedraft), 0) == 1;
            set => PlayerPrefs.SetInt(nameof(isSkillUnlockedRedraft), value ? 1 : 0);
        }

        public static bool isSkillUnlockedRevive
        {
            get => PlayerPrefs.GetInt(nameof(isSkillUnlockedRevive), 0) == 1;
            set => PlayerPrefs.SetInt(nameof(isSkillUnlockedRevive), value ? 1 : 0);
        }

        /// <summary>
        /// All ten agent flags read false on a fresh or wiped profile.
        /// </summary>
        public static bool isAgentUnlockedArtillery
        {
            get => PlayerPrefs.GetInt(nameof(isAgentUnlockedArtillery), 0) == 1;
            set => PlayerPrefs.SetInt(nameof(isAgentUnlockedArtillery), value ? 1 : 0);
        }

        public static bool isAgentUnlockedCommander
        {
            get => PlayerPrefs.GetInt(nameof(isAgentUnlockedCommander), 0) == 1;
            set => PlayerPrefs.SetInt(nameof(isAgentUnlockedCommander), value ? 1 : 0);
        }

        public static bool isAgentUnlockedEngineer
        {
            get => PlayerPrefs.GetInt(nameof(isAgentUnlockedEngineer), 0) == 1;
            set => PlayerPrefs.SetInt(nameof(isAgentUnlockedEngineer), value ? 1 : 0);
        }

        public static bool isAgentUnlockedGuard
        {
            get => PlayerPrefs.GetInt(nameof(isAgentUnlockedGuard), 0) == 1;
            set => PlayerPrefs.SetInt(nameof(isAgentUnlockedGuard), value ? 1 : 0);
        }

        public static bool isAgentUnlockedGunfighter
        {
            get => PlayerPrefs.GetInt(nameof(isAgentUnlockedGunfighter), 0) == 1;
            set => PlayerPrefs.SetInt(nameof(isAgentUnlockedGunfighter), value ? 1 : 0);
        }

        public static bool isAgentUnlockedGunner
        {
            get => PlayerPrefs.GetInt(nameof(isAgentUnlockedGunner), 0) == 1;
            set => PlayerPrefs.SetInt(nameof(isAgentUnlockedGunner), value ? 1 : 0);
        }

        public static bool isAgentUnlockedMechanic
        {
            get => PlayerPrefs.GetInt(nameof(isAgentUnlockedMechanic), 0) == 1;
            set => PlayerPrefs.SetInt(nameof(isAgentUnlockedMechanic), value ? 1 : 0);
        }

        public static bool isAgentUnlockedSniper
        {
            get => PlayerPrefs.GetInt(nameof(isAgentUnlockedSniper), 0) == 1;
            set => PlayerPrefs.SetInt(nameof(isAgentUnlockedSniper), value ? 1 : 0);
        }

        /// <summary>
        /// isAgentUnlockedSoldier starts false like every other agent flag here.
        /// </summary>
        public static bool isAgentUnlockedSoldier
        {
            get => PlayerPrefs.GetInt(nameof(isAgentUnlockedSoldier), 0) == 1;
            set => PlayerPrefs.SetInt(nameof(isAgentUnlockedSoldier), value ? 1 : 0);
        }

        public static bool isAgentUnlockedTechnician
        {
            get => PlayerPrefs.GetInt(nameof(isAgentUnlockedTechnician), 0) == 1;
            set => PlayerPrefs.SetInt(nameof(isAgentUnlockedTechnician), value ? 1 : 0);
        }

        /// <summary>
        /// A plain integer with a default of 0. Nothing here ties it to the agent flags, so it can
        /// hold an index whose agent flag is false, and the order of the agents is not defined in
        /// this class.
        /// </summary>
        public static int currentAgent
        {
            get => PlayerPrefs.GetInt(nameof(currentAgent), 0);
            set => PlayerPrefs.SetInt(nameof(currentAgent), value);
        }

        /// <summary>
        /// Three ultimate flags, read and written the same way as the agent flags.
        /// </summary>
        public static bool isUltimateUnlockedBarrageFire
        {
            get => PlayerPrefs.GetInt(nameof(isUltimateUnlockedBarrageFire), 0) == 1;
            set => PlayerPrefs.SetInt(nameof(isUltimateUnlockedBarrageFire), value ? 1 : 0);
        }

        public static bool isUltimateUnlockedFlameGrenade
        {
            get => PlayerPrefs.GetInt(nameof(isUltimateUnlockedFlameGrenade), 0) == 1;
            set => PlayerPrefs.SetInt(nameof(isUltimateUnlockedFlameGrenade), value ? 1 : 0);
        }

        public static bool isUltimateUnlockedOverdrive
        {
            get => PlayerPrefs.GetInt(nameof(isUltimateUnlockedOverdrive), 0) == 1;
            set => PlayerPrefs.SetInt(nameof(isUltimateUnlockedOverdrive), value ? 1 : 0);
        }

        /// <summary>
        /// A plain integer with a default of 0, unchecked against the three ultimate flags and
        /// unclamped, like currentAgent.
        /// </summary>
        public static int currentUltimate
        {
            get => PlayerPrefs.GetInt(nameof(currentUltimate), 0);
            set => PlayerPrefs.SetInt(nameof(currentUltimate), value);
        }

        /// <summary>
        /// The weapon flags use keys separate from the aug flags with the same weapon names below,
        /// such as isAugUnlockedCyberBurst, so setting one leaves the other unchanged.
        /// </summary>
        public static bool isWeaponUnlockedCyberBurst
        {
            get => PlayerPrefs.GetInt(nameof(isWeaponUnlockedCyberBurst), 0) == 1;
            set => PlayerPrefs.SetInt(nameof(isWeaponUnlockedCyberBurst), value ? 1 : 0);
        }

        public static bool isWeaponUnlockedMissileRain
        {
            get => PlayerPrefs.GetInt(nameof(isWeaponUnlockedMissileRain), 0) == 1;
            set => PlayerPrefs.SetInt(nameof(isWeaponUnlockedMissileRain), value ? 1 : 0);
        }

        public static bool isWeaponUnlockedPhotonBlaster
        {
            get => PlayerPrefs.GetInt(nameof(isWeaponUnlockedPhotonBlaster), 0) == 1;
            set => PlayerPrefs.SetInt(nameof(isWeaponUnlockedPhotonBlaster), value ? 1 : 0);
        }

        /// <summary>
        /// The module keys use their own names, so isModuleUnlockedAOE and skillLevelAreaOfEffect
        /// are unrelated keys despite covering similar ground.
        /// </summary>
        public static bool isModuleUnlockedAOE
        {
            get => PlayerPrefs.GetInt(nameof(isModuleUnlockedAOE), 0) == 1;
            set => PlayerPrefs.SetInt(nameof(isModuleUnlockedAOE), value ? 1 : 0);
        }

        public static bool isModuleUnlockedCritChance
        {
            get => PlayerPrefs.GetInt(nameof(isModuleUnlockedCritChance), 0) == 1;
            set => PlayerPrefs.SetInt(nameof(isModuleUnlockedCritChance), value ? 1 : 0);
        }

        public static bool isModuleUnlockedCurrencyMultiplier
        {
            get => PlayerPrefs.GetInt(nameof(isModuleUnlockedCurrencyMultiplier), 0) == 1;
            set => PlayerPrefs.SetInt(nameof(isModuleUnlockedCurrencyMultiplier), value ? 1 : 0);
        }

        public static bool isModuleUnlockedGetHitChance
        {
            get => PlayerPrefs.GetInt(nameof(isModuleUnlockedGetHitChance), 0) == 1;
            set => PlayerPrefs.SetInt(nameof(isModuleUnlockedGetHitChance), value ? 1 : 0);
        }

        public static bool isModuleUnlockedKnockback
        {
            get => PlayerPrefs.GetInt(nameof(isModuleUnlockedKnockback), 0) == 1;
            set => PlayerPrefs.SetInt(nameof(isModuleUnlockedKnockback), value ? 1 : 0);
        }

        public static bool isModuleUnlockedPickupRange
        {
            get => PlayerPrefs.GetInt(nameof(isModuleUnlockedPickupRange), 0) == 1;
            set => PlayerPrefs.SetInt(nameof(isModuleUnlockedPickupRange), value ? 1 : 0);
        }

        public static bool isModuleUnlockedRegeneration
        {
            get => PlayerPrefs.GetInt(nameof(isModuleUnlockedRegeneration), 0) == 1;
            set => PlayerPrefs.SetInt(nameof(isModuleUnlockedRegeneration), value ? 1 : 0);
        }

        /// <summary>
        /// Eight module flags end here, each with a default of false.
        /// </summary>
        public static bool isModuleUnlockedXpMultiplier
        {
            get => PlayerPrefs.GetInt(nameof(isModuleUnlockedXpMultiplier), 0) == 1;
            set => PlayerPrefs.SetInt(nameof(isModuleUnlockedXpMultiplier), value ? 1 : 0);
        }

        /// <summary>
        /// The aug flags follow the same 1/0 storage; after a wipe none of them reads true.
        /// </summary>
        public static bool isAugUnlockedAOE
        {
            get => PlayerPrefs.GetInt(nameof(isAugUnlockedAOE), 0) == 1;
            set => PlayerPrefs.SetInt(nameof(isAugUnlockedAOE), value ? 1 : 0);
        }

        public static bool isAugUnlockedCooldown
        {
            get => PlayerPrefs.GetInt(nameof(isAugUnlockedCooldown), 0) == 1;
            set => PlayerPrefs.SetInt(nameof(isAugUnlockedCooldown), value ? 1 : 0);
        }

        public static bool isAugUnlockedCritChance
        {
            get => PlayerPrefs.GetInt(nameof(isAugUnlockedCritChance), 0) == 1;
            set => PlayerPrefs.SetInt(nameof(isAugUnlockedCritChance), value ? 1 : 0);
        }

        public static bool isAugUnlockedCurrencyMultiplier
        {
            get => PlayerPrefs.GetInt(nameof(isAugUnlockedCurrencyMultiplier), 0) == 1;
            set => PlayerPrefs.SetInt(nameof(isAugUnlockedCurrencyMultiplier), value ? 1 : 0);
        }

        public static bool isAugUnlockedCyberBurst
        {
            get => PlayerPrefs.GetInt(nameof(isAugUnlockedCyberBurst), 0) == 1;
            set => PlayerPrefs.SetInt(nameof(isAugUnlockedCyberBurst), value ? 1 : 0);
        }

        public static bool isAugUnlockedDamage
        {
            get => PlayerPrefs.GetInt(nameof(isAugUnlockedDamage), 0) == 1;
            set => PlayerPrefs.SetInt(nameof(isAugUnlockedDamage), value ? 1 : 0);
        }

        public static bool isAugUnlockedDmgReduction
        {
            get => PlayerPrefs.GetInt(nameof(isAugUnlockedDmgReduction), 0) == 1;
            set => PlayerPrefs.SetInt(nameof(isAugUnlockedDmgReduction), value ? 1 : 0);
        }

        public static bool isAugUnlockedDuration
        {
            get => PlayerPrefs.GetInt(nameof(isAugUnlockedDuration), 0) == 1;
            set => PlayerPrefs.SetInt(nameof(isAugUnlockedDuration), value ? 1 : 0);
        }

        /// <summary>
        /// Like every aug flag, this is only a stored bool; no level or count is kept for augs in
        /// this class.
        /// </summary>
        public static bool isAugUnlockedGatlingGun
        {
            get => PlayerPrefs.GetInt(nameof(isAugUnlockedGatlingGun), 0) == 1;
            set => PlayerPrefs.SetInt(nameof(isAugUnlockedGatlingGun), value ? 1 : 0);
        }

        public static bool isAugUnlockedGetHitChance
        {
            get => PlayerPrefs.GetInt(nameof(isAugUnlockedGetHitChance), 0) == 1;
            set => PlayerPrefs.SetInt(nameof(isAugUnlockedGetHitChance), value ? 1 : 0);
        }

        public static bool isAugUnlockedIonBarrier
        {
            get => PlayerPrefs.GetInt(nameof(isAugUnlockedIonBarrier), 0) == 1;
            set => PlayerPrefs.SetInt(nameof(isAugUnlockedIonBarrier), value ? 1 : 0);
        }

        public static bool isAugUnlockedKnockback
        {
            get => PlayerPrefs.GetInt(nameof(isAugUnlockedKnockback), 0) == 1;
            set => PlayerPrefs.SetInt(nameof(isAugUnlockedKnockback), value ? 1 : 0);
        }

        public static bool isAugUnlockedLaserOrb
        {
            get => PlayerPrefs.GetInt(nameof(isAugUnlockedLaserOrb), 0) == 1;
            set => PlayerPrefs.SetInt(nameof(isAugUnlockedLaserOrb), value ? 1 : 0);
        }

        public static bool isAugUnlockedLightningGauntlet
        {
            get => PlayerPrefs.GetInt(nameof(isAugUnlockedLightningGauntlet), 0) == 1;
            set => PlayerPrefs.SetInt(nameof(isAugUnlockedLightningGauntlet), value ? 1 : 0);
        }

        public static bool isAugUnlockedMaxHealth
        {
            get => PlayerPrefs.GetInt(nameof(isAugUnlockedMaxHealth), 0) == 1;
            set => PlayerPrefs.SetInt(nameof(isAugUnlockedMaxHealth), value ? 1 : 0);
        }

        public static bool isAugUnlockedMissileRain
        {
            get => PlayerPrefs.GetInt(nameof(isAugUnlockedMissileRain), 0) == 1;
            set => PlayerPrefs.SetInt(nameof(isAugUnlockedMissileRain), value ? 1 : 0);
        }

        public static bool isAugUnlockedMoveSpeed
        {
            get => PlayerPrefs.GetInt(nameof(isAugUnlockedMoveSpeed), 0) == 1;
            set => PlayerPrefs.SetInt(nameof(isAugUnlockedMoveSpeed), value ? 1 : 0);
        }

        public static bool isAugUnlockedPhotonBlaster
        {
            get => PlayerPrefs.GetInt(nameof(isAugUnlockedPhotonBlaster), 0) == 1;
            set => PlayerPrefs.SetInt(nameof(isAugUnlockedPhotonBlaster), value ? 1 : 0);
        }

        public static bool isAugUnlockedPickupRange
        {
            get => PlayerPrefs.GetInt(nameof(isAugUnlockedPickupRange), 0) == 1;
            set => PlayerPrefs.SetInt(nameof(isAugUnlockedPickupRange), value ? 1 : 0);
        }

        public static bool isAugUnlockedPlasmaCannon
        {
            get => PlayerPrefs.GetInt(nameof(isAugUnlockedPlasmaCannon), 0) == 1;
            set => PlayerPrefs.SetInt(nameof(isAugUnlockedPlasmaCannon), value ? 1 : 0);
        }

        public static bool isAugUnlockedProjectileSpeed
        {
            get => PlayerPrefs.GetInt(nameof(isAugUnlockedProjectileSpeed), 0) == 1;
            set => PlayerPrefs.SetInt(nameof(isAugUnlockedProjectileSpeed), value ? 1 : 0);
        }

        public static bool isAugUnlockedRazorBlade
        {
            get => PlayerPrefs.GetInt(nameof(isAugUnlockedRazorBlade), 0) == 1;
            set => PlayerPrefs.SetInt(nameof(isAugUnlockedRazorBlade), value ? 1 : 0);
        }

        public static bool isAugUnlockedRegeneration
        {
            get => PlayerPrefs.GetInt(nameof(isAugUnlockedRegeneration), 0) == 1;
            set => PlayerPrefs.SetInt(nameof(isAugUnlockedRegeneration), value ? 1 : 0);
        }

        public static bool isAugUnlockedSatelliteBomb
        {
            get => PlayerPrefs.GetInt(nameof(isAugUnlockedSatelliteBomb), 0) == 1;
            set => PlayerPrefs.SetInt(nameof(isAugUnlockedSatelliteBomb), value ? 1 : 0);
        }

        /// <summary>
        /// The last aug flag; the aug list ends here.
        /// </summary>
        public static bool isAugUnlockedXpMultiplier
        {
            get => PlayerPrefs.GetInt(nameof(isAugUnlockedXpMultiplier), 0) == 1;
            set => PlayerPrefs.SetInt(nameof(isAugUnlockedXpMultiplier), value ? 1 : 0);
        }

        /// <summary>
        /// A single int balance with no floor at zero and no overflow guard: the setter stores
        /// whatever int it is given, negative included.
        /// </summary>
        public static int currency
        {
            // A purchase or reward goes through get and then set: with 120 stored, currency += 50
            // reads 120 and writes 170.
            get => PlayerPrefs.GetInt(nameof(currency), 0);
            set => PlayerPrefs.SetInt(nameof(currency), value);
        }
    }
}
