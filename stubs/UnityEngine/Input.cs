// Stand-in for Unity (UnityEngine): Input, Touch and KeyCode.
// Input reads state the host sets through the setters below (not Unity API): SetKey, SetButton,
// SetMouseButton, SetAxis and mousePosition's setter. A press is seen by GetKeyDown/GetButtonDown
// during the next frame only; Engine.Reset clears everything.
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Input
    {
        static readonly HashSet<string> held = new HashSet<string>();
        static readonly HashSet<string> down = new HashSet<string>();
        static readonly Dictionary<string, float> axes = new Dictionary<string, float>();

        public static Vector3 mousePosition { get; set; }

        public static void SetKey(KeyCode key, bool pressed) { Set("key:" + key, pressed); }
        public static void SetButton(string buttonName, bool pressed) { Set("button:" + buttonName, pressed); }
        public static void SetMouseButton(int button, bool pressed) { Set("mouse:" + button, pressed); }
        public static void SetAxis(string axisName, float value) { axes[axisName] = value; }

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
        public static bool GetButtonDown(string buttonName) { return down.Contains("button:" + buttonName); }
        public static bool GetMouseButton(int button) { return held.Contains("mouse:" + button); }
        public static float GetAxis(string axisName) { axes.TryGetValue(axisName, out float v); return v; }

        internal static void EndFrame()
        {
            down.Clear();
        }

        internal static void Clear()
        {
            held.Clear();
            EndFrame();
            axes.Clear();
            mousePosition = Vector3.zero;
        }
    }

    // CharacterMotor only declares a Touch field.
    public struct Touch
    {
    }

    public enum KeyCode
    {
        None = 0,
        C = 99,
        G = 103,
        LeftShift = 304
    }
}
