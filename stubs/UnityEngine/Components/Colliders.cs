// Stand-in for Unity's colliders (Collider, BoxCollider, CapsuleCollider, MeshCollider, CharacterController, ControllerColliderHit): each is the axis-aligned world box around its local shape box.
namespace UnityEngine
{
    public class Collider : Component
    {
        public bool enabled { get; set; } = true;
        public bool isTrigger { get; set; }

        // World box around the eight transformed corners of the local shape box.
        public Bounds bounds
        {
            get
            {
                Vector3 tCenter;
                Vector3 tSize;
                GetLocalBox(out tCenter, out tSize);
                Vector3 tMin = new Vector3(float.MaxValue, float.MaxValue, float.MaxValue);
                Vector3 tMax = new Vector3(float.MinValue, float.MinValue, float.MinValue);
                for (int i = 0; i < 8; i++)
                {
                    Vector3 tCorner = transform.TransformPoint(new Vector3(
                        tCenter.x + tSize.x * ((i & 1) == 0 ? -0.5f : 0.5f),
                        tCenter.y + tSize.y * ((i & 2) == 0 ? -0.5f : 0.5f),
                        tCenter.z + tSize.z * ((i & 4) == 0 ? -0.5f : 0.5f)));
                    tMin = new Vector3(System.Math.Min(tMin.x, tCorner.x), System.Math.Min(tMin.y, tCorner.y), System.Math.Min(tMin.z, tCorner.z));
                    tMax = new Vector3(System.Math.Max(tMax.x, tCorner.x), System.Math.Max(tMax.y, tCorner.y), System.Math.Max(tMax.z, tCorner.z));
                }
                return new Bounds((tMin + tMax) * 0.5f, tMax - tMin);
            }
        }

        internal virtual void GetLocalBox(out Vector3 pCenter, out Vector3 pSize)
        {
            pCenter = new Vector3(0f, 0f, 0f);
            pSize = new Vector3(1f, 1f, 1f);
        }

        internal static Vector3 CapsuleSize(float pRadius, float pHeight, int pDirection)
        {
            float tDiameter = pRadius * 2f;
            Vector3 tSize = new Vector3(tDiameter, tDiameter, tDiameter);
            return tSize + VectorMath.Unit(pDirection, System.Math.Max(pHeight - tDiameter, 0f));
        }

        // Slab test of the ray against the world box grown by pRadius; a ray starting inside misses, as in Unity.
        internal bool Cast(Ray pRay, float pRadius, float pMaxDistance, out RaycastHit pHitInfo)
        {
            pHitInfo = new RaycastHit();
            Bounds tBounds = bounds;
            float tNear = float.NegativeInfinity;
            float tFar = float.PositiveInfinity;
            Vector3 tNormal = new Vector3(0f, 0f, 0f);
            for (int tAxis = 0; tAxis < 3; tAxis++)
            {
                float tOrigin = VectorMath.Axis(pRay.origin, tAxis);
                float tDirection = VectorMath.Axis(pRay.direction, tAxis);
                // Each axis grows by the radius, so a sphere cast tests a box with square corners,
                // and capsules are hit as their boxes, while Unity tests the real swept sphere and
                // shape.
                float tLow = VectorMath.Axis(tBounds.min, tAxis) - pRadius;
                float tHigh = VectorMath.Axis(tBounds.max, tAxis) + pRadius;
                if (System.Math.Abs(tDirection) < 1e-9f)
                {
                    if (tOrigin < tLow || tOrigin > tHigh)
                    {
                        return false;
                    }
                    continue;
                }
                float tEnter = ((tDirection > 0f ? tLow : tHigh) - tOrigin) / tDirection;
                float tExit = ((tDirection > 0f ? tHigh : tLow) - tOrigin) / tDirection;
                if (tEnter > tNear)
                {
                    tNear = tEnter;
                    tNormal = VectorMath.Unit(tAxis, tDirection > 0f ? -1f : 1f);
                }
                tFar = System.Math.Min(tFar, tExit);
            }
            if (tNear > tFar || tNear < 0f || tNear > pMaxDistance)
            {
                return false;
            }
            pHitInfo.collider = this;
            pHitInfo.normal = tNormal;
            pHitInfo.point = pRay.GetPoint(tNear) - tNormal * pRadius;
            pHitInfo.distance = tNear;
            return true;
        }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center { get; set; }
        public Vector3 size { get; set; } = new Vector3(1f, 1f, 1f);

        internal override void GetLocalBox(out Vector3 pCenter, out Vector3 pSize)
        {
            pCenter = center;
            pSize = size;
        }
    }

    public class CapsuleCollider : Collider
    {
        public Vector3 center { get; set; }
        public float radius { get; set; } = 0.5f;
        public float height { get; set; } = 2f;
        public int direction { get; set; } = 1;

        internal override void GetLocalBox(out Vector3 pCenter, out Vector3 pSize)
        {
            pCenter = center;
            pSize = CapsuleSize(radius, height, direction);
        }
    }

    // The mesh holds no vertices here, so the collider is its transform's unit cube.
    public class MeshCollider : Collider
    {
        public Mesh sharedMesh { get; set; }
    }

    public class ControllerColliderHit
    {
        public Collider collider { get; internal set; }
    }

    public class CharacterController : Collider
    {
        public Vector3 center { get; set; }
        public float radius { get; set; } = 0.5f;
        public float height { get; set; } = 2f;
        public float stepOffset { get; set; } = 0.3f;

        // Moves the transform by the motion; nothing blocks it.
        public CollisionFlags Move(Vector3 pMotion)
        {
            transform.position += pMotion;
            // Always None here, while Unity reports which sides, top or bottom touched something
            // during the move.
            return CollisionFlags.None;
        }

        internal override void GetLocalBox(out Vector3 pCenter, out Vector3 pSize)
        {
            pCenter = center;
            pSize = CapsuleSize(radius, height, 1);
        }
    }
}
