// Stand-in for Unity's trigger events (physics step): after each FixedUpdate, a trigger collider whose world box overlaps another
// collider, one of the two with a Rigidbody (on its object or a parent) or being a CharacterController, sends OnTriggerEnter when the
// overlap begins and OnTriggerExit when it ends, to the scripts of both objects, each with the other collider. Nothing moves.
using System.Collections.Generic;

namespace UnityEngine
{
    internal static class TriggerContacts
    {
        private static HashSet<KeyValuePair<Collider, Collider>> mContacts = new HashSet<KeyValuePair<Collider, Collider>>();

        internal static void Reset()
        {
            mContacts.Clear();
        }

        internal static void Step()
        {
            List<Collider> tColliders = new List<Collider>();
            foreach (Collider tCollider in Object.FindObjectsOfType<Collider>())
            {
                if (tCollider.enabled)
                {
                    tColliders.Add(tCollider);
                }
            }
            HashSet<KeyValuePair<Collider, Collider>> tNow = new HashSet<KeyValuePair<Collider, Collider>>();
            for (int i = 0; i < tColliders.Count; i++)
            {
                for (int j = i + 1; j < tColliders.Count; j++)
                {
                    Collider tA = tColliders[i];
                    Collider tB = tColliders[j];
                    if ((tA.isTrigger || tB.isTrigger) && tA.gameObject != tB.gameObject && (HasBody(tA) || HasBody(tB)) && Overlap(tA.bounds, tB.bounds))
                    {
                        tNow.Add(new KeyValuePair<Collider, Collider>(tA, tB));
                    }
                }
            }
            // No OnTriggerStay is sent for pairs that remain in contact, unlike Unity, which sends
            // it on each physics step.
            foreach (KeyValuePair<Collider, Collider> tPair in tNow)
            {
                if (!mContacts.Contains(tPair))
                {
                    Send(tPair, "OnTriggerEnter");
                }
            }
            foreach (KeyValuePair<Collider, Collider> tPair in mContacts)
            {
                if (!tNow.Contains(tPair) && Live(tPair.Key) && Live(tPair.Value))
                {
                    Send(tPair, "OnTriggerExit");
                }
            }
            mContacts = tNow;
        }

        private static bool HasBody(Collider pCollider)
        {
            return pCollider is CharacterController || pCollider.GetComponentInParent<Rigidbody>() != null;
        }

        private static bool Overlap(Bounds pA, Bounds pB)
        {
            return pA.min.x <= pB.max.x && pB.min.x <= pA.max.x && pA.min.y <= pB.max.y && pB.min.y <= pA.max.y
                && pA.min.z <= pB.max.z && pB.min.z <= pA.max.z;
        }

        private static bool Live(Collider pCollider)
        {
            return pCollider != null && pCollider.enabled && EngineLoop.IsLiveObject(pCollider.gameObject);
        }

        private static void Send(KeyValuePair<Collider, Collider> pPair, string pMessage)
        {
            EngineLoop.SendMessageTo(pPair.Key.gameObject, 0, pMessage, pPair.Value, SendMessageOptions.DontRequireReceiver);
            if (Live(pPair.Value) && Live(pPair.Key))
            {
                EngineLoop.SendMessageTo(pPair.Value.gameObject, 0, pMessage, pPair.Key, SendMessageOptions.DontRequireReceiver);
            }
        }
    }
}
