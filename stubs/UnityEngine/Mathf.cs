// Stand-in for UnityEngine.Mathf (Unity engine): float maths helpers.
using System;

namespace UnityEngine
{
    /// <summary>
    /// Offers only part of Unity's Mathf; members such as Floor, Round, Tan and Epsilon are absent.
    /// </summary>
    public static class Mathf
    {
        public const float PI = 3.14159274f;
        public const float Infinity = float.PositiveInfinity;
        public const float Deg2Rad = 0.0174532924f;

        public static float Sin(float pF) { return (float)Math.Sin(pF); }
        public static float Cos(float pF) { return (float)Math.Cos(pF); }
        public static float Atan2(float pY, float pX) { return (float)Math.Atan2(pY, pX); }
        public static float Sqrt(float pF) { return (float)Math.Sqrt(pF); }
        public static float Abs(float pF) { return Math.Abs(pF); }
        public static float Min(float pA, float pB) { return pA < pB ? pA : pB; }
        public static int Min(int pA, int pB) { return pA < pB ? pA : pB; }
        public static float Max(float pA, float pB) { return pA > pB ? pA : pB; }
        public static int Max(int pA, int pB) { return pA > pB ? pA : pB; }
        public static float Pow(float pF, float pP) { return (float)Math.Pow(pF, pP); }
        public static float Ceil(float pF) { return (float)Math.Ceiling(pF); }
        public static int FloorToInt(float pF) { return (int)Math.Floor(pF); }
        public static int RoundToInt(float pF) { return (int)Math.Round(pF, MidpointRounding.ToEven); }

        public static float Clamp(float pValue, float pMin, float pMax)
        {
            return pValue < pMin ? pMin : (pValue > pMax ? pMax : pValue);
        }

        public static float Clamp01(float pValue)
        {
            return pValue < 0f ? 0f : (pValue > 1f ? 1f : pValue);
        }

        public static float Lerp(float pA, float pB, float pT)
        {
            return pA + (pB - pA) * Clamp01(pT);
        }

        public static bool Approximately(float pA, float pB)
        {
            return Math.Abs(pB - pA) < Math.Max(1E-06f * Math.Max(Math.Abs(pA), Math.Abs(pB)), float.Epsilon * 8f);
        }
    }
}
