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
        public int fingerId { get; set; }
        public Vector2 position { get; set; }
        public Vector2 deltaPosition { get; set; }
        public TouchPhase phase { get; set; }
    }

    public enum KeyCode
    {
        None = 0,
        Backspace = 8,
        Tab = 9,
        Return = 13,
        Escape = 27,
        Space = 32,
        Alpha0 = 48,
        Alpha1 = 49,
        Alpha2 = 50,
        Alpha3 = 51,
        Alpha4 = 52,
        Alpha5 = 53,
        Alpha6 = 54,
        Alpha7 = 55,
        Alpha8 = 56,
        Alpha9 = 57,
        A = 97,
        B = 98,
        C = 99,
        D = 100,
        E = 101,
        F = 102,
        G = 103,
        H = 104,
        I = 105,
        J = 106,
        K = 107,
        L = 108,
        M = 109,
        N = 110,
        O = 111,
        P = 112,
        Q = 113,
        R = 114,
        S = 115,
        T = 116,
        U = 117,
        V = 118,
        W = 119,
        X = 120,
        Y = 121,
        Z = 122,
        UpArrow = 273,
        DownArrow = 274,
        RightArrow = 275,
        LeftArrow = 276,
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

        public static bool GetKey(KeyCode key)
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
                    s_Touch.deltaPosition = Vector2.zero;
                    s_Touch.phase = TouchPhase.Ended;
                }
                else if (s_FingerPosition != s_Touch.position)
                {
                    s_Touch.deltaPosition = s_FingerPosition - s_Touch.position;
                    s_Touch.position = s_FingerPosition;
                    s_Touch.phase = TouchPhase.Moved;
                }
                else
                {
                    s_Touch.deltaPosition = Vector2.zero;
                    s_Touch.phase = TouchPhase.Stationary;
                }
            }
            else if (s_FingerDown || s_TouchPending)
            {
                s_HasTouch = true;
                s_Touch = new Touch
                {
                    fingerId = 0,
                    position = s_FingerPosition,
                    deltaPosition = Vector2.zero,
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
