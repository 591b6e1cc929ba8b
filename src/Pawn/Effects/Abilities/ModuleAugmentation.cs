/*
 * Augmentation assets that, when a module ability is augmented, switch on flags and copy tuning
 * values into the player's shared AdvancedModuleEffects object for other code to read. The base
 * property looks that object up through the player's ability controller on each access, so a
 * player must exist when Initialize runs. Absorption and adrenaline copy their inspector values
 * across, and breaker only sets its flag. Adrenaline additionally asks the player to apply its
 * effect right away.
 */
using Pawn.Effects.Senders;
using UnityEngine;

namespace Pawn.Effects.Abilities
{
    [System.Serializable]
    public abstract class ModuleAugmentation : ScriptableObject
    {
        protected AdvancedModuleEffects AdvancedModuleEffects =>
            Player.Player.player.abilityController.advancedModuleEffects;

        public abstract void Initialize(ModuleAbility ability);
    }

    [System.Serializable]
    [CreateAssetMenu(menuName = "Pellevia/Module Augmentations/Absorption", fileName = "ModuleAugmentation_Absorption")]
    public class AbsorptionAugmentation : ModuleAugmentation
    {
        [SerializeField] private float absorptionChance = .3f;
        [SerializeField] private float absorptionAmount = 1f;
        /// <summary>
        /// The ability argument is not needed; all state goes to the shared effects object.
        /// </summary>
        public override void Initialize(ModuleAbility _)
        {
            AdvancedModuleEffects.regenerationAbsorption = true;
            AdvancedModuleEffects.absorptionChance = absorptionChance;
            AdvancedModuleEffects.absorptionAmount = absorptionAmount;
        }
    }

    [System.Serializable]
    [CreateAssetMenu(menuName = "Pellevia/Module Augmentations/Adrenaline", fileName = "ModuleAugmentation_Adrenaline")]
    public class AdrenalineAugmentation : ModuleAugmentation
    {
        [SerializeField] private float adrenalineMinHpPercentage = .25f;
        [SerializeField] private float adrenalineAdditionalCooldownReduction = -0.4f;

        public override void Initialize(ModuleAbility _)
        {
            AdvancedModuleEffects.cooldownAdrenaline = true;
            AdvancedModuleEffects.adrenalineMinHpPercentage = adrenalineMinHpPercentage;
            AdvancedModuleEffects.adrenalineAdditionalCooldownReduction = adrenalineAdditionalCooldownReduction;
            // Runs after the values are written, so they are already in place when the player is
            // asked to apply the effect.
            Player.Player.player.ApplyAdrenalineEffect();
        }
    }

    [System.Serializable]
    [CreateAssetMenu(menuName = "Pellevia/Module Augmentations/Breaker", fileName = "ModuleAugmentation_Breaker")]
    
    public class BreakerAugmentation : ModuleAugmentation
    {
        public override void Initialize(ModuleAbility ability)
        {
            AdvancedModuleEffects.knockbackBreaker = true;
        }
    }
}
