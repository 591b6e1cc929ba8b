/*
 * Spawns short-lived visual effects at positions sent over the VFX message bus. Muzzle and hit
 * effects come from dedicated pools built in Awake; each pool parents its instances under its own
 * transform, and these effects are raised by yOffset. The other effects, including death effects
 * supplied by the caller, come from a shared provider keyed by prefab and are placed exactly where
 * requested. Every spawned instance is a TurnOffAfterTime, so it switches itself off after its
 * timer. Unity runs Awake before OnEnable, so the pools exist before any message can arrive.
 */
using Core.Creation;
using TeppichsTools.Creation;
using TeppichsTools.Creation.Pools;
using UnityEngine;
using UnityEngine.Serialization;

namespace Pawn.Spawning
{
	public class VfxSpawner : MonoBehaviour
	{
		/// <summary>
		/// Effect prefabs. The eight that have a matching parent transform below get dedicated
		/// pools, and the handlers reach the others through the shared provider.
		/// </summary>
		[SerializeField] private TurnOffAfterTime laserMuzzle;
		[SerializeField] private TurnOffAfterTime laserHit;
		[SerializeField] private TurnOffAfterTime gunMuzzle;
		[SerializeField] private TurnOffAfterTime gunHit;
		[SerializeField] private TurnOffAfterTime photonBlasterMuzzle;
		[SerializeField] private TurnOffAfterTime photonBlasterHit;
		[SerializeField] private TurnOffAfterTime gatlingImpactHit;
		[SerializeField] private TurnOffAfterTime plasmaNovaHit;
		[SerializeField] private TurnOffAfterTime playerDeathExplosion;
		[SerializeField] private TurnOffAfterTime bossDeathExplosion;
		[SerializeField] private TurnOffAfterTime pickupXP;
		/// <summary>
		/// FormerlySerializedAs keeps values that were saved under the old field name assigned to
		/// this field.
		/// </summary>
		[FormerlySerializedAs("pickupGold")] [SerializeField] private TurnOffAfterTime pickupCurrency;
		[SerializeField] private TurnOffAfterTime pickupHealth;
		[SerializeField] private TurnOffAfterTime enemySpawn;
		[SerializeField] private TurnOffAfterTime enemyWipe;
		[SerializeField] private TurnOffAfterTime currencyXpBoost;

		/// <summary>
		/// Parents for the instances of the dedicated pools, paired by name with the prefabs above.
		/// </summary>
		[SerializeField] private Transform laserMuzzleParent;
		[SerializeField] private Transform laserHitParent;
		[SerializeField] private Transform gunMuzzleParent;
		[SerializeField] private Transform gunHitParent;
		[SerializeField] private Transform photonBlasterMuzzleParent;
		[SerializeField] private Transform photonBlasterHitParent;
		[SerializeField] private Transform gatlingImpactHitParent;
		[SerializeField] private Transform plasmaNovaHitParent;
		/// <summary>
		/// These are filled in Awake, one pool for each muzzle or hit effect.
		/// </summary>
		private PrefabObjectPool<TurnOffAfterTime> gunHitPool;
		private PrefabObjectPool<TurnOffAfterTime> gunMuzzlePool;
		private PrefabObjectPool<TurnOffAfterTime> laserHitPool;
		private PrefabObjectPool<TurnOffAfterTime> laserMuzzlePool;
		private PrefabObjectPool<TurnOffAfterTime> photonBlasterHitPool;
		private PrefabObjectPool<TurnOffAfterTime> photonBlasterMuzzlePool;
		private PrefabObjectPool<TurnOffAfterTime> gatlingImpactHitPool;
		private PrefabObjectPool<TurnOffAfterTime> plasmaNovaHitPool;

		/// <summary>
		/// Upward shift, applied only to effects from the dedicated pools.
		/// </summary>
		[SerializeField] [Range(0f, 2f)] private float yOffset = 1f;

