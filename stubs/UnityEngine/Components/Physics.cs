// Stand-in for Unity's physics queries (Physics, Ray, RaycastHit, Bounds) and Rigidbody: rays against axis-aligned world boxes of the colliders; no simulation.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum ForceMode
    {
        /// <summary>
        /// Only Impulse is defined here, with Unity's value.
        /// </summary>
        Impulse = 1
    }

    public enum CollisionFlags
    {
        None = 0
    }

    public struct Ray
    {
        public Ray(Vector3 pOrigin, Vector3 pDirection)
        {
            origin = pOrigin;
            direction = pDirection.normalized;
        }

        public Vector3 origin { get; set; }
        public Vector3 direction { get; set; }

        public Vector3 GetPoint(float pDistance)
        {
            return origin + direction * pDistance;
        }
    }

    public struct RaycastHit
    {
        public Collider collider { get; internal set; }
        public Vector3 point { get; set; }
        public Vector3 normal { get; set; }
        public float distance { get; set; }

        public Transform transform
        {
            // Always the collider's own transform here, while Unity gives the transform of the
            // attached Rigidbody when the collider has one.
            get { return collider != null ? collider.transform : null; }
        }
    }

    public struct Bounds
    {
        public Bounds(Vector3 pCenter, Vector3 pSize)
        {
            center = pCenter;
            size = pSize;
        }

        public Vector3 center { get; set; }
        public Vector3 size { get; set; }
        public Vector3 extents { get { return size * 0.5f; } }
        public Vector3 min { get { return center - extents; } }
        public Vector3 max { get { return center + extents; } }
    }

    public class Physics
    {
        public const int DefaultRaycastLayers = -5;

        public static bool Raycast(Ray pRay, out RaycastHit pHitInfo, float pMaxDistance = float.PositiveInfinity, int pLayerMask = DefaultRaycastLayers)
        {
            return First(Cast(pRay, 0f, pMaxDistance, pLayerMask), out pHitInfo);
        }

        public static bool Linecast(Vector3 pStart, Vector3 pEnd, out RaycastHit pHitInfo, int pLayerMask = DefaultRaycastLayers)
        {
            Vector3 tDelta = pEnd - pStart;
            return Raycast(new Ray(pStart, tDelta), out pHitInfo, tDelta.magnitude, pLayerMask);
        }

        public static bool SphereCast(Ray pRay, float pRadius, out RaycastHit pHitInfo, float pMaxDistance = float.PositiveInfinity, int pLayerMask = DefaultRaycastLayers)
        {
            return First(Cast(pRay, pRadius, pMaxDistance, pLayerMask), out pHitInfo);
        }

        private static bool First(List<RaycastHit> pHits, out RaycastHit pHitInfo)
        {
            pHitInfo = pHits.Count > 0 ? pHits[0] : new RaycastHit();
            return pHits.Count > 0;
        }

        // Every enabled collider on an active object whose layer is in the mask, nearest first.
        private static List<RaycastHit> Cast(Ray pRay, float pRadius, float pMaxDistance, int pLayerMask)
        {
            List<RaycastHit> tHits = new List<RaycastHit>();
            foreach (Collider tCollider in Object.FindObjectsOfType<Collider>())
            {
                RaycastHit tHit;
                if (tCollider.enabled && tCollider.gameObject.activeInHierarchy
                    && (pLayerMask & (1 << tCollider.gameObject.layer)) != 0
                    && tCollider.Cast(pRay, pRadius, pMaxDistance, out tHit))
                {
                    tHits.Add(tHit);
                }
            }
            tHits.Sort((pA, pB) => pA.distance.CompareTo(pB.distance));
            return tHits;
        }
    }

    public class Rigidbody : Component
    {
        public bool isKinematic { get; set; }
        public bool useGravity { get; set; } = true;

        // No simulation: a force moves nothing.
        public void AddForce(Vector3 pForce, ForceMode pMode)
        {
        }
    }

    internal static class VectorMath
    {
        public static float Axis(Vector3 pVector, int pAxis)
        {
            return pAxis == 0 ? pVector.x : pAxis == 1 ? pVector.y : pVector.z;
        }

        public static Vector3 Unit(int pAxis, float pValue)
        {
            return new Vector3(pAxis == 0 ? pValue : 0f, pAxis == 1 ? pValue : 0f, pAxis == 2 ? pValue : 0f);
        }
    }
}
