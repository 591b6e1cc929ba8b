/*
 * Resets a trail renderer each time the object is enabled, clearing old points and holding
 * emission off until the end of that frame.
 */
using System.Collections;
using UnityEngine;

public class ClearTrailOnEnable : MonoBehaviour
{
    [SerializeField]
    private TrailRenderer trail;
    private void OnValidate()
    {
        trail = GetComponentInChildren<TrailRenderer>();
    }
    private void OnEnable()
    {
        trail.Clear();
        StartCoroutine(DelayActivate());
    }

    private void OnDisable()
    {
        trail.emitting = false;
    }

    private IEnumerator DelayActivate()
    {
        yield return new WaitForEndOfFrame();
        trail.emitting = true;
    }
}
