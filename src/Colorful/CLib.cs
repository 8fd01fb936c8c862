/*
 * Shared math and color-space helpers for the effects, plus an inspector attribute that carries a
 * lower bound.
 */
using UnityEngine;

namespace Colorful
{
    public sealed class MinAttribute : PropertyAttribute
    {
        public readonly float Min;

        public MinAttribute(float min)
        {
            Min = min;
        }
    }

    public static class CLib
    {
        public const float PI_2 = Mathf.PI / 2f;
        public const float PI2 = Mathf.PI * 2f;

        public static float Frac(float f)
        {
            // Subtracting the floor keeps the result in [0,1) even for negative input: -1.25 gives
            // -1.25 - (-2) = 0.75.
            return f - Mathf.Floor(f);
        }

        public static bool IsLinearColorSpace()
        {
            return QualitySettings.activeColorSpace == ColorSpace.Linear;
        }

        /// <summary>
        /// The comparison is strict, so a difference exactly equal to range counts as not
        /// approximately equal.
        /// </summary>
        public static bool Approximately(float source, float about, float range = 1e-4f)
        {
            return Mathf.Abs(source - about) < range;
        }
    }
}
