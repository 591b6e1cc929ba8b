/*
 * Feeds lifetime, source position and impact radius into a Visual Effect graph. When the graph
 * fires an output event, it raises OnMissileImpact and deactivates the object one second later.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.VFX;
using UnityEngine.VFX.Utility;

public class PathfollowingMissile : VFXOutputEventAbstractHandler
{
    [SerializeField] private VisualEffect missileVisualEffect;
    [SerializeField] private float missileScaleMultiplier = 0.3f;

    public event Action OnMissileImpact;

    protected void OnValidate()
    {
        missileVisualEffect = GetComponent<VisualEffect>();
    }

    public void Initialize(float lifetime, Vector3 sourcePosition, float impactRadius)
    {
        missileVisualEffect.SetFloat("Lifetime", lifetime);
        missileVisualEffect.SetFloat("ImpactRadius", impactRadius);
        // With impactRadius 3 the rocket size is 1 + 2 × 0.3 = 1.6; a radius of 1 gives size 1.
        missileVisualEffect.SetFloat("RocketSize", 1 + (impactRadius - 1) * missileScaleMultiplier);
        missileVisualEffect.SetVector3("SourcePosition", sourcePosition);
    }

    public override bool canExecuteInEditor => false;

    public override void OnVFXOutputEvent(VFXEventAttribute eventAttribute)
    {
        OnMissileImpact?.Invoke();
        StartCoroutine(DelayDisable());
    }

    IEnumerator DelayDisable()
    {
        yield return new WaitForSeconds(1);
        gameObject.SetActive(false);
    }
}
