/*
 * Publishes its own transform as a static reference when it wakes.
 */
using UnityEngine;

namespace Pawn.Spawning
{
	public class WeaponParent : MonoBehaviour
	{
		public static Transform Transform;

		private void Awake()
		{
			Transform = transform;
		}
	}
}
