/*
 * Module augmentation that only flags the kernel XP behaviour in AdvancedModuleEffects and stores
 * its level value, 10 by default. It registers no effect and ignores the ability.
 */
using System;
using UnityEngine;

namespace Pawn.Effects.Abilities
{
    [Serializable]
    [CreateAssetMenu(menuName = "Pellevia/Module Augmentations/Kernel", fileName = "ModuleAugmentation_Kernel")]
    public class KernelAugmentation : ModuleAugmentation
    {
        [SerializeField] private int kernelLevelBeforeExtraLevelUp = 10;

        public override void Initialize(ModuleAbility ability)
        {
            AdvancedModuleEffects.xpMultiplierKernel = true;
            AdvancedModuleEffects.kernelLevelBeforeExtraLevelUp = kernelLevelBeforeExtraLevelUp;
        }
    }
}
