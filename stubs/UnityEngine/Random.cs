// Stand-in for UnityEngine.Random (Unity engine): seeded pseudo-random numbers.
namespace UnityEngine
{
    public static class Random
    {
        private static int mSeed = 0;
        private static System.Random mRandom = new System.Random(0);

        public static int seed
        {
            get { return mSeed; }
            set
            {
                mSeed = value;
                mRandom = new System.Random(value);
            }
        }

        public static float value
        {
            get { return (float)mRandom.NextDouble(); }
        }

        public static Vector2 insideUnitCircle
        {
            get
            {
                float tAngle = Range(0f, Mathf.PI * 2f);
                float tRadius = Mathf.Sqrt(value);
                return new Vector2(Mathf.Cos(tAngle) * tRadius, Mathf.Sin(tAngle) * tRadius);
            }
        }

        public static float Range(float pMin, float pMax)
        {
            // inclusive of both ends, as Unity's float Range
            return pMin + (pMax - pMin) * (float)(mRandom.Next(0, 0x1000001) / (double)0x1000000);
        }

        public static int Range(int pMin, int pMax)
        {
            // pMax exclusive; answers pMin when the range is empty
            return pMax <= pMin ? pMin : mRandom.Next(pMin, pMax);
        }
    }
}
