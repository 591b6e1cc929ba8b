/*
 * Plays the VisualEffect on this GameObject each time it is enabled; OnValidate fills in the
 * reference in the editor.
 */
using UnityEngine;
using UnityEngine.VFX;

namespace Pawn.Spawning
{
    public class PlayVisualEffectOnEnable : MonoBehaviour
    {
        [SerializeField] private VisualEffect vfx;

        private void OnValidate()
        {
            this.vfx = this.GetComponent<VisualEffect>();
        }

        private void OnEnable()
        {
            this.vfx.Play();
        }
    }
}
