// Stand-in for the Unity player loop (Unity engine): runs frames and script messages, coroutines, Invoke, SendMessage, Destroy and Instantiate.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public static class EngineLoop
    {
        private const BindingFlags mMemberFlags = BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
        private const double mTimeEpsilon = 1E-06;

        internal static readonly List<GameObject> mObjects = new List<GameObject>();
        internal static readonly List<MonoBehaviour> mBehaviours = new List<MonoBehaviour>();
        private static readonly List<Coroutine> mCoroutines = new List<Coroutine>();
        private static readonly List<InvokeEntry> mInvokes = new List<InvokeEntry>();
        private static readonly List<KeyValuePair<Object, double>> mDestroyQueue = new List<KeyValuePair<Object, double>>();
        private static readonly Dictionary<Type, Dictionary<string, List<MethodInfo>>> mMethods = new Dictionary<Type, Dictionary<string, List<MethodInfo>>>();
        private static readonly Type[] mEngineTypes = { typeof(Object), typeof(Component), typeof(Behaviour), typeof(MonoBehaviour), typeof(Transform), typeof(GameObject) };

        private sealed class InvokeEntry
        {
            public MonoBehaviour mOwner;
            public string mMethodName;
            public double mTime;
            public int mFrame;
        }

        // ---- frame loop ----

        public static void Reset()
        {
            mDestroyQueue.Clear();
            foreach (GameObject tObject in mObjects.ToArray())
            {
                if (!tObject.mIsDestroyed && tObject.mTransform.mParent == null)
                {
                    DestroyNow(tObject);
                }
            }
            mObjects.Clear();
            mBehaviours.Clear();
            mCoroutines.Clear();
            mInvokes.Clear();
            mDestroyQueue.Clear();
            TriggerContacts.Reset();
            Resources.ResetRegistry();
            Time.ResetTime();
            Input.ResetInput();
            Application.ResetApplication();
            Screen.ResetScreen();
            SystemInfo.ResetSystemInfo();
            Random.seed = 0;
            Debug.Logs.Clear();
        }

        public static void RunFrames(int pCount)
        {
            for (int i = 0; i < pCount; i++)
            {
                RunFrame();
            }
        }

        public static void RunFrame()
        {
            int tFixedSteps = Time.AdvanceFrame();
            StartPending();
            for (int i = 0; i < tFixedSteps; i++)
            {
                CallAll("FixedUpdate");
                TriggerContacts.Step();
                ResumeWaiting(Coroutine.WaitKind.FixedUpdate);
            }
            StartPending();
            CallAll("Update");
            ResumeAfterUpdate();
            RunInvokes();
            // a behaviour added during Update starts before that frame's LateUpdate
            StartPending();
            CallAll("LateUpdate");
            ResumeWaiting(Coroutine.WaitKind.EndOfFrame);
            Application.CompleteLevelLoad();
            ProcessDestroyQueue();
            Input.EndFrame();
        }

        public static void SendApplicationPause(bool pPaused)
        {
            foreach (MonoBehaviour tBehaviour in mBehaviours.ToArray())
            {
                if (IsLive(tBehaviour))
                {
                    CallMessage(tBehaviour, "OnApplicationPause", pPaused, 1);
                }
            }
        }

        private static void StartPending()
        {
            foreach (MonoBehaviour tBehaviour in mBehaviours.ToArray())
            {
                if (!tBehaviour.mStarted && IsLive(tBehaviour))
                {
                    tBehaviour.mStarted = true;
                    CallMessage(tBehaviour, "Start", null, 0);
                }
            }
        }

        private static void CallAll(string pMessage)
        {
            foreach (MonoBehaviour tBehaviour in mBehaviours.ToArray())
            {
                if (tBehaviour.mStarted && IsLive(tBehaviour))
                {
                    CallMessage(tBehaviour, pMessage, null, 0);
                }
            }
        }

        // ---- scene state ----

        internal static bool InScene(GameObject pObject)
        {
            return !pObject.mTransform.root.mGameObject.mIsAsset;
        }

        internal static bool IsLiveObject(GameObject pObject)
        {
            return !pObject.mIsDestroyed && pObject.activeInHierarchy && InScene(pObject);
        }

        private static bool IsLive(MonoBehaviour pBehaviour)
        {
            return !pBehaviour.mIsDestroyed && pBehaviour.mEnabled && IsLiveObject(pBehaviour.mGameObject);
        }

        // Brings a behaviour's Awake/OnEnable/OnDisable state in line with its object's active state.
        internal static void Refresh(MonoBehaviour pBehaviour)
        {
            if (pBehaviour.mIsDestroyed)
            {
                return;
            }
            GameObject tObject = pBehaviour.mGameObject;
            if (!pBehaviour.mAwoken && IsLiveObject(tObject))
            {
                pBehaviour.mAwoken = true;
                CallMessage(pBehaviour, "Awake", null, 0);
            }
            if (pBehaviour.mIsDestroyed)
            {
                return;
            }
            bool tShouldRun = IsLive(pBehaviour);
            if (tShouldRun && !pBehaviour.mOnEnabled)
            {
                pBehaviour.mOnEnabled = true;
                CallMessage(pBehaviour, "OnEnable", null, 0);
            }
            else if (!tShouldRun && pBehaviour.mOnEnabled)
            {
                pBehaviour.mOnEnabled = false;
                CallMessage(pBehaviour, "OnDisable", null, 0);
            }
            if (!IsLiveObject(tObject))
            {
                StopCoroutines(pBehaviour, null, null, null);
            }
        }

        internal static void RefreshTree(GameObject pObject)
        {
            if (pObject == null)
            {
                return;
            }
            foreach (Component tComponent in pObject.mComponents.ToArray())
            {
                MonoBehaviour tBehaviour = tComponent as MonoBehaviour;
                if (tBehaviour != null)
                {
                    Refresh(tBehaviour);
                }
            }
            foreach (Transform tChild in pObject.mTransform.mChildren.ToArray())
            {
                RefreshTree(tChild.mGameObject);
            }
        }

        // ---- reflection calls ----

        private static List<MethodInfo> FindMethods(Type pType, string pName)
        {
            Dictionary<string, List<MethodInfo>> tByName;
            if (!mMethods.TryGetValue(pType, out tByName))
            {
                tByName = new Dictionary<string, List<MethodInfo>>();
                mMethods[pType] = tByName;
            }
            List<MethodInfo> tMethods;
            if (!tByName.TryGetValue(pName, out tMethods))
            {
                tMethods = new List<MethodInfo>();
                for (Type tType = pType; tType != null && Array.IndexOf(mEngineTypes, tType) < 0; tType = tType.BaseType)
                {
                    foreach (MethodInfo tMethod in tType.GetMethods(mMemberFlags))
                    {
                        if (tMethod.Name == pName && !tMethod.IsGenericMethodDefinition && tMethod.GetParameters().Length <= 1)
                        {
                            tMethods.Add(tMethod);
                        }
                    }
                }
                tByName[pName] = tMethods;
            }
            return tMethods;
        }

        // Picks the method of that name taking the argument (or none); pArgCount -1 accepts either.
        private static MethodInfo PickMethod(Type pType, string pName, object pValue, int pArgCount)
        {
            MethodInfo tFallback = null;
            foreach (MethodInfo tMethod in FindMethods(pType, pName))
            {
                ParameterInfo[] tParams = tMethod.GetParameters();
                if (pArgCount >= 0 && tParams.Length != pArgCount)
                {
                    continue;
                }
                if (tParams.Length == 1 && pValue != null && !tParams[0].ParameterType.IsInstanceOfType(pValue))
                {
                    continue;
                }
                if ((tParams.Length == 1) == (pValue != null))
                {
                    return tMethod;
                }
                if (tFallback == null)
                {
                    tFallback = tMethod;
                }
            }
            return tFallback;
        }

        private static object Call(object pTarget, MethodInfo pMethod, object pValue)
        {
            ParameterInfo[] tParams = pMethod.GetParameters();
            object[] tArgs = null;
            if (tParams.Length == 1)
            {
                Type tParamType = tParams[0].ParameterType;
                tArgs = new object[] { pValue == null && tParamType.IsValueType ? Activator.CreateInstance(tParamType) : pValue };
            }
            try
            {
                return pMethod.Invoke(pTarget, tArgs);
            }
            catch (TargetInvocationException tException)
            {
                Debug.LogException(tException.InnerException ?? tException);
                return null;
            }
        }

        private static void CallMessage(MonoBehaviour pBehaviour, string pMessage, object pValue, int pArgCount)
        {
            MethodInfo tMethod = PickMethod(pBehaviour.GetType(), pMessage, pValue, pArgCount);
            if (tMethod != null)
            {
                Run(pBehaviour, tMethod, pValue);
            }
        }

        // Calls a message; one that returns IEnumerator runs as a coroutine, as in Unity.
        private static void Run(MonoBehaviour pBehaviour, MethodInfo pMethod, object pValue)
        {
            IEnumerator tRoutine = Call(pBehaviour, pMethod, pValue) as IEnumerator;
            if (tRoutine != null)
            {
                StartCoroutine(pBehaviour, tRoutine, null);
            }
        }

        internal static object CallMethod(MonoBehaviour pTarget, string pName, object pValue, bool pWantsResult)
        {
            MethodInfo tMethod = PickMethod(pTarget.GetType(), pName, pValue, -1);
            if (tMethod == null)
            {
                if (!pWantsResult)
                {
                    Debug.LogError("Trying to Invoke method: " + pTarget.GetType().Name + "." + pName + " couldn't be called.");
                }
                return null;
            }
            if (pWantsResult)
            {
                return Call(pTarget, tMethod, pValue);
            }
            Run(pTarget, tMethod, pValue);
            return null;
        }

        internal static void SendMessageTo(GameObject pObject, int pDirection, string pName, object pValue, SendMessageOptions pOptions)
        {
            if (!pObject.activeInHierarchy)
            {
                return;
            }
            List<GameObject> tTargets = new List<GameObject>();
            if (pDirection < 0)
            {
                for (Transform tNode = pObject.mTransform; tNode != null; tNode = tNode.mParent)
                {
                    tTargets.Add(tNode.mGameObject);
                }
            }
            else
            {
                CollectTree(pObject, pDirection > 0, tTargets);
            }
            bool tReceived = false;
            foreach (GameObject tTarget in tTargets)
            {
                foreach (Component tComponent in tTarget.mComponents.ToArray())
                {
                    MonoBehaviour tBehaviour = tComponent as MonoBehaviour;
                    if (tBehaviour == null || tBehaviour.mIsDestroyed)
                    {
                        continue;
                    }
                    MethodInfo tMethod = PickMethod(tBehaviour.GetType(), pName, pValue, -1);
                    if (tMethod != null)
                    {
                        tReceived = true;
                        Run(tBehaviour, tMethod, pValue);
                    }
                }
            }
            if (!tReceived && pOptions == SendMessageOptions.RequireReceiver)
            {
                Debug.LogError("SendMessage " + pName + " has no receiver!");
            }
        }

        private static void CollectTree(GameObject pObject, bool pDeep, List<GameObject> pResult)
        {
            pResult.Add(pObject);
            if (!pDeep)
            {
                return;
            }
            foreach (Transform tChild in pObject.mTransform.mChildren)
            {
                if (tChild.mGameObject.mActiveSelf)
                {
                    CollectTree(tChild.mGameObject, true, pResult);
                }
            }
        }

        // ---- coroutines ----

        internal static Coroutine StartCoroutine(MonoBehaviour pOwner, IEnumerator pRoutine, string pMethodName)
        {
            if (pRoutine == null)
            {
                Debug.LogError("StartCoroutine: the routine is null");
                return null;
            }
            if (pOwner.mIsDestroyed || !IsLiveObject(pOwner.mGameObject))
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + pOwner.name + "' is inactive!");
                return null;
            }
            Coroutine tCoroutine = new Coroutine();
            tCoroutine.mOwner = pOwner;
            tCoroutine.mRoutine = pRoutine;
            tCoroutine.mMethodName = pMethodName;
            mCoroutines.Add(tCoroutine);
            Step(tCoroutine);
            return tCoroutine;
        }

        private static void Step(Coroutine pCoroutine)
        {
            if (pCoroutine.mFinished)
            {
                return;
            }
            if (pCoroutine.mOwner.mIsDestroyed)
            {
                Stop(pCoroutine);
                return;
            }
            bool tMoved;
            try
            {
                tMoved = pCoroutine.mRoutine.MoveNext();
            }
            catch (Exception tException)
            {
                Debug.LogException(tException);
                tMoved = false;
            }
            if (pCoroutine.mFinished)
            {
                return;
            }
            if (!tMoved)
            {
                pCoroutine.mFinished = true;
                mCoroutines.Remove(pCoroutine);
                Coroutine[] tWaiters = pCoroutine.mWaiters.ToArray();
                pCoroutine.mWaiters.Clear();
                foreach (Coroutine tWaiter in tWaiters)
                {
                    Step(tWaiter);
                }
                return;
            }
            object tYield = pCoroutine.mRoutine.Current;
            pCoroutine.mYieldFrame = Time.frameCount;
            // Any yielded value not matched below, such as an AsyncOperation, resumes the
            // coroutine on the next frame in this stub, whereas Unity holds the coroutine until
            // that operation has finished.
            pCoroutine.mWaitKind = Coroutine.WaitKind.NextFrame;
            if (tYield is WaitForSeconds)
            {
                pCoroutine.mWaitKind = Coroutine.WaitKind.Seconds;
                pCoroutine.mWaitUntil = Time.mTime + ((WaitForSeconds)tYield).mSeconds;
            }
            else if (tYield is WaitForFixedUpdate)
            {
                pCoroutine.mWaitKind = Coroutine.WaitKind.FixedUpdate;
            }
            else if (tYield is WaitForEndOfFrame)
            {
                pCoroutine.mWaitKind = Coroutine.WaitKind.EndOfFrame;
            }
            else if (tYield is Coroutine || tYield is IEnumerator)
            {
                Coroutine tInner = tYield as Coroutine ?? StartCoroutine(pCoroutine.mOwner, (IEnumerator)tYield, null);
                if (tInner != null && !tInner.mFinished)
                {
                    pCoroutine.mWaitKind = Coroutine.WaitKind.Routine;
                    tInner.mWaiters.Add(pCoroutine);
                }
            }
        }

        private static void Stop(Coroutine pCoroutine)
        {
            pCoroutine.mFinished = true;
            mCoroutines.Remove(pCoroutine);
        }

        internal static void StopCoroutines(MonoBehaviour pOwner, string pMethodName, IEnumerator pRoutine, Coroutine pCoroutine)
        {
            foreach (Coroutine tCoroutine in mCoroutines.ToArray())
            {
                if (ReferenceEquals(tCoroutine.mOwner, pOwner)
                    && (pMethodName == null || tCoroutine.mMethodName == pMethodName)
                    && (pRoutine == null || ReferenceEquals(tCoroutine.mRoutine, pRoutine))
                    && (pCoroutine == null || ReferenceEquals(tCoroutine, pCoroutine)))
                {
                    Stop(tCoroutine);
                }
            }
        }

        private static void ResumeAfterUpdate()
        {
            foreach (Coroutine tCoroutine in mCoroutines.ToArray())
            {
                if (tCoroutine.mFinished || tCoroutine.mYieldFrame >= Time.frameCount)
                {
                    continue;
                }
                if (tCoroutine.mWaitKind == Coroutine.WaitKind.NextFrame
                    || (tCoroutine.mWaitKind == Coroutine.WaitKind.Seconds && Time.mTime + mTimeEpsilon >= tCoroutine.mWaitUntil))
                {
                    Step(tCoroutine);
                }
            }
        }

        private static void ResumeWaiting(Coroutine.WaitKind pKind)
        {
            List<Coroutine> tWaiting = mCoroutines.FindAll(pEntry => pEntry.mWaitKind == pKind);
            foreach (Coroutine tCoroutine in tWaiting)
            {
                if (tCoroutine.mWaitKind == pKind)
                {
                    Step(tCoroutine);
                }
            }
        }

        // ---- Invoke ----

        internal static void AddInvoke(MonoBehaviour pOwner, string pMethodName, float pTime)
        {
            InvokeEntry tEntry = new InvokeEntry();
            tEntry.mOwner = pOwner;
            tEntry.mMethodName = pMethodName;
            tEntry.mTime = Time.mTime + pTime;
            tEntry.mFrame = Time.frameCount;
            mInvokes.Add(tEntry);
        }

        internal static void CancelInvokes(MonoBehaviour pOwner)
        {
            mInvokes.RemoveAll(pEntry => ReferenceEquals(pEntry.mOwner, pOwner));
        }

        private static void RunInvokes()
        {
            foreach (InvokeEntry tEntry in mInvokes.ToArray())
            {
                if (!mInvokes.Contains(tEntry) || tEntry.mFrame >= Time.frameCount || Time.mTime + mTimeEpsilon < tEntry.mTime)
                {
                    continue;
                }
                mInvokes.Remove(tEntry);
                if (!tEntry.mOwner.mIsDestroyed)
                {
                    CallMethod(tEntry.mOwner, tEntry.mMethodName, null, false);
                }
            }
        }

        // ---- Destroy ----

        internal static void ScheduleDestroy(Object pObject, float pDelay)
        {
            if (pObject != null)
            {
                mDestroyQueue.Add(new KeyValuePair<Object, double>(pObject, Time.mTime + pDelay));
            }
        }

        private static void ProcessDestroyQueue()
        {
            while (true)
            {
                List<KeyValuePair<Object, double>> tDue = mDestroyQueue.FindAll(pEntry => pEntry.Value <= Time.mTime + mTimeEpsilon);
                if (tDue.Count == 0)
                {
                    break;
                }
                mDestroyQueue.RemoveAll(pEntry => pEntry.Value <= Time.mTime + mTimeEpsilon);
                foreach (KeyValuePair<Object, double> tEntry in tDue)
                {
                    DestroyNow(tEntry.Key);
                }
            }
            mObjects.RemoveAll(pObject => pObject.mIsDestroyed);
            mBehaviours.RemoveAll(pBehaviour => pBehaviour.mIsDestroyed);
        }

        internal static void DestroyNow(Object pObject)
        {
            if (ReferenceEquals(pObject, null) || pObject.mIsDestroyed)
            {
                return;
            }
            GameObject tObject = pObject as GameObject;
            Component tComponent = pObject as Component;
            if (tObject != null)
            {
                List<GameObject> tTree = new List<GameObject>();
                CollectAll(tObject, tTree);
                foreach (GameObject tNode in tTree)
                {
                    foreach (Component tPart in tNode.mComponents.ToArray())
                    {
                        MonoBehaviour tBehaviour = tPart as MonoBehaviour;
                        if (tBehaviour != null && tBehaviour.mOnEnabled)
                        {
                            tBehaviour.mOnEnabled = false;
                            CallMessage(tBehaviour, "OnDisable", null, 0);
                        }
                    }
                }
                foreach (GameObject tNode in tTree)
                {
                    foreach (Component tPart in tNode.mComponents.ToArray())
                    {
                        DestroyComponent(tPart);
                    }
                    tNode.mIsDestroyed = true;
                }
                Transform tParent = tObject.mTransform.mParent;
                if (tParent != null)
                {
                    tParent.mChildren.RemoveAll(pChild => ReferenceEquals(pChild, tObject.mTransform));
                    tObject.mTransform.mParent = null;
                }
            }
            else if (tComponent is Transform)
            {
                Debug.LogError("Destroying the transform component is not allowed.");
            }
            else if (tComponent != null)
            {
                MonoBehaviour tBehaviour = tComponent as MonoBehaviour;
                if (tBehaviour != null && tBehaviour.mOnEnabled)
                {
                    tBehaviour.mOnEnabled = false;
                    CallMessage(tBehaviour, "OnDisable", null, 0);
                }
                DestroyComponent(tComponent);
                tComponent.mGameObject.mComponents.RemoveAll(pPart => ReferenceEquals(pPart, tComponent));
            }
            else
            {
                // Any other Object, such as a ScriptableObject, is only flagged as destroyed in
                // this stub, whereas Unity also sends it OnDisable and OnDestroy.
                pObject.mIsDestroyed = true;
            }
        }

        private static void DestroyComponent(Component pComponent)
        {
            if (pComponent.mIsDestroyed)
            {
                return;
            }
            MonoBehaviour tBehaviour = pComponent as MonoBehaviour;
            if (tBehaviour != null)
            {
                StopCoroutines(tBehaviour, null, null, null);
                CancelInvokes(tBehaviour);
                if (tBehaviour.mAwoken)
                {
                    CallMessage(tBehaviour, "OnDestroy", null, 0);
                }
            }
            pComponent.mIsDestroyed = true;
        }

        private static void CollectAll(GameObject pObject, List<GameObject> pResult)
        {
            pResult.Add(pObject);
            foreach (Transform tChild in pObject.mTransform.mChildren)
            {
                CollectAll(tChild.mGameObject, pResult);
            }
        }

        // ---- queries ----

        internal static List<Object> FindObjects(Type pType)
        {
            List<Object> tResult = new List<Object>();
            foreach (GameObject tObject in mObjects)
            {
                if (!IsLiveObject(tObject))
                {
                    continue;
                }
                if (pType.IsInstanceOfType(tObject))
                {
                    tResult.Add(tObject);
                    continue;
                }
                foreach (Component tComponent in tObject.mComponents)
                {
                    if (pType.IsInstanceOfType(tComponent))
                    {
                        tResult.Add(tComponent);
                    }
                }
            }
            return tResult;
        }

        internal static GameObject FindGameObject(string pPath)
        {
            bool tRooted = pPath.StartsWith("/");
            string[] tParts = pPath.TrimStart('/').Split('/');
            foreach (GameObject tObject in mObjects)
            {
                if (tObject.name != tParts[tParts.Length - 1] || !IsLiveObject(tObject))
                {
                    continue;
                }
                Transform tNode = tObject.mTransform.mParent;
                bool tMatch = true;
                for (int i = tParts.Length - 2; i >= 0 && tMatch; i--)
                {
                    tMatch = tNode != null && tNode.name == tParts[i];
                    tNode = tNode == null ? null : tNode.mParent;
                }
                if (tMatch && (!tRooted || tNode == null))
                {
                    return tObject;
                }
            }
            return null;
        }

        internal static T[] ToArray<T>(Component[] pComponents)
        {
            T[] tResult = new T[pComponents.Length];
            for (int i = 0; i < tResult.Length; i++)
            {
                tResult[i] = (T)(object)pComponents[i];
            }
            return tResult;
        }

        // ---- serialized defaults ----

        // Gives null serialized fields the values Unity's serializer gives a scene or prefab object:
        // "" for strings, empty arrays and lists, new instances of [Serializable] classes.
        internal static void FillSerializedDefaults(object pTarget, int pDepth)
        {
            for (Type tType = pTarget.GetType(); tType != null && Array.IndexOf(mEngineTypes, tType) < 0; tType = tType.BaseType)
            {
                foreach (FieldInfo tField in tType.GetFields(mMemberFlags))
                {
                    if (tField.IsInitOnly || tField.IsLiteral || tField.IsNotSerialized || tField.GetValue(pTarget) != null
                        || !(tField.IsPublic || tField.IsDefined(typeof(SerializeField), false)))
                    {
                        continue;
                    }
                    Type tFieldType = tField.FieldType;
                    object tValue = null;
                    if (tFieldType == typeof(string))
                    {
                        tValue = "";
                    }
                    else if (tFieldType.IsArray && tFieldType.GetArrayRank() == 1 && IsSerializedType(tFieldType.GetElementType()))
                    {
                        tValue = Array.CreateInstance(tFieldType.GetElementType(), 0);
                    }
                    else if (tFieldType.IsGenericType && tFieldType.GetGenericTypeDefinition() == typeof(List<>) && IsSerializedType(tFieldType.GetGenericArguments()[0]))
                    {
                        tValue = Activator.CreateInstance(tFieldType);
                    }
                    else if (pDepth < 4 && tFieldType.IsClass && IsSerializedType(tFieldType) && !typeof(Object).IsAssignableFrom(tFieldType) && tFieldType.GetConstructor(Type.EmptyTypes) != null)
                    {
                        tValue = Activator.CreateInstance(tFieldType);
                        FillSerializedDefaults(tValue, pDepth + 1);
                    }
                    if (tValue != null)
                    {
                        tField.SetValue(pTarget, tValue);
                    }
                }
            }
        }

        private static bool IsSerializedType(Type pType)
        {
            if (pType.IsPrimitive || pType.IsEnum || pType == typeof(string) || typeof(Object).IsAssignableFrom(pType) || pType.Namespace == "UnityEngine")
            {
                return true;
            }
            return pType.IsSerializable && !pType.IsAbstract && !pType.IsGenericType && !pType.IsArray && pType.Assembly != typeof(object).Assembly && !typeof(Delegate).IsAssignableFrom(pType);
        }

        // ---- Instantiate ----

        internal static Object Clone(Object pOriginal, bool pPlace, Vector3 pPosition, Quaternion pRotation)
        {
            if (pOriginal == null)
            {
                throw new ArgumentException("The Object you want to instantiate is null.");
            }
            Dictionary<object, object> tMap = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            Component tComponent = pOriginal as Component;
            GameObject tSource = tComponent != null ? tComponent.mGameObject : pOriginal as GameObject;
            if (tSource == null)
            {
                Object tCopy = (Object)Activator.CreateInstance(pOriginal.GetType(), true);
                CopyFields(pOriginal, tCopy, tMap, 0);
                tCopy.name = pOriginal.name + "(Clone)";
                return tCopy;
            }
            List<GameObject> tCreated = new List<GameObject>();
            GameObject tClone = CloneTree(tSource, tMap, tCreated);
            foreach (KeyValuePair<object, object> tPair in new List<KeyValuePair<object, object>>(tMap))
            {
                if (tPair.Key is Component && !(tPair.Key is Transform))
                {
                    CopyFields(tPair.Key, tPair.Value, tMap, 0);
                }
            }
            tClone.name = tSource.name + "(Clone)";
            tClone.mTransform.mLocalPosition = pPlace ? pPosition : tSource.mTransform.position;
            tClone.mTransform.mLocalRotation = pPlace ? pRotation : tSource.mTransform.rotation;
            foreach (GameObject tObject in tCreated)
            {
                tObject.mIsAsset = false;
            }
            RefreshTree(tClone);
            return tComponent != null ? (Object)tMap[tComponent] : tClone;
        }

        private static GameObject CloneTree(GameObject pSource, Dictionary<object, object> pMap, List<GameObject> pCreated)
        {
            GameObject tClone = new GameObject(pSource.name);
            tClone.mIsAsset = true;
            pCreated.Add(tClone);
            tClone.mActiveSelf = pSource.mActiveSelf;
            tClone.tag = pSource.tag;
            tClone.layer = pSource.layer;
            tClone.mTransform.mLocalPosition = pSource.mTransform.mLocalPosition;
            tClone.mTransform.mLocalRotation = pSource.mTransform.mLocalRotation;
            tClone.mTransform.mLocalScale = pSource.mTransform.mLocalScale;
            pMap[pSource] = tClone;
            pMap[pSource.mTransform] = tClone.mTransform;
            foreach (Component tComponent in pSource.mComponents)
            {
                if (tComponent is Transform || tComponent.mIsDestroyed)
                {
                    continue;
                }
                Component tCopy = (Component)Activator.CreateInstance(tComponent.GetType(), true);
                tCopy.mGameObject = tClone;
                tClone.mComponents.Add(tCopy);
                if (tComponent is Behaviour)
                {
                    ((Behaviour)tCopy).mEnabled = ((Behaviour)tComponent).mEnabled;
                }
                if (tCopy is MonoBehaviour)
                {
                    mBehaviours.Add((MonoBehaviour)tCopy);
                }
                pMap[tComponent] = tCopy;
            }
            foreach (Transform tChild in pSource.mTransform.mChildren)
            {
                GameObject tChildClone = CloneTree(tChild.mGameObject, pMap, pCreated);
                tChildClone.mTransform.mParent = tClone.mTransform;
                tClone.mTransform.mChildren.Add(tChildClone.mTransform);
            }
            return tClone;
        }

        private static void CopyFields(object pSource, object pTarget, Dictionary<object, object> pMap, int pDepth)
        {
            for (Type tType = pSource.GetType(); tType != null && Array.IndexOf(mEngineTypes, tType) < 0; tType = tType.BaseType)
            {
                foreach (FieldInfo tField in tType.GetFields(mMemberFlags))
                {
                    // Every instance field is copied here, including private fields without
                    // SerializeField and fields of types Unity does not serialize; the only
                    // exceptions are constants, NonSerialized fields and delegates. Unity's
                    // Instantiate copies only serialized fields and leaves the others at the
                    // values the constructor and field initializers give them.
                    if (tField.IsLiteral || tField.IsNotSerialized || typeof(Delegate).IsAssignableFrom(tField.FieldType))
                    {
                        continue;
                    }
                    object tValue = tField.GetValue(pSource);
                    // Readonly fields are filled here, and a readonly collection has its contents
                    // replaced. Unity does not serialize readonly fields, so its clone keeps their
                    // constructed values.
                    if (!tField.IsInitOnly)
                    {
                        tField.SetValue(pTarget, CopyValue(tValue, pMap, pDepth));
                        continue;
                    }
                    // a readonly collection keeps its instance; its contents are copied
                    object tOwn = tField.GetValue(pTarget);
                    if (tValue is IDictionary && tOwn is IDictionary && !ReferenceEquals(tValue, tOwn))
                    {
                        ((IDictionary)tOwn).Clear();
                        foreach (DictionaryEntry tEntry in (IDictionary)tValue)
                        {
                            ((IDictionary)tOwn)[CopyValue(tEntry.Key, pMap, pDepth + 1)] = CopyValue(tEntry.Value, pMap, pDepth + 1);
                        }
                    }
                    else if (tValue is IList && tOwn is IList && !(tOwn is Array) && !ReferenceEquals(tValue, tOwn))
                    {
                        ((IList)tOwn).Clear();
                        foreach (object tItem in (IList)tValue)
                        {
                            ((IList)tOwn).Add(CopyValue(tItem, pMap, pDepth + 1));
                        }
                    }
                }
            }
        }

        private static object CopyValue(object pValue, Dictionary<object, object> pMap, int pDepth)
        {
            object tMapped;
            if (pValue == null)
            {
                return null;
            }
            if (pMap.TryGetValue(pValue, out tMapped))
            {
                return tMapped;
            }
            Type tType = pValue.GetType();
            if (pValue is Object || tType.IsValueType || pValue is string || pValue is Delegate || pDepth > 8)
            {
                return pValue;
            }
            try
            {
                if (pValue is Array)
                {
                    Array tSource = (Array)pValue;
                    if (tSource.Rank != 1)
                    {
                        return tSource.Clone();
                    }
                    Array tArray = Array.CreateInstance(tType.GetElementType(), tSource.Length);
                    for (int i = 0; i < tSource.Length; i++)
                    {
                        tArray.SetValue(CopyValue(tSource.GetValue(i), pMap, pDepth + 1), i);
                    }
                    return tArray;
                }
                if (pValue is IDictionary)
                {
                    IDictionary tDict = (IDictionary)Activator.CreateInstance(tType);
                    foreach (DictionaryEntry tEntry in (IDictionary)pValue)
                    {
                        tDict[CopyValue(tEntry.Key, pMap, pDepth + 1)] = CopyValue(tEntry.Value, pMap, pDepth + 1);
                    }
                    return tDict;
                }
                if (pValue is IList)
                {
                    IList tList = (IList)Activator.CreateInstance(tType);
                    foreach (object tItem in (IList)pValue)
                    {
                        tList.Add(CopyValue(tItem, pMap, pDepth + 1));
                    }
                    return tList;
                }
                string tAssembly = tType.Assembly.GetName().Name;
                if ((tType.IsSerializable && !tAssembly.StartsWith("System") && tType.Assembly != typeof(object).Assembly) || tType.Assembly == typeof(Object).Assembly)
                {
                    // a [Serializable] object (or an engine part's state) is copied member by member, as Unity copies serialized classes
                    object tCopy = Activator.CreateInstance(tType, true);
                    // The copy is recorded in the map, so two fields that share one instance still
                    // share one copy, and a cycle ends at the copy. Unity's default serialization
                    // instead gives each field its own copy of a Serializable class.
                    pMap[pValue] = tCopy;
                    CopyFields(pValue, tCopy, pMap, pDepth + 1);
                    return tCopy;
                }
            }
            catch (MissingMethodException)
            {
            }
            return pValue;
        }
    }
}
