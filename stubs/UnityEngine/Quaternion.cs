// Stand-in for UnityEngine.Quaternion (Unity engine): rotations; Euler angles applied in Z, X, Y order as Unity does.
using System;

namespace UnityEngine
{
    /// <summary>
    /// Lacks several members of Unity's Quaternion, such as Angle, Lerp, FromToRotation,
    /// RotateTowards and the normalized property.
    /// </summary>
    public struct Quaternion
    {
        public float x;
        public float y;
        public float z;
        public float w;

        public Quaternion(float pX, float pY, float pZ, float pW)
        {
            x = pX;
            y = pY;
            z = pZ;
            w = pW;
        }

        public static Quaternion identity { get { return new Quaternion(0f, 0f, 0f, 1f); } }

        public Vector3 eulerAngles
        {
            get { return ToEuler(this); }
            set { this = Euler(value); }
        }

        public static Quaternion Euler(float pX, float pY, float pZ)
        {
            return AngleAxis(pY, Vector3.up) * AngleAxis(pX, Vector3.right) * AngleAxis(pZ, Vector3.forward);
        }

        public static Quaternion Euler(Vector3 pEuler)
        {
            return Euler(pEuler.x, pEuler.y, pEuler.z);
        }

        public static Quaternion AngleAxis(float pAngle, Vector3 pAxis)
        {
            Vector3 tAxis = pAxis.normalized;
            if (tAxis.sqrMagnitude < 1E-10f)
            {
                return identity;
            }
            double tHalf = pAngle * Mathf.Deg2Rad * 0.5;
            float tSin = (float)Math.Sin(tHalf);
            return new Quaternion(tAxis.x * tSin, tAxis.y * tSin, tAxis.z * tSin, (float)Math.Cos(tHalf));
        }

        public static Quaternion Inverse(Quaternion pQ)
        {
            float tN = pQ.x * pQ.x + pQ.y * pQ.y + pQ.z * pQ.z + pQ.w * pQ.w;
            if (tN < 1E-12f)
            {
                return identity;
            }
            return new Quaternion(-pQ.x / tN, -pQ.y / tN, -pQ.z / tN, pQ.w / tN);
        }

        public static float Dot(Quaternion pA, Quaternion pB)
        {
            return pA.x * pB.x + pA.y * pB.y + pA.z * pB.z + pA.w * pB.w;
        }

        public static Quaternion LookRotation(Vector3 pForward)
        {
            return LookRotation(pForward, Vector3.up);
        }

        public static Quaternion LookRotation(Vector3 pForward, Vector3 pUp)
        {
            Vector3 tZ = pForward.normalized;
            if (tZ.sqrMagnitude < 1E-10f)
            {
                Debug.Log("Look rotation viewing vector is zero");
                return identity;
            }
            Vector3 tX = Vector3.Cross(pUp, tZ);
            if (tX.sqrMagnitude < 1E-10f)
            {
                tX = Vector3.Cross(Math.Abs(tZ.x) < 0.9f ? Vector3.right : Vector3.forward, tZ);
                tX = Vector3.Cross(tZ, tX);
            }
            tX = tX.normalized;
            Vector3 tY = Vector3.Cross(tZ, tX);
            return FromBasis(tX, tY, tZ);
        }

        public static Quaternion Slerp(Quaternion pA, Quaternion pB, float pT)
        {
            return SlerpUnclamped(pA, pB, Mathf.Clamp01(pT));
        }

        public static Quaternion SlerpUnclamped(Quaternion pA, Quaternion pB, float pT)
        {
            float tDot = Dot(pA, pB);
            if (tDot < 0f)
            {
                tDot = -tDot;
                pB = new Quaternion(-pB.x, -pB.y, -pB.z, -pB.w);
            }
            double tWa, tWb;
            if (tDot > 0.9995f)
            {
                tWa = 1.0 - pT;
                tWb = pT;
            }
            else
            {
                double tTheta = Math.Acos(tDot);
                double tSin = Math.Sin(tTheta);
                tWa = Math.Sin((1.0 - pT) * tTheta) / tSin;
                tWb = Math.Sin(pT * tTheta) / tSin;
            }
            return Normalize(new Quaternion((float)(tWa * pA.x + tWb * pB.x), (float)(tWa * pA.y + tWb * pB.y), (float)(tWa * pA.z + tWb * pB.z), (float)(tWa * pA.w + tWb * pB.w)));
        }

        public static Quaternion operator *(Quaternion pA, Quaternion pB)
        {
            return new Quaternion(
                pA.w * pB.x + pA.x * pB.w + pA.y * pB.z - pA.z * pB.y,
                pA.w * pB.y + pA.y * pB.w + pA.z * pB.x - pA.x * pB.z,
                pA.w * pB.z + pA.z * pB.w + pA.x * pB.y - pA.y * pB.x,
                pA.w * pB.w - pA.x * pB.x - pA.y * pB.y - pA.z * pB.z);
        }

