/*
 * Module augmentation that enables the hack XP behaviour. It writes its interval and percentage to
 * the static AdvancedModuleEffects, then adds an XpMultiplierHackEffect for the ability to the
 * player's effect invoker.
 */
using System;
using Pawn.Effects.ConcreteEffects;
using Pawn.Player;
using UnityEngine;

namespace Pawn.Effects.Abilities
{
    [Serializable]
    [CreateAssetMenu(menuName = "Pellevia/Module Augmentations/Hack", fileName = "ModuleAugmentation_Hack")]
    public class HackAugmentation : ModuleAugmentation
    {
        [SerializeField] private float hackAutoXpGainInterval = 1f;
        /// <summary>
        /// A fraction, 0.02 by default, passed to the effect together with the interval, which
        /// defaults to 1.
        /// </summary>
        [SerializeField] private float hackAutomaticXpPercentage = 0.02f;

        public override void Initialize(ModuleAbility ability)
        {
            AdvancedModuleEffects.xpMultiplierHack = true;
            AdvancedModuleEffects.hackAutoXpGainInterval = hackAutoXpGainInterval;
            AdvancedModuleEffects.hackAutomaticXpPercentage = hackAutomaticXpPercentage;
            
            Player.Player.player.effectInvoker.AddEffect(new XpMultiplierHackEffect(
                ability,
                hackAutomaticXpPercentage,
                hackAutoXpGainInterval)
            );
        }
    }
}
