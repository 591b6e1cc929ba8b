/*
 * Picks spawn points at spawnRange plus a random extra of up to spawnRangeVariance from a center.
 * The direction is either any yaw around the center or within frontSpawnAngle of the player's
 * heading. Points that overlap an obstacle collider are rejected in favour of the center.
 */
using Core;
using UnityEngine;

namespace Pawn.Spawning.Components
{
    [System.Serializable]
    public class SpawnPointProvider
    {
        [SerializeField] [Range(1f, 100f)]
        private float spawnRange = 25f;

        [SerializeField] [Range(0f, 20f)]
        private float spawnRangeVariance = 5f;

        [SerializeField] [Range(0f, 180f)]
        private float frontSpawnAngle = 45f;

        [SerializeField] [Range(0.1f, 5f)]
        private float obstacleCheckRadius = 1f;

        public float SpawnRange => spawnRange;

        public Vector3 GetSpawnPointAroundPosition(Vector3 center)
        {
            // Rotating forward by a random yaw gives a direction on the horizontal plane.
            return GetSpawnPoint(center, Quaternion.Euler(0, Random.Range(0f, 360f), 0) * Vector3.forward);
        }

        public Vector3 GetSpawnPointInFrontOfPlayer()
        {
            Player.Player player = Player.Player.player;
            // Falls back to the facing direction when the player is standing still. A zero
            // direction normalizes to zero, which would put the point on the player.
            Vector3 direction = player.MoveDirection != Vector3.zero ? player.MoveDirection : player.transform.forward;

            return GetSpawnPoint(player.transform.position,
                Quaternion.Euler(0, Random.Range(-frontSpawnAngle, frontSpawnAngle), 0) * direction);
        }

        // Returns the center when the point lies inside an obstacle; callers skip that result.
        private Vector3 GetSpawnPoint(Vector3 center, Vector3 direction)
        {
            // The distance ranges from spawnRange to spawnRange plus the variance; with the
            // defaults, 25 to 30.
            Vector3 point = center + direction.normalized * (spawnRange + Random.Range(0f, spawnRangeVariance));

            // Trigger colliders are ignored, so only solid colliders on the obstacle layer reject
            // a point.
            return Physics.CheckSphere(point, obstacleCheckRadius, (int) LayerMaskProvider.ObstacleLayerMask, QueryTriggerInteraction.Ignore)
                ? center
                : point;
        }
    }
}
