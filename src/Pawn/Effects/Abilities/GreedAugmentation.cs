/*
 * Module augmentation whose Initialize only flags greed in the static AdvancedModuleEffects and
 * stores its reward multiplier, 2 by default. It ignores the ability argument and registers no
 * effect.
 */
using System;
using UnityEngine;

namespace Pawn.Effects.Abilities
{
    [Serializable]
    [CreateAssetMenu(menuName = "Pellevia/Module Augmentations/Greed", fileName = "ModuleAug_CurrencyMultiplier_Greed")]
    public class GreedAugmentation : ModuleAugmentation
    {
        [SerializeField] private float greedRewardMultiplier = 2f;

        public override void Initialize(ModuleAbility ability)
        {
            AdvancedModuleEffects.currencyMultiplierGreed = true;
            AdvancedModuleEffects.greedRewardMultiplier = greedRewardMultiplier;
        }
    }
}
