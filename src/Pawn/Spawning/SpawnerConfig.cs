/*
 * Asset that stores the spawner's list of waves, created from the editor menu.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Pawn.Spawning
{
	[CreateAssetMenu(menuName = "Pellevia/Create SpawnerConfig", fileName = "SpawnerConfig", order = 0)]
	public class SpawnerConfig : ScriptableObject
	{
		[SerializeField] public List<Wave> waves = new ();
	}
}