		private void Awake()
		{
			laserMuzzlePool        = new PrefabObjectPool<TurnOffAfterTime>(laserMuzzle, laserMuzzleParent);
			laserHitPool           = new PrefabObjectPool<TurnOffAfterTime>(laserHit, laserHitParent);
			gunMuzzlePool          = new PrefabObjectPool<TurnOffAfterTime>(gunMuzzle, gunMuzzleParent);
			gunHitPool             = new PrefabObjectPool<TurnOffAfterTime>(gunHit, gunHitParent);
			photonBlasterMuzzlePool = new PrefabObjectPool<TurnOffAfterTime>(photonBlasterMuzzle, photonBlasterMuzzleParent);
			photonBlasterHitPool    = new PrefabObjectPool<TurnOffAfterTime>(photonBlasterHit, photonBlasterHitParent);
			gatlingImpactHitPool    = new PrefabObjectPool<TurnOffAfterTime>(gatlingImpactHit, gatlingImpactHitParent);
			plasmaNovaHitPool       = new PrefabObjectPool<TurnOffAfterTime>(plasmaNovaHit, plasmaNovaHitParent);
		}

		/// <summary>
		/// Each subscription here has a matching removal in OnDisable, so a disabled spawner stops
		/// reacting and leaves no handlers behind on the bus.
		/// </summary>
		private void OnEnable()
		{
			VfxMessageBus.SpawnLaserMuzzle            += SpawnLaserMuzzle;
			VfxMessageBus.SpawnLaserHit               += SpawnLaserHit;
			VfxMessageBus.SpawnGunMuzzle              += SpawnGunMuzzle;
			VfxMessageBus.SpawnGunHit                 += SpawnGunHit;
			VfxMessageBus.SpawnPhotonBlasterMuzzle    += SpawnPhotonBlasterMuzzle;
			VfxMessageBus.SpawnPhotonBlasterHit       += SpawnPhotonBlasterHit;
			VfxMessageBus.SpawnGatlingImpactHit       += SpawnGatlingImpactHit;
			VfxMessageBus.SpawnPlasmaNovaHit          += SpawnPlasmaNovaHit;
			VfxMessageBus.SpawnPlayerDeathExplosion   += SpawnPlayerDeathExplosion;
			VfxMessageBus.SpawnDeathVfx               += SpawnVfx;
			VfxMessageBus.SpawnPickupXP               += SpawnPickupXP;
			VfxMessageBus.SpawnPickupCurrency         += SpawnPickupCurrency;
			VfxMessageBus.SpawnPickupHealth           += SpawnPickupHealth;
			VfxMessageBus.SpawnEnemySpawn             += SpawnEnemySpawn;
			VfxMessageBus.SpawnEnemyWipe              += SpawnEnemyWipe;
			VfxMessageBus.SpawnCurrencyXpBoost        += SpawnCurrencyXpBoost;
		}

		private void OnDisable()
		{
			VfxMessageBus.SpawnLaserMuzzle            -= SpawnLaserMuzzle;
			VfxMessageBus.SpawnLaserHit               -= SpawnLaserHit;
			VfxMessageBus.SpawnGunMuzzle              -= SpawnGunMuzzle;
			VfxMessageBus.SpawnGunHit                 -= SpawnGunHit;
			VfxMessageBus.SpawnPhotonBlasterMuzzle    -= SpawnPhotonBlasterMuzzle;
			VfxMessageBus.SpawnPhotonBlasterHit       -= SpawnPhotonBlasterHit;
			VfxMessageBus.SpawnGatlingImpactHit       -= SpawnGatlingImpactHit;
			VfxMessageBus.SpawnPlasmaNovaHit          -= SpawnPlasmaNovaHit;
			VfxMessageBus.SpawnPlayerDeathExplosion   -= SpawnPlayerDeathExplosion;
			VfxMessageBus.SpawnDeathVfx               -= SpawnVfx;
			VfxMessageBus.SpawnPickupXP               -= SpawnPickupXP;
			VfxMessageBus.SpawnPickupCurrency         -= SpawnPickupCurrency;
			VfxMessageBus.SpawnPickupHealth           -= SpawnPickupHealth;
			VfxMessageBus.SpawnEnemySpawn             -= SpawnEnemySpawn;
			VfxMessageBus.SpawnEnemyWipe              -= SpawnEnemyWipe;
			VfxMessageBus.SpawnCurrencyXpBoost        -= SpawnCurrencyXpBoost;
		}

		private void SpawnLaserMuzzle(Vector3 position, Quaternion rotation)
		{
			SpawnVfxFromPool(laserMuzzlePool, position, rotation);
		}

		private void SpawnLaserHit(Vector3 position, Quaternion rotation)
		{
			SpawnVfxFromPool(laserHitPool, position, rotation);
		}

