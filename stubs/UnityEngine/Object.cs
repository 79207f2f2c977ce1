// Stand-in for UnityEngine.Object (Unity engine): base of engine objects; compares equal to null once destroyed.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Object
    {
        /// <summary>
        /// Ids start at 1 and rise by one per object. This stub has no GetInstanceID, unlike
        /// Unity's Object.
        /// </summary>
        private static int mNextInstanceId;
        private readonly int mInstanceId = ++mNextInstanceId;
        private string mName = "";
        internal bool mIsDestroyed;
        internal bool mDontDestroyOnLoad;

        public string name
        {
            get { return GetObjectName(); }
            set { SetObjectName(value); }
        }

        internal virtual string GetObjectName()
        {
            return mName;
        }

        internal virtual void SetObjectName(string pName)
        {
            mName = pName;
        }

        public override string ToString()
        {
            return name + " (" + GetType().FullName + ")";
        }

        public override bool Equals(object pOther)
        {
            Object tOther = pOther as Object;
            if (pOther != null && ReferenceEquals(tOther, null))
            {
                return false;
            }
            return this == tOther;
        }

        public override int GetHashCode()
        {
            return mInstanceId;
        }

        private static bool IsNull(Object pObj)
        {
            return ReferenceEquals(pObj, null) || pObj.mIsDestroyed;
        }

        public static bool operator ==(Object pA, Object pB)
        {
            bool tANull = IsNull(pA);
            bool tBNull = IsNull(pB);
            if (tANull || tBNull)
            {
                return tANull && tBNull;
            }
            return ReferenceEquals(pA, pB);
        }

        public static bool operator !=(Object pA, Object pB)
        {
            return !(pA == pB);
        }

        public static implicit operator bool(Object pObj)
        {
            return !IsNull(pObj);
        }

        public static void Destroy(Object pObj)
        {
            Destroy(pObj, 0f);
        }

        public static void Destroy(Object pObj, float pDelay)
        {
            EngineLoop.ScheduleDestroy(pObj, pDelay);
        }

        /// <summary>
        /// Marks a child object as readily as a root one, whereas Unity warns when given an object
        /// that is not at the root of its hierarchy.
        /// </summary>
        public static void DontDestroyOnLoad(Object pObj)
        {
            // a component marks its object, as in Unity
            Component tComponent = pObj as Component;
            if (!IsNull(pObj))
            {
                (tComponent != null ? tComponent.gameObject : pObj).mDontDestroyOnLoad = true;
            }
        }

        public static Object Instantiate(Object pOriginal)
        {
            return EngineLoop.Clone(pOriginal, false, Vector3.zero, Quaternion.identity);
        }

        public static Object Instantiate(Object pOriginal, Vector3 pPosition, Quaternion pRotation)
        {
            return EngineLoop.Clone(pOriginal, true, pPosition, pRotation);
        }

        public static T Instantiate<T>(T pOriginal) where T : Object
        {
            return (T)EngineLoop.Clone(pOriginal, false, Vector3.zero, Quaternion.identity);
        }

        public static T Instantiate<T>(T pOriginal, Vector3 pPosition, Quaternion pRotation) where T : Object
        {
            return (T)EngineLoop.Clone(pOriginal, true, pPosition, pRotation);
        }

        public static Object FindObjectOfType(Type pType)
        {
            Object[] tFound = FindObjectsOfType(pType);
            return tFound.Length > 0 ? tFound[0] : null;
        }

        public static T FindObjectOfType<T>() where T : Object
        {
            return (T)FindObjectOfType(typeof(T));
        }

        // The array's element type is pType, as in Unity, so "as T[]" casts it.
        public static Object[] FindObjectsOfType(Type pType)
        {
            List<Object> tFound = EngineLoop.FindObjects(pType);
            Object[] tResult = (Object[])Array.CreateInstance(pType, tFound.Count);
            tFound.CopyTo(tResult);
            return tResult;
        }

        public static T[] FindObjectsOfType<T>() where T : Object
        {
            List<Object> tFound = EngineLoop.FindObjects(typeof(T));
            T[] tResult = new T[tFound.Count];
            for (int i = 0; i < tResult.Length; i++)
            {
                tResult[i] = (T)tFound[i];
            }
            return tResult;
        }
    }
}
