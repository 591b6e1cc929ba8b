/*
 * Reports a won game over whenever its object is disabled.
 */
using Core.Messaging;
using UnityEngine;

namespace Pawn.Enemies
{
    public class EndGameOnDisable : MonoBehaviour
    {
        private void OnDisable()
        {
            MessageBus.InvokeGameOver(true);
        }
    }
}
