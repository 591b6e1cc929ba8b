/*
 * Over-time effect that, each repeat period, grants the player automaticXpPercentage of XP through
 * the gameplay message bus and announces a firing of its module ability. On every tick it also
 * reports the remaining fraction of the period for cooldown display. Unlike the base default, it
 * runs without a duration limit unless told otherwise.
 */
using Core.Messaging;
using Pawn.Effects.Abilities;
using Pawn.Spawning;
using UnityEngine;

namespace Pawn.Effects.ConcreteEffects
{
    public class XpMultiplierHackEffect : CommandPattern.OverTimeEffect
    {
        [SerializeField] private float automaticXpPercentage;
        private ModuleAbility ability;
        
        public XpMultiplierHackEffect(ModuleAbility ability, float automaticXpPercentage, float repeatRate, bool useLimitedDuration = false)
        {
            this.ability = ability;
            
            this.automaticXpPercentage = automaticXpPercentage;
            this.repeatRate = repeatRate;
            this.useLimitedDuration = useLimitedDuration;
        }
        
        public override CommandPattern.Effect CreateDuplicate() => 
            new XpMultiplierHackEffect(ability, automaticXpPercentage, repeatRate, useLimitedDuration);
        
        protected override bool PassTime(IEffectReceiver receiver, float delta)
        {
            // Base first, so a firing during this tick is announced before the updated fraction is
            // sent.
            var isDone =  base.PassTime(receiver, delta);
            
            AbilityMessageBus.InvokeRefreshCooldown(ability, TickerPercentage);
            return isDone;
        }

        protected override void ApplyEffect(IEffectReceiver receiver)
        {
            AbilityMessageBus.InvokeAbilityFire(ability);
            GameplayMessageBus.InvokeGiveXpPercentualToPlayer(automaticXpPercentage);
        }
    }
}
