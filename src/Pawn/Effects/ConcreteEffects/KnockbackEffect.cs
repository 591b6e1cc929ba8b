/*
 * An instant push that packs duration, velocity and direction into one KnockbackData and hands it
 * to the receiver; a null receiver is ignored.
 */
using Pawn.Effects.CommandPattern;
using UnityEngine;

namespace Pawn.Effects.ConcreteEffects
{
    public class KnockbackEffect : InstantEffect
    {
        private KnockbackData knockbackData;

        /// <summary>
        /// Direction is stored as given: RememberingBullet passes either the bullet's forward
        /// vector or a normalized vector pointing away from the bullet.
        /// </summary>
        public KnockbackEffect(float duration, float velocity, Vector3 direction)
        {
            knockbackData = new KnockbackData
            {
                duration = duration,
                velocity = velocity,
                direction = direction
            };
        }

        public override Effect CreateDuplicate()
        {
            return new KnockbackEffect(knockbackData.duration, knockbackData.velocity, knockbackData.direction);
        }

        public override void Execute(IEffectReceiver receiver)
        {
            if (receiver == null)
                return;
            
            receiver.ApplyKnockback(knockbackData);
        }
    }
}
