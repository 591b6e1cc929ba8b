/*
 * Keeps the full set of passive skill assets and links their runtime levels and unlock flags to
 * PlayerPreferences. LoadPassiveSkillStatus copies stored values onto the named skill fields.
 * SetPassiveSkillLevel writes a new level onto both the skill and its preference, and
 * GetPassiveSkillLevel reads the preference directly. Each of these methods finds a skill by
 * comparing the passed asset against the named fields, so a skill takes part only when it is
 * assigned to one of them. The list feeds an editor-built dictionary keyed by affected stat.
 */
using System.Collections.Generic;
using UnityEngine;
using Pawn.Stats.Setters;
using Tracking;
using Core.Loading;

namespace Pawn.Stats
{
    [CreateAssetMenu(menuName = "Pellevia/Stats/" + nameof(PassiveSkillHolder), fileName = nameof(PassiveSkillHolder), order = 0)]
    public class PassiveSkillHolder : ScriptableObject
    {
        /// <summary>
        /// Skills listed here fill the stat-keyed dictionary; being in this list alone does not
        /// link a skill to any preference.
        /// </summary>
        [SerializeField] public List<PassiveSkill> passiveSkills = new List<PassiveSkill>();
        /// <summary>
        /// Hidden and rebuilt in OnValidate, so edit the list rather than this dictionary.
        /// </summary>
        [SerializeField, HideInInspector] public PassiveSkillDictionary passiveSkillDictionary = new PassiveSkillDictionary();

        /// <summary>
        /// Each named field must reference the asset whose level it stores. LoadPassiveSkillStatus
        /// dereferences all of them, so any unassigned field makes it throw.
        /// </summary>
        [SerializeField] public PassiveSkill projectiles;
        [SerializeField] public PassiveSkill critMultiplier;
        [SerializeField] public PassiveSkill getHitChance;
        [SerializeField] public PassiveSkill cooldown;
        [SerializeField] public PassiveSkill damage;
        [SerializeField] public PassiveSkill moveSpeed;
        [SerializeField] public PassiveSkill maxHealth;
        [SerializeField] public PassiveSkill knockback;
        [SerializeField] public PassiveSkill projectileSpeed;
        [SerializeField] public PassiveSkill critChance;
        [SerializeField] public PassiveSkill duration;

        /// <summary>
        /// These seven use the same level handling as the group above; abilitySlots also sends
        /// tracking events in SetPassiveSkillLevel.
        /// </summary>
        [SerializeField] public PassiveSkill abilitySlots;
        [SerializeField] public PassiveSkill dmgReduction;
        [SerializeField] public PassiveSkill xpMultiplier;
        [SerializeField] public PassiveSkill currencyMultiplier;
        [SerializeField] public PassiveSkill pickupRange;
        [SerializeField] public PassiveSkill areaOfEffect;
        [SerializeField] public PassiveSkill regeneration;

        /// <summary>
        /// The last six also carry an unlock flag, which is loaded from preferences alongside their
        /// level.
        /// </summary>
        [SerializeField] public PassiveSkill extraDraftOptionChance;
        [SerializeField] public PassiveSkill enemyOneHitChance;
        [SerializeField] public PassiveSkill enemySpeedReduction;
        [SerializeField] public PassiveSkill healthPackDropChance;
        [SerializeField] public PassiveSkill redraft;
        [SerializeField] public PassiveSkill revive;

        /// <summary>
        /// Runs in the editor when the asset changes or loads, so the dictionary mirrors the list
        /// without manual upkeep.
        /// </summary>
        private void OnValidate()
        {
            // Clearing first drops entries for skills removed from the list.
            passiveSkillDictionary.Clear();
            foreach (var passiveSkill in passiveSkills)
            {
                // Keyed by affectedStat, so when two skills share a stat, the one later in the
                // list wins.
                passiveSkillDictionary[passiveSkill.affectedStat] = passiveSkill;
            }
        }

