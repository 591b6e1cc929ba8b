/*
 * Module augmentation that enables magnet pickup. Initialize records the range, interval and
 * active time in the static AdvancedModuleEffects, then registers a PickupRangeMagnetEffect built
 * from the same three values for the ability.
 */
using System;
using Pawn.Effects.ConcreteEffects;
using Pawn.Player;
using UnityEngine;

namespace Pawn.Effects.Abilities
{
    [Serializable]
    [CreateAssetMenu(menuName = "Pellevia/Module Augmentations/Magnet", fileName = "ModuleAugmentation_Magnet")]
    public class MagnetAugmentation : ModuleAugmentation
    {
        [SerializeField] private float magnetAdditionalRange = 45f;
        [SerializeField] private float magnetInterval = 30f;
        [SerializeField] private float magnetActiveTime = 0.5f;

        public override void Initialize(ModuleAbility ability)
        {
            AdvancedModuleEffects.pickupRangeMagnet = true;
            AdvancedModuleEffects.magnetAdditionalRange = magnetAdditionalRange;
            AdvancedModuleEffects.magnetInterval = magnetInterval;
            AdvancedModuleEffects.magnetActiveTime = magnetActiveTime;
            
            // This reads Player.Player.player directly, so the player must exist. Calling
            // Initialize twice adds two effects.
            Player.Player.player.effectInvoker.AddEffect(new PickupRangeMagnetEffect(
                ability,
                magnetAdditionalRange,
                magnetInterval,
                magnetActiveTime, false)
            );
        }
    }
}
