/*
 * A repeating timed effect tied to one module ability. Each time the base class applies it, it
 * fires the ability through the message bus and adds a flat CooldownMultiplier modifier to the
 * receiver. On removal it strips every modifier sourced from this effect. Each time step also
 * publishes TickerPercentage, so the ability's cooldown display follows the effect's progress.
 */
using Pawn.Effects.Abilities;
using Pawn.Effects.CommandPattern;
using Pawn.Spawning;
using Pawn.Stats;
using UnityEngine;

namespace Pawn.Effects.ConcreteEffects
{
    public class CooldownDischargeEffect : RepeatedDurationalEffect
    {
        [SerializeField] 
        private float additionalCooldownReduction;
        private Modifier modifier;

        private readonly ModuleAbility ability;
        
        public CooldownDischargeEffect(ModuleAbility ability, float additionalCooldownReduction, float repeatRate, float activeTime, bool useLimitedDuration = true)
        {
            this.ability = ability;
            this.additionalCooldownReduction = additionalCooldownReduction;
            this.repeatRate = repeatRate;
            this.activeTime = activeTime;
            this.useLimitedDuration = useLimitedDuration;
        }

        public override Effect CreateDuplicate()
        {
            return new CooldownDischargeEffect(ability, additionalCooldownReduction, repeatRate, activeTime, useLimitedDuration);
        }

        protected override void Initialize(IEffectReceiver receiver)
        {
            // The modifier's source is this instance, which is what
            // RemoveAllModifierFromSource(this) matches later in RemoveEffect; it is built before
            // base.Initialize runs.
            modifier = new Modifier(additionalCooldownReduction, ModifierType.Flat, this);
            base.Initialize(receiver);
        }
        
        protected override bool PassTime(IEffectReceiver receiver, float delta)
        {
            var isDone = base.PassTime(receiver, delta);
            AbilityMessageBus.InvokeRefreshCooldown(ability, TickerPercentage);
            return isDone;
        }

        protected override void ApplyEffect(IEffectReceiver receiver)
        {
            base.ApplyEffect(receiver);
            AbilityMessageBus.InvokeAbilityFire(ability);
            // The same modifier object is added again on every application.
            receiver.AddModifier(StatName.CooldownMultiplier, modifier);
        }

        protected override void RemoveEffect(IEffectReceiver receiver)
        {
            base.RemoveEffect(receiver);
            receiver.RemoveAllModifierFromSource(this);
        }
    }
}
