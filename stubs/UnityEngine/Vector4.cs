// Stand-in for UnityEngine.Vector4 (Unity engine): a four-float vector.
namespace UnityEngine
{
    public struct Vector4
    {
        public float x;
        public float y;
        public float z;
        public float w;

        public Vector4(float pX, float pY, float pZ, float pW)
        {
            x = pX;
            y = pY;
            z = pZ;
            w = pW;
        }

        public static implicit operator Vector4(Vector3 pV) { return new Vector4(pV.x, pV.y, pV.z, 0f); }
        public static implicit operator Vector3(Vector4 pV) { return new Vector3(pV.x, pV.y, pV.z); }

        public override string ToString()
        {
            return string.Format(System.Globalization.CultureInfo.InvariantCulture, "({0:F1}, {1:F1}, {2:F1}, {3:F1})", x, y, z, w);
        }
    }
}
