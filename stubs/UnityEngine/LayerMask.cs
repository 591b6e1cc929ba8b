// Part of the stand-in for Unity (not Unity): LayerMask. There are no project settings: Unity's built-in layers
// keep their indices, any other layer name gets the next free user index (8..31) the first time it is asked for.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    [Serializable]
    public struct LayerMask
    {
        private static readonly Dictionary<string, int> s_Layers = new Dictionary<string, int>
        {
            { "Default", 0 },
            { "TransparentFX", 1 },
            { "Ignore Raycast", 2 },
            { "Water", 4 },
            { "UI", 5 },
        };

        private static int s_NextUserLayer = 8;

        [SerializeField] private int m_Mask;

        public static implicit operator int(LayerMask mask)
        {
            return mask.m_Mask;
        }

        public static implicit operator LayerMask(int intVal)
        {
            LayerMask mask = default;
            mask.m_Mask = intVal;
            return mask;
        }

        public static int NameToLayer(string layerName)
        {
            if (s_Layers.TryGetValue(layerName, out int layer))
                return layer;
            if (s_NextUserLayer > 31)
                return -1;
            layer = s_NextUserLayer++;
            s_Layers[layerName] = layer;
            return layer;
        }

        public static int GetMask(params string[] layerNames)
        {
            int mask = 0;
            foreach (string layerName in layerNames)
            {
                int layer = NameToLayer(layerName);
                if (layer != -1)
                    mask |= 1 << layer;
            }
            return mask;
        }
    }
}
