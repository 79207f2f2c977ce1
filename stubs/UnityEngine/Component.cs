// Stand-in for UnityEngine.Component (Unity engine): a part attached to a GameObject; forwards queries to it.
using System;

namespace UnityEngine
{
    public class Component : Object
    {
        internal GameObject mGameObject;

        public GameObject gameObject
        {
            get { return mGameObject; }
        }

        public Transform transform
        {
            get { return mGameObject == null ? null : mGameObject.mTransform; }
        }

        public string tag
        {
            get { return mGameObject.tag; }
            set { mGameObject.tag = value; }
        }

        internal override string GetObjectName()
        {
            return mGameObject == null ? "" : mGameObject.name;
        }

        internal override void SetObjectName(string pName)
        {
            if (mGameObject != null)
            {
                mGameObject.name = pName;
            }
        }

        public T GetComponent<T>() { return mGameObject.GetComponent<T>(); }
        public Component GetComponentInChildren(Type pType) { return mGameObject.GetComponentInChildren(pType); }
        public T GetComponentInChildren<T>() { return mGameObject.GetComponentInChildren<T>(); }
        public T[] GetComponentsInChildren<T>() { return mGameObject.GetComponentsInChildren<T>(); }
        public T[] GetComponentsInChildren<T>(bool pIncludeInactive) { return mGameObject.GetComponentsInChildren<T>(pIncludeInactive); }
        public Component GetComponentInParent(Type pType) { return mGameObject.GetComponentInParent(pType); }
        public T GetComponentInParent<T>() { return mGameObject.GetComponentInParent<T>(); }

        /// <summary>
        /// Takes only a method name. Unity's Component.SendMessage also has overloads that pass a
        /// value and take SendMessageOptions, which this stub lacks.
        /// </summary>
        public void SendMessage(string pMethodName) { mGameObject.SendMessage(pMethodName); }
    }
}
