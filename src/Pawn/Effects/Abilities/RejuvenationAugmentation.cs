using System;
using UnityEngine;

namespace Pawn.Effects.Abilities
{
    [Serializable]
    [CreateAssetMenu(menuName = "Pellevia/Module Augmentations/Rejuvenation", fileName = "ModuleAugmentation_Rejuvenation")]
    public class RejuvenationAugmentation : ModuleAugmentation
    {
        [SerializeField] private float rejuvenationMinHpPercentage = .5f;
        [SerializeField] private float rejuvenationAdditionalHealing = 5;

        public override void Initialize(ModuleAbility ability)
        {
            AdvancedModuleEffects.regenerationRejuventation = true;
            AdvancedModuleEffects.rejuvenationMinHpPercentage = rejuvenationMinHpPercentage;
            AdvancedModuleEffects.rejuvenationAdditionalHealing = rejuvenationAdditionalHealing;
            
            Player.Player.player.ApplyRejuvenationEffect();
        }
    }
}
