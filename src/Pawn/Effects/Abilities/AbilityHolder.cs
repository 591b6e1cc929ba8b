/*
 * Ability asset that holds the draft pool plus named references to individual abilities.
 * LoadUnlockStatus copies saved PlayerPreferences flags onto those abilities: it sets the unlock
 * state of some weapons and modules directly and switches on augmentation unlocks.
 * GetRandomAbilities and GetRandomAbilitiesForLootbox filter the pool through the player's
 * abilityController, shuffle it with System.Random and take the requested count. Both return null
 * instead of a sequence when there is no player or controller. The lootbox variant weights each
 * ability by its remaining levels and pads the result with a fallback ability so the full count
 * can be filled.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Core.Loading;
using Pawn.Player;
using UnityEngine;

namespace Pawn.Effects.Abilities
{
    [CreateAssetMenu(menuName = "Pellevia/Abilities/Create AbilityHolder", fileName = "AbilityHolder")]
    public class AbilityHolder : ScriptableObject
    {
        /// <summary>
        /// The only source both random pickers draw from; the named fields below are separate
        /// references that are used by LoadUnlockStatus.
        /// </summary>
        [SerializeField] private List<Ability> abilities = new List<Ability>();
        
        [SerializeField] private Ability abilityGatlingGun;
        
        [SerializeField] private Ability abilityRazorBlade;
        [SerializeField] private Ability abilityPlasmaCannon;
        
        [SerializeField] private Ability abilityLaserOrb;
        [SerializeField] private Ability abilitySatelliteBomb;
        
        [SerializeField] private Ability abilityIonBarrier;
        [SerializeField] private Ability abilityLightningGauntlet;
        
        [SerializeField] private Ability abilityMissileRain;
        [SerializeField] private Ability abilityCyberBurst;
        
        [SerializeField] private Ability abilityPhotonBlaster;
        
        [SerializeField] private Ability abilityMaxHealth;
        [SerializeField] private Ability abilityRegeneration;

        [SerializeField] private Ability abilityDamage;
        [SerializeField] private Ability abilityDamageReduction;

        [SerializeField] private Ability abilityCooldown;
        [SerializeField] private Ability abilityProjectileSpeed; 
        [SerializeField] private Ability abilityDuration;

        [SerializeField] private Ability abilityMovementSpeed;
        [SerializeField] private Ability abilityGetHitChance;
        [SerializeField] private Ability abilityCriticalChance;
        [SerializeField] private Ability abilityAreaOfEffect;

        [SerializeField] private Ability abilityPickupRange;
        [SerializeField] private Ability abilityXpMultiplier;
        [SerializeField] private Ability abilityCurrencyMultiplier;
        [SerializeField] private Ability abilityKnockback;
        
        /// <summary>
        /// Fills every lootbox slot that lootable abilities cannot cover, so it can appear several
        /// times in one result.
        /// </summary>
        [SerializeField] private Ability lootboxFallbackAbility;

        /// <summary>
        /// Every field referenced here must be assigned in the inspector, or the call throws on the
        /// first null. Abilities it doesn't assign keep their current IsUnlocked value, which
        /// starts as true.
        /// </summary>
        public void LoadUnlockStatus()
        {
            abilityMissileRain.IsUnlocked = PlayerPreferences.isWeaponUnlockedMissileRain;
            abilityCyberBurst.IsUnlocked = PlayerPreferences.isWeaponUnlockedCyberBurst;
            abilityPhotonBlaster.IsUnlocked = PlayerPreferences.isWeaponUnlockedPhotonBlaster;
            
            abilityAreaOfEffect.IsUnlocked = PlayerPreferences.isModuleUnlockedAOE;
            abilityPickupRange.IsUnlocked = PlayerPreferences.isModuleUnlockedPickupRange;
            abilityXpMultiplier.IsUnlocked = PlayerPreferences.isModuleUnlockedXpMultiplier;
            abilityCurrencyMultiplier.IsUnlocked = PlayerPreferences.isModuleUnlockedCurrencyMultiplier;
            abilityRegeneration.IsUnlocked = PlayerPreferences.isModuleUnlockedRegeneration;
            abilityCriticalChance.IsUnlocked = PlayerPreferences.isModuleUnlockedCritChance;
            abilityGetHitChance.IsUnlocked = PlayerPreferences.isModuleUnlockedGetHitChance;
            abilityKnockback.IsUnlocked = PlayerPreferences.isModuleUnlockedKnockback;

            #region AugmentationStatus
            
            // These calls only ever turn augmentations on; a false preference leaves an unlock set
            // earlier on the asset in place.
            if (PlayerPreferences.isAugUnlockedGatlingGun)
                abilityGatlingGun.UnlockAugmentations();

            if (PlayerPreferences.isAugUnlockedRazorBlade)
                abilityRazorBlade.UnlockAugmentations();
            if (PlayerPreferences.isAugUnlockedIonBarrier)
                abilityIonBarrier.UnlockAugmentations();
            if (PlayerPreferences.isAugUnlockedPlasmaCannon)
                abilityPlasmaCannon.UnlockAugmentations();

            if (PlayerPreferences.isAugUnlockedCyberBurst)
                abilityCyberBurst.UnlockAugmentations();
            
            if (PlayerPreferences.isAugUnlockedSatelliteBomb)
                abilitySatelliteBomb.UnlockAugmentations();

            if (PlayerPreferences.isAugUnlockedPhotonBlaster)
                abilityPhotonBlaster.UnlockAugmentations();
            
            if (PlayerPreferences.isAugUnlockedLightningGauntlet)
                abilityLightningGauntlet.UnlockAugmentations();
            
            if (PlayerPreferences.isAugUnlockedLaserOrb)
                abilityLaserOrb.UnlockAugmentations();
            
            if (PlayerPreferences.isAugUnlockedMissileRain)
                abilityMissileRain.UnlockAugmentations();

            if (PlayerPreferences.isAugUnlockedProjectileSpeed)
                abilityProjectileSpeed.UnlockAugmentations();
            
            if (PlayerPreferences.isAugUnlockedPickupRange)
                abilityPickupRange.UnlockAugmentations();
            if (PlayerPreferences.isAugUnlockedXpMultiplier)
                abilityXpMultiplier.UnlockAugmentations();
            if (PlayerPreferences.isAugUnlockedKnockback)
                abilityKnockback.UnlockAugmentations();

            if (PlayerPreferences.isAugUnlockedRegeneration)
                abilityRegeneration.UnlockAugmentations();
            if (PlayerPreferences.isAugUnlockedMaxHealth)
                abilityMaxHealth.UnlockAugmentations();
            if (PlayerPreferences.isAugUnlockedCurrencyMultiplier)
                abilityCurrencyMultiplier.UnlockAugmentations();
            
            if (PlayerPreferences.isAugUnlockedMoveSpeed)
                abilityMovementSpeed.UnlockAugmentations();
            if (PlayerPreferences.isAugUnlockedCooldown)
                abilityCooldown.UnlockAugmentations();
            if (PlayerPreferences.isAugUnlockedDamage)
                abilityDamage.UnlockAugmentations();
            if (PlayerPreferences.isAugUnlockedDmgReduction)
                abilityDamageReduction.UnlockAugmentations();
            if (PlayerPreferences.isAugUnlockedDuration)
                abilityDuration.UnlockAugmentations();
            if (PlayerPreferences.isAugUnlockedGetHitChance)
                abilityGetHitChance.UnlockAugmentations();
            if (PlayerPreferences.isAugUnlockedCritChance)
                abilityCriticalChance.UnlockAugmentations();
            if (PlayerPreferences.isAugUnlockedAOE)
                abilityAreaOfEffect.UnlockAugmentations();

            #endregion
        }
        
        /// <summary>
        /// Where and OrderBy are deferred, so IsAbilityDraftable is evaluated when the caller
        /// enumerates the result, not here. Each enumeration also reshuffles, so enumerating twice
        /// can give a different order. If fewer abilities are draftable than amount, fewer are
        /// returned, and an amount of zero or less yields an empty sequence.
        /// </summary>
        public IEnumerable<Ability> GetRandomAbilities(int amount)
        {
            var player = Player.Player.player;
            // Callers must handle a null result, which is distinct from an empty sequence.
            if (!player || !player.abilityController) return null;
            
            var random = new System.Random();
            return 
                abilities
                .Where(x => player.abilityController.IsAbilityDraftable(x))
                .OrderBy(x => random.Next())
                .Take(amount);
        }

        public IEnumerable<Ability> GetRandomAbilitiesForLootbox(int amount)
        {
            var player = Player.Player.player;
            if (!player || !player.abilityController) return null;
            
            var random = new System.Random();
            var lootableAbilities = abilities
                .Where(x => player.abilityController.IsAbilityLootable(x));
            var returnedAbilities = new List<Ability>();
            foreach (var ability in lootableAbilities)
            {
                // Abilities without a level cap contribute amount entries; capped ones contribute
                // one entry per remaining level. For example, MaxLevel 5 at level 3 adds 2
                // entries, making it twice as likely as an ability with one level left and able to
                // appear twice. An ability already at its cap adds nothing because the loop does
                // not run.
                var additionalLootCount = ability.MaxLevel == int.MaxValue ? amount : ability.MaxLevel - ability.level;
                for (int i = 0; i < additionalLootCount; i++)
                {
                    returnedAbilities.Add(ability);
                }
            }

            // For example, amount 3 with a single lootable entry adds 2 fallbacks. When the list
            // already has at least amount entries, the count is zero or negative and nothing is
            // added.
            var missingCount = amount - returnedAbilities.Count;
            for (int i = 0; i < missingCount; i++)
            {
                returnedAbilities.Add(lootboxFallbackAbility);
            }

            // The list is already built, so lootability was checked at call time; only the shuffle
            // and Take are deferred.
            return returnedAbilities
                .OrderBy(x => random.Next())
                .Take(amount);
        }
    }
}
