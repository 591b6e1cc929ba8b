/*
 * Deadeye boss: the normal attack fires a bullet from the muzzle along the boss's facing, and the
 * special attack is a laser. At special start, a pooled line telegraph is aimed from the muzzle.
 * At payload time, the telegraph is hidden and a pooled laser is spawned on the ground at the
 * muzzle. After delayBeforeRotation seconds, the boss turns toward the target and the laser is
 * moved to follow it each frame for the rest of laserDuration. OnDisable hides any telegraph so it
 * does not stay visible after the boss is gone.
 */
using System.Collections;
using Core.Creation;
using Pawn.Effects.Senders.Users;
using Pawn.Enemies.Vfx;
using Pawn.Player;
using Pawn.Spawning;
using Pawn.Stats;
using Pawn.Weapons;
using TeppichsTools.Creation;
using UnityEngine;

namespace Pawn.Enemies.Combat
{
    public class EnemyCombatBossDeadeye : EnemyCombatBoss
    {
        [Header("Normal Attack: Pew pew")]
        [SerializeField] private RememberingBullet bulletPrefab;
        
        [Header("Special Attack: Laser")]
        [SerializeField] private LaserRectangleShape laserPrefab;
        [SerializeField] private LineTelegraph lineTelegraphPrefab;
        [SerializeField] private Transform muzzleTransform;

        [SerializeField] private float projectileSpeed = 10.0f;
        [SerializeField] private float laserRotationSpeed = 10;
        [SerializeField] private float laserDuration = 5;
        [SerializeField] private float delayBeforeRotation = 1.5f;
        [SerializeField] private float laserAOEMultiplier = 2;
        [SerializeField] private float laserMaxRange = 100;

        private LineTelegraph lineTelegraph;

        private Vector3 MuzzlePosition => muzzleTransform.position;
        /// <summary>
        /// Muzzle position dropped to y = 0, so bullets and the laser start on the ground plane.
        /// </summary>
        private Vector3 MuzzlePositionGround => new Vector3(MuzzlePosition.x, 0, MuzzlePosition.z);
        /// <summary>
        /// Rotation looking from the grounded muzzle toward the target's position.
        /// </summary>
        public Quaternion ShootDirection
            => Quaternion.LookRotation(target.transform.position - MuzzlePositionGround);
        
        protected override void OnDisable()
        {
            base.OnDisable();

            if(lineTelegraph != null)
                lineTelegraph.gameObject.SetActive(false);
        }

        #region Normal Attack

        protected override void DeliverNormalAttackPayload(WeaponData weapon)
        {
            // Out of damage range, no bullet is spawned.
            if(!CheckTargetDamageRange())
                return;

            // The bullet travels along the boss's current rotation, not straight at the target.
            AbilityMessageBus.InvokeSpawnBullet(bulletPrefab,
                new ProjectileData(MuzzlePositionGround, transform.rotation, projectileSpeed,
                    EnemyStats.GetStatValue(StatName.Damage),
                    area: EnemyStats.GetStatValueOneNotZero(StatName.AreaOfEffect),
                    duration: EnemyStats.GetStatValueOneNotZero(StatName.Duration), isHostileToPlayer: true, willFadeWhenOutOfRange: true)
                );
        }

        #endregion
        
        #region Special Attack

        protected override void AtSpecialAttackStart()
        {
            base.AtSpecialAttackStart();

            attackingEnemy.isTurningBlocked = true;
            
            // The telegraph is kept in a field so DoSpecialDamage and OnDisable can hide it.
            lineTelegraph = Singleton<PrefabObjectPoolProvider<LineTelegraph>>.Instance.Next(lineTelegraphPrefab);
            lineTelegraph.transform.position = MuzzlePosition;
            lineTelegraph.transform.rotation = transform.rotation;
            lineTelegraph.OvershootTargetPosition(target.transform.position, 0.4f, laserMaxRange);
        }

        protected override void DoSpecialDamage()
        {
            lineTelegraph.gameObject.SetActive(false);
            
            var laser = Singleton<PrefabObjectPoolProvider<LaserRectangleShape>>.Instance.Next(laserPrefab);
            // Laser damage uses SpecialDamage, and its area is the AreaOfEffect stat scaled by
            // laserAOEMultiplier (default 2).
            laser.InjectData(new LaserRectangleShapeData
            {
                duration = laserDuration,
                range = laserMaxRange,
                damage = EnemyStats.GetStatValue(StatName.SpecialDamage),
                areaOfEffect = EnemyStats.GetStatValueOneNotZero(StatName.AreaOfEffect) * laserAOEMultiplier
            });
            laser.transform.position = MuzzlePositionGround;
            laser.transform.rotation = transform.rotation;
            
            StartCoroutine(DoControlledLaserRotation());
                
            IEnumerator DoControlledLaserRotation()
            {
                yield return new WaitForSeconds(delayBeforeRotation);

                // Rotation runs for the remainder of the laser's life: with the defaults, 5 − 1.5
                // = 3.5 seconds.
                var rotationTicker = new TeppichsTools.Time.Ticker(laserDuration - delayBeforeRotation);

                while (!rotationTicker.Tick(TeppichsTools.Time.TimeHelper.DeltaTime))
                {
                    // Turns the boss at most laserRotationSpeed radians per second; with 10 at 60
                    // fps, that is about 0.17 rad per frame. A magnitude delta of 0 keeps the
                    // forward vector unit length.
                    transform.rotation = Quaternion.LookRotation(
                        Vector3.RotateTowards(transform.forward, target.transform.position - transform.position,
                            laserRotationSpeed * TeppichsTools.Time.TimeHelper.DeltaTime, 0.0f));
                    // The laser is re-placed every frame to match the boss's new facing.
                    laser.transform.position = MuzzlePositionGround;
                    laser.transform.rotation = transform.rotation;
                    yield return null;
                }
            }
        }

        #endregion
    }
}
