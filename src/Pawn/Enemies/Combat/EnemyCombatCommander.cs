/*
 * The commander switches between normal hits and a special dash attack. A warm-up coroutine
 * started in OnEnable, and a cooldown coroutine after each special attack, keep
 * specialAttackCooldownRoutine non-null until they finish. Once it is null and no attack is
 * running, the mode becomes Special. In Special mode AtAttackStart aims a dash at the target, cut
 * short at obstacles, and shows a rectangle telegraph. DeliverPayload then starts a dash, during
 * which the commander is invulnerable, damages the target once and knocks back overlapping
 * invokers. After `dashes` dashes SpecialAttackEnded resets the mode, the dash counter and
 * turning.
 */
using Audio;
using Core;
using Core.Creation;
using Pawn.Effects;
using Pawn.Effects.CommandPattern;
using Pawn.Effects.ConcreteEffects;
using Pawn.Effects.Senders.Users;
using Pawn.Effects.TargetFinders;
using Pawn.Enemies.Vfx;
using Pawn.Player;
using Pawn.Spawning;
using System.Collections;
using System.Linq;
using TeppichsTools.Creation;
using UnityEngine;

namespace Pawn.Enemies.Combat
{
  public class EnemyCombatCommander : EnemyCombat
  {
    /// <summary>
    /// Exposes the special weapon's data while in Special mode and the normal weapon's data
    /// otherwise.
    /// </summary>
    public override WeaponData CurrentWeapon => specialAttackMode == Mode.Special ? specialAttackWeaponData : weaponData;
    private bool IsSpecialAttackOnCooldown => specialAttackCooldownRoutine != null;
    /// <summary>
    /// Pushes the endpoint past the target along the facing direction, e.g. facing a target 5 units
    /// away with overshootDistance 10 puts it 15 units ahead.
    /// </summary>
    private Vector3 DashDestinationWithoutWalls => targetPosition + transform.forward * overshootDistance;
    private float DashDistance => dashVector.magnitude;
    /// <summary>
    /// Dash time from length and speed: a 15-unit dash at dashSpeed 10 lasts 1.5 seconds.
    /// </summary>
    private float DashDuration => DashDistance / dashSpeed;
    private bool IsDashing => dashCoroutine != null;

    [SerializeField] private WeaponData specialAttackWeaponData = new WeaponData();
    [SerializeField, Range(0f, 10f)] private float specialWarmupTime = 5f;
    [SerializeField] private AudioClip specialWindupClip;
    [SerializeField] private AudioClip specialImpactClip;
    [SerializeField] private AudioEvent specialWindupAudio;
    [SerializeField] private AudioEvent specialImpactAudio;

    Coroutine specialAttackCooldownRoutine;
    private Mode specialAttackMode;
    enum Mode { Normal, Special }
    private Vector3 targetPosition;

    [SerializeField] private RectTelegraphScaler telegraphPrefab;
    private RectTelegraphScaler telegraph;
    [SerializeField] private TurnOffAfterTime dashVfxPrefab;
    [Header("Dash")]
    [SerializeField] private float dashSpeed = 10f;
    [SerializeField] private float overshootDistance = 10f;
    [SerializeField] private KnockbackData knockbackData = new KnockbackData();
    [SerializeField] private CircleAreaTargetFinder circleAreaTargetFinder;
    private Vector3 dashVector;
    private Vector3 dashDestination;
    Coroutine dashCoroutine;
    [SerializeField] private int dashes = 3;
    private bool hasHitPlayerThisAttack;
    private int currentDashCount = 0;
    private InvulnerablePermanentEffect invulnerablePermanentEffect;

    protected override void OnValidate ()
    {
      base.OnValidate();
      circleAreaTargetFinder = GetComponent<CircleAreaTargetFinder>();
      movement = GetComponent<Movement>();
    }

    private void OnEnable ()
    {
      invulnerablePermanentEffect = new InvulnerablePermanentEffect();
      // While this warm-up coroutine is stored, the special attack counts as on cooldown, which
      // delays the first special.
      specialAttackCooldownRoutine = StartCoroutine(SpecialWarmUp(specialWarmupTime));
    }

    private IEnumerator SpecialWarmUp (float warmUp)
    {
      yield return new WaitForSeconds(warmUp);
      specialAttackCooldownRoutine = null;
      // If an attack is running, the switch to Special waits for AtAttackEnd.
      if (!IsAttacking) specialAttackMode = Mode.Special;
    }

