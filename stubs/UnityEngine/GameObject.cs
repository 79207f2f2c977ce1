// Stand-in for UnityEngine.GameObject (Unity engine): a named, tagged node holding components, active or not.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> mComponents = new List<Component>();
        internal Transform mTransform;
        internal bool mActiveSelf = true;
        internal bool mIsAsset;
        private string mObjectName;
        private string mTag = "Untagged";

        public GameObject(string pName)
        {
            mObjectName = pName;
            mTransform = new Transform();
            mTransform.mGameObject = this;
            mComponents.Add(mTransform);
            EngineLoop.mObjects.Add(this);
        }

        internal override string GetObjectName()
        {
            return mObjectName;
        }

        internal override void SetObjectName(string pName)
        {
            mObjectName = pName;
        }

        public Transform transform
        {
            get { return mTransform; }
        }

        public GameObject gameObject
        {
            get { return this; }
        }

        /// <summary>
        /// This stub accepts any string as a tag, while Unity throws when the tag is not defined in
        /// the project's tag list.
        /// </summary>
        public string tag
        {
            get { return mTag; }
            set { mTag = value; }
        }

        /// <summary>
        /// Any int is stored as the layer here; Unity logs an error for a layer outside 0 to 31.
        /// </summary>
        public int layer { get; set; }

        public bool activeSelf
        {
            get { return mActiveSelf; }
        }

        public bool activeInHierarchy
        {
            get
            {
                for (Transform tNode = mTransform; tNode != null; tNode = tNode.mParent)
                {
                    if (!tNode.mGameObject.mActiveSelf)
                    {
                        return false;
                    }
                }
                return true;
            }
        }

        public void SetActive(bool pValue)
        {
            if (mActiveSelf == pValue || mIsDestroyed)
            {
                return;
            }
            mActiveSelf = pValue;
            EngineLoop.RefreshTree(this);
        }

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        public Component AddComponent(Type pType)
        {
            Component tComponent = (Component)Activator.CreateInstance(pType, true);
            tComponent.mGameObject = this;
            mComponents.Add(tComponent);
            MonoBehaviour tBehaviour = tComponent as MonoBehaviour;
            if (tBehaviour != null)
            {
                EngineLoop.FillSerializedDefaults(tBehaviour, 0);
                EngineLoop.mBehaviours.Add(tBehaviour);
                EngineLoop.Refresh(tBehaviour);
            }
            return tComponent;
        }

        public Component GetComponent(Type pType)
        {
            foreach (Component tComponent in mComponents)
            {
                if (pType.IsInstanceOfType(tComponent))
                {
                    return tComponent;
                }
            }
            return null;
        }

        public T GetComponent<T>()
        {
            return (T)(object)GetComponent(typeof(T));
        }

        public Component[] GetComponents(Type pType)
        {
            List<Component> tResult = new List<Component>();
            CollectComponents(pType, tResult);
            return tResult.ToArray();
        }

        public T[] GetComponents<T>()
        {
            return EngineLoop.ToArray<T>(GetComponents(typeof(T)));
        }

        public Component GetComponentInChildren(Type pType)
        {
            Component[] tFound = GetComponentsInChildren(pType, false);
            return tFound.Length > 0 ? tFound[0] : null;
        }

        public T GetComponentInChildren<T>()
        {
            return (T)(object)GetComponentInChildren(typeof(T));
        }

        public Component[] GetComponentsInChildren(Type pType, bool pIncludeInactive)
        {
            List<Component> tResult = new List<Component>();
            CollectInChildren(pType, pIncludeInactive, tResult);
            return tResult.ToArray();
        }

        public T[] GetComponentsInChildren<T>()
        {
            return GetComponentsInChildren<T>(false);
        }

        public T[] GetComponentsInChildren<T>(bool pIncludeInactive)
        {
            return EngineLoop.ToArray<T>(GetComponentsInChildren(typeof(T), pIncludeInactive));
        }

        public Component GetComponentInParent(Type pType)
        {
            for (Transform tNode = mTransform; tNode != null; tNode = tNode.mParent)
            {
                if (tNode.mGameObject.activeInHierarchy)
                {
                    Component tFound = tNode.mGameObject.GetComponent(pType);
                    if (tFound != null)
                    {
                        return tFound;
                    }
                }
            }
            return null;
        }

        public T GetComponentInParent<T>()
        {
            return (T)(object)GetComponentInParent(typeof(T));
        }

        public void SendMessage(string pMethodName)
        {
            SendMessage(pMethodName, null, SendMessageOptions.RequireReceiver);
        }

        public void SendMessage(string pMethodName, object pValue)
        {
            SendMessage(pMethodName, pValue, SendMessageOptions.RequireReceiver);
        }

        public void SendMessage(string pMethodName, object pValue, SendMessageOptions pOptions)
        {
            EngineLoop.SendMessageTo(this, 0, pMethodName, pValue, pOptions);
        }

        public static GameObject Find(string pName)
        {
            return EngineLoop.FindGameObject(pName);
        }

        public static GameObject FindWithTag(string pTag)
        {
            GameObject[] tFound = FindGameObjectsWithTag(pTag);
            return tFound.Length > 0 ? tFound[0] : null;
        }

        public static GameObject FindGameObjectWithTag(string pTag)
        {
            return FindWithTag(pTag);
        }

        /// <summary>
        /// A tag that is not defined gives an empty array here, and null from FindWithTag, unlike
        /// Unity, which throws.
        /// </summary>
        public static GameObject[] FindGameObjectsWithTag(string pTag)
        {
            List<GameObject> tResult = new List<GameObject>();
            foreach (GameObject tObject in EngineLoop.mObjects)
            {
                if (tObject.mTag == pTag && EngineLoop.IsLiveObject(tObject))
                {
                    tResult.Add(tObject);
                }
            }
            return tResult.ToArray();
        }

        internal void CollectComponents(Type pType, List<Component> pResult)
        {
            foreach (Component tComponent in mComponents)
            {
                if (pType.IsInstanceOfType(tComponent))
                {
                    pResult.Add(tComponent);
                }
            }
        }

        private void CollectInChildren(Type pType, bool pIncludeInactive, List<Component> pResult)
        {
            if (!pIncludeInactive && !activeInHierarchy)
            {
                return;
            }
            CollectComponents(pType, pResult);
            foreach (Transform tChild in mTransform.mChildren)
            {
                tChild.mGameObject.CollectInChildren(pType, pIncludeInactive, pResult);
            }
        }
    }
}
