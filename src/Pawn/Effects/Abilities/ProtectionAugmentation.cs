using System;
using UnityEngine;

namespace Pawn.Effects.Abilities
{
    [Serializable]
    [CreateAssetMenu(menuName = "Pellevia/Module Augmentations/Protection", fileName = "ModuleAug_MaxHealth_Protection")]
    public class ProtectionAugmentation : ModuleAugmentation
    {
        [SerializeField] private float protectionHpPercentage = 0.25f;
        [SerializeField] private float protectionRegenerationMinNoDamageTime = 10f;
        [SerializeField] private float protectionRechargeDuration = 0.5f;

        public override void Initialize(ModuleAbility ability)
        {
            AdvancedModuleEffects.maxHealthProtection = true;
            AdvancedModuleEffects.protectionHpPercentage = protectionHpPercentage;
            AdvancedModuleEffects.protectionRegenerationMinNoDamageTime = protectionRegenerationMinNoDamageTime;
            AdvancedModuleEffects.protectionRechargeDuration = protectionRechargeDuration;
            
            Player.Player.player.ResetProtectionToFullValue();
        }
    }
}
