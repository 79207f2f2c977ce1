// Stand-in for UnityEngine's coroutine types (Unity engine): Coroutine, YieldInstruction, WaitForSeconds, WaitForEndOfFrame, WaitForFixedUpdate, AsyncOperation.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class YieldInstruction
    {
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float mSeconds;

        public WaitForSeconds(float pSeconds)
        {
            mSeconds = pSeconds;
        }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction
    {
    }

    public sealed class WaitForFixedUpdate : YieldInstruction
    {
    }

    /// <summary>
    /// Has none of Unity's members, such as isDone or progress.
    /// </summary>
    public class AsyncOperation : YieldInstruction
    {
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal enum WaitKind
        {
            NextFrame,
            Seconds,
            FixedUpdate,
            EndOfFrame,
            Routine,
        }

        internal MonoBehaviour mOwner;
        internal IEnumerator mRoutine;
        internal string mMethodName;
        internal bool mFinished;
        internal WaitKind mWaitKind;
        internal double mWaitUntil;
        internal int mYieldFrame;
        internal readonly List<Coroutine> mWaiters = new List<Coroutine>();

        internal Coroutine()
        {
        }
    }
}
