/*
 * Scales and shows a telegraph for explosionDelay seconds, then takes an explosion VFX from the
 * pooled prefab provider and places it 7 units above this object. It then hides the telegraph and
 * invokes the callback.
 */
using System;
using System.Collections;
using Core.Creation;
using Pawn.Spawning;
using TeppichsTools.Creation;
using UnityEngine;

namespace Pawn.Enemies.Vfx
{
	public class RiftExplosionVfxController : MonoBehaviour
	{
		[SerializeField] private TurnOffAfterTime explosionVfxPrefab;
        [SerializeField] private float explosionDelay;
        [SerializeField] private GameObject telegraph;

        public void Launch(float range, Action callback)
        {
            StartCoroutine(ExplosionRoutine());
            
            IEnumerator ExplosionRoutine()
            {
                // The telegraph is scaled uniformly by range on all three axes.
                telegraph.transform.localScale = Vector3.one * range;
                telegraph.SetActive(true);
                yield return new WaitForSeconds(explosionDelay);

                var explosionVfx = Singleton<PrefabObjectPoolProvider<TurnOffAfterTime>>.Instance.Next(explosionVfxPrefab);
                explosionVfx.transform.position = transform.position + Vector3.up * 7;

                telegraph.SetActive(false);
                
                callback();
            }
        }
	}
}
