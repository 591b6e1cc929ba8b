/*
 * An expanding burst: the VFX and the circle target finder's radius grow from 0 to the given range
 * at burstSpeed per second. The callback runs once, the first time the player is the first target
 * found, and the object turns off one second after the growth ends.
 */
using System;
using System.Collections;
using System.Linq;
using Pawn.Effects;
using Pawn.Effects.TargetFinders;
using Pawn.Player;
using UnityEngine;
using UnityEngine.VFX;

namespace Pawn.Enemies.Vfx
{
	public class ParasiteBurstVfxController : MonoBehaviour
	{
		[SerializeField] private VisualEffect visualEffect;
		[SerializeField] private float burstSpeed = 3f;
		[SerializeField] private float burstRange = 3f;
		[SerializeField] private CircleAreaTargetFinder targetFinder;
		
		private bool hasHitPlayer;
		
		private EffectInvoker CurrentTarget => targetFinder.FindTargets().FirstOrDefault();
        
		public void Launch(Vector3 position, float range, Action callback)
		{
			transform.position = position;
			targetFinder.range = 0f;
			burstRange = range;
			hasHitPlayer = false;
			
			visualEffect.SetFloat("MaxRadius", burstRange);
			visualEffect.SetFloat("Speed", burstSpeed);
			visualEffect.Play();
			StartCoroutine(ExecuteBurst());
            
			IEnumerator ExecuteBurst()
			{
				// Example: speed 3 and range 6 take about 2 seconds; the Min keeps the last step
				// from passing the range.
				while (targetFinder.range < burstRange)
				{
					targetFinder.range += burstSpeed * Time.deltaTime;
					targetFinder.range = Mathf.Min(targetFinder.range, burstRange);
					
					// hasHitPlayer limits the callback to one call per Launch, and only the first
					// target found is compared.
					if (!hasHitPlayer && CurrentTarget == Player.Player.player.effectInvoker)
					{
						hasHitPlayer = true;
						callback();
					}
                    
					yield return null;
				}
                
				yield return new WaitForSeconds(1f);
				gameObject.SetActive(false);
			}
		}
	}
}
