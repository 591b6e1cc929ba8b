/*
 * Builds each layer mask from its layer name on every read; nothing is cached.
 */
using UnityEngine;

namespace Core
{
    public static class LayerMaskProvider
    {
        public static LayerMask ObstacleLayerMask => LayerMask.GetMask("Obstacle");
        public static LayerMask PlayerLayerMask => LayerMask.GetMask("Player");
    }
}
