/*
 * The boss runs its special attack as a jump, driven by one coroutine. When the attack starts it
 * records the player's position and sets the jump animation. Delivering the payload starts the
 * coroutine, which flies the boss up and parks it off-screen. It then moves a telegraph onto the
 * player for a set time, holds that spot, drops onto it and applies critical damage to every
 * invoker the VFX instance's target finder returns. A single VFX instance is created in Awake and
 * reused for every attack, so Awake must run before any special attack.
 */
using UnityEngine;
using System.Collections;
using Audio;
using Pawn.Spawning;
using Pawn.Enemies.Vfx;
using Pawn.Effects;
using Pawn.Effects.ConcreteEffects;
using Pawn.Player;
using Pawn.Stats;
using TeppichsTools.Time;

namespace Pawn.Enemies.Combat
{
  public class EnemyCombatBossTyrant : EnemyCombatBoss
  {

    /// <summary>
    /// Height in world units that the takeoff climbs to and that the landing starts from above the
    /// target; the up and down speeds are derived from it.
    /// </summary>
    [SerializeField] private float maxHeight = 20;
    [SerializeField] private float takeoffDuration = 0.2f;
    [SerializeField] private float targetSeekingDuration = 2;
    [SerializeField] private float targetLockedDuration = 1.5f;
    [SerializeField] private float landingDuration = 0.2f;
    [SerializeField] private TyrantVfxController vfxPrefab;
    [SerializeField] private GameObject trail;
    [SerializeField] private float impactRecoveryDuration;
    private TyrantVfxController vfxInstance;

    private Vector3 targetPosition;
    /// <summary>
    /// Point far to the left where the boss is parked, out of view, while it is airborne.
    /// </summary>
    private readonly Vector3 OFFSCREEN_POSITION = Vector3.left * 10000;
    /// <summary>
    /// Speed that covers maxHeight in takeoffDuration seconds, e.g. 20 / 0.2 = 100 units per
    /// second; DownVelocity does the same with landingDuration.
    /// </summary>
    private float UpVelocity { get => maxHeight / takeoffDuration; }
    private float DownVelocity { get => maxHeight / landingDuration; }

    private void Awake ()
    {
      // Created once per boss, initialized with the special weapon's damage range and kept
      // inactive until the first attack activates it.
      vfxInstance = Instantiate(vfxPrefab);
      vfxInstance.Initialize(specialAttackWeaponData.damageRange);
      vfxInstance.gameObject.SetActive(false);
    }

    protected override void AtSpecialAttackStart ()
    {
      base.AtSpecialAttackStart();
      // Provisional target only; the coroutine overwrites it every frame while seeking.
      targetPosition = Player.Player.playerTransform.position;

      AnimationSetter.SetAnimationBool(animator, "AbilityJump", true);
    }

    protected override void DeliverSpecialAttackPayload ()
    {
      DoSpecialDamage();
    }

    protected override void DoSpecialDamage ()
    {
      StartCoroutine(DoSpecialAttack());
    }

    /// <summary>
    /// Attack procedure
    /// <list type="number">
    /// <item>Takeoff and leave sceen</item>
    /// <item>Seek player and show target position</item>
    /// <item>Fix target position</item>
    /// <item>Come back above target</item>
    /// <item>Hit</item>
    /// <item>Invoke damage and effects</item>
    /// </list>
    /// </summary>
    private IEnumerator DoSpecialAttack ()
    {
      vfxInstance.transform.position = transform.position;
      vfxInstance.gameObject.SetActive(true);
      vfxInstance.PlayTakeoffVfx(transform.position);

      movement.EnableNavMeshAgent(false);
      trail.SetActive(true);

      // Takeoff      
      while (transform.position.y < maxHeight)
      {
        // Rises each frame until y reaches maxHeight; Translate defaults to the object's local
        // space.
        transform.Translate(Vector3.up * UpVelocity * Time.deltaTime);
        yield return new WaitForEndOfFrame();
      }
      trail.SetActive(false);
      // Parking the boss off-screen hides it while the telegraph follows the player.
      transform.position = OFFSCREEN_POSITION;

      // Seak target
      Ticker targetSeekingTicker = new Ticker(targetSeekingDuration);
      // Seeking ends once the ticker reports that targetSeekingDuration has elapsed; the check
      // comes after the frame wait, so the telegraph is placed at least once.
      bool seeking = true;
      vfxInstance.ShowTelegraph();

      while (seeking)
      {
        targetPosition = Player.Player.playerTransform.position;
        vfxInstance.SetTelegraphPosition(targetPosition);

        yield return new WaitForEndOfFrame();
        seeking = !targetSeekingTicker.Tick(Time.deltaTime);
      }

      // The target is locked here, and the player has targetLockedDuration seconds before the boss
      // reappears above it.
      vfxInstance.transform.position = targetPosition;
      vfxInstance.ResetTelegraphPosition();
      yield return new WaitForSeconds(targetLockedDuration);

      // Attack come down
      transform.position = targetPosition + Vector3.up * maxHeight;
      vfxInstance.HideTelegraph();
      
      // Attack anim
      AnimationSetter.SetAnimationBool(animator, "AbilityJumpAttack", true);
      AudioMessageBus.InvokePlayAudioEvent(specialImpactAudio);
      trail.SetActive(true);

      while (transform.position.y > targetPosition.y)
      {
        // Falls from maxHeight above the target until at or below its height; any overshoot from
        // the last frame is removed when the position is snapped to targetPosition.
        transform.Translate(Vector3.down * DownVelocity * Time.deltaTime);
        yield return new WaitForEndOfFrame();
      }

      // Deliver payload
      vfxInstance.PlayLandingVfx();
      transform.position = targetPosition;
      movement.EnableNavMeshAgent(true);
      
      // Invoke Effects
      var invokers = vfxInstance.targetFinder.FindTargets();
      foreach (EffectInvoker invoker in invokers)
      {
        // Each invoker found at the landing point gets a critical damage effect sized by the
        // SpecialDamage stat.
        invoker.AddEffect(new CriticalDamageEffect(statContainer.GetStatValueOne(StatName.SpecialDamage)));
      }

      // reduce anim to normal attack
      AnimationSetter.SetAnimationBool(animator, "AbilityJump", false);
      AnimationSetter.SetAnimationBool(animator, "AbilityJumpAttack", false);

      // Since cooldown has already started, make sure Tyrant does not attack before the hit
      attackingEnemy.AddMovementBlock();
      // The block lasts impactRecoveryDuration seconds, which is zero unless it is set in the
      // inspector.
      yield return new WaitForSeconds(impactRecoveryDuration);
      attackingEnemy.RemoveMovementBlock();
      trail.SetActive(false);

    }
  }
}
