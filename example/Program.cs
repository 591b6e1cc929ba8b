/*
 * Runs a repeatable, headless play session. It fixes the random seed, wipes saved preferences,
 * hooks console printers to the message buses and builds the scene. It then steps a fixed number
 * of 1/30 s frames, feeding touch and key input before each step. The bus handlers write into the
 * static counters and flags, and the loop reads ultimateCharged to press Space on the frame after
 * a full charge is reported. At the end it prints a summary and exits with 1 if the host counted
 * any exception.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Core.Messaging;
using Pawn.Enemies;
using Pawn.Spawning;
using Pawn.Ultimates;
using UnityEngine;

namespace Cywar.Example
{
    /// <summary>
    /// Plays a run of Cywar in the Unity stand-in: builds the scene, makes the menus' calls, feeds a player's input,
    /// steps frames and prints what the game's message buses report. Usage: dotnet run --project example [seconds]
    /// </summary>
    public static class Program
    {
        /// <summary>
        /// Fixed step of 1/30 s. The run length in frames is the seconds divided by it, so the
        /// default 60 s gives about 1800 frames.
        /// </summary>
        private const float FrameTime = 1f / 30f;

        private static int kills;
        private static int vfxCount;
        private static int ultimateBullets;
        private static string barrageShot;
        /// <summary>
        /// Set by the recharge listener when the charge reaches 1 and cleared by Main right after
        /// it presses Space, so each full charge gives one press.
        /// </summary>
        private static bool ultimateCharged;

        public static int Main(string[] args)
        {
            // Parsed with the invariant culture, so "90.5" reads the same on any locale; an
            // argument that is not a number throws before anything starts.
            float seconds = args.Length > 0 ? float.Parse(args[0], System.Globalization.CultureInfo.InvariantCulture) : 60f;
            // The fixed seed and the wiped preferences make each run start from the same state,
            // with every PlayerPreferences property reading 0 or false.
            UnityEngine.Random.InitState(7);
            PlayerPrefs.DeleteAll();
            // Subscribed before the scene is built, so events raised while building are printed
            // too.
            Listen();

            var player = PlayScene.Build();
            Console.WriteLine($"[{Time.time,6:0.0}] run starts: player health {player.GetResourceValue(Pawn.Stats.ResourceName.Health)}, weapons under WeaponParent: {WeaponParent.Transform.childCount}");

            Vector2 touchStart = new Vector2(500, 500);
            int frames = (int)(seconds / FrameTime);
            for (int frame = 0; frame < frames; frame++)
            {
                float t = frame * FrameTime;
                // a finger drags a slow circle on the virtual pad, lifting off for a moment every 10 seconds
                if (t % 10f < 9f)
                {
                    float angle = t * 0.5f;
                    // Where t % 10 is under one frame time, near a cycle's start, the touch lands
                    // on the start point itself. After that the finger sits 80 px away at angle
                    // t*0.5 rad. InputController normalizes the offset, so only its direction
                    // matters: at t=3.14 s the offset is about (0,80), straight up.
                    Host.Touch(touchStart + (t % 10f < FrameTime ? Vector2.zero : new Vector2(Mathf.Cos(angle), Mathf.Sin(angle)) * 80f));
                }
                else
                {
                    Host.ReleaseTouch();
                }
                // Escape is pressed at the midpoint and again 30 frames (1 s) later; for 60 s that
                // is frames 900 and 930, and the pause listener prints each reported state.
                if (frame == (int)(seconds * 0.5f / FrameTime) || frame == (int)(seconds * 0.5f / FrameTime) + 30)
                    Host.PressKey(KeyCode.Escape);
                if (ultimateCharged)
                {
                    Host.PressKey(KeyCode.Space);
                    ultimateCharged = false;
                }
                Host.Step(FrameTime);
            }

            // player is a Unity object, so its bool test is false once it is destroyed, and the
            // health shown then is 0.
            Console.WriteLine($"--- summary: {Time.time:0.0} s played, {kills} kills, player health {(player ? player.GetResourceValue(Pawn.Stats.ResourceName.Health) : 0):0.0}, " +
                              $"enemies alive {Collector<Enemy>.collection.Count}, effects shown {vfxCount}, exceptions {Host.ExceptionCount}");
            // The exit code is 0 only when the host counted no exceptions.
            return Host.ExceptionCount == 0 ? 0 : 1;
        }

        private static void Print(string text) => Console.WriteLine($"[{Time.time,6:0.0} s, frame {Time.frameCount,4}] {text}");

        // the enemy nearest to where the player was hit: a Soldier within its reach of 2.5 m hit it with its swipe
        private static string Nearest(Vector3 position)
        {
            // MinBy returns null when no enemy is collected, and the ternary below turns that into
            // an empty suffix.
            Enemy nearest = Collector<Enemy>.collection.MinBy(enemy => Vector3.Distance(enemy.transform.position, position));
            return nearest ? $", nearest enemy {nearest.name} {Vector3.Distance(nearest.transform.position, position):0.0} m away" : "";
        }

        private static void Listen()
        {
            MessageBus.OnDamage += (position, amount, isCritical, isPlayer) =>
                Print(isPlayer ? $"player takes {amount:0.0} damage{Nearest(position)}" : $"enemy takes {amount:0.0} damage{(isCritical ? " (critical)" : "")}");
            MessageBus.OnEvade += position => Print("player evades");
            // Only positive amounts are printed, so zero heals stay silent.
            MessageBus.OnHeal += (position, amount) => { if (0 < amount) Print($"player heals {amount:0.0}"); };
            MessageBus.OnGamePaused += isPaused => Print(isPaused ? "game paused" : "game resumed");
            MessageBus.PlayerDeathRevivable += () => Print("player down, can be revived");
            MessageBus.GameOver += isWon => Print(isWon ? "game over: won" : "game over: lost");
            // kills is incremented inside the message, so the printed number is the new total.
            GameplayMessageBus.EnemyDeath += () => Print($"enemy killed ({++kills} kills)");
            GameplayMessageBus.SpawnXpPickup += (position, size) => Print($"XP pickup dropped ({size})");
            GameplayMessageBus.SpawnCurrencyPickup += position => Print("currency dropped");
            GameplayMessageBus.SpawnHealthPickup += position => Print("health pack dropped");
            GameplayMessageBus.LevelUp += level => Print($"level up to {level}");
            UltimateMessageBus.OnUltimateRecharge += charge =>
            {
                Print($"ultimate charging: {charge:P0}");
                ultimateCharged = charge >= 1f;
            };
            UltimateMessageBus.OnUltimateKeyPress += () => Print("ultimate key pressed");
            AbilityMessageBus.SpawnBullet += (bulletPrefab, data) =>
            {
                // Only bullets whose prefab is named BarrageBullet count toward the Barrage
                // report.
                if (bulletPrefab.name != "BarrageBullet")
                    return;
                ultimateBullets++;
                barrageShot = $"from {data.startPosition} with the player at {Pawn.Player.Player.playerTransform.position}";
            };
            UltimateMessageBus.OnUltimateCooldownTick += cooldown =>
            {
                if (0 < ultimateBullets)
                    Print($"the Barrage fired {ultimateBullets} bullets, the last {barrageShot}, cooling down");
                // Reset on every cooldown tick, so a burst is reported once and later ticks print
                // nothing until new Barrage bullets arrive.
                ultimateBullets = 0;
            };
            // The three effect events only raise one counter, which the summary shows.
            VfxMessageBus.SpawnGunMuzzle += (position, rotation) => vfxCount++;
            VfxMessageBus.SpawnGunHit += (position, rotation) => vfxCount++;
            VfxMessageBus.SpawnDeathVfx += (position, rotation, vfx) => vfxCount++;
        }
    }
}
