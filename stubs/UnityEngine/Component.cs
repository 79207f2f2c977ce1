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

        public bool CompareTag(string pTag)
        {
            return mGameObject.CompareTag(pTag);
        }

        public Component GetComponent(Type pType) { return mGameObject.GetComponent(pType); }
        public T GetComponent<T>() { return mGameObject.GetComponent<T>(); }
        public Component[] GetComponents(Type pType) { return mGameObject.GetComponents(pType); }
        public T[] GetComponents<T>() { return mGameObject.GetComponents<T>(); }
        public Component GetComponentInChildren(Type pType) { return mGameObject.GetComponentInChildren(pType); }
        public T GetComponentInChildren<T>() { return mGameObject.GetComponentInChildren<T>(); }
        public Component[] GetComponentsInChildren(Type pType, bool pIncludeInactive) { return mGameObject.GetComponentsInChildren(pType, pIncludeInactive); }
        public T[] GetComponentsInChildren<T>() { return mGameObject.GetComponentsInChildren<T>(); }
        public T[] GetComponentsInChildren<T>(bool pIncludeInactive) { return mGameObject.GetComponentsInChildren<T>(pIncludeInactive); }
        public Component GetComponentInParent(Type pType) { return mGameObject.GetComponentInParent(pType); }
        public T GetComponentInParent<T>() { return mGameObject.GetComponentInParent<T>(); }

        public void SendMessage(string pMethodName) { mGameObject.SendMessage(pMethodName); }
        public void SendMessage(string pMethodName, object pValue) { mGameObject.SendMessage(pMethodName, pValue); }
        public void SendMessage(string pMethodName, SendMessageOptions pOptions) { mGameObject.SendMessage(pMethodName, pOptions); }
        public void SendMessage(string pMethodName, object pValue, SendMessageOptions pOptions) { mGameObject.SendMessage(pMethodName, pValue, pOptions); }
        public void SendMessageUpwards(string pMethodName) { mGameObject.SendMessageUpwards(pMethodName); }
        public void SendMessageUpwards(string pMethodName, object pValue) { mGameObject.SendMessageUpwards(pMethodName, pValue); }
        public void SendMessageUpwards(string pMethodName, SendMessageOptions pOptions) { mGameObject.SendMessageUpwards(pMethodName, pOptions); }
        public void SendMessageUpwards(string pMethodName, object pValue, SendMessageOptions pOptions) { mGameObject.SendMessageUpwards(pMethodName, pValue, pOptions); }
        public void BroadcastMessage(string pMethodName) { mGameObject.BroadcastMessage(pMethodName); }
        public void BroadcastMessage(string pMethodName, object pValue) { mGameObject.BroadcastMessage(pMethodName, pValue); }
        public void BroadcastMessage(string pMethodName, SendMessageOptions pOptions) { mGameObject.BroadcastMessage(pMethodName, pOptions); }
        public void BroadcastMessage(string pMethodName, object pValue, SendMessageOptions pOptions) { mGameObject.BroadcastMessage(pMethodName, pValue, pOptions); }
    }
}
