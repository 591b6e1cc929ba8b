/*
 * Gives the player a short invulnerability effect whenever this object is disabled, as long as the
 * player and its effect invoker still exist.
 */
using Pawn.Effects.ConcreteEffects;
using UnityEngine;

namespace Pawn.Player
{
	public class MakePlayerInvulnerableOnDisable : MonoBehaviour 
	{
		[SerializeField] [Min(0f)] private float duration = .3f;
		private void OnDisable()
		{
			if (Player.player && Player.player.effectInvoker)
			{
				Player.player.effectInvoker.AddEffect(new InvulnerableDurationalEffect(duration));
			}
		}
	}
}
