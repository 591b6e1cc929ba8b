/*
 * Static event hub for gameplay notifications. Each event has one matching Invoke method that
 * raises it through a null-conditional call, so raising an event with no subscribers does nothing.
 * The events are static, so a subscriber must remove its handler, as TimescaleController does in
 * OnDisable; otherwise the bus keeps a reference to it after its object is gone. Handlers run
 * synchronously inside the Invoke call, in subscription order.
 */
using System;
using UnityEngine;

namespace Core.Messaging
{
    public static class MessageBus
    {
        #region On Block
        public static event Action<Vector3> OnBlock;

        public static void InvokeOnBlock(Vector3 position)
        {
            OnBlock?.Invoke(position);
        }
        #endregion

        #region On Evade
        public static event Action<Vector3> OnEvade;

        public static void InvokeOnEvade(Vector3 position)
        {
            OnEvade?.Invoke(position);
        }
        #endregion

        #region On Damage
        /// <summary>
        /// Handlers receive the four values in the order InvokeOnDamage takes them. The two bools
        /// sit side by side, so swapping isCritical and isPlayer at a call site compiles without
        /// warning.
        /// </summary>
        public static event Action<Vector3, float, bool, bool> OnDamage;

        public static void InvokeOnDamage(Vector3 position, float amount, bool isCritical, bool isPlayer)
        {
            OnDamage?.Invoke(position, amount, isCritical, isPlayer);
        }
        #endregion

        #region On Heal
        public static event Action<Vector3, float> OnHeal;

        public static void InvokeOnHeal(Vector3 position, float amount)
        {
            OnHeal?.Invoke(position, amount);
        }
        #endregion

        #region On Revive
        public static event Action OnRevive;

        public static void InvokeOnRevive()
        {
            OnRevive?.Invoke();
        }
        #endregion

        #region On Game Paused
        /// <summary>
        /// TimescaleController raises this after it changes Time.timeScale. The flag is true when
        /// the game has just paused (scale now 0) and false when it has resumed.
        /// </summary>
        public static event Action<bool> OnGamePaused;

        public static void InvokeOnGamePaused(bool isPaused)
        {
            OnGamePaused?.Invoke(isPaused);
        }
        #endregion

        #region Game Over
        public static event Action<bool> GameOver;

        public static void InvokeGameOver(bool isWon)
        {
            GameOver?.Invoke(isWon);
        }
        #endregion

        #region Player Death Revivable
        public static event Action PlayerDeathRevivable;

        public static void InvokePlayerDeathRevivable()
        {
            PlayerDeathRevivable?.Invoke();
        }
        #endregion

        #region Toggle Game Pause
        /// <summary>
        /// A request with no payload. The listener picks the new state by reading Time.timeScale,
        /// so two raises in a row pause and then resume.
        /// </summary>
        public static event Action ToggleGamePause;

        public static void InvokeToggleGamePause()
        {
            ToggleGamePause?.Invoke();
        }
        #endregion

        #region On Tenacious
        public static event Action<Vector3> OnTenacious;

        public static void InvokeOnTenacious(Vector3 position)
        {
            OnTenacious?.Invoke(position);
        }
        #endregion

        #region On Protection Value Change
        /// <summary>
        /// The percentage passes through unchanged; the bus neither scales nor clamps it.
        /// </summary>
        public static event Action<float> OnProtectionValueChange;

        public static void InvokeOnProtectionValueChange(float protectionPercentage)
        {
            OnProtectionValueChange?.Invoke(protectionPercentage);
        }
        #endregion
    }
}
