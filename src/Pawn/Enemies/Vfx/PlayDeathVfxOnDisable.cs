/*
 * Every time the object is disabled, for any reason, it plays the death audio event, spawns the
 * death VFX at its position and rotation, and logs the position.
 */
using Pawn.Spawning;
using UnityEngine;

namespace Pawn.Enemies.Vfx
{
    public class PlayDeathVfxOnDisable : MonoBehaviour
    {
        [SerializeField] public AudioClip deathSfx;
        [SerializeField] public Audio.AudioEvent deathAudio;
        [SerializeField] public TurnOffAfterTime deathVfx;

        private void OnDisable()
        {
            Audio.AudioMessageBus.InvokePlayAudioEvent(deathAudio);
            
            VfxMessageBus.InvokeSpawnVfx(transform.position, transform.rotation, deathVfx);

            print($"death at {transform.position}");
        }
    }
}
