/*
 * Fakes a projectile by moving this object in a straight line from a start to an end point over a
 * set time. It faces the target, raises a muzzle effect at the start, moves a little each frame,
 * then raises a hit effect at the end and deactivates itself.
 */
using System.Collections;
using Core.Messaging;
using TeppichsTools.Time;
using UnityEngine;

namespace Pawn.Spawning
{
    public class FakeProjectile : MonoBehaviour
    {
        public void SetPath(Vector3 startPosition, Vector3 endPosition, float duration)
        {
            this.StartCoroutine(this.FlightRoutine(startPosition, endPosition, duration));
        }

        private IEnumerator FlightRoutine(Vector3 startPosition, Vector3 endPosition, float duration)
        {
            this.transform.position = startPosition;

            Quaternion lookRotation = Quaternion.LookRotation(endPosition - startPosition);
            this.transform.rotation = lookRotation;

            VfxMessageBus.InvokeSpawnGunMuzzle(startPosition, lookRotation);

            Ticker durationTicker = new Ticker(duration);
            while (!durationTicker.Tick(Time.deltaTime))
            {
                // Fraction of time elapsed: with duration 2 and 0.5 remaining, the object is at
                // 0.75 of the way.
                this.transform.position = Vector3.Lerp(startPosition, endPosition, (duration - durationTicker.Remaining) / duration);

                yield return null;
            }

            VfxMessageBus.InvokeSpawnGunHit(endPosition, lookRotation);
            this.gameObject.SetActive(false);
        }
    }
}
