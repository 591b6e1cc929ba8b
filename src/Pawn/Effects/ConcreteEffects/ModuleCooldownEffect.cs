/*
 * Models an ability's cooldown as a timed effect. Every time step it publishes the ticker
 * percentage for the ability to the message bus. When it ends, it runs the supplied callback,
 * which may be null.
 */
using Pawn.Effects.Abilities;
using Pawn.Effects.CommandPattern;
using Pawn.Spawning;
using UnityEngine;

namespace Pawn.Effects.ConcreteEffects
{
    public class ModuleCooldownEffect : DurationalEffect
    {
        private System.Action callback;
        private readonly Ability ability;
            
        public ModuleCooldownEffect(Ability ability, System.Action callback, float duration)
        {
            this.ability = ability;
            this.callback = callback;
            this.duration = duration;
        }

        public override Effect CreateDuplicate()
        {
            // The copy shares the same ability and callback, so both copies invoke the same action
            // when they end.
            return new ModuleCooldownEffect(ability, callback, duration);
        }
        
        protected override bool PassTime(IEffectReceiver receiver, float delta)
        {
            var isDone = base.PassTime(receiver, delta);
            AbilityMessageBus.InvokeRefreshCooldown(ability, TickerPercentage);
            return isDone;
        }

        public override void Terminate(IEffectReceiver receiver)
        {
            base.Terminate(receiver);
            callback?.Invoke();
        }
    }
}
