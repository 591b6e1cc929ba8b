/*
 * Module augmentation that sets the loot flag and its extra chance, 0.05 by default, in the static
 * AdvancedModuleEffects. It ignores the ability and adds no effect.
 */
using System;
using UnityEngine;

namespace Pawn.Effects.Abilities
{
    [Serializable]
    [CreateAssetMenu(menuName = "Pellevia/Module Augmentations/Loot", fileName = "ModuleAugmentation_Loot")]
    public class LootAugmentation : ModuleAugmentation
    {
        [SerializeField] private float lootAdditionalChance = .05f;

        public override void Initialize(ModuleAbility ability)
        {
            AdvancedModuleEffects.pickupRangeLoot = true;
            AdvancedModuleEffects.lootAdditionalChance = lootAdditionalChance;
        }
    }
}
