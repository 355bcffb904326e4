// Stands in for UnityEngine.Input: mouse, keys, touches and typed text set by the player for each frame.
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Input
    {
        static Vector3 s_Mouse;
        static int s_Touches, s_TouchesNow;
        static string s_Typed = "", s_TypedNow = "";
        static readonly bool[] s_Held = new bool[3], s_Now = new bool[3], s_Before = new bool[3];
        static readonly HashSet<KeyCode> s_Keys = new HashSet<KeyCode>(), s_KeysNow = new HashSet<KeyCode>(), s_KeysBefore = new HashSet<KeyCode>();

        // ---- the player's seams: state for the next frame ----

        public static void SetMousePosition(Vector3 position) { s_Mouse = position; }
        public static void SetMouseButton(int button, bool held) { s_Held[button] = held; }

        // Fingers on the screen, all at the mouse position.
        public static void SetTouchCount(int count) { s_Touches = count; }
        public static void SetInputString(string typed) { s_Typed = typed; }

        public static void SetKey(KeyCode key, bool held)
        {
            if (held)
                s_Keys.Add(key);
            else
                s_Keys.Remove(key);
        }

        internal static void BeginFrame()
        {
            for (int i = 0; i < 3; i++)
            {
                s_Before[i] = s_Now[i];
                s_Now[i] = s_Held[i];
            }
            s_KeysBefore.Clear();
            s_KeysBefore.UnionWith(s_KeysNow);
            s_KeysNow.Clear();
            s_KeysNow.UnionWith(s_Keys);
            s_TouchesNow = s_Touches;
            s_TypedNow = s_Typed;
        }

        internal static void ResetInput()
        {
            s_Mouse = Vector3.zero;
            for (int i = 0; i < 3; i++)
                s_Held[i] = s_Now[i] = s_Before[i] = false;
            s_Keys.Clear();
            s_KeysNow.Clear();
            s_KeysBefore.Clear();
            s_Touches = s_TouchesNow = 0;
            s_Typed = s_TypedNow = "";
        }

        // ---- Unity's API ----

        public static Vector3 mousePosition { get { return s_Mouse; } }
        public static bool GetMouseButton(int button) { return s_Now[button]; }
        public static bool GetMouseButtonDown(int button) { return s_Now[button] && !s_Before[button]; }
        public static bool GetMouseButtonUp(int button) { return !s_Now[button] && s_Before[button]; }
        public static bool GetKey(KeyCode key) { return s_KeysNow.Contains(key); }
        public static bool GetKeyDown(KeyCode key) { return s_KeysNow.Contains(key) && !s_KeysBefore.Contains(key); }
        public static bool GetKeyUp(KeyCode key) { return !s_KeysNow.Contains(key) && s_KeysBefore.Contains(key); }
        public static int touchCount { get { return s_TouchesNow; } }
        public static Touch GetTouch(int index) { return new Touch { position = s_Mouse }; }
        public static string inputString { get { return s_TypedNow; } }
    }

    public enum KeyCode
    {
        None = 0, Backspace = 8, Tab = 9, Return = 13, Escape = 27, Space = 32,
        Minus = 45, Alpha0 = 48, Alpha1 = 49, Alpha2 = 50, Alpha3 = 51, Alpha4 = 52, Alpha5 = 53, Alpha6 = 54,
        Alpha7 = 55, Alpha8 = 56, Alpha9 = 57, Equals = 61,
        A = 97, B = 98, C = 99, D = 100, E = 101, F = 102, G = 103, H = 104, I = 105, J = 106, K = 107, L = 108, M = 109,
        N = 110, O = 111, P = 112, Q = 113, R = 114, S = 115, T = 116, U = 117, V = 118, W = 119, X = 120, Y = 121, Z = 122,
        Delete = 127, UpArrow = 273, DownArrow = 274, RightArrow = 275, LeftArrow = 276,
        RightShift = 303, LeftShift = 304, RightControl = 305, LeftControl = 306, RightAlt = 307, LeftAlt = 308,
        Mouse0 = 323, Mouse1 = 324, Mouse2 = 325
    }
}
