// Stand-in for the engine's Mathf.
using System;

namespace UnityEngine
{
    public static class Mathf
    {
        public static float Abs(float f) => Math.Abs(f);

        public static float Log10(float f) => MathF.Log10(f);

        public static float Clamp01(float f) => f < 0f ? 0f : f > 1f ? 1f : f;

        public static float Lerp(float a, float b, float t) => a + (b - a) * Clamp01(t);
    }
}