		private void SpawnGunMuzzle(Vector3 position, Quaternion rotation)
		{
			SpawnVfxFromPool(gunMuzzlePool, position, rotation);
		}

		private void SpawnGunHit(Vector3 position, Quaternion rotation)
		{
			SpawnVfxFromPool(gunHitPool, position, rotation);
		}

		private void SpawnPhotonBlasterMuzzle(Vector3 position, Quaternion rotation)
		{
			SpawnVfxFromPool(photonBlasterMuzzlePool, position, rotation);
		}

		private void SpawnPhotonBlasterHit(Vector3 position, Quaternion rotation)
		{
			SpawnVfxFromPool(photonBlasterHitPool, position, rotation);
		}
		
		/// <summary>
		/// The gatling and plasma nova hits pass a uniform scale chosen by the caller. The other
		/// handlers keep the default of 1.
		/// </summary>
		private void SpawnGatlingImpactHit(Vector3 position, Quaternion rotation, float scale)
		{
			SpawnVfxFromPool(gatlingImpactHitPool, position, rotation, scale);
		}

		private void SpawnPlasmaNovaHit(Vector3 position, Quaternion rotation, float scale)
		{
			SpawnVfxFromPool(plasmaNovaHitPool, position, rotation, scale);
		}
		
		private void SpawnPlayerDeathExplosion(Vector3 position, Quaternion rotation)
		{
			SpawnVfxFromPoolProvider(playerDeathExplosion, position, rotation);
		}

		/// <summary>
		/// Unlike the fixed handlers, this one receives its prefab with the message, so any death
		/// effect can be spawned through the shared provider.
		/// </summary>
		private void SpawnVfx(Vector3 position, Quaternion rotation, TurnOffAfterTime vfx)
		{
			SpawnVfxFromPoolProvider(vfx, position, rotation);
		}
		
		private void SpawnPickupXP(Vector3 position, Quaternion rotation)
		{
			SpawnVfxFromPoolProvider(pickupXP, position, rotation);
		}

		private void SpawnPickupCurrency(Vector3 position, Quaternion rotation)
		{
			SpawnVfxFromPoolProvider(pickupCurrency, position, rotation);
		}

		private void SpawnPickupHealth(Vector3 position, Quaternion rotation)
		{
			SpawnVfxFromPoolProvider(pickupHealth, position, rotation);
		}

		private void SpawnEnemySpawn(Vector3 position, Quaternion rotation)
		{
			SpawnVfxFromPoolProvider(enemySpawn, position, rotation);
		}
		
		private void SpawnEnemyWipe(Vector3 position, Quaternion rotation)
		{
			SpawnVfxFromPoolProvider(enemyWipe, position, rotation);
		}

		private void SpawnCurrencyXpBoost(Vector3 position, Quaternion rotation)
		{
			SpawnVfxFromPoolProvider(currencyXpBoost, position, rotation);
		}

		/// <summary>
		/// Takes the next instance for this prefab from the singleton provider and places it at the
		/// exact position given, with no offset added.
		/// </summary>
		private void SpawnVfxFromPoolProvider(TurnOffAfterTime prefab, Vector3 position, Quaternion rotation, float scale = 1f)
		{
			var vfxTransform = Singleton<PrefabObjectPoolProvider<TurnOffAfterTime>>.Instance.Next(prefab).transform;
			vfxTransform.position = position;
			vfxTransform.rotation = rotation;
			// Scale is written on every spawn, in both spawn methods, because a reused instance
			// would otherwise carry the scale from its previous use.
			vfxTransform.localScale = new Vector3(scale, scale, scale);
		}

		/// <summary>
		/// Places the next instance from the pool, lifted by yOffset: with yOffset 1, a request at
		/// (2, 0, 3) lands at (2, 1, 3). Scale is set on all three axes, so 0.5 halves the effect
		/// evenly.
		/// </summary>
		private void SpawnVfxFromPool<T>(PrefabObjectPool<T> pool, Vector3 position, Quaternion rotation, float scale = 1f)
			where T : MonoBehaviour
		{
			var vfxTransform = pool.Next().transform;
			vfxTransform.position = position + yOffset * Vector3.up;
			vfxTransform.rotation = rotation;
			vfxTransform.localScale = new Vector3(scale, scale, scale);
		}
	}
}
