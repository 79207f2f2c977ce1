// Stand-in for UnityEngine.Color and Color32 (Unity engine): RGBA colours.
namespace UnityEngine
{
    public struct Color
    {
        public float r;
        public float g;
        public float b;
        public float a;

        public Color(float pR, float pG, float pB, float pA)
        {
            r = pR;
            g = pG;
            b = pB;
            a = pA;
        }

        public static Color white { get { return new Color(1f, 1f, 1f, 1f); } }
        public static Color black { get { return new Color(0f, 0f, 0f, 1f); } }
        public static Color red { get { return new Color(1f, 0f, 0f, 1f); } }
        public static Color green { get { return new Color(0f, 1f, 0f, 1f); } }
        public static Color blue { get { return new Color(0f, 0f, 1f, 1f); } }
        public static Color yellow { get { return new Color(1f, 0.921568632f, 0.0156862754f, 1f); } }
        public static Color gray { get { return new Color(0.5f, 0.5f, 0.5f, 1f); } }
        public static Color clear { get { return new Color(0f, 0f, 0f, 0f); } }

        public static Color Lerp(Color pA, Color pB, float pT)
        {
            pT = Mathf.Clamp01(pT);
            return new Color(pA.r + (pB.r - pA.r) * pT, pA.g + (pB.g - pA.g) * pT, pA.b + (pB.b - pA.b) * pT, pA.a + (pB.a - pA.a) * pT);
        }

        public static Color operator *(Color pA, float pF) { return new Color(pA.r * pF, pA.g * pF, pA.b * pF, pA.a * pF); }
        /// <summary>
        /// Compares the four channels exactly, so two colours that differ only by a float rounding
        /// error count as unequal; Unity's Color == compares them as Vector4s and treats a very
        /// small difference as equal.
        /// </summary>
        public static bool operator ==(Color pA, Color pB) { return pA.r == pB.r && pA.g == pB.g && pA.b == pB.b && pA.a == pB.a; }
        public static bool operator !=(Color pA, Color pB) { return !(pA == pB); }
        public static implicit operator Vector4(Color pC) { return new Vector4(pC.r, pC.g, pC.b, pC.a); }
        public static implicit operator Color(Vector4 pV) { return new Color(pV.x, pV.y, pV.z, pV.w); }

        public override bool Equals(object pOther)
        {
            return pOther is Color && this == (Color)pOther;
        }

        public override int GetHashCode()
        {
            return r.GetHashCode() ^ (g.GetHashCode() << 2) ^ (b.GetHashCode() >> 2) ^ (a.GetHashCode() >> 1);
        }

        public override string ToString()
        {
            return string.Format(System.Globalization.CultureInfo.InvariantCulture, "RGBA({0:F3}, {1:F3}, {2:F3}, {3:F3})", r, g, b, a);
        }
    }

    public struct Color32
    {
        public byte r;
        public byte g;
        public byte b;
        public byte a;

        public Color32(byte pR, byte pG, byte pB, byte pA)
        {
            r = pR;
            g = pG;
            b = pB;
            a = pA;
        }

        public static implicit operator Color32(Color pC)
        {
            return new Color32(ToByte(pC.r), ToByte(pC.g), ToByte(pC.b), ToByte(pC.a));
        }

        public static implicit operator Color(Color32 pC)
        {
            return new Color(pC.r / 255f, pC.g / 255f, pC.b / 255f, pC.a / 255f);
        }

        private static byte ToByte(float pF)
        {
            return (byte)Mathf.RoundToInt(Mathf.Clamp01(pF) * 255f);
        }
    }
}
