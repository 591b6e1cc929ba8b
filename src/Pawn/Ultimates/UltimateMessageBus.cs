/*
 * Static events linking UI, input and the active ultimate: selection, unlock, key press, and
 * progress reports as fractions for recharge, duration and cooldown. Each Invoke method raises its
 * event only when it has subscribers.
 */
using Core.Loading;
using System;

namespace Pawn.Ultimates
{
	public static class UltimateMessageBus
	{
		#region On Select Ultimate
		/// <summary>
		/// Read by UltimateSpawner.Start, so a selection made before that runs decides which
		/// ultimate gets spawned.
		/// </summary>
		public static Ultimate selectedUltimate;

		public static event Action<Ultimate> OnSelectUltimate;
		public static void InvokeOnSelectUltimate(Ultimate ultimate)
		{
			// A null selection is stored as id 0. The id is saved and the field is assigned before
			// listeners run, so handlers see the new selectedUltimate.
			PlayerPreferences.currentUltimate = ultimate != null ? ultimate.id : 0;
			selectedUltimate = ultimate;
			OnSelectUltimate?.Invoke(ultimate);
		}
		#endregion
		#region On Unlock Ultimate
		public static event Action<Ultimate> OnUnlockUltimate;
		public static void InvokeOnUnlockUltimate(Ultimate ultimate)
		{
			OnUnlockUltimate?.Invoke(ultimate);
		}
		#endregion
		#region On Ultimate Key Press
		public static event Action OnUltimateKeyPress;
		public static void InvokeOnUltimateKeyPress()
		{
			OnUltimateKeyPress?.Invoke();
		}
		#endregion
		#region On Ultimate Recharge
		/// <summary>
		/// UltimatePrefab sends current charge over charge needed, or 1 when nothing is needed. It
		/// sends 0 when an ultimate ends.
		/// </summary>
		public static event Action<float> OnUltimateRecharge;
		public static void InvokeOnUltimateRecharge(float rechargePercentage)
		{
			OnUltimateRecharge?.Invoke(rechargePercentage);
		}
		#endregion

		#region On Ultimate Duration Ticked
		/// <summary>
		/// Remaining over total duration, falling toward 0.
		/// </summary>
		public static event Action<float> OnUltimateDurationTick;

		public static void InvokeOnUltimateDurationTick(float remainingPercentage)
		{
			OnUltimateDurationTick?.Invoke(remainingPercentage);
		}
		#endregion
		#region On Ultimate Cooldown Ticked
		/// <summary>
		/// Elapsed share of the cooldown, rising toward 1.
		/// </summary>
		public static event Action<float> OnUltimateCooldownTick;

		public static void InvokeOnUltimateCooldownTick(float cooldownPercentage)
		{
			OnUltimateCooldownTick?.Invoke(cooldownPercentage);
		}
		#endregion
	}
}
