// Stand-in for UnityEngine.Vector3 (Unity engine): 3D vector maths with Unity's conventions.
using System;

namespace UnityEngine
{
    public struct Vector3
    {
        private const float mEpsilon = 1E-05f;

        public float x;
        public float y;
        public float z;

        public Vector3(float pX, float pY, float pZ)
        {
            x = pX;
            y = pY;
            z = pZ;
        }

        public static Vector3 zero { get { return new Vector3(0f, 0f, 0f); } }
        public static Vector3 one { get { return new Vector3(1f, 1f, 1f); } }
        public static Vector3 up { get { return new Vector3(0f, 1f, 0f); } }
        public static Vector3 down { get { return new Vector3(0f, -1f, 0f); } }
        public static Vector3 right { get { return new Vector3(1f, 0f, 0f); } }
        public static Vector3 forward { get { return new Vector3(0f, 0f, 1f); } }
        public static Vector3 back { get { return new Vector3(0f, 0f, -1f); } }

        public float magnitude { get { return (float)Math.Sqrt(x * x + y * y + z * z); } }
        public float sqrMagnitude { get { return x * x + y * y + z * z; } }

        public Vector3 normalized
        {
            get
            {
                float tMag = magnitude;
                return tMag > mEpsilon ? this / tMag : zero;
            }
        }

        public void Normalize()
        {
            this = normalized;
        }

        public static Vector3 Scale(Vector3 pA, Vector3 pB)
        {
            return new Vector3(pA.x * pB.x, pA.y * pB.y, pA.z * pB.z);
        }

        public static float Dot(Vector3 pA, Vector3 pB)
        {
            return pA.x * pB.x + pA.y * pB.y + pA.z * pB.z;
        }

        public static Vector3 Cross(Vector3 pA, Vector3 pB)
        {
            return new Vector3(pA.y * pB.z - pA.z * pB.y, pA.z * pB.x - pA.x * pB.z, pA.x * pB.y - pA.y * pB.x);
        }

        public static float Distance(Vector3 pA, Vector3 pB)
        {
            return (pA - pB).magnitude;
        }

        public static float SqrMagnitude(Vector3 pV)
        {
            return pV.sqrMagnitude;
        }

        public static Vector3 Lerp(Vector3 pA, Vector3 pB, float pT)
        {
            pT = Mathf.Clamp01(pT);
            return new Vector3(pA.x + (pB.x - pA.x) * pT, pA.y + (pB.y - pA.y) * pT, pA.z + (pB.z - pA.z) * pT);
        }

        public static Vector3 operator +(Vector3 pA, Vector3 pB) { return new Vector3(pA.x + pB.x, pA.y + pB.y, pA.z + pB.z); }
        public static Vector3 operator -(Vector3 pA, Vector3 pB) { return new Vector3(pA.x - pB.x, pA.y - pB.y, pA.z - pB.z); }
        public static Vector3 operator -(Vector3 pA) { return new Vector3(-pA.x, -pA.y, -pA.z); }
        public static Vector3 operator *(Vector3 pA, float pD) { return new Vector3(pA.x * pD, pA.y * pD, pA.z * pD); }
        public static Vector3 operator *(float pD, Vector3 pA) { return new Vector3(pA.x * pD, pA.y * pD, pA.z * pD); }
        public static Vector3 operator /(Vector3 pA, float pD) { return new Vector3(pA.x / pD, pA.y / pD, pA.z / pD); }
        public static bool operator ==(Vector3 pA, Vector3 pB) { return (pA - pB).sqrMagnitude < 9.99999944E-11f; }
        public static bool operator !=(Vector3 pA, Vector3 pB) { return !(pA == pB); }

        public override bool Equals(object pOther)
        {
            if (!(pOther is Vector3))
            {
                return false;
            }
            Vector3 tV = (Vector3)pOther;
            return x.Equals(tV.x) && y.Equals(tV.y) && z.Equals(tV.z);
        }

        public override int GetHashCode()
        {
            return x.GetHashCode() ^ (y.GetHashCode() << 2) ^ (z.GetHashCode() >> 2);
        }

        public override string ToString()
        {
            return string.Format(System.Globalization.CultureInfo.InvariantCulture, "({0:F1}, {1:F1}, {2:F1})", x, y, z);
        }
    }
}
