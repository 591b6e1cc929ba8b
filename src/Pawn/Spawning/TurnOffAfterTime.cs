/*
 * Deactivates its own object timeTillTurnOff seconds after each enable. Unity stops the coroutine
 * on deactivation, so every re-enable starts a fresh timer.
 */
using System.Collections;
using UnityEngine;

namespace Pawn.Spawning
{
	public class TurnOffAfterTime : MonoBehaviour
	{
		[SerializeField]
		[Range(0f, 60f)]
		private float timeTillTurnOff = 1f;
		
		private void OnEnable()
		{
			StartCoroutine(DelayedTurnOff());
		}

		private IEnumerator DelayedTurnOff()
		{
			yield return new WaitForSeconds(timeTillTurnOff);
			gameObject.SetActive(false);
		}
	}
}
