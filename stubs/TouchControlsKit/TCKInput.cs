// Stand-in for Touch Controls Kit (TouchControlsKit.TCKInput): on-screen sticks and buttons whose state the host sets.
using System.Collections.Generic;
using UnityEngine;

namespace TouchControlsKit
{
    public static class TCKInput
    {
        static readonly Dictionary<string, Vector2> axes = new Dictionary<string, Vector2>();
        static readonly HashSet<string> disabledAxes = new HashSet<string>();
        static readonly HashSet<string> held = new HashSet<string>();
        static readonly HashSet<string> down = new HashSet<string>();

        static TCKInput()
        {
            // A button is "down" for the one frame after it was pressed.
            Engine.LateFrameUpdate += down.Clear;
            Engine.Resetting += () =>
            {
                axes.Clear();
                disabledAxes.Clear();
                held.Clear();
                down.Clear();
            };
        }

        // HOST ONLY (not TouchControlsKit API): the stick or pad `controllerName` is at `value`
        // (x = "Horizontal", y = "Vertical") until set again.
        public static void SetAxis(string controllerName, Vector2 value)
        {
            axes[controllerName] = value;
        }

        // HOST ONLY (not TouchControlsKit API): press or release the button `buttonName`.
        public static void SetButton(string buttonName, bool pressed)
        {
            if (pressed && held.Add(buttonName))
                down.Add(buttonName);
            else if (!pressed)
                held.Remove(buttonName);
        }

        public static float GetAxis(string controllerName, string axisName)
        {
            Vector2 v;
            if (disabledAxes.Contains(controllerName + "/" + axisName) || !axes.TryGetValue(controllerName, out v))
                return 0f;
            return axisName == "Horizontal" ? v.x : axisName == "Vertical" ? v.y : 0f;
        }

        public static void SetAxisEnable(string controllerName, string axisName, bool value)
        {
            if (value)
                disabledAxes.Remove(controllerName + "/" + axisName);
            else
                disabledAxes.Add(controllerName + "/" + axisName);
        }

        public static bool GetButton(string buttonName)
        {
            return held.Contains(buttonName);
        }

        public static bool GetButtonDown(string buttonName)
        {
            return down.Contains(buttonName);
        }
    }
}
