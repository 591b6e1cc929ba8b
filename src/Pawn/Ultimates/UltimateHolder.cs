/*
 * Holds the list of ultimate assets and maps their unlock state to PlayerPreferences flags and
 * tracking events. List positions must match the private enum: index 0 Overdrive, 1 Barrage, 2
 * FlameGrenade. A list with fewer than three entries throws when indexed.
 */
using Core.Loading;
using Tracking;
using System.Collections.Generic;
using UnityEngine;

namespace Pawn.Ultimates
{
	[CreateAssetMenu(menuName = "Pellevia/Ultimates/Create UltimateHolder", fileName = "UltimateHolder")]
	public class UltimateHolder : ScriptableObject
	{
		[SerializeField]
		public List<Ultimate> ultimates = new List<Ultimate>();

		private enum Ultimates
		{
			Overdrive,
			Barrage,
			FlameGrenade,
		}

		/// <summary>
		/// Must run before isUnlocked is read, because that field is not serialized.
		/// </summary>
		public void LoadUltimateUnlockStatus()
		{
			ultimates[(int)Ultimates.Overdrive].isUnlocked = PlayerPreferences.isUltimateUnlockedOverdrive;
			ultimates[(int)Ultimates.Barrage].isUnlocked = PlayerPreferences.isUltimateUnlockedBarrageFire;
			ultimates[(int)Ultimates.FlameGrenade].isUnlocked = PlayerPreferences.isUltimateUnlockedFlameGrenade;
		}

		/// <summary>
		/// The flag is always set on the given asset. The preference and tracking event follow only
		/// when it is one of the three listed entries, compared by reference.
		/// </summary>
		public void UnlockUltimate(Ultimate ultimate)
		{
			ultimate.isUnlocked = true;

			if (ultimate == ultimates[(int)Ultimates.Overdrive])
			{
				PlayerPreferences.isUltimateUnlockedOverdrive = true;
				TrackingMessageBus.InvokeUnlockUltimateOverdrive();
			}
			else if (ultimate == ultimates[(int)Ultimates.Barrage])
			{
				PlayerPreferences.isUltimateUnlockedBarrageFire = true;
				TrackingMessageBus.InvokeUnlockUltimateBarrage();
			}
			else if (ultimate == ultimates[(int)Ultimates.FlameGrenade])
			{
				PlayerPreferences.isUltimateUnlockedFlameGrenade = true;
				TrackingMessageBus.InvokeUnlockUltimateFlameGrenade();
			}
		}
	}
}
