/*
 * Serializable map from each stat name to a pawn's live stat object.
 */
using System;
using Ai;
using Pawn.Stats;
using TeppichsTools.Data;

namespace Pawn
{
    [Serializable]
    public class StatDictionary : UnitySerializedDictionary<StatName, CharacterStat>{}
}
