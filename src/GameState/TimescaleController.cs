/*
 * Pauses or resumes the game on each ToggleGamePause message by switching Time.timeScale between 0
 * and 1, then announces the result through OnGamePaused.
 */
using Core.Messaging;
using UnityEngine;

namespace GameState
{
    public class TimescaleController : MonoBehaviour
    {
        public static float CurrentTimescale => Time.timeScale;

        private void OnEnable()
        {
            MessageBus.ToggleGamePause += ToggleGamePause;
        }

        private void OnDisable()
        {
            MessageBus.ToggleGamePause -= ToggleGamePause;
        }

        private void ToggleGamePause()
        {
            // Any nonzero scale, such as 0.5, counts as running, so a toggle pauses. Resuming
            // always restores 1, not the earlier scale.
            bool isPaused = Time.timeScale != 0f;
            Time.timeScale = isPaused ? 0f : 1f;
            MessageBus.InvokeOnGamePaused(isPaused);
        }
    }
}
