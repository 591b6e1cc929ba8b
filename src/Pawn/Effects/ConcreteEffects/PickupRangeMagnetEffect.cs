/*
 * Repeating effect that, each time it fires, adds a flat modifier of additionalMagnetRange to the
 * receiver's pickup range multiplier stat for activeTime seconds and then removes it. It announces
 * each firing through the ability message bus, and on every tick it sends the remaining fraction
 * of the repeat period for the owning module ability. It stops after duration by default; with
 * useLimitedDuration false it keeps repeating until terminated elsewhere.
 */
using Pawn.Enemies;
using Pawn.Effects.Abilities;
using Pawn.Spawning;
using Pawn.Stats;
using TeppichsTools.Time;

namespace Pawn.Effects.ConcreteEffects
{
    public class PickupRangeMagnetEffect : CommandPattern.RepeatedDurationalEffect
    {
        private float additionalMagnetRange;
        private Modifier modifier;
        private ModuleAbility ability;

        public PickupRangeMagnetEffect(ModuleAbility ability, float additionalMagnetRange, float repeatRate, float activeTime,
            bool useLimitedDuration = true)
        {
            this.ability = ability;
            this.additionalMagnetRange = additionalMagnetRange;
            this.repeatRate = repeatRate;
            this.activeTime = activeTime;
            this.useLimitedDuration = useLimitedDuration;
        }
        public override CommandPattern.Effect CreateDuplicate() => new PickupRangeMagnetEffect(ability, additionalMagnetRange,
            repeatRate, activeTime, useLimitedDuration);

        protected override void Initialize(IEffectReceiver receiver)
        {
            // Must be built before base.Initialize, which fires ApplyEffect immediately and would
            // otherwise add a null modifier.
            modifier = new Modifier(additionalMagnetRange, ModifierType.Flat, this);

            base.Initialize(receiver);
        }

        protected override bool PassTime(IEffectReceiver receiver, float delta)
        {
            var isDone =  base.PassTime(receiver, delta);
            
            // Sent after base.PassTime, so the value includes this tick; for example, repeatRate
            // 10 with 7 seconds remaining sends 0.7.
            AbilityMessageBus.InvokeRefreshCooldown(ability, TickerPercentage);
            return isDone;
        }

        protected override void ApplyEffect(IEffectReceiver receiver)
        {
            base.ApplyEffect(receiver);
            
            AbilityMessageBus.InvokeAbilityFire(ability);
            receiver.AddModifier(StatName.PickupRangeMultiplier, modifier);
        }

        protected override void RemoveEffect(IEffectReceiver receiver)
        {
            base.RemoveEffect(receiver);
            // The modifier was created with this effect as its source, so this removes exactly
            // what ApplyEffect added.
            receiver.RemoveAllModifierFromSource(this);
        }
    }
}
