using System;
using UnityEngine;

namespace Pawn.Effects.Abilities
{
    [Serializable]
    [CreateAssetMenu(menuName = "Pellevia/Module Augmentations/Tenacity", fileName = "ModuleAug_MaxHealth_Tenacity")]
    public class TenacityAugmentation : ModuleAugmentation
    {
        [SerializeField] private float tenacityInvulnerabilityDuration = 3f;
        [SerializeField] private float tenacityCooldownDuration = 180f;

        public override void Initialize(ModuleAbility ability)
        {
            AdvancedModuleEffects.maxHealthTenacity = true;
            AdvancedModuleEffects.tenacityInvulnerabilityDuration = tenacityInvulnerabilityDuration;
            AdvancedModuleEffects.tenacityCooldownDuration = tenacityCooldownDuration;
        }
    }
}
