/*
 * Holds two inspector-assigned transforms, hand and back, on a pawn.
 */
using UnityEngine;

namespace Pawn
{
    public class SocketHolder : MonoBehaviour
    {
        public Transform hand;
        public Transform back;
    }
}
