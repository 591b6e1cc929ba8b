/*
 * Moves an object along a parabolic arc from a start point to an end point over a set time, then
 * deactivates it. Horizontal position is interpolated between the two points, while height comes
 * from a quadratic in the distance travelled.
 */
using System.Collections;
using UnityEngine;

namespace Pawn.Ultimates.ConcreteUltimates.Parts
{
    public class FlameGrenadeFlyer : MonoBehaviour
    {
        private float projectileStartAngleInDegrees;
        private float projectileStartYOffset;
        private float timeToImpact;
        private Vector3 startLocation;
        private Vector3 endLocation;

        public void SetData(FlameGrenadeFlyerData data)
        {
            timeToImpact = data.timeToImpact;
            projectileStartYOffset = data.projectileStartYOffset;
            projectileStartAngleInDegrees = data.projectileStartAngleInDegrees;
            startLocation = data.startLocation;
            endLocation = data.endLocation;
            transform.position = startLocation;
            
            StartCoroutine(ArcingProjectile());
        }

        private IEnumerator ArcingProjectile()
        {
            float progress = 0f;
            var distanceToTarget = Vector3.Distance(startLocation, endLocation);
        
            // Progress is ground distance covered, advanced at distance / timeToImpact per second.
            // If start and end coincide, the loop is skipped and the object hides at once.
            while (progress < distanceToTarget)
            {
                yield return null;
                progress += Time.deltaTime * (distanceToTarget / timeToImpact);
            
                // calculation from https://gamedev.stackexchange.com/a/67020
                float startOffset = projectileStartYOffset;
                float startAngle = Mathf.Tan(projectileStartAngleInDegrees * Mathf.Deg2Rad);
                float x = distanceToTarget;
                // Height is absolute world Y: it equals the start offset at progress 0 and is 0 at
                // the target, whatever Y the two points have. With offset 2, 45 degrees and
                // distance 10, y = -0.12p² + p + 2, which peaks near 4.08 at p ≈ 4.2.
                float yOffset = -1 * (startOffset / x + startAngle)/x * progress * progress + startAngle * progress + startOffset;

                var lerpLocation = Vector3.Lerp(startLocation, endLocation, progress / distanceToTarget);
                transform.position = new Vector3(lerpLocation.x, yOffset, lerpLocation.z);
            }
        
            gameObject.SetActive(false);
        }

    }
}
