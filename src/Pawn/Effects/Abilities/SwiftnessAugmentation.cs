using System;
using UnityEngine;

namespace Pawn.Effects.Abilities
{
    [Serializable]
    [CreateAssetMenu(menuName = "Pellevia/Module Augmentations/Swiftness", fileName = "ModuleAug_MovementSpeed_Swiftness")]
    public class SwiftnessAugmentation : ModuleAugmentation
    {
        [SerializeField] private float swiftnessMinNoDamageTime = 5f;
        [SerializeField] private float swiftnessAdditionalMovementSpeed = .125f;

        public override void Initialize(ModuleAbility ability)
        {
            AdvancedModuleEffects.movementSpeedSwiftness = true;
            AdvancedModuleEffects.swiftnessMinNoDamageTime = swiftnessMinNoDamageTime;
            AdvancedModuleEffects.swiftnessAdditionalMovementSpeed = swiftnessAdditionalMovementSpeed;
            
            Player.Player.player.ResetSwiftnessCountdown();
        }
    }
}
