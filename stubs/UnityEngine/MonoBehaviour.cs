// Stand-in for UnityEngine.MonoBehaviour (Unity engine): script base; coroutines and Invoke run on EngineLoop.
using System.Collections;

namespace UnityEngine
{
    /// <summary>
    /// Lacks some members of Unity's MonoBehaviour, such as InvokeRepeating, CancelInvoke and the
    /// StopCoroutine overloads that take an IEnumerator or a Coroutine.
    /// </summary>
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

        public void StopAllCoroutines()
        {
            EngineLoop.StopCoroutines(this, null, null, null);
        }

        public void Invoke(string pMethodName, float pTime)
        {
            EngineLoop.AddInvoke(this, pMethodName, pTime);
        }
    }
}
