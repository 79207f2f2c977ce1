// Stand-in for UnityEngine.Time (Unity engine): simulated clock advancing a fixed 0.02 s per frame, scaled by timeScale.
namespace UnityEngine
{
    public static class Time
    {
        private const float mStep = 0.02f;
        internal static double mTime;
        private static double mUnscaledTime;
        private static double mFixedAccumulator;
        private static int mFrameCount;
        private static float mTimeScale = 1f;

        public static float time { get { return (float)mTime; } }
        /// <summary>
        /// Unity reports the measured length of the last frame, but here it is always 0.02 s times
        /// timeScale, so a timeScale of 0.5 gives 0.01 on every frame.
        /// </summary>
        public static float deltaTime { get { return mStep * mTimeScale; } }
        public static float unscaledDeltaTime { get { return mStep; } }
        public static float unscaledTime { get { return (float)mUnscaledTime; } }
        public static int frameCount { get { return mFrameCount; } }

        public static float timeScale
        {
            get { return mTimeScale; }
            set { mTimeScale = value < 0f ? 0f : value; }
        }

        // Advances one frame; answers how many FixedUpdate steps the scaled time covers.
        internal static int AdvanceFrame()
        {
            mFrameCount++;
            mTime += mStep * (double)mTimeScale;
            mUnscaledTime += mStep;
            mFixedAccumulator += mStep * (double)mTimeScale;
            int tSteps = 0;
            while (mFixedAccumulator >= mStep - 1E-06)
            {
                mFixedAccumulator -= mStep;
                tSteps++;
            }
            return tSteps;
        }

        internal static void ResetTime()
        {
            mTime = 0;
            mUnscaledTime = 0;
            mFixedAccumulator = 0;
            mFrameCount = 0;
            mTimeScale = 1f;
        }
    }
}
