/*
 * Switches the berserker attack between its telegraph and its animation. Enabling the object shows
 * the telegraph, PlayVfx swaps it for the animation, and ResetAnimation turns the whole object off
 * after animationDuration seconds.
 */
using System.Collections;
using Pawn.Effects.TargetFinders;
using UnityEngine;

namespace Pawn.Enemies.Vfx
{
    public class BerserkerVfxController : MonoBehaviour
    {
        [SerializeField] private Animation anim;
        [SerializeField] public RectangularTargetFinder rectangularTargetFinder;
        [SerializeField] private GameObject telegraph;
        [SerializeField] private float animationDuration = 4f;
        
        private void OnEnable()
        {
            telegraph.SetActive(true);
            anim.gameObject.SetActive(false);
        }

        public void PlayVfx()
        {
            anim.gameObject.SetActive(true);
            telegraph.SetActive(false);
            anim.Play();
        }

        public void ResetAnimation()
        {
            // The coroutine runs on this object, so it stops if the object is disabled sooner.
            StartCoroutine(DisableAfterSeconds());
        }

        IEnumerator DisableAfterSeconds()
        {
            yield return new WaitForSeconds(animationDuration);
            gameObject.SetActive(false);
        }
    }
}
