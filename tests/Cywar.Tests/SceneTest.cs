using System;
using System.Reflection;
using Pawn.Agents;
using Pawn.Ultimates;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Cywar.Tests
{
    /// <summary>
    /// Base of every test: a fresh stand-in scene, saved preferences and menu choices, and no exception logged by the game.
    /// </summary>
    public abstract class SceneTest : IDisposable
    {
        /// <summary>
        /// The game runs in 30 fps steps.
        /// </summary>
        protected const float Frame = 1f / 30f;

        protected SceneTest()
        {
            // Reset comes first. The loop below then clears static delegate fields that still
            // point into objects from earlier tests.
            Host.Reset();
            // the game's objects are gone, so what still listens on a static event is an earlier test
            foreach (var type in typeof(Pawn.Pawn).Assembly.GetTypes())
                foreach (var field in type.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
                    if (typeof(Delegate).IsAssignableFrom(field.FieldType) && !type.IsGenericTypeDefinition)
                        field.SetValue(null, null);
            PlayerPrefs.DeleteAll();
            AgentMessageBus.selectedAgent = null;
            UltimateMessageBus.selectedUltimate = null;
            // A fixed seed makes every random roll the same on each run.
            UnityEngine.Random.InitState(1);
        }

        protected static float Health(Pawn.Pawn pawn) => pawn.GetResourceValue(Pawn.Stats.ResourceName.Health);

        /// <summary>Steps frames of the given length for the given game time.</summary>
        protected static void Run(float seconds, float frame = Frame)
        {
            // Steps until the accumulated time reaches the given seconds, so the last frame may
            // overshoot a little.
            for (float t = 0; t < seconds; t += frame)
                Host.Step(frame);
        }

        public void Dispose()
        {
            // The count is read before Reset, and Reset runs before the assert, so a failing
            // assert still leaves the host cleaned up.
            int exceptions = Host.ExceptionCount;
            Host.Reset();
            Assert.Equal(0, exceptions);
        }
    }
}
