// Part of the stand-in for the Unity engine: Input, backed by static state a test or host sets
// (SetMouse, SetTouches, SetKey, SetAxis); Down/Up are true only in the frame the state changed.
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
        Canceled = 4
    }

    public struct Touch
    {
        public int fingerId { get; set; }
        public Vector2 position { get; set; }
        public Vector2 rawPosition { get; set; }
        public Vector2 deltaPosition { get; set; }
        public float deltaTime { get; set; }
        public int tapCount { get; set; }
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
        Alpha0 = 48, Alpha1 = 49, Alpha2 = 50, Alpha3 = 51, Alpha4 = 52, Alpha5 = 53, Alpha6 = 54, Alpha7 = 55, Alpha8 = 56, Alpha9 = 57,
        A = 97, B = 98, C = 99, D = 100, E = 101, F = 102, G = 103, H = 104, I = 105, J = 106, K = 107, L = 108, M = 109,
        N = 110, O = 111, P = 112, Q = 113, R = 114, S = 115, T = 116, U = 117, V = 118, W = 119, X = 120, Y = 121, Z = 122,
        Delete = 127,
        UpArrow = 273,
        DownArrow = 274,
        RightArrow = 275,
        LeftArrow = 276,
        LeftShift = 304,
        LeftControl = 306,
        Mouse0 = 323,
        Mouse1 = 324,
        Mouse2 = 325
    }

    public static class Input
    {
        static Vector3 s_MousePosition;
        static readonly bool[] s_Mouse = new bool[3];
        static readonly int[] s_MouseChangeFrame = new int[3];
        static Touch[] s_Touches = new Touch[0];
        static readonly Dictionary<KeyCode, bool> s_Keys = new Dictionary<KeyCode, bool>();
        static readonly Dictionary<KeyCode, int> s_KeyChangeFrame = new Dictionary<KeyCode, int>();
        static readonly Dictionary<string, float> s_Axes = new Dictionary<string, float>();

        internal static void Reset()
        {
            s_MousePosition = Vector3.zero;
            for (int i = 0; i < 3; i++)
            {
                s_Mouse[i] = false;
                s_MouseChangeFrame[i] = -1;
            }
            s_Touches = new Touch[0];
            s_Keys.Clear();
            s_KeyChangeFrame.Clear();
            s_Axes.Clear();
        }

        // The frame a change made now is seen in: this frame inside Step, else the next one.
        static int ChangeFrame { get { return EngineHost.InFrame ? Time.frameCount : Time.frameCount + 1; } }

        // ---- setters for a host or a test ----
        public static void SetMouse(Vector3 position, bool down) { SetMouse(position, down, 0); }

        public static void SetMouse(Vector3 position, bool down, int button)
        {
            s_MousePosition = position;
            if (s_Mouse[button] != down)
            {
                s_Mouse[button] = down;
                s_MouseChangeFrame[button] = ChangeFrame;
            }
        }

        public static void SetTouches(Touch[] touches) { s_Touches = touches ?? new Touch[0]; }

        public static void SetKey(KeyCode key, bool down)
        {
            s_Keys.TryGetValue(key, out bool old);
            if (old == down) return;
            s_Keys[key] = down;
            s_KeyChangeFrame[key] = ChangeFrame;
        }

        public static void SetAxis(string axisName, float value) { s_Axes[axisName] = value; }

        // ---- Unity API ----
        public static Vector3 mousePosition { get { return s_MousePosition; } }
        /// <summary>
        /// Fixed to false in this stub, unlike Unity, which reports whether the device supports
        /// touch; touches set with SetTouches are still returned.
        /// </summary>
        public static bool touchSupported { get { return false; } }
        public static bool multiTouchEnabled { get; set; } = true;
        public static int touchCount { get { return s_Touches.Length; } }
        public static Touch[] touches { get { return (Touch[])s_Touches.Clone(); } }
        public static Touch GetTouch(int index) { return s_Touches[index]; }

        public static bool GetMouseButton(int button) { return s_Mouse[button]; }
        public static bool GetMouseButtonDown(int button) { return s_Mouse[button] && s_MouseChangeFrame[button] == Time.frameCount; }
        public static bool GetMouseButtonUp(int button) { return !s_Mouse[button] && s_MouseChangeFrame[button] == Time.frameCount; }

        public static bool GetKey(KeyCode key) { return s_Keys.TryGetValue(key, out bool d) && d; }
        public static bool GetKeyDown(KeyCode key) { return GetKey(key) && s_KeyChangeFrame.TryGetValue(key, out int f) && f == Time.frameCount; }
        public static bool GetKeyUp(KeyCode key) { return !GetKey(key) && s_KeyChangeFrame.TryGetValue(key, out int f) && f == Time.frameCount; }
        public static bool anyKey { get { foreach (bool d in s_Keys.Values) if (d) return true; return s_Mouse[0] || s_Mouse[1] || s_Mouse[2]; } }

        /// <summary>
        /// An axis name never set gives 0 here, unlike Unity, which throws for an axis that is not
        /// set up; GetAxisRaw gives the same value, with none of the smoothing that Unity's GetAxis
        /// applies.
        /// </summary>
        public static float GetAxis(string axisName) { return s_Axes.TryGetValue(axisName, out float v) ? v : 0f; }
        public static float GetAxisRaw(string axisName) { return GetAxis(axisName); }
    }
}
