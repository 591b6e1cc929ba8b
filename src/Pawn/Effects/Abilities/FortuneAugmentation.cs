/*
 * Module augmentation whose Initialize only sets the shared static fortune flag and its extra drop
 * rate. It ignores the ability argument and registers no effect.
 */
using System;
using UnityEngine;

namespace Pawn.Effects.Abilities
{
    [Serializable]
    [CreateAssetMenu(menuName = "Pellevia/Module Augmentations/Fortune", fileName = "ModuleAug_CurrencyMultiplier_Fortune")]
    public class FortuneAugmentation : ModuleAugmentation
    {
        [SerializeField] private float fortuneAdditionalDroprate = .05f;

        public override void Initialize(ModuleAbility ability)
        {
            AdvancedModuleEffects.currencyMultiplierFortune = true;
            AdvancedModuleEffects.fortuneAdditionalDroprate = fortuneAdditionalDroprate;
        }
    }
}
