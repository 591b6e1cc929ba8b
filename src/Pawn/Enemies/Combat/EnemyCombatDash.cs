/*
 * The enemy charges in a straight line. AtAttackStart adds a duplicated modifier effect and aims
 * past the target by overshootDistance, cutting the path short at the first obstacle. It then
 * faces that way, locks turning, disables the NavMeshAgent and shows a rectangle telegraph.
 * DeliverPayload hides the telegraph, re-enables the agent and starts the Dash coroutine, which
 * moves each frame for DashDuration, damages the target at most once and knocks back invokers the
 * circle finder returns. At the end of the dash the modifier is removed and turning is unlocked.
 */
using Core;
using Core.Creation;
using Pawn.Effects;
using Pawn.Effects.CommandPattern;
using Pawn.Effects.ConcreteEffects;
using Pawn.Effects.TargetFinders;
using Pawn.Enemies.Vfx;
using Pawn.Player;
using Pawn.Spawning;
using System.Collections;
using System.Linq;
using TeppichsTools.Creation;
using UnityEngine;
using UnityEngine.AI;

namespace Pawn.Enemies.Combat
{
  public class EnemyCombatDash : EnemyCombat
  {
    private Vector3 targetPosition;

    private float DashDistance => dashVector.magnitude;
    private float DashDuration => DashDistance / dashSpeed;

    [SerializeField, Range(0.1f, 50f)] private float dashSpeed = 15f;
    [SerializeField, Range(0f, 30f)] private float overshootDistance = 10f;
    private Vector3 dashVector;
    private Vector3 DashDestinationWithoutWalls => targetPosition + transform.forward * overshootDistance;

    [SerializeField] private RectTelegraphScaler telegraphPrefab;
    private RectTelegraphScaler telegraph;
    [SerializeField] private TurnOffAfterTime dashVfxPrefab;
    [SerializeField] private PermanentModifierEffect dashModifiers;
    private Effect dashEffects;
    [SerializeField] private NavMeshAgent agent;
    private bool IsDashing => dashCoroutine != null;

    [SerializeField] private CircleAreaTargetFinder circleAreaTargetFinder;
    [Tooltip("Knockback against enemies"), SerializeField] private KnockbackData knockbackAgainstEnemies = new KnockbackData();
    Coroutine dashCoroutine;
    private bool hasHitPlayerThisAttack;

    /// <summary>
    /// Taken from the dashVector last computed in AtAttackStart.
    /// </summary>
    protected override float GetAttackDuration (WeaponData weapon)
    {
      return DashDuration;
    }

    protected override float GetAttackCooldown (WeaponData weapon)
    {
      // The cooldown includes the dash time, e.g. attackCooldown 2 with a 1-second dash gives 3
      // seconds.
      return weapon.attackCooldown + GetAttackDuration(weapon);
    }

    protected override void OnValidate ()
    {
      base.OnValidate();
      agent = GetComponent<NavMeshAgent>();
      circleAreaTargetFinder = GetComponent<CircleAreaTargetFinder>();
    }

    protected override void OnDisable ()
    {
      base.OnDisable();
      // Resets dash state so a disabled enemy is not left with turning locked, its agent off or
      // its telegraph visible.
      dashCoroutine = null;
      agent.enabled = true;
      attackingEnemy.isTurningBlocked = false;
      if (telegraph) telegraph.gameObject.SetActive(false);
    }

    protected override void AtAttackStart ()
    {
      // A fresh copy for each attack, so the instance removed at the end of the dash is the one
      // added here.
      dashEffects = dashModifiers.CreateDuplicate();
      attackingEnemy.effectInvoker.AddEffect(dashEffects);
      targetPosition = target.transform.position;
      dashVector = DashDestinationWithoutWalls - transform.position;
      // An obstacle hit cuts the dash short at the hit point, which also shortens the telegraph
      // and DashDuration.
      if (Physics.Raycast(transform.position, dashVector.normalized, out RaycastHit hitInfo, DashDistance, (int)LayerMaskProvider.ObstacleLayerMask))
      {
        dashVector = hitInfo.point - transform.position;
      }

      movement.LookInto(dashVector.normalized);
      attackingEnemy.isTurningBlocked = true;
      agent.enabled = false;

      telegraph = Singleton<PrefabObjectPoolProvider<RectTelegraphScaler>>.Instance.Next(telegraphPrefab);
      // The telegraph is twice damageRange wide and as long as the clipped dash, and it sits 0.2
      // units above the enemy's position.
      telegraph.ChangeToScale(2 * weaponData.damageRange, DashDistance);
      telegraph.transform.rotation = transform.rotation;
      telegraph.transform.position = transform.position + Vector3.up * 0.2f;
    }

    protected override void DeliverPayload (WeaponData weapon)
    {
      telegraph.gameObject.SetActive(false);
      hasHitPlayerThisAttack = false;
      agent.enabled = true;
      var dashVfx = Singleton<PrefabObjectPoolProvider<TurnOffAfterTime>>.Instance.Next(dashVfxPrefab);
      dashVfx.transform.rotation = transform.rotation;

      dashCoroutine = StartCoroutine(Dash(dashVfx));
    }

    private IEnumerator Dash (TurnOffAfterTime dashVfx)
    {
      float dashTimer = 0f;
      while(dashTimer < DashDuration)
      {
        dashTimer += Time.deltaTime;
        
        // Only the horizontal components steer; normalizing leaves dashSpeed as the only source of
        // speed.
        Vector2 dashVector2 = new Vector2(dashVector.x, dashVector.z).normalized;
        movement.Move(dashVector2, dashSpeed, false);
        dashVfx.transform.position = transform.position + Vector3.up;

        // The target takes damage at most once per dash; base.DeliverPayload is called to skip
        // this override, which would start another dash.
        if(!hasHitPlayerThisAttack && CheckTargetDamageRange())
        {
          hasHitPlayerThisAttack = true;
          base.DeliverPayload(weaponData);
        }

        var overlappingEffectInvokers = circleAreaTargetFinder.FindTargetsWithoutSelf().ToList();
        foreach(var effectInvoker in overlappingEffectInvokers)
        {
          var knockbackDirection = transform.right;
          // Each overlapping invoker is pushed to the side of the enemy's right axis it lies on;
          // dot 0 counts as the right side.
          if (Vector3.Dot((effectInvoker.transform.position - transform.position).normalized, transform.right) < 0)
          {
            knockbackDirection *= -1;
          }
          effectInvoker.AddEffect(new KnockbackEffect(knockbackAgainstEnemies.duration, knockbackAgainstEnemies.velocity, knockbackDirection));
        }

        yield return new WaitForEndOfFrame();
      }
      hasHitPlayerThisAttack = false;
      attackingEnemy.effectInvoker.RemoveEffect(dashEffects);
      attackingEnemy.isTurningBlocked = false;
    }
  }
}
