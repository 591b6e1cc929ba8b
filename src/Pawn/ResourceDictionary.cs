/*
 * Serializable map from each resource name to a pawn's live resource.
 */
using System;
using Pawn.Stats;
using TeppichsTools.Data;

namespace Pawn
{
    [Serializable]
    public class ResourceDictionary : UnitySerializedDictionary<ResourceName, Resource>{}
}