        public static Vector3 operator *(Quaternion pQ, Vector3 pV)
        {
            // v' = v + 2w(u x v) + 2u x (u x v), u = (x, y, z)
            Vector3 tU = new Vector3(pQ.x, pQ.y, pQ.z);
            Vector3 tT = 2f * Vector3.Cross(tU, pV);
            return pV + pQ.w * tT + Vector3.Cross(tU, tT);
        }

        public static bool operator ==(Quaternion pA, Quaternion pB) { return Dot(pA, pB) > 0.999999f; }
        public static bool operator !=(Quaternion pA, Quaternion pB) { return !(pA == pB); }

        public override bool Equals(object pOther)
        {
            return pOther is Quaternion && this == (Quaternion)pOther;
        }

        public override int GetHashCode()
        {
            return x.GetHashCode() ^ (y.GetHashCode() << 2) ^ (z.GetHashCode() >> 2) ^ (w.GetHashCode() >> 1);
        }

        public override string ToString()
        {
            return string.Format(System.Globalization.CultureInfo.InvariantCulture, "({0:F1}, {1:F1}, {2:F1}, {3:F1})", x, y, z, w);
        }

        private static Quaternion Normalize(Quaternion pQ)
        {
            float tN = (float)Math.Sqrt(Dot(pQ, pQ));
            return tN < 1E-12f ? identity : new Quaternion(pQ.x / tN, pQ.y / tN, pQ.z / tN, pQ.w / tN);
        }

        private static Quaternion FromBasis(Vector3 pX, Vector3 pY, Vector3 pZ)
        {
            // columns of the rotation matrix are pX, pY, pZ
            float tTrace = pX.x + pY.y + pZ.z;
            if (tTrace > 0f)
            {
                float tS = (float)Math.Sqrt(tTrace + 1f) * 2f;
                return Normalize(new Quaternion((pY.z - pZ.y) / tS, (pZ.x - pX.z) / tS, (pX.y - pY.x) / tS, 0.25f * tS));
            }
            if (pX.x > pY.y && pX.x > pZ.z)
            {
                float tS = (float)Math.Sqrt(1f + pX.x - pY.y - pZ.z) * 2f;
                return Normalize(new Quaternion(0.25f * tS, (pY.x + pX.y) / tS, (pZ.x + pX.z) / tS, (pY.z - pZ.y) / tS));
            }
            if (pY.y > pZ.z)
            {
                float tS = (float)Math.Sqrt(1f + pY.y - pX.x - pZ.z) * 2f;
                return Normalize(new Quaternion((pY.x + pX.y) / tS, 0.25f * tS, (pZ.y + pY.z) / tS, (pZ.x - pX.z) / tS));
            }
            float tS2 = (float)Math.Sqrt(1f + pZ.z - pX.x - pY.y) * 2f;
            return Normalize(new Quaternion((pZ.x + pX.z) / tS2, (pZ.y + pY.z) / tS2, 0.25f * tS2, (pX.y - pY.x) / tS2));
        }

        private static Vector3 ToEuler(Quaternion pQ)
        {
            pQ = Normalize(pQ);
            double tX = pQ.x, tY = pQ.y, tZ = pQ.z, tW = pQ.w;
            double tM12 = 2.0 * (tY * tZ - tW * tX);
            double tAx, tAy, tAz;
            if (Math.Abs(tM12) < 0.999999)
            {
                tAx = Math.Asin(-tM12);
                tAy = Math.Atan2(2.0 * (tX * tZ + tW * tY), 1.0 - 2.0 * (tX * tX + tY * tY));
                tAz = Math.Atan2(2.0 * (tX * tY + tW * tZ), 1.0 - 2.0 * (tX * tX + tZ * tZ));
            }
            else
            {
                tAx = tM12 < 0 ? Math.PI / 2.0 : -Math.PI / 2.0;
                tAy = Math.Atan2(-2.0 * (tX * tZ - tW * tY), 1.0 - 2.0 * (tY * tY + tZ * tZ));
                tAz = 0.0;
            }
            return new Vector3(Wrap360(tAx), Wrap360(tAy), Wrap360(tAz));
        }

        private static float Wrap360(double pRad)
        {
            double tDeg = pRad * (180.0 / Math.PI);
            tDeg %= 360.0;
            if (tDeg < 0)
            {
                tDeg += 360.0;
            }
            if (tDeg >= 359.9999)
            {
                tDeg = 0.0;
            }
            return (float)tDeg;
        }
    }
}
