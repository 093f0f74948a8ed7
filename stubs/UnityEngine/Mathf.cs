// Stand-in for Unity's UnityEngine.Mathf and UnityEngine.Random (headless, for this game's scripts).
using System;

namespace UnityEngine
{
    public static class Mathf
    {
        public const float PI = (float)Math.PI;
        public const float Deg2Rad = PI / 180f;
        public const float Rad2Deg = 180f / PI;

        public static float Abs(float f) { return Math.Abs(f); }
        public static float Min(float a, float b) { return a < b ? a : b; }
        public static float Max(float a, float b) { return a > b ? a : b; }
        public static int Max(int a, int b) { return a > b ? a : b; }
        public static float Sin(float f) { return (float)Math.Sin(f); }
        public static float Cos(float f) { return (float)Math.Cos(f); }
        public static float Exp(float power) { return (float)Math.Exp(power); }
        public static float Floor(float f) { return (float)Math.Floor(f); }
        public static float Ceil(float f) { return (float)Math.Ceiling(f); }

        public static float Clamp(float value, float min, float max) { return value < min ? min : value > max ? max : value; }
        public static int Clamp(int value, int min, int max) { return value < min ? min : value > max ? max : value; }
        public static float Clamp01(float value) { return value < 0f ? 0f : value > 1f ? 1f : value; }

        public static float Lerp(float a, float b, float t) { return a + (b - a) * Clamp01(t); }
        // The shortest turn from current to target, in -180..180 degrees.
        public static float DeltaAngle(float current, float target) { return ((target - current) % 360f + 540f) % 360f - 180f; }
    }

    // Deterministic: the same seed (0 until InitState is called) gives the same sequence on every run.
    public static class Random
    {
        /// <summary>
        /// Unity seeds its generator randomly at startup, so its sequences differ between runs.
        /// </summary>
        private static System.Random generator = new System.Random(0);

        public static void InitState(int seed) { generator = new System.Random(seed); }

        // Max is exclusive; returns min when the range is empty.
        public static int Range(int min, int max)
        {
            if (max > min) return generator.Next(min, max);
            if (max < min) return max + 1 + generator.Next(min - max);
            return min;
        }

        // Both ends inclusive.
        public static float Range(float min, float max)
        {
            return min + (max - min) * (float)(generator.Next(0, 1 << 24) / (double)((1 << 24) - 1));
        }
    }
}
