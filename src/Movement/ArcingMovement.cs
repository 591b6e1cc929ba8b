/*
 * Moves the object from start to target over flightDuration seconds along a parabolic arc, then
 * calls onLanded once the flight ends.
 */
using System;
using System.Collections;
using UnityEngine;

namespace Movement
{
    public class ArcingMovement : MonoBehaviour
    {
        [SerializeField, Min(0.01f)] private float flightDuration = 1f;
        [SerializeField, Min(0f)] private float arcHeight = 3f;

        public void Launch(Vector3 start, Quaternion rotation, Vector3 target, Action onLanded)
        {
            transform.position = start;
            transform.rotation = rotation;

            StartCoroutine(Fly());

            IEnumerator Fly()
            {
                float elapsed = 0;
                while (elapsed < flightDuration)
                {
                    // The loop yields before its first step, so the object stays at start for one
                    // frame. The last step clamps t to 1, so the object lands exactly on target.
                    yield return null;
                    elapsed += Time.deltaTime;
                    float t = Mathf.Clamp01(elapsed / flightDuration);
                    // The height term 4·h·t·(1−t) is 0 at both ends and peaks at arcHeight when t
                    // is 0.5; with h = 3, 4 × 3 × 0.25 gives 3.
                    transform.position = Vector3.Lerp(start, target, t) + Vector3.up * (4 * arcHeight * t * (1 - t));
                }

                onLanded();
            }
        }
    }
}
