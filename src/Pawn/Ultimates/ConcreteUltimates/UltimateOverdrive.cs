/*
 * Boosts the player for a while. First makes the player glow in overdriveColor, adds a
 * DurationalModifierEffect carrying the configured modifiers and the UltimateDuration stat to the
 * player's effect invoker, and plays audio. Last fades the glow out over half a second.
 */
using Audio;
using Pawn.Effects.ConcreteEffects;
using Pawn.Player;
using Pawn.Stats;
using UnityEngine;

namespace Pawn.Ultimates.ConcreteUltimates
{
	public class UltimateOverdrive : UltimatePrefab
	{
		[SerializeField]
		private ModifierDictionary modifiers;
		[SerializeField, ColorUsage(true, true)]
		private Color overdriveColor = Color.yellow;

		[SerializeField]
		private MaterialSwapper materialSwapper;

		[SerializeField]
		private AudioClip activationSfx;

		[SerializeField]
		private AudioEvent activationAudio;


		/// <summary>
		/// When the inspector field is empty, fetches the component from the player object once and
		/// caches it in the field.
		/// </summary>
		private MaterialSwapper MaterialSwapper
		{
			get
			{
				if (materialSwapper == null)
				{
					materialSwapper = Player.Player.player.GetComponent<MaterialSwapper>();
				}

				return materialSwapper;
			}
		}

		#region Abstract Functions
		protected override void First()
		{
			MaterialSwapper.ActivateGlowEffect(overdriveColor);
			Player.Player.player.effectInvoker.AddEffect(new DurationalModifierEffect(modifiers,
				statContainer.GetStatValue(StatName.UltimateDuration)));
			
			AudioMessageBus.InvokePlayAudioEvent(activationAudio);
		}

		protected override void During() 
		{
		}

		protected override void Last()
		{
			MaterialSwapper.FadeOutGlowEffect(duration: 0.5f);
		}
		#endregion
	}
}