    protected override void AtAttackStart ()
    {
      if (specialAttackMode == Mode.Special)
      {
        attackingEnemy.isTurningBlocked = true;
        targetPosition = target.transform.position;
        dashVector = DashDestinationWithoutWalls - transform.position;
        // An obstacle hit shortens the dash to the hit point, so the telegraph length and
        // DashDuration both stop at the first obstacle.
        if (Physics.Raycast(transform.position, dashVector.normalized, out RaycastHit hitInfo, DashDistance, (int)LayerMaskProvider.ObstacleLayerMask))
        {
          dashVector = hitInfo.point - transform.position;
        }

        // The pooled telegraph takes its width from the normal weaponData's damageRange and its
        // length from the clipped dash distance, and it is placed and turned like the commander.
        telegraph = Singleton<PrefabObjectPoolProvider<RectTelegraphScaler>>.Instance.Next(telegraphPrefab);
        telegraph.ChangeToScale(weaponData.damageRange, DashDistance);
        telegraph.transform.position = transform.position;
        telegraph.transform.rotation = transform.rotation;
        AudioMessageBus.InvokePlayAudioEvent(specialWindupAudio);
      }
    }

    protected override void AtAttackEnd ()
    {
      if (!IsSpecialAttackOnCooldown) specialAttackMode = Mode.Special;
    }

    protected void SpecialAttackEnded ()
    {
      // Leaves Special mode only if the special is still on cooldown; otherwise the next attack is
      // special again.
      specialAttackMode = (IsSpecialAttackOnCooldown) ? Mode.Normal : Mode.Special;
      currentDashCount = 0;
      attackingEnemy.isTurningBlocked = false;
    }

    protected override void StartCooldown (float duration)
    {
      if (specialAttackMode == Mode.Special)
      {
        // In Special mode the requested duration is ignored: the special weapon's speed-adjusted
        // duration is used, and the special cooldown coroutine starts alongside it.
        var cooldown = specialAttackWeaponData.SpeedAdjustedDuration;
        base.StartCooldown(cooldown);
        specialAttackCooldownRoutine = StartCoroutine(SpecialAttackCooldown());
        return;
      }
      base.StartCooldown(duration);
    }

    private IEnumerator SpecialAttackCooldown ()
    {
      yield return new WaitForSeconds(specialAttackWeaponData.attackCooldown);
      specialAttackCooldownRoutine = null;
      if (!IsAttacking) specialAttackMode = Mode.Special;
    }

    protected override void DeliverPayload (WeaponData weapon)
    {
      if (specialAttackMode == Mode.Special)
      {
        AudioMessageBus.InvokePlayAudioEvent(specialImpactAudio);
        StartDash();
        return;
      }

      // Normal attacks land only if the target is still within damage range.
      if (CheckTargetDamageRange()) base.DeliverPayload(weapon);
    }

    public void StartDash ()
    {
      // The same effect instance is added here and removed after the dash loop, so invulnerability
      // lasts exactly one dash.
      attackingEnemy.effectInvoker.AddEffect(invulnerablePermanentEffect);
      telegraph.gameObject.SetActive(false);
      hasHitPlayerThisAttack = false;
      dashCoroutine = StartCoroutine(Dash());
    }

    private IEnumerator Dash ()
    {
      var dashVfx = Singleton<PrefabObjectPoolProvider<TurnOffAfterTime>>.Instance.Next(dashVfxPrefab);
      dashVfx.transform.rotation = transform.rotation;
      float dashTimer = 0f;
      while (dashTimer < DashDuration)
      {
        dashTimer += Time.deltaTime;
        
        // Only the horizontal components steer; normalizing leaves dashSpeed as the only source of
        // speed.
        Vector2 dashVector2 = new Vector2(dashVector.x, dashVector.z).normalized;
        movement.Move(dashVector2, dashSpeed, false);
        dashVfx.transform.position = transform.position + Vector3.up;

        // Hits the target at most once per dash with the normal weaponData; calling base directly
        // skips this class's override, which would start another dash.
        if (!hasHitPlayerThisAttack && CheckTargetDamageRange())
        {
          hasHitPlayerThisAttack = true;
          base.DeliverPayload(weaponData);
        }

        var overlappingEffectInvokers = circleAreaTargetFinder.FindTargetsWithoutSelf().ToList();
        foreach (var effectInvoker in overlappingEffectInvokers)
        {
          // Pushes each overlapping invoker sideways, toward whichever side of the commander's
          // right axis it lies on; one exactly on the forward line (dot 0) goes right.
          var knockbackDirection = transform.right;
          if (Vector3.Dot((effectInvoker.transform.position - transform.position).normalized, transform.right) < 0)
          {
            knockbackDirection *= -1;
          }
          effectInvoker.AddEffect(new KnockbackEffect(knockbackData.duration, knockbackData.velocity, knockbackDirection));
        }

        yield return new WaitForEndOfFrame();
      }

      hasHitPlayerThisAttack = false;
      attackingEnemy.effectInvoker.RemoveEffect(invulnerablePermanentEffect);
      // Only the dash that brings the count to `dashes` ends the special attack; earlier dashes
      // leave Special mode set, so the next attack dashes again.
      currentDashCount++;
      if (currentDashCount >= dashes)
      {
        SpecialAttackEnded();
      }
    }
  }
}