        /// <summary>
        /// Must run before currentLevel or isUnlocked are read, because neither is serialized.
        /// Until then they hold in-memory values, which after a fresh asset load are 0 and true.
        /// </summary>
        public void LoadPassiveSkillStatus()
        {
            // Each line copies one preference into its skill. These field-to-preference pairs must
            // match those in GetPassiveSkillLevel and SetPassiveSkillLevel, or stored levels land
            // on the wrong skill.
            projectiles.currentLevel = PlayerPreferences.skillLevelProjectiles;
            critMultiplier.currentLevel = PlayerPreferences.skillLevelCritMultiplier;
            getHitChance.currentLevel = PlayerPreferences.skillLevelGetHitChance;
            cooldown.currentLevel = PlayerPreferences.skillLevelCooldown;
            damage.currentLevel = PlayerPreferences.skillLevelDamage;
            moveSpeed.currentLevel = PlayerPreferences.skillLevelMoveSpeed;
            maxHealth.currentLevel = PlayerPreferences.skillLevelMaxHealth;
            knockback.currentLevel = PlayerPreferences.skillLevelKnockback;
            projectileSpeed.currentLevel = PlayerPreferences.skillLevelProjectileSpeed;
            critChance.currentLevel = PlayerPreferences.skillLevelCritChance;
            duration.currentLevel = PlayerPreferences.skillLevelDuration;
            
            // Same pattern for the second group. Adding a skill means adding a named field above,
            // a line here and a branch in each of the two methods below.
            abilitySlots.currentLevel = PlayerPreferences.skillLevelAbilitySlots;
            dmgReduction.currentLevel = PlayerPreferences.skillLevelDmgReduction;
            xpMultiplier.currentLevel = PlayerPreferences.skillLevelXpMultiplier;
            currencyMultiplier.currentLevel = PlayerPreferences.skillLevelCurrencyMultiplier;
            pickupRange.currentLevel = PlayerPreferences.skillLevelPickupRange;
            areaOfEffect.currentLevel = PlayerPreferences.skillLevelAreaOfEffect;
            regeneration.currentLevel = PlayerPreferences.skillLevelRegeneration;
            
            // Unlock flags are only read here; no method in this class writes them back.
            extraDraftOptionChance.isUnlocked = PlayerPreferences.isSkillUnlockedExtraDraftOptionChance;
            enemyOneHitChance.isUnlocked = PlayerPreferences.isSkillUnlockedEnemyOneHitChance;
            enemySpeedReduction.isUnlocked = PlayerPreferences.isSkillUnlockedEnemySpeedReduction;
            healthPackDropChance.isUnlocked = PlayerPreferences.isSkillUnlockedHealthPackDropChance;
            redraft.isUnlocked = PlayerPreferences.isSkillUnlockedRedraft;
            revive.isUnlocked = PlayerPreferences.isSkillUnlockedRevive;

            // Levels of the unlockable skills are loaded whether or not the skill is unlocked.
            extraDraftOptionChance.currentLevel = PlayerPreferences.skillLevelExtraDraftOptionChance;
            enemyOneHitChance.currentLevel = PlayerPreferences.skillLevelEnemyOneHitChance;
            enemySpeedReduction.currentLevel = PlayerPreferences.skillLevelEnemySpeedReduction;
            healthPackDropChance.currentLevel = PlayerPreferences.skillLevelHealthPackDropChance;
            redraft.currentLevel = PlayerPreferences.skillLevelRedraft;
            revive.currentLevel = PlayerPreferences.skillLevelRevive;
        }

        /// <summary>
        /// Nothing here checks maxLevel or cost, so callers gate the upgrade. The new level is
        /// stored through SetPassiveSkillLevel.
        /// </summary>
        public void IncreasePassiveSkillLevel(PassiveSkill skill)
        {
            // Example: a skill at level 2 becomes 3, both in memory and in its preference.
            SetPassiveSkillLevel(skill, skill.currentLevel + 1);
        }

        /// <summary>
        /// Returns the stored preference rather than skill.currentLevel, so it gives the stored
        /// value even if LoadPassiveSkillStatus has not run.
        /// </summary>
        public int GetPassiveSkillLevel(PassiveSkill skill)
        { 
            // Checks run in order and return on the first match. Because UnityEngine.Object
            // overloads ==, a null skill matches the first unassigned field, if there is one.
            if (skill == projectiles){
                return PlayerPreferences.skillLevelProjectiles;
            }
            if (skill == critMultiplier){
                return PlayerPreferences.skillLevelCritMultiplier;
            }
            if (skill == getHitChance){
                return PlayerPreferences.skillLevelGetHitChance;
            }
            if (skill == cooldown){
                return PlayerPreferences.skillLevelCooldown;
            }
            if (skill == damage){
                return PlayerPreferences.skillLevelDamage;
            }
            if (skill == moveSpeed){
                return PlayerPreferences.skillLevelMoveSpeed;
            }
            if (skill == maxHealth){
                return PlayerPreferences.skillLevelMaxHealth;
            }
            if (skill == knockback){
                return PlayerPreferences.skillLevelKnockback;
            }
            if (skill == projectileSpeed){
                return PlayerPreferences.skillLevelProjectileSpeed;
            }
            if (skill == critChance){
                return PlayerPreferences.skillLevelCritChance;
            }
            if (skill == duration){
                return PlayerPreferences.skillLevelDuration;
            }

            if (skill == abilitySlots){
                return PlayerPreferences.skillLevelAbilitySlots;
            }
            if (skill == dmgReduction){
                return PlayerPreferences.skillLevelDmgReduction;
            }
            if (skill == xpMultiplier){
                return PlayerPreferences.skillLevelXpMultiplier;
            }
            if (skill == currencyMultiplier){
                return PlayerPreferences.skillLevelCurrencyMultiplier;
            }
            if (skill == pickupRange){
                return PlayerPreferences.skillLevelPickupRange;
            }
            if (skill == areaOfEffect){
                return PlayerPreferences.skillLevelAreaOfEffect;
            }
            if (skill == regeneration){
                return PlayerPreferences.skillLevelRegeneration;
            }
            
            if (skill == extraDraftOptionChance){
                return PlayerPreferences.skillLevelExtraDraftOptionChance;
            }
            if (skill == enemyOneHitChance){
                return PlayerPreferences.skillLevelEnemyOneHitChance;
            }
            if (skill == enemySpeedReduction){
                return PlayerPreferences.skillLevelEnemySpeedReduction;
            }
            if (skill == healthPackDropChance){
                return PlayerPreferences.skillLevelHealthPackDropChance;
            }
            if (skill == redraft){
                return PlayerPreferences.skillLevelRedraft;
            }
            if (skill == revive){
                return PlayerPreferences.skillLevelRevive;
            }
            
            // Reached for a skill not assigned to any named field, including one present only in
            // passiveSkills.
            return 0;
        }
        
