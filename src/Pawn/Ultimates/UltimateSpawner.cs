/*
 * On Start, spawns the selected ultimate's prefab as a child of this object and injects the
 * asset's data into it. Nothing is spawned when there is no selection or it has no prefab.
 */
using UnityEngine;
using static UnityEngine.Object;

namespace Pawn.Ultimates
{
	public class UltimateSpawner : MonoBehaviour
	{ 
		private void Start()
		{
			var ultimate = UltimateMessageBus.selectedUltimate;
			if (ultimate == null || ultimate.prefab == null) return;
			var instantiated = Instantiate(ultimate.prefab, transform);
			instantiated.InjectData(ultimate);
		}
	}
}
