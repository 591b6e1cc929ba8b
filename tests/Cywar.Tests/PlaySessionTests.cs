/*
 * Runs the assembled play scene end to end. Static bus handlers count enemy deaths and damage
 * events flagged as hitting the player, and two touches form a drag to the right. After fifteen
 * seconds the test expects one weapon, a moved player, kills and lost health.
 */
using Core.Messaging;
using Cywar.Example;
using Pawn.Spawning;
using Pawn.Stats;
using UnityEngine;
using Xunit;

namespace Cywar.Tests
{
    public class PlaySessionTests : SceneTest
    {
        [Fact]
        public void ThePlaySceneRunsASessionInWhichTheStartWeaponKillsAndEnemiesHurtThePlayer()
        {
            int kills = 0, hitsOnPlayer = 0;
            GameplayMessageBus.EnemyDeath += () => kills++;
            MessageBus.OnDamage += (position, amount, isCritical, isPlayer) => hitsOnPlayer += isPlayer ? 1 : 0;

            var player = PlayScene.Build();
            Host.Touch(new Vector2(500, 500));
            Run(0.1f);
            Host.Touch(new Vector2(600, 500));
            Run(15f);

            Assert.Equal(1, WeaponParent.Transform.childCount);
            Assert.True(player.transform.position.x > 5f);
            Assert.True(kills > 0);
            Assert.True(hitsOnPlayer > 0);
            Assert.True(player.GetResourceValue(ResourceName.Health) < player.MaxHealth);
        }
    }
}
