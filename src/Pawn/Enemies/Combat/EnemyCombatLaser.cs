/*
 * The laser enemy telegraphs, then fires a pooled laser. AtAttackStart locks turning, puts a line
 * telegraph at the muzzle aimed past the target up to laserMaxRange and plays an anticipation
 * sound. DeliverPayload hides the telegraph and spawns the laser at the muzzle projected to y = 0,
 * carrying damage and area from the enemy's stats. AtAttackEnd unlocks turning, and OnDisable
 * hides any telegraph still showing.
 */
using Audio;
using Core;
using Core.Creation;
using Pawn.Effects;
using Pawn.Effects.Senders.Users;
using Pawn.Enemies.Vfx;
using Pawn.Player;
using TeppichsTools.Creation;
using UnityEngine;

namespace Pawn.Enemies.Combat
{
  public class EnemyCombatLaser : EnemyCombat
  {
    [SerializeField] private LaserRectangleShape laserPrefab;
    [SerializeField] private float laserMaxRange = 40f;
    [SerializeField] private float laserDuration = 0.25f;
    [SerializeField] private float laserTelegraphWidth = 0.1f;
    [SerializeField] private Vector3 muzzleOffset = new Vector3(0f, 0f, 0.75f);
    [SerializeField] private LineTelegraph lineTelegraphPrefab;
    [SerializeField] private AudioEvent anticipationSound;
    private LineTelegraph lineTelegraph;
    /// <summary>
    /// The offset rotates with the enemy, so the default puts the muzzle 0.75 units in front of its
    /// centre.
    /// </summary>
    private Vector3 MuzzlePosition => transform.position + transform.rotation * muzzleOffset;
    private Vector3 MuzzlePositionGround => new Vector3(MuzzlePosition.x, 0, MuzzlePosition.z);

    protected override void OnDisable ()
    {
      base.OnDisable();
      if (lineTelegraph != null)
      {
        lineTelegraph.gameObject.SetActive(false);
      }
    }

    protected override void AtAttackStart ()
    {
      attackingEnemy.isTurningBlocked = true;
      lineTelegraph = Singleton<PrefabObjectPoolProvider<LineTelegraph>>.Instance.Next(lineTelegraphPrefab);
      lineTelegraph.transform.position = MuzzlePosition;
      lineTelegraph.transform.rotation = transform.rotation;

      lineTelegraph.OvershootTargetPosition(target.transform.position, 0.2f, laserMaxRange);
      AudioMessageBus.InvokePlayAudioEvent(anticipationSound);
    }

    protected override void DeliverPayload (WeaponData weapon)
    {
      lineTelegraph.gameObject.SetActive(false);

      var laser = Singleton<PrefabObjectPoolProvider<LaserRectangleShape>>.Instance.Next(laserPrefab);
      laser.InjectData(new LaserRectangleShapeData
      {
        duration = laserDuration,
        range = laserMaxRange,
        damage = EnemyStats.GetStatValue(Stats.StatName.Damage),
        areaOfEffect = EnemyStats.GetStatValueOneNotZero(Stats.StatName.AreaOfEffect)
      });

      // Dropped to ground height, while the telegraph stays at the full muzzle height.
      laser.transform.position = MuzzlePositionGround;
      // Turning has been blocked since AtAttackStart, so this rotation matches the telegraph's
      // direction.
      laser.transform.rotation = transform.rotation;
    }

    protected override void AtAttackEnd ()
    {
      attackingEnemy.isTurningBlocked = false;
    }
  }
}
