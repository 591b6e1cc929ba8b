/*
 * Instant effect that calls Wipe on every collected enemy not tagged miniboss or boss, after
 * requesting an enemy-wipe visual two units in front of the main camera. The receiver is not used.
 */
using System.Collections.Generic;
using System.Linq;
using Pawn.Enemies;
using Pawn.Spawning;
using UnityEngine;

namespace Pawn.Effects.ConcreteEffects
{
    [System.Serializable]
    public class WipeAllEnemiesInstantEffect : CommandPattern.InstantEffect
    {
        public override CommandPattern.Effect CreateDuplicate() => new WipeAllEnemiesInstantEffect();

        public override void Execute(IEffectReceiver receiver)
        {
            // The filtered list is built before any Wipe call, so the loop doesn't iterate the
            // collector while enemies are wiped.
            var enemies = new List<Enemy>(Collector<Enemy>.collection.Where(x =>
                !x.EnemyTags.ToList().Contains((int)EnemyTag.Miniboss) &&
                !x.EnemyTags.ToList().Contains((int)EnemyTag.Boss)));
            
            // Camera.main is null when no camera is tagged MainCamera, so a main camera must
            // exist.
            VfxMessageBus.InvokeSpawnEnemyWipe(Camera.main.transform.position + Camera.main.transform.forward * 2f, 
                Quaternion.identity);
            
            foreach (var enemy in enemies)
            {
                enemy.Wipe();
            }
        }
    }
}
