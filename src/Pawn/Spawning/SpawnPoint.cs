/*
 * Marks a spawn location with a visual that stays hidden until Animate shows it for
 * visualizationDuration seconds and then hides it again.
 */
using System.Collections;
using UnityEngine;

namespace Pawn.Spawning
{
	public class SpawnPoint : MonoBehaviour
	{
		[SerializeField] [Range(.1f, 3f)]
		float visualizationDuration = .5f;
		[SerializeField]
		private GameObject visualization;
		
		private void Awake()
		{
			visualization.SetActive(false);
		}

		public void Animate()
		{
			StartCoroutine(TurnOnOffDelayed());
		}
		
		IEnumerator TurnOnOffDelayed()
		{
			visualization.SetActive(true);
			yield return new WaitForSeconds(visualizationDuration);
			visualization.SetActive(false);
		}
	}
}
