/*
 * Hands an AudioEvent to every PlayAudioEvent subscriber; raising it with none subscribed does
 * nothing.
 */
using System;

namespace Audio
{
    public static class AudioMessageBus
    {
        #region Play Audio Event
        public static event Action<AudioEvent> PlayAudioEvent;

        public static void InvokePlayAudioEvent(AudioEvent audioEvent)
        {
            PlayAudioEvent?.Invoke(audioEvent);
        }
        #endregion
    }
}
