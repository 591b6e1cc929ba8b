/*
 * Module augmentation that turns on cooldown discharge. Initialize copies its configured values
 * into the shared static AdvancedModuleEffects and then registers a CooldownDischargeEffect for
 * the given ability on the player's effect invoker.
 */
using System;
using Pawn.Effects.ConcreteEffects;
using Pawn.Player;
using UnityEngine;

namespace Pawn.Effects.Abilities
{
    [Serializable]
    [CreateAssetMenu(menuName = "Pellevia/Module Augmentations/Discharge", fileName = "ModuleAugmentation_Discharge")]
    public class DischargeAugmentation : ModuleAugmentation
    {
        [SerializeField] private float dischargeInterval = 60f;
        [SerializeField] private float dischargeActiveTime = 3f;
        /// <summary>
        /// This value is negative by default and is passed unchanged both to the static settings
        /// and to the effect.
        /// </summary>
        [SerializeField] private float dischargeAdditionalCooldownReduction = -0.4f;

        public override void Initialize(ModuleAbility ability)
        {
            AdvancedModuleEffects.cooldownDischarge = true;
            AdvancedModuleEffects.dischargeAdditionalCooldownReduction = dischargeAdditionalCooldownReduction;
            AdvancedModuleEffects.dischargeInterval = dischargeInterval;
            AdvancedModuleEffects.dischargeActiveTime = dischargeActiveTime;
            
            // Player.Player.player must exist when Initialize runs, and each call adds another
            // effect instance.
            Player.Player.player.effectInvoker.AddEffect(
                new CooldownDischargeEffect(
                    ability,
                    dischargeAdditionalCooldownReduction,
                    dischargeInterval,
                    dischargeActiveTime, false)
            );
        }
    }
}
