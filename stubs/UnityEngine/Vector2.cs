// Stand-in for UnityEngine.Vector2 (Unity engine): 2D vector maths.
namespace UnityEngine
{
    public struct Vector2
    {
        public float x;
        public float y;

        public Vector2(float pX, float pY)
        {
            x = pX;
            y = pY;
        }

        public static Vector2 zero { get { return new Vector2(0f, 0f); } }
        public static Vector2 one { get { return new Vector2(1f, 1f); } }

        public float sqrMagnitude { get { return x * x + y * y; } }

        public static Vector2 operator -(Vector2 pA, Vector2 pB) { return new Vector2(pA.x - pB.x, pA.y - pB.y); }
        public static Vector2 operator *(Vector2 pA, float pD) { return new Vector2(pA.x * pD, pA.y * pD); }
        public static bool operator ==(Vector2 pA, Vector2 pB) { return (pA - pB).sqrMagnitude < 9.99999944E-11f; }
        public static bool operator !=(Vector2 pA, Vector2 pB) { return !(pA == pB); }
        public static implicit operator Vector2(Vector3 pV) { return new Vector2(pV.x, pV.y); }
        public static implicit operator Vector3(Vector2 pV) { return new Vector3(pV.x, pV.y, 0f); }

        public override bool Equals(object pOther)
        {
            return pOther is Vector2 && x.Equals(((Vector2)pOther).x) && y.Equals(((Vector2)pOther).y);
        }

        public override int GetHashCode()
        {
            return x.GetHashCode() ^ (y.GetHashCode() << 2);
        }

        public override string ToString()
        {
            return string.Format(System.Globalization.CultureInfo.InvariantCulture, "({0:F1}, {1:F1})", x, y);
        }
    }
}
