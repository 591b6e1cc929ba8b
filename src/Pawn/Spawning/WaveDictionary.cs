/*
 * Inspector-serializable map from each Enemy to an integer for a wave.
 */
using System;
using Pawn.Enemies;
using TeppichsTools.Data;

namespace Pawn.Spawning
{
	[Serializable]
	public class WaveDictionary : UnitySerializedDictionary<Enemy, int>
	{
	}
}
