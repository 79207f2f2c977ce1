// Stand-in for UnityEngine.MonoBehaviour (Unity engine): script base; coroutines and Invoke run on EngineLoop.
using System.Collections;

namespace UnityEngine
{
    public class MonoBehaviour : Behaviour
    {
        internal bool mAwoken;
        internal bool mStarted;
        internal bool mOnEnabled;

        public Coroutine StartCoroutine(IEnumerator pRoutine)
        {
            return EngineLoop.StartCoroutine(this, pRoutine, null);
        }

        public Coroutine StartCoroutine(string pMethodName)
        {
            return StartCoroutine(pMethodName, null);
        }

        public Coroutine StartCoroutine(string pMethodName, object pValue)
        {
            IEnumerator tRoutine = EngineLoop.CallMethod(this, pMethodName, pValue, true) as IEnumerator;
            if (tRoutine == null)
            {
                Debug.LogError("Coroutine '" + pMethodName + "' couldn't be started!");
                return null;
            }
            return EngineLoop.StartCoroutine(this, tRoutine, pMethodName);
        }

        public void StopCoroutine(string pMethodName)
        {
            if (pMethodName != null)
            {
                EngineLoop.StopCoroutines(this, pMethodName, null, null);
            }
        }

        public void StopCoroutine(IEnumerator pRoutine)
        {
            if (pRoutine != null)
            {
                EngineLoop.StopCoroutines(this, null, pRoutine, null);
            }
        }

        public void StopCoroutine(Coroutine pRoutine)
        {
            if (pRoutine != null)
            {
                EngineLoop.StopCoroutines(this, null, null, pRoutine);
            }
        }

        public void StopAllCoroutines()
        {
            EngineLoop.StopCoroutines(this, null, null, null);
        }

        public void Invoke(string pMethodName, float pTime)
        {
            EngineLoop.AddInvoke(this, pMethodName, pTime, -1f);
        }

        public void InvokeRepeating(string pMethodName, float pTime, float pRepeatRate)
        {
            EngineLoop.AddInvoke(this, pMethodName, pTime, pRepeatRate);
        }

        public void CancelInvoke()
        {
            EngineLoop.CancelInvokes(this, null);
        }

        public void CancelInvoke(string pMethodName)
        {
            EngineLoop.CancelInvokes(this, pMethodName);
        }

        public bool IsInvoking()
        {
            return EngineLoop.HasInvoke(this, null);
        }

        public bool IsInvoking(string pMethodName)
        {
            return EngineLoop.HasInvoke(this, pMethodName);
        }

        public static void print(object pMessage)
        {
            Debug.Log(pMessage);
        }
    }
}
