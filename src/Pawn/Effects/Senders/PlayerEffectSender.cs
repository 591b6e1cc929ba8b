/*
 * Effect sender whose only target is the player's EffectInvoker, returned in a fresh one-item list
 * on each call.
 */
using System.Collections.Generic;
using Pawn.Effects;

namespace Pawn.Effects.Senders
{
    public class PlayerEffectSender : CommandPattern.EffectSender
    {
        public override IEnumerable<EffectInvoker> FindInvokers()
        {
            List<EffectInvoker> temporary = new List<EffectInvoker>();
            temporary.Add(Player.Player.player.effectInvoker);
            return temporary;
        }
    }
}
