/*
 * Drives the tyrant's leap visuals. Initialize sizes the target finder and telegraph to the damage
 * range and hides the takeoff effect, the landing effect and the telegraph. The telegraph can then
 * be shown, moved to a point or reset to this object's position. Takeoff places its effect at the
 * given position and hides the telegraph, and landing turns on its effect where it is.
 */
using Core.CameraControl;
using Pawn.Effects;
using Pawn.Effects.TargetFinders;
using Pawn.Spawning;
using UnityEngine;

namespace Pawn.Enemies.Vfx
{
    public class TyrantVfxController : MonoBehaviour
    {
        [SerializeField] public CircleAreaTargetFinder targetFinder;
        [SerializeField] private Transform telegraph;
        [SerializeField] private TurnOffAfterTime takeoffVfx;
        [SerializeField] private TurnOffAfterTime landingVfx;

        public void Initialize(float damageRange)
        {
            takeoffVfx.gameObject.SetActive(false);
            landingVfx.gameObject.SetActive(false);
            targetFinder.range = damageRange;
            // The scale is a diameter, so a damageRange of 4 gives a telegraph 8 across.
            telegraph.localScale = new Vector3(damageRange * 2, 1, damageRange * 2);
            HideTelegraph();
        }

        public void PlayTakeoffVfx(Vector3 takeoffPosition)
        {
            takeoffVfx.transform.position = takeoffPosition;
            takeoffVfx.gameObject.SetActive(true);
            HideTelegraph();
        }

        public void PlayLandingVfx()
        {
            landingVfx.gameObject.SetActive(true);
        }

        public void ShowTelegraph()
        {
            telegraph.gameObject.SetActive(true);
        }

        public void SetTelegraphPosition(Vector3 targetPosition)
        {
            telegraph.position = targetPosition;
        }

        public void ResetTelegraphPosition()
        {
            SetTelegraphPosition(transform.position);
        }

        public void HideTelegraph()
        {
            telegraph.gameObject.SetActive(false);
        }
    }
}
