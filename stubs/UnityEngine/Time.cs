// Stand-in for UnityEngine.Time (Unity engine): simulated clock advancing a fixed 0.02 s per frame, scaled by timeScale.
namespace UnityEngine
{
    public static class Time
    {
        private const float kStep = 0.02f;
        internal static double sTime;
        internal static double sUnscaledTime;
        private static double sFixedAccumulator;
        private static int sFrameCount;
        private static float sTimeScale = 1f;

        public static float time { get { return (float)sTime; } }
        public static float timeSinceLevelLoad { get { return (float)sTime; } }
        public static float deltaTime { get { return kStep * sTimeScale; } }
        public static float unscaledDeltaTime { get { return kStep; } }
        public static float unscaledTime { get { return (float)sUnscaledTime; } }
        public static float realtimeSinceStartup { get { return (float)sUnscaledTime; } }
        public static float fixedDeltaTime { get { return kStep; } set { } }
        public static int frameCount { get { return sFrameCount; } }

        public static float timeScale
        {
            get { return sTimeScale; }
            set { sTimeScale = value < 0f ? 0f : value; }
        }

        // Advances one frame; answers how many FixedUpdate steps the scaled time covers.
        internal static int AdvanceFrame()
        {
            sFrameCount++;
            sTime += kStep * (double)sTimeScale;
            sUnscaledTime += kStep;
            sFixedAccumulator += kStep * (double)sTimeScale;
            int tSteps = 0;
            while (sFixedAccumulator >= kStep - 1E-06)
            {
                sFixedAccumulator -= kStep;
                tSteps++;
            }
            return tSteps;
        }

        internal static void ResetTime()
        {
            sTime = 0;
            sUnscaledTime = 0;
            sFixedAccumulator = 0;
            sFrameCount = 0;
            sTimeScale = 1f;
        }
    }
}
