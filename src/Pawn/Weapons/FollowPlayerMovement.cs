/*
 * Keeps the object at a fixed offset from the player, in LateUpdate so it runs after Update moves.
 * It stays put while no player transform exists.
 */
using UnityEngine;

namespace Pawn.Weapons
{
    public class FollowPlayerMovement : MonoBehaviour
    {
        public Vector3 offset;

        private void LateUpdate()
        {
            if (Player.Player.playerTransform == null)
                return;

            transform.position = Player.Player.playerTransform.position + offset;
        }
    }
}
