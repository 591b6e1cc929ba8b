/*
 * Spins this object around its local up axis at Speed degrees per second; Speed is set by other
 * code.
 */
using UnityEngine;

namespace Pawn.Weapons
{
	public class WeaponRotator : MonoBehaviour
	{
		public float Speed { private get; set; }

		private void Update()
		{
			transform.Rotate(Vector3.up, Speed * Time.deltaTime);
		}
	}
}
