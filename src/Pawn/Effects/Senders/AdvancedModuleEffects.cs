/*
 * Serializable set of on/off flags and tuning values for optional module upgrades, grouped under
 * catalyst, throttle and core headings. Each bool turns an effect on, and the values that follow
 * it, sharing its prefix, tune that effect. As a public field of AbilityController with
 * [System.Serializable], it is saved with that component and shown in the Unity inspector. Every
 * field starts at false or zero, so each effect is off until set.
 */
namespace Pawn.Effects.Senders
{
    [System.Serializable]
    public class AdvancedModuleEffects
    {
        //catalyst effects
        public bool regenerationAbsorption;
        public float absorptionChance;
        public float absorptionAmount;

        public bool regenerationRejuventation;
        public float rejuvenationMinHpPercentage;
        public float rejuvenationAdditionalHealing;

        public bool pickupRangeMagnet;
        public float magnetAdditionalRange;
        public float magnetInterval;
        public float magnetActiveTime;

        public bool pickupRangeLoot;
        public float lootAdditionalChance;

        public bool xpMultiplierKernel;
        /// <summary>
        /// Unlike the other tuning values, this one is a whole number.
        /// </summary>
        public int kernelLevelBeforeExtraLevelUp;

        public bool xpMultiplierHack;
        public float hackAutoXpGainInterval;
        public float hackAutomaticXpPercentage;

        public bool knockbackBreaker;

        public bool knockbackStagger;
        public float staggerStunMaxDuration;

        //throttle effects
        public bool cooldownDischarge;
        public float dischargeAdditionalCooldownReduction;
        public float dischargeInterval;
        public float dischargeActiveTime;

        public bool cooldownAdrenaline;
        public float adrenalineMinHpPercentage;
        public float adrenalineAdditionalCooldownReduction;

        public bool movementSpeedSwiftness;
        public float swiftnessMinNoDamageTime;
        public float swiftnessAdditionalMovementSpeed;

        public bool movementSpeedHaste;
        public float hasteMinHpPercentage;
        public float hasteAdditionalMovementSpeed;

        public bool currencyMultiplierGreed;
        public float greedRewardMultiplier;

        public bool currencyMultiplierFortune;
        public float fortuneAdditionalDroprate;

        //core effects
        public bool maxHealthProtection;
        public float protectionHpPercentage;
        public float protectionRegenerationMinNoDamageTime;
        public float protectionRechargeDuration;

        public bool maxHealthTenacity;
        public float tenacityInvulnerabilityDuration;
        public float tenacityCooldownDuration;
    }
}
