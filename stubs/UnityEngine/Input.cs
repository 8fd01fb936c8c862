// Stand-in for Unity (UnityEngine): Input, Touch, TouchPhase and KeyCode.
// Input reads state the host sets through the setters below (not Unity API): SetKey, SetButton,
// SetMouseButton, SetAxis, mousePosition's setter and SetTouches. A press is seen by GetKeyDown/GetButtonDown
// during the next frame only; Engine.Reset clears everything.
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Input
    {
        static readonly HashSet<string> held = new HashSet<string>();
        static readonly HashSet<string> down = new HashSet<string>();
        static readonly Dictionary<string, float> axes = new Dictionary<string, float>();
        static Touch[] active = new Touch[0];

        public static Vector3 mousePosition { get; set; }
        public static int touchCount { get { return active.Length; } }

        public static void SetKey(KeyCode key, bool pressed) { Set("key:" + key, pressed); }
        public static void SetButton(string buttonName, bool pressed) { Set("button:" + buttonName, pressed); }
        public static void SetMouseButton(int button, bool pressed) { Set("mouse:" + button, pressed); }
        public static void SetAxis(string axisName, float value) { axes[axisName] = value; }
        public static void SetTouches(params Touch[] current) { active = current ?? new Touch[0]; }

        static void Set(string id, bool pressed)
        {
            if (pressed && held.Add(id))
            {
                down.Add(id);
            }
            else if (!pressed)
            {
                held.Remove(id);
            }
        }

        public static bool GetKey(KeyCode key) { return held.Contains("key:" + key); }
        public static bool GetKeyDown(KeyCode key) { return down.Contains("key:" + key); }
        public static bool GetButton(string buttonName) { return held.Contains("button:" + buttonName); }
        public static bool GetButtonDown(string buttonName) { return down.Contains("button:" + buttonName); }
        public static bool GetMouseButton(int button) { return held.Contains("mouse:" + button); }
        public static float GetAxis(string axisName) { axes.TryGetValue(axisName, out float v); return v; }
        public static Touch GetTouch(int index) { return active[index]; }

        internal static void EndFrame()
        {
            down.Clear();
        }

        internal static void Clear()
        {
            held.Clear();
            EndFrame();
            axes.Clear();
            active = new Touch[0];
            mousePosition = Vector3.zero;
        }
    }

    public struct Touch
    {
        public int fingerId { get; set; }
        public Vector2 position { get; set; }
        public Vector2 deltaPosition { get; set; }
        public float deltaTime { get; set; }
        public int tapCount { get; set; }
        public TouchPhase phase { get; set; }
    }

    public enum TouchPhase
    {
        Began,
        Moved,
        Stationary,
        Ended,
        Canceled
    }

    public enum KeyCode
    {
        None = 0,
        Backspace = 8,
        Tab = 9,
        Return = 13,
        Escape = 27,
        Space = 32,
        Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
        A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
        Delete = 127,
        UpArrow = 273,
        DownArrow = 274,
        RightArrow = 275,
        LeftArrow = 276,
        RightShift = 303,
        LeftShift = 304,
        RightControl = 305,
        LeftControl = 306,
        RightAlt = 307,
        LeftAlt = 308,
        Mouse0 = 323,
        Mouse1 = 324,
        Mouse2 = 325
    }
}
