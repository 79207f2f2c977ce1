// Stand-in for UnityEngine.Transform (Unity engine): parent/child tree with local and world position, rotation and scale.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Transform : Component, IEnumerable
    {
        internal Vector3 mLocalPosition = Vector3.zero;
        internal Quaternion mLocalRotation = Quaternion.identity;
        internal Vector3 mLocalScale = Vector3.one;
        internal Transform mParent;
        internal readonly List<Transform> mChildren = new List<Transform>();

        public Vector3 localPosition
        {
            get { return mLocalPosition; }
            set { mLocalPosition = value; }
        }

        public Quaternion localRotation
        {
            get { return mLocalRotation; }
            set { mLocalRotation = value; }
        }

        public Vector3 localScale
        {
            get { return mLocalScale; }
            set { mLocalScale = value; }
        }

        public Vector3 localEulerAngles
        {
            get { return mLocalRotation.eulerAngles; }
            set { mLocalRotation = Quaternion.Euler(value); }
        }

        public Vector3 position
        {
            get { return mParent == null ? mLocalPosition : mParent.TransformPoint(mLocalPosition); }
            set { mLocalPosition = mParent == null ? value : mParent.InverseTransformPoint(value); }
        }

        public Quaternion rotation
        {
            get { return mParent == null ? mLocalRotation : mParent.rotation * mLocalRotation; }
            set { mLocalRotation = mParent == null ? value : Quaternion.Inverse(mParent.rotation) * value; }
        }

        public Vector3 eulerAngles
        {
            get { return rotation.eulerAngles; }
            set { rotation = Quaternion.Euler(value); }
        }

        public Vector3 lossyScale
        {
            get { return mParent == null ? mLocalScale : Vector3.Scale(mParent.lossyScale, mLocalScale); }
        }

        public Vector3 forward
        {
            get { return rotation * Vector3.forward; }
            set { rotation = Quaternion.LookRotation(value); }
        }

        public Vector3 right
        {
            get { return rotation * Vector3.right; }
        }

        public Vector3 up
        {
            get { return rotation * Vector3.up; }
        }

        public Transform parent
        {
            get { return mParent; }
            set { SetParent(value, true); }
        }

        public Transform root
        {
            get
            {
                Transform tNode = this;
                while (tNode.mParent != null)
                {
                    tNode = tNode.mParent;
                }
                return tNode;
            }
        }

        public int childCount
        {
            get { return mChildren.Count; }
        }

        public void SetParent(Transform pParent)
        {
            SetParent(pParent, true);
        }

        public void SetParent(Transform pParent, bool pWorldPositionStays)
        {
            if (pParent == mParent)
            {
                return;
            }
            if (pParent != null && pParent.IsChildOf(this))
            {
                Debug.LogError("SetParent: a transform can't be parented under its own child");
                return;
            }
            Vector3 tPosition = position;
            Quaternion tRotation = rotation;
            Vector3 tScale = lossyScale;
            if (mParent != null)
            {
                mParent.mChildren.Remove(this);
            }
            mParent = pParent;
            if (pParent != null)
            {
                pParent.mChildren.Add(this);
            }
            if (pWorldPositionStays)
            {
                position = tPosition;
                rotation = tRotation;
                Vector3 tParentScale = pParent == null ? Vector3.one : pParent.lossyScale;
                mLocalScale = new Vector3(Divide(tScale.x, tParentScale.x), Divide(tScale.y, tParentScale.y), Divide(tScale.z, tParentScale.z));
            }
            EngineLoop.RefreshTree(mGameObject);
        }

        public Transform GetChild(int pIndex)
        {
            // An index out of range throws the list's ArgumentOutOfRangeException, where Unity
            // throws its own out-of-bounds exception.
            return mChildren[pIndex];
        }

        public Transform Find(string pPath)
        {
            Transform tNode = this;
            foreach (string tPart in pPath.Split('/'))
            {
                Transform tNext = null;
                foreach (Transform tChild in tNode.mChildren)
                {
                    if (tChild.name == tPart)
                    {
                        tNext = tChild;
                        break;
                    }
                }
                if (tNext == null)
                {
                    return null;
                }
                tNode = tNext;
            }
            return tNode;
        }

        public Transform FindChild(string pPath)
        {
            return Find(pPath);
        }

        public bool IsChildOf(Transform pParent)
        {
            for (Transform tNode = this; tNode != null; tNode = tNode.mParent)
            {
                if (tNode == pParent)
                {
                    return true;
                }
            }
            return false;
        }

        public IEnumerator GetEnumerator()
        {
            return mChildren.ToArray().GetEnumerator();
        }

        public Vector3 TransformPoint(Vector3 pPoint)
        {
            Vector3 tLocal = mLocalPosition + mLocalRotation * Vector3.Scale(mLocalScale, pPoint);
            return mParent == null ? tLocal : mParent.TransformPoint(tLocal);
        }

        public Vector3 InverseTransformPoint(Vector3 pPoint)
        {
            Vector3 tLocal = mParent == null ? pPoint : mParent.InverseTransformPoint(pPoint);
            tLocal = Quaternion.Inverse(mLocalRotation) * (tLocal - mLocalPosition);
            return new Vector3(Divide(tLocal.x, mLocalScale.x), Divide(tLocal.y, mLocalScale.y), Divide(tLocal.z, mLocalScale.z));
        }

        public Vector3 TransformDirection(Vector3 pDirection)
        {
            return rotation * pDirection;
        }

        public void Translate(Vector3 pTranslation)
        {
            Translate(pTranslation, Space.Self);
        }

        public void Translate(Vector3 pTranslation, Space pRelativeTo)
        {
            position += pRelativeTo == Space.World ? pTranslation : TransformDirection(pTranslation);
        }

        public void Rotate(Vector3 pEulerAngles, Space pRelativeTo)
        {
            Quaternion tRotation = Quaternion.Euler(pEulerAngles);
            if (pRelativeTo == Space.Self)
            {
                mLocalRotation = mLocalRotation * tRotation;
            }
            else
            {
                rotation = tRotation * rotation;
            }
        }

        public void Rotate(Vector3 pAxis, float pAngle)
        {
            Rotate(pAxis, pAngle, Space.Self);
        }

        public void Rotate(Vector3 pAxis, float pAngle, Space pRelativeTo)
        {
            Quaternion tRotation = Quaternion.AngleAxis(pAngle, pAxis);
            if (pRelativeTo == Space.Self)
            {
                mLocalRotation = mLocalRotation * tRotation;
            }
            else
            {
                rotation = tRotation * rotation;
            }
        }

        public void Rotate(float pX, float pY, float pZ)
        {
            Rotate(new Vector3(pX, pY, pZ), Space.Self);
        }

        public void LookAt(Transform pTarget)
        {
            LookAt(pTarget.position, Vector3.up);
        }

        public void LookAt(Vector3 pWorldPosition)
        {
            LookAt(pWorldPosition, Vector3.up);
        }

        public void LookAt(Vector3 pWorldPosition, Vector3 pWorldUp)
        {
            Vector3 tDirection = pWorldPosition - position;
            if (tDirection.sqrMagnitude > 1E-10f)
            {
                rotation = Quaternion.LookRotation(tDirection, pWorldUp);
            }
        }

        private static float Divide(float pA, float pB)
        {
            return pB == 0f ? 0f : pA / pB;
        }
    }
}
