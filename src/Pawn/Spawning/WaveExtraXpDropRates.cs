/*
 * Extra XP drop values for each wave, one for each of the three enemy ranks, each kept between 0
 * and 2 in the inspector. Asking for any other rank throws NotImplementedException.
 */
using System;
using Pawn.Enemies;
using UnityEngine;

namespace Pawn.Spawning
{
	[Serializable]
	public struct WaveExtraXpDropRates
	{
		[SerializeField] [Range(0f, 2f)] private float extraXpDropsNormal;
		[SerializeField] [Range(0f, 2f)] private float extraXpDropsAlpha;
		[SerializeField] [Range(0f, 2f)] private float extraXpDropsGamma;

		public float GetExtraXpDropForEnemyRank(EnemyRank enemyRank)
		{
			return enemyRank switch
			{
				EnemyRank.Normal => extraXpDropsNormal,
				EnemyRank.Alpha => extraXpDropsAlpha,
				EnemyRank.Gamma => extraXpDropsGamma,
				_ => throw new NotImplementedException()
			};
		}
	}
}