        /// <summary>
        /// Sets the runtime level first, then writes the matching preference. A skill that matches
        /// no field changes only in memory and is not stored.
        /// </summary>
        public void SetPassiveSkillLevel(PassiveSkill skill, int newLevel)
        {
            skill.currentLevel = newLevel;

            // The else-if chain stops at the first matching field, so each call writes one
            // preference at most.
            if (skill == projectiles){
                PlayerPreferences.skillLevelProjectiles = newLevel;
            }
            else if (skill == critMultiplier){
                PlayerPreferences.skillLevelCritMultiplier = newLevel;
            }
            else if (skill == getHitChance){
                PlayerPreferences.skillLevelGetHitChance = newLevel;
            }
            else if (skill == cooldown){
                PlayerPreferences.skillLevelCooldown = newLevel;
            }
            else if (skill == damage){
                PlayerPreferences.skillLevelDamage = newLevel;
            }
            else if (skill == moveSpeed){
                PlayerPreferences.skillLevelMoveSpeed = newLevel;
            }
            else if (skill == maxHealth){
                PlayerPreferences.skillLevelMaxHealth = newLevel;
            }
            else if (skill == knockback){
                PlayerPreferences.skillLevelKnockback = newLevel;
            }
            else if (skill == projectileSpeed){
                PlayerPreferences.skillLevelProjectileSpeed = newLevel;
            }
            else if (skill == critChance){
                PlayerPreferences.skillLevelCritChance = newLevel;
            }
            else if (skill == duration){
                PlayerPreferences.skillLevelDuration = newLevel;
            }
            
            else if (skill == abilitySlots){
                PlayerPreferences.skillLevelAbilitySlots = newLevel;
                // Tracking fires whenever abilitySlots is set to level 1 or 2, including a repeat
                // of the same level; any other level sends nothing.
                switch (newLevel)
                {
                    case 1:
                        TrackingMessageBus.InvokeUpgradeSkillsGear_1();
                        break;
                    case 2:
                        TrackingMessageBus.InvokeUpgradeSkillsGear_2();
                        break;
                }
            }
            else if (skill == dmgReduction){
                PlayerPreferences.skillLevelDmgReduction = newLevel;
            }
            else if (skill == xpMultiplier){
                PlayerPreferences.skillLevelXpMultiplier = newLevel;
            }
            else if (skill == currencyMultiplier){
                PlayerPreferences.skillLevelCurrencyMultiplier = newLevel;
            }
            else if (skill == pickupRange){
                PlayerPreferences.skillLevelPickupRange = newLevel;
            }
            else if (skill == areaOfEffect){
                PlayerPreferences.skillLevelAreaOfEffect = newLevel;
            }
            else if (skill == regeneration){
                PlayerPreferences.skillLevelRegeneration = newLevel;
            }
            
            else if (skill == extraDraftOptionChance){
                // Unlike LoadPassiveSkillStatus, these branches write only the level and leave
                // isUnlocked as it is.
                PlayerPreferences.skillLevelExtraDraftOptionChance = newLevel;
            }
            else if (skill == enemyOneHitChance){
                PlayerPreferences.skillLevelEnemyOneHitChance = newLevel;
            }
            else if (skill == enemySpeedReduction){
                PlayerPreferences.skillLevelEnemySpeedReduction = newLevel;
            }
            else if (skill == healthPackDropChance){
                PlayerPreferences.skillLevelHealthPackDropChance = newLevel;
            }
            else if (skill == redraft){
                PlayerPreferences.skillLevelRedraft = newLevel;
            }
            else if (skill == revive){
                PlayerPreferences.skillLevelRevive = newLevel;
            }
        }
    }
    
    /// <summary>
    /// A concrete subclass of the generic dictionary. It gives the stat-to-skill map a non-generic
    /// type that can carry [Serializable] and be used as a field.
    /// </summary>
    [System.Serializable]
    public class PassiveSkillDictionary: TeppichsTools.Data.UnitySerializedDictionary<StatName, PassiveSkill> { }
}
