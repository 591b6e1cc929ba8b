/*
 * Shows the telegraph when enabled; Impact swaps it for the explosion and reports whether the
 * player is within the target finder's radius.
 */
using Pawn.Effects;
using Pawn.Effects.TargetFinders;
using Pawn.Player;
using UnityEngine;

namespace Pawn.Enemies.Vfx
{
    public class SlingerImpactVfxController : MonoBehaviour
    {
        [SerializeField] private Renderer telegraph;
        [SerializeField] private GameObject explosionVfx;
        [SerializeField] private CircleAreaTargetFinder targetFinder;
        

        private void OnValidate()
        {
            telegraph = GetComponentInChildren<Renderer>();
            targetFinder = GetComponent<CircleAreaTargetFinder>();
        }

        private void OnEnable()
        {
            telegraph.enabled = true;
            explosionVfx.SetActive(false);
        }

        public bool Impact()
        {
            telegraph.enabled = false;
            explosionVfx.SetActive(true);

            // Uses the full 3D distance to the player's position and ignores the hit radius.
            return Vector3.Distance(Player.Player.playerTransform.position, transform.position) <= targetFinder.range;
        }
    }
}
