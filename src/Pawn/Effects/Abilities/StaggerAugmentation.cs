using System;
using UnityEngine;

namespace Pawn.Effects.Abilities
{
    [Serializable]
    [CreateAssetMenu(menuName = "Pellevia/Module Augmentations/Stagger", fileName = "ModuleAugmentation_Stagger")]
    public class StaggerAugmentation : ModuleAugmentation
    {
        [SerializeField] private float staggerStunMaxDuration = 1f;

        public override void Initialize(ModuleAbility ability)
        {
            AdvancedModuleEffects.knockbackStagger = true;
            AdvancedModuleEffects.staggerStunMaxDuration = staggerStunMaxDuration;
        }
    }
}
