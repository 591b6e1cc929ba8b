// Part of the stand-in for Unity (not Unity): Input with one finger and the keyboard, fed by Host
// through the internal Host* methods below (not Unity's API).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum TouchPhase
    {
        Began = 0,
        Moved = 1,
        Stationary = 2,
        Ended = 3,
        Canceled = 4,
    }

    public struct Touch
    {
        public Vector2 position { get; set; }
        public TouchPhase phase { get; set; }
    }

    public enum KeyCode
    {
        Escape = 27,
        Space = 32,
    }

    public static class Input
    {
        private static readonly HashSet<KeyCode> s_PressedKeys = new HashSet<KeyCode>();
        private static readonly HashSet<KeyCode> s_DownKeys = new HashSet<KeyCode>();

        private static bool s_FingerDown;
        private static bool s_TouchPending;
        private static Vector2 s_FingerPosition;
        private static bool s_HasTouch;
        private static Touch s_Touch;

        public static int touchCount => s_HasTouch ? 1 : 0;

        public static Touch GetTouch(int index)
        {
            if (index < 0 || index >= touchCount)
                throw new ArgumentException("Index out of bounds.");
            return s_Touch;
        }

        public static bool GetKeyDown(KeyCode key)
        {
            return s_DownKeys.Contains(key);
        }

        internal static void HostTouch(Vector2 position)
        {
            s_FingerDown = true;
            s_TouchPending = true;
            s_FingerPosition = position;
        }

        internal static void HostReleaseTouch()
        {
            s_FingerDown = false;
        }

        internal static void HostPressKey(KeyCode key)
        {
            s_PressedKeys.Add(key);
        }

        internal static void HostBeginFrame()
        {
            s_DownKeys.Clear();
            s_DownKeys.UnionWith(s_PressedKeys);
            s_PressedKeys.Clear();

            bool touching = s_HasTouch && s_Touch.phase != TouchPhase.Ended && s_Touch.phase != TouchPhase.Canceled;
            if (touching)
            {
                if (!s_FingerDown)
                {
                    s_Touch.phase = TouchPhase.Ended;
                }
                else if (s_FingerPosition != s_Touch.position)
                {
                    s_Touch.position = s_FingerPosition;
                    s_Touch.phase = TouchPhase.Moved;
                }
                else
                {
                    s_Touch.phase = TouchPhase.Stationary;
                }
            }
            else if (s_FingerDown || s_TouchPending)
            {
                s_HasTouch = true;
                s_Touch = new Touch
                {
                    position = s_FingerPosition,
                    phase = TouchPhase.Began,
                };
            }
            else
            {
                s_HasTouch = false;
            }
            s_TouchPending = false;
        }

        internal static void HostEndFrame()
        {
            s_DownKeys.Clear();
        }

        internal static void HostReset()
        {
            s_PressedKeys.Clear();
            s_DownKeys.Clear();
            s_FingerDown = false;
            s_TouchPending = false;
            s_FingerPosition = Vector2.zero;
            s_HasTouch = false;
            s_Touch = default;
        }
    }
}
