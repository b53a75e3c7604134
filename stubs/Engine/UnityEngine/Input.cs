// Stand-in for UnityEngine.Input, KeyCode, Touch and TouchPhase (Unity engine): mouse, wheel and keys fed by the console player (no touches).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum KeyCode
    {
        None = 0,
        Backspace = 8,
        Tab = 9,
        Return = 13,
        Escape = 27,
        Space = 32,
        Alpha0 = 48, Alpha1 = 49, Alpha2 = 50, Alpha3 = 51, Alpha4 = 52,
        Alpha5 = 53, Alpha6 = 54, Alpha7 = 55, Alpha8 = 56, Alpha9 = 57,
        A = 97, B = 98, C = 99, D = 100, E = 101, F = 102, G = 103, H = 104, I = 105, J = 106, K = 107, L = 108, M = 109,
        N = 110, O = 111, P = 112, Q = 113, R = 114, S = 115, T = 116, U = 117, V = 118, W = 119, X = 120, Y = 121, Z = 122,
        Delete = 127,
        UpArrow = 273,
        DownArrow = 274,
        RightArrow = 275,
        LeftArrow = 276,
    }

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
        public TouchPhase phase { get; }
    }

    public sealed class Input
    {
        private static Vector3 s_Mouse;
        private static readonly bool[] s_Held = new bool[3];
        private static readonly bool[] s_Down = new bool[3];
        private static readonly bool[] s_Up = new bool[3];
        private static float s_Wheel;
        private static readonly HashSet<KeyCode> s_KeysDown = new HashSet<KeyCode>();

        public static Vector3 mousePosition { get { return s_Mouse; } }
        public static int touchCount { get { return 0; } }

        public static bool GetMouseButton(int button) { return Valid(button) && s_Held[button]; }
        public static bool GetMouseButtonDown(int button) { return Valid(button) && s_Down[button]; }
        public static bool GetMouseButtonUp(int button) { return Valid(button) && s_Up[button]; }

        // "Mouse ScrollWheel" is the wheel movement of this frame; other axes read 0.
        public static float GetAxis(string axisName)
        {
            return axisName == "Mouse ScrollWheel" ? s_Wheel : 0f;
        }

        public static bool GetKeyDown(KeyCode key) { return s_KeysDown.Contains(key); }

        public static Touch GetTouch(int index)
        {
            throw new ArgumentException("Index out of bounds.");
        }

        // ---- Feeding (console player and tests) ----

        // Screen pixels, origin at the bottom left.
        public static void SetMousePosition(Vector3 p) { s_Mouse = p; }

        // Press (down = true) or release a button (0 left, 1 right, 2 middle); a change counts as Down/Up for the current frame.
        public static void SetMouseButton(int button, bool down)
        {
            if (!Valid(button)) return;
            if (down && !s_Held[button]) s_Down[button] = true;
            if (!down && s_Held[button]) s_Up[button] = true;
            s_Held[button] = down;
        }

        public static void AddScrollWheel(float d) { s_Wheel += d; }

        // The key goes down in the current frame.
        public static void PressKey(KeyCode k) { s_KeysDown.Add(k); }

        // Called by the frame runner at the end of each frame: clears this frame's Down/Up flags, keys and wheel.
        public static void EndFrame()
        {
            for (int i = 0; i < s_Down.Length; i++)
            {
                s_Down[i] = false;
                s_Up[i] = false;
            }
            s_KeysDown.Clear();
            s_Wheel = 0f;
        }

        private static bool Valid(int button) { return button >= 0 && button < s_Held.Length; }
    }
}
