/*
 * Module augmentation that stores the haste HP threshold and the extra movement speed in the
 * static AdvancedModuleEffects, then asks the player to apply the haste effect.
 */
using System;
using UnityEngine;

namespace Pawn.Effects.Abilities
{
    [Serializable]
    [CreateAssetMenu(menuName = "Pellevia/Module Augmentations/Haste", fileName = "ModuleAug_MovementSpeed_Haste")]
    public class HasteAugmentation : ModuleAugmentation
    {
        [SerializeField] private float hasteMinHpPercentage = .25f;
        [SerializeField] private float hasteAdditionalMovementSpeed = .25f;

        public override void Initialize(ModuleAbility ability)
        {
            AdvancedModuleEffects.movementSpeedHaste = true;
            AdvancedModuleEffects.hasteMinHpPercentage = hasteMinHpPercentage;
            AdvancedModuleEffects.hasteAdditionalMovementSpeed = hasteAdditionalMovementSpeed;
            
            // The static values are written first, so this call can already read the new threshold
            // and bonus.
            Player.Player.player.ApplyHasteEffect();
        }
    }
}
