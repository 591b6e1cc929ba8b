/*
 * Drives a spinning shield visual whose color, fresnel power, light and spin speed follow a shield
 * count. The first gain grows the scale along a curve over one second in Update. Later gains and
 * breaks play animator states on separate layers, with overlay meshes tinted for that level. The
 * main mesh updates at once on a break, or after a delay on a gain. Breaking to zero hides the
 * mesh and the light.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class IonBarrier : MonoBehaviour
{
    [SerializeField] private MeshRenderer ShieldMesh;
    [SerializeField] private Light ShieldLight;
    [SerializeField] private AnimationCurve GainFirstShieldSize;
    [SerializeField] private List<Color> colors = new List<Color>();
    [SerializeField] private Animator ShieldGainAndLoseAnimatior;

    [SerializeField] private float shieldGainSpeed = 1;
    [SerializeField] private float shieldLoseSpeed = 1;

    [Header("Shield Gain")]
    [SerializeField] private MeshRenderer ShieldGainMesh;

    [Header("Shield Lose")]
    [SerializeField] private MeshRenderer ShieldLoseMesh;

    /// <summary>
    /// Degrees per second around Y before RotationSpeedMultiplier; SetShieldAppearance sets it to
    /// the shield count, so three shields spin at 30 degrees per second.
    /// </summary>
    private float rotationSpeed;
    private const float RotationSpeedMultiplier = 10;

    private float shieldTargetSize;
    private float shieldSizeTimer;

    private int activeShieldAmount;
    private const float collapsingRotationSpeed = 20;
    private const float defaultFresnelPower = 6;
    private const float fresnelPowerLossPerShieldAmount = 1;
    /// <summary>
    /// Drops by one per active shield: 6 with none, 3 with three.
    /// </summary>
    private float FresnelPower => defaultFresnelPower - (activeShieldAmount * fresnelPowerLossPerShieldAmount);

    private void OnEnable()
    {
        // Starts hidden, and the scale grows only after ShowGainFirstShieldVfx sets a target.
        transform.localScale = Vector3.zero;
    }

    private void Update()
    {
        SetShieldSize();
        Rotate();
    }

    private void SetShieldSize()
    {
        // Runs only while the timer is below the target of 1; the Min makes the last frame read
        // the curve at exactly 1. For example, a timer of 0.5 gives the curve's value at 0.5.
        if (shieldSizeTimer < shieldTargetSize)
        {
            shieldSizeTimer += Time.deltaTime;
            transform.localScale = Vector3.one * GainFirstShieldSize.Evaluate(Mathf.Min(shieldSizeTimer, shieldTargetSize));
        }
    }

    private void Rotate()
    {
        var rotationStep = new Vector3(0, rotationSpeed * RotationSpeedMultiplier * Time.deltaTime, 0);
        transform.Rotate(rotationStep);
    }

    public void ShowGainFirstShieldVfx()
    {
        shieldSizeTimer = 0;
        shieldTargetSize = 1;
        transform.localScale = Vector3.zero;

        activeShieldAmount = 1;
        ShieldMesh.gameObject.SetActive(true);
        ShieldLight.gameObject.SetActive(true);
        SetShieldAppearance();
    }

    public void ShowGainShieldChargeVfx(int _activeShieldAmount)
    {
        activeShieldAmount = _activeShieldAmount;

        // colors needs at least activeShieldAmount entries; with two shields the gain overlay uses
        // colors[1].
        ShieldGainMesh.material.SetColor("_MainColor", colors[activeShieldAmount - 1]);

        ShieldGainAndLoseAnimatior.SetFloat("GainShieldSpeed", shieldGainSpeed);
        ShieldGainAndLoseAnimatior.Play("Anim_IonBarrier_GainShield", ShieldGainAndLoseAnimatior.GetLayerIndex("GainLayer"), 0);

        ShieldGainMesh.material.SetFloat("_FresnelPower", FresnelPower);

        // The same value sets the animator speed and the wait in seconds before the main mesh
        // takes its new look.
        StartCoroutine(DelaySetShieldAppearance(shieldGainSpeed));
    }
    private IEnumerator DelaySetShieldAppearance(float delay)
    {
        yield return new WaitForSeconds(delay);
        // Every shield may have broken during the wait, and SetShieldAppearance indexes colors
        // with the count minus one.
        if (activeShieldAmount > 0)
            SetShieldAppearance();
    }

    public void ShowBreakShieldVfx(int _activeShieldAmount)
    {
        activeShieldAmount = _activeShieldAmount;

        ShieldLoseMesh.material.SetFloat("_FresnelPower", FresnelPower);
        // Indexed by the new, lower count, which is the level just lost: dropping from 3 to 2
        // shows colors[2].
        ShieldLoseMesh.material.SetColor("_MainColor", colors[activeShieldAmount]);

        ShieldGainAndLoseAnimatior.SetFloat("LoseShieldSpeed", shieldLoseSpeed);
        ShieldGainAndLoseAnimatior.Play("Anim_IonBarrier_LoseShield", ShieldGainAndLoseAnimatior.GetLayerIndex("LoseLayer"), 0);

        if (activeShieldAmount == 0)
            ShowBreakLastShieldVfx();
        else
            SetShieldAppearance();
    }

    private void ShowBreakLastShieldVfx()
    {
        ShieldMesh.gameObject.SetActive(false);
        ShieldLight.gameObject.SetActive(false);
    }

    public void ShowHitImpactVfx()
    {
    }

    public void ShowCollapseVfx()
    {
        // Holds until the next SetShieldAppearance resets the speed to the shield count.
        rotationSpeed = collapsingRotationSpeed;
    }

    public void SetShieldAppearance()
    {
        ShieldMesh.material.SetFloat("_FresnelPower", FresnelPower);
        ShieldMesh.material.SetColor("_MainColor", colors[activeShieldAmount - 1]);
        rotationSpeed = activeShieldAmount;
        ShieldLight.color = colors[activeShieldAmount - 1];
    }
}
