/*
 * Places a circular telegraph sized to the impact radius, turns on the impact visual shortly
 * before the hit, and applies the effect to every target inside the circle at hitDelay. One second
 * later the object turns itself off.
 */
using System.Collections;
using System.Linq;
using Pawn.Effects;
using Pawn.Effects.CommandPattern;
using Pawn.Effects.TargetFinders;
using UnityEngine;

namespace Pawn.Enemies.Vfx
{
    public class DemolitionistVfxController : MonoBehaviour
    {
        [SerializeField] private GameObject impact;
        [SerializeField] private Transform telegraph;
        [SerializeField] private float animationImpactDelay = .5f;

        [SerializeField] private CircleAreaTargetFinder circleAreaTargetFinder;

        private void OnValidate()
        {
            circleAreaTargetFinder = GetComponent<CircleAreaTargetFinder>();
        }

        private void OnEnable()
        {
            impact.SetActive(false);
        }

        public void Initialize(float hitDelay, Effect effect, Vector3 position, float impactSize)
        {
            transform.position = new Vector3(position.x, 0.05f, position.z);
            // The telegraph scale is a diameter, so an impactSize of 3 gives a scale of 6.
            telegraph.localScale = new Vector3(impactSize * 2, 1, impactSize * 2);
            circleAreaTargetFinder.range = impactSize;
            StartCoroutine(DelaySpecialDamage(hitDelay, effect));
        }

        IEnumerator DelaySpecialDamage(float hitDelay, Effect effect)
        {
            // Example: hitDelay 2 and animationImpactDelay 0.5 show the impact at 1.5 s and apply
            // the effect at 2 s.
            yield return new WaitForSeconds(hitDelay - animationImpactDelay);
            impact.SetActive(true);
            yield return new WaitForSeconds(animationImpactDelay);
            // Targets are copied to a list before effects are added.
            foreach (var effectInvoker in circleAreaTargetFinder.FindTargets().ToList())
            {
                effectInvoker.AddEffect(effect);
            }

            yield return new WaitForSeconds(1f);
            gameObject.SetActive(false);
        }
    }
}
