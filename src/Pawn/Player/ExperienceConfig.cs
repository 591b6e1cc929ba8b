/*
 * Holds tuned experience numbers: a fixed value for each pickup size, and a linear curve for how
 * much experience each level needs. The controller reads both through the two methods.
 */
using System;
using UnityEngine;

namespace Pawn.Player
{
	[Serializable]
	[CreateAssetMenu(menuName = "Pellevia/Create ExperienceConfig", fileName = "ExperienceConfig", order = 0)]
	public class ExperienceConfig : ScriptableObject
	{
		[SerializeField] [Range(1f, 20f)] private float small;
		[SerializeField] [Range(1f, 20f)] private float medium;
		[SerializeField] [Range(1f, 20f)] private float large;

		[SerializeField] [Range(0f, 100f)] [Tooltip("Base experience needed to get to next level")]
		private float level0;

		[SerializeField]
		[Range(0f, 100f)]
		[Tooltip("Extra experience needed per level already acquired.")]
		private float lineDerivative;

		/// <summary>
		/// Maps the pickup size to its configured value. Any enum value other than the three sizes
		/// throws.
		/// </summary>
		public float GetExperienceValue(Core.Messaging.XpPickupType pickupType)
		{
			return pickupType switch
			{
				Core.Messaging.XpPickupType.Small => small,
				Core.Messaging.XpPickupType.Medium => medium,
				Core.Messaging.XpPickupType.Large => large,
				_ => throw new ArgumentOutOfRangeException(nameof(pickupType), pickupType, null)
			};
		}

		/// <summary>
		/// Linear in level: with level0 10 and lineDerivative 5, level 1 needs 10 and level 3 needs
		/// 10 + 5 × 2 = 20.
		/// </summary>
		public float MarginalExperienceToReachLevel(uint level)
		{
			return level0 + lineDerivative * (level - 1);
		}
	}
}
