// Stand-in for UnityEngine.Random (Unity engine): seeded pseudo-random numbers.
namespace UnityEngine
{
    public static class Random
    {
        private static int sSeed = 0;
        private static System.Random sRandom = new System.Random(0);

        public static int seed
        {
            get { return sSeed; }
            set
            {
                sSeed = value;
                sRandom = new System.Random(value);
            }
        }

        public static float value
        {
            get { return (float)sRandom.NextDouble(); }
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
            return pMin + (pMax - pMin) * (float)(sRandom.Next(0, 0x1000001) / (double)0x1000000);
        }

        public static int Range(int pMin, int pMax)
        {
            // pMax exclusive; answers pMin when the range is empty
            return pMax <= pMin ? pMin : sRandom.Next(pMin, pMax);
        }
    }
}
