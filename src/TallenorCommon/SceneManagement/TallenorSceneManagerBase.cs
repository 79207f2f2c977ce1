// Framework: base of every scene manager. It runs the scene's life from its own Update and FixedUpdate:
// wait for the host, Init, wait for the level, init the owned elements (background, content, then UI),
// enter, play (PlayUpdate, FixedPlayUpdate, gestures), and after PlayEnd exit behind the host's
// transition, clean up and hand back to the host.
// The scene's NGUI UI is the object in sceneUIRootObject (a child of the scene manager prefab):
// InitUI moves it under the host's UI root and CleanUI takes it back. Without one, the scene
// manager's own object is the UI root.
using System;
using UnityEngine;
using TallenorCommon.Sound;

namespace TallenorCommon.SceneManagement
{
    public abstract class TallenorSceneManagerBase : MonoBehaviour
    {
        /// <summary>
        /// Flags for the parts a scene owns, set in InitSceneElementTypes. mInitedSceneElementTypes
        /// records the parts that were actually set up, so that CleanScene undoes only those.
        /// </summary>
        [Flags]
        public enum SceneElementType
        {
            None = 0,
            UI = 1,
            Content = 2,
            Background = 4
        }

        /// <summary>
        /// Update moves the scene forward one step at a time. OnEnable turns Exited back into None.
        /// </summary>
        public enum SceneStatus
        {
            None,
            WaitInit,
            WaitPlay,
            ScenePlay,
            WaitExit,
            Exiting,
            Exited
        }

        /// <summary>
        /// Optional. Without it, the scene manager's own transform serves as the UI root.
        /// </summary>
        public GameObject sceneUIRootObject;

        protected ITallenorSceneManagerController mMainController;
        protected Camera mMainCamera;
        protected Transform mUiRootTrans;
        protected Transform mContentRootTrans;
        protected Transform mBackgroundRootTrans;
        protected float mBackgroundDistance;
        /// <summary>
        /// The base owns no parts, so nothing is initialised unless a subclass sets these flags.
        /// </summary>
        protected SceneElementType mOwnedSceneElementTypes = SceneElementType.None;
        protected TallenorGestureType mValidGestureTypes = TallenorGestureType.None;
        protected SceneStatus mSceneStatus = SceneStatus.None;

        /// <summary>
        /// Set only by the base InitX and CleanX methods. An override that skips its base call
        /// leaves its bit unchanged, so the matching Clean method is not called.
        /// </summary>
        private SceneElementType mInitedSceneElementTypes = SceneElementType.None;
        /// <summary>
        /// Keeps SubscribeGestures from adding or removing the handlers twice.
        /// </summary>
        private bool mGesturesSubscribed;
        /// <summary>
        /// The frame in which Init ran, read by IsSceneReadyForInitialization.
        /// </summary>
        private int mInitFrameCount;

        /// <summary>
        /// Values recorded by RecordInitSceneInfos and restored by ResumeInitSceneInfos once the
        /// scene is cleaned.
        /// </summary>
        private Vector3 mContentRootOriginPos;
        private Quaternion mContentRootOriginRotation;
        private Vector3 mContentRootOriginScale;
        private Vector3 mBackgroundRootOriginPos;
        private Quaternion mBackgroundRootOriginRotation;
        private Vector3 mBackgroundRootOriginScale;
        private float mMainCameraOriginDepth;

        public virtual ITallenorSceneManagerController MainController
        {
            get { return mMainController; }
            // Caches the roots and Camera.main when it is assigned. Update does nothing until a
            // controller is set.
            set
            {
                mMainController = value;
                if (mMainController != null)
                {
                    mContentRootTrans = mMainController.SceneContentRootTrans;
                    mBackgroundRootTrans = mMainController.SceneBackgroundRootTrans;
                    mMainCamera = Camera.main;
                }
            }
        }

        public bool IsSceneRetained { get; set; }

        #region Life Cycle

        protected void OnEnable()
        {
            // A retained scene manager that is activated again enters once more.
            if (mSceneStatus == SceneStatus.Exited)
            {
                mSceneStatus = SceneStatus.None;
            }
        }

        protected void Update()
        {
            // Each Update makes at most one status step, and every step waits on a gate. The
            // shortest path runs None, WaitInit, WaitPlay, ScenePlay, which takes at least three
            // frames.
            if (mMainController == null)
            {
                return;
            }

            switch (mSceneStatus)
            {
                case SceneStatus.None:
                    if (mMainController.IsReadyForSceneInit)
                    {
                        // The status and frame count are set before Init, so the earliest
                        // InitScene comes in the following frame.
                        mSceneStatus = SceneStatus.WaitInit;
                        mInitFrameCount = Time.frameCount;
                        Init();
                    }
                    break;
                case SceneStatus.WaitInit:
                    if (IsSceneReadyForInitialization)
                    {
                        // The elements are set up before WillEnter, so the host sees a scene that
                        // is already built.
                        InitScene();
                        mSceneStatus = SceneStatus.WaitPlay;
                        mMainController.OnSceneWillEnter(this);
                    }
                    break;
                case SceneStatus.WaitPlay:
                    if (mMainController.IsReadyForScenePlay)
                    {
                        // Gesture handlers are added before play starts. PlayStart runs before
                        // DidEnter.
                        SubscribeGestures(true);
                        mSceneStatus = SceneStatus.ScenePlay;
                        PlayStart();
                        mMainController.OnSceneDidEnter(this);
                    }
                    break;
                case SceneStatus.ScenePlay:
                    // While the host is not ready, PlayUpdate is skipped and the scene stays
                    // paused in ScenePlay.
                    if (mMainController.IsReadyForScenePlay)
                    {
                        PlayUpdate();
                    }
                    break;
                case SceneStatus.WaitExit:
                    // Both the host and the scene must agree before the exit starts.
                    if (mMainController.IsReadyForSceneExit && IsSceneReadyForExit)
                    {
                        mSceneStatus = SceneStatus.Exiting;
                        mMainController.OnSceneWillExit(this);
                    }
                    break;
                case SceneStatus.Exiting:
                    // The host's transition covers the screen once it is ready for an exit again.
                    if (mMainController.IsReadyForSceneExit)
                    {
                        // Clean-up runs only once the host is ready again, then the status becomes
                        // Exited and the host takes over.
                        CleanScene();
                        mSceneStatus = SceneStatus.Exited;
                        mMainController.OnSceneDidExit(this);
                    }
                    break;
            }
        }

        protected void FixedUpdate()
        {
            // Runs under the same conditions as PlayUpdate, on the physics step.
            if (mSceneStatus == SceneStatus.ScenePlay && mMainController.IsReadyForScenePlay)
            {
                FixedPlayUpdate();
            }
        }

        private void InitScene()
        {
            // The part and gesture masks are set first, since the checks below read them. The
            // roots are recorded before any part moves them.
            InitSceneElementTypes();
            InitSceneGestureTypes();
            RecordInitSceneInfos();

            // Parts are built background first, then content, then UI; CleanScene removes them in
            // the reverse order.
            if (OwnsElement(SceneElementType.Background))
            {
                // The distance is set before InitBackground, which moves the root to it.
                InitBackgroundDistance();
                InitBackground();
            }
            if (OwnsElement(SceneElementType.Content))
            {
                InitContent();
            }
            if (OwnsElement(SceneElementType.UI))
            {
                InitUI();
            }

            ProcessWhenSceneInited();
        }

        private void CleanScene()
        {
            // These checks go by what was initialised, not by what is owned.
            if ((mInitedSceneElementTypes & SceneElementType.UI) != 0)
            {
                CleanUI();
            }
            if ((mInitedSceneElementTypes & SceneElementType.Content) != 0)
            {
                CleanContent();
            }
            if ((mInitedSceneElementTypes & SceneElementType.Background) != 0)
            {
                CleanBackground();
            }

            // Roots and camera depth are restored after the parts are cleaned. Clean comes last.
            ResumeInitSceneInfos();
            Clean();
        }

        private bool OwnsElement(SceneElementType pType)
        {
            return (mOwnedSceneElementTypes & pType) != 0;
        }

        protected virtual void Init()
        {
            // Resets the mask of initialised parts for a fresh run, as when a retained scene
            // enters again.
            mInitedSceneElementTypes = SceneElementType.None;
        }

        protected virtual void Clean()
        {
        }

        // The level a subclass loads in Init is there one frame later.
        protected virtual bool IsSceneReadyForInitialization
        {
            // If Init runs in frame 100 and no level is loading, this is true from frame 101.
            get { return !Application.isLoadingLevel && Time.frameCount > mInitFrameCount; }
        }

        /// <summary>
        /// A hook for subclasses to hold back the exit. The base allows it at once.
        /// </summary>
        protected virtual bool IsSceneReadyForExit
        {
            get { return true; }
        }

        protected virtual void InitSceneElementTypes()
        {
            mOwnedSceneElementTypes = SceneElementType.None;
        }

        protected virtual void InitSceneGestureTypes()
        {
            // With no flags set, SubscribeGestures adds no handler.
            mValidGestureTypes = TallenorGestureType.None;
        }

        // Records the scene roots' local position, rotation and scale and the camera depth.
        protected virtual void RecordInitSceneInfos()
        {
            if (mContentRootTrans != null)
            {
                mContentRootOriginPos = mContentRootTrans.localPosition;
                mContentRootOriginRotation = mContentRootTrans.localRotation;
                mContentRootOriginScale = mContentRootTrans.localScale;
            }
            if (mBackgroundRootTrans != null)
            {
                mBackgroundRootOriginPos = mBackgroundRootTrans.localPosition;
                mBackgroundRootOriginRotation = mBackgroundRootTrans.localRotation;
                mBackgroundRootOriginScale = mBackgroundRootTrans.localScale;
            }
            if (mMainCamera != null)
            {
                mMainCameraOriginDepth = mMainCamera.depth;
            }
        }

        protected virtual void ResumeInitSceneInfos()
        {
            if (mContentRootTrans != null)
            {
                mContentRootTrans.localPosition = mContentRootOriginPos;
                mContentRootTrans.localRotation = mContentRootOriginRotation;
                mContentRootTrans.localScale = mContentRootOriginScale;
            }
            if (mBackgroundRootTrans != null)
            {
                mBackgroundRootTrans.localPosition = mBackgroundRootOriginPos;
                mBackgroundRootTrans.localRotation = mBackgroundRootOriginRotation;
                mBackgroundRootTrans.localScale = mBackgroundRootOriginScale;
            }
            if (mMainCamera != null)
            {
                mMainCamera.depth = mMainCameraOriginDepth;
            }
        }

        #endregion

        #region Scene Elements

        // The background sits at mBackgroundDistance along its parent's z.
        protected virtual void InitBackgroundDistance()
        {
            // Defaults to the root's current z, so the base InitBackground only moves the root
            // when an override changes this value.
            mBackgroundDistance = mBackgroundRootTrans != null ? mBackgroundRootTrans.localPosition.z : 0f;
        }

        protected virtual void InitBackground()
        {
            // The bit is set even when there is no background root.
            mInitedSceneElementTypes |= SceneElementType.Background;
            if (mBackgroundRootTrans != null)
            {
                Vector3 tPos = mBackgroundRootTrans.localPosition;
                tPos.z = mBackgroundDistance;
                mBackgroundRootTrans.localPosition = tPos;
            }
        }

        protected virtual void CleanBackground()
        {
            mInitedSceneElementTypes &= ~SceneElementType.Background;
        }

        protected virtual void InitContent()
        {
            mInitedSceneElementTypes |= SceneElementType.Content;
        }

        protected virtual void CleanContent()
        {
            mInitedSceneElementTypes &= ~SceneElementType.Content;
        }

        protected virtual void InitUI()
        {
            // A second InitUI before CleanUI would move the UI root again, so it is ignored.
            if ((mInitedSceneElementTypes & SceneElementType.UI) != 0)
            {
                return;
            }
            mInitedSceneElementTypes |= SceneElementType.UI;

            mUiRootTrans = transform;
            if (sceneUIRootObject != null)
            {
                mUiRootTrans = sceneUIRootObject.transform;
                // Passing false keeps the UI root's local placement under the host's UI root.
                mUiRootTrans.SetParent(mMainController.SceneUIRootTrans, false);
                sceneUIRootObject.SetActive(true);
            }
        }

        protected virtual void CleanUI()
        {
            mInitedSceneElementTypes &= ~SceneElementType.UI;

            // Moves the UI back under the scene manager and hides it, ready for a later InitUI.
            if (sceneUIRootObject != null)
            {
                sceneUIRootObject.SetActive(false);
                sceneUIRootObject.transform.SetParent(transform, false);
            }
            mUiRootTrans = null;
        }

        protected virtual void ProcessWhenSceneInited()
        {
        }

        // A UITexture child of the background root showing the given texture, or the texture loaded by name.
        protected UITexture GenerateBackgroundUiTexture(Vector3 pScale, int pDepth, Texture pTexture, string pResourceName)
        {
            // Needs mBackgroundRootTrans to be set. The object is named after pResourceName even
            // when a texture is passed in.
            GameObject tObject = new GameObject(pResourceName);
            tObject.layer = mBackgroundRootTrans.gameObject.layer;
            tObject.transform.SetParent(mBackgroundRootTrans, false);
            tObject.transform.localScale = pScale;

            Texture tTexture = pTexture != null ? pTexture : Resources.Load(pResourceName, typeof(Texture2D)) as Texture;
            UITexture tUITexture = tObject.AddComponent<UITexture>();
            tUITexture.mainTexture = tTexture;
            tUITexture.depth = pDepth;
            // The widget takes the texture's pixel size; 1024x768 gives a 1024x768 widget, which
            // is then scaled by pScale. Without a texture, it keeps UITexture's default size.
            if (tTexture != null && tTexture.width > 0 && tTexture.height > 0)
            {
                tUITexture.width = tTexture.width;
                tUITexture.height = tTexture.height;
            }
            return tUITexture;
        }

        #endregion

        #region Play

        protected virtual void PlayStart()
        {
        }

        protected virtual void PlayUpdate()
        {
        }

        protected virtual void FixedPlayUpdate()
        {
        }

        // The exit request: it leaves play once; the scene then exits when the host is ready.
        protected virtual void PlayEnd()
        {
            // Acts only from ScenePlay, so repeated calls are ignored. Gestures stop before the
            // status leaves play.
            if (mSceneStatus != SceneStatus.ScenePlay)
            {
                return;
            }

            SubscribeGestures(false);
            mSceneStatus = SceneStatus.WaitExit;
        }

        public virtual bool ProcessBackEvent()
        {
            return false;
        }

        // Mutes the scene's sounds and turns its UI click sounds off, or back on.
        public virtual void SwitchSceneSound(bool pEnabled)
        {
            // Without sceneUIRootObject, mUiRootTrans is this transform, so the same objects are
            // switched twice.
            TallenorSoundSwitch.SwitchSounds(transform, pEnabled);
            TallenorSoundSwitch.SwitchSounds(mUiRootTrans, pEnabled);
            TallenorSoundSwitch.SwitchSounds(mContentRootTrans, pEnabled);
        }

        #endregion

        #region Gestures

        protected virtual bool AllowSceneTouch
        {
            // Overrides can add conditions; AcceptsGesture checks the status itself, so it still
            // applies either way.
            get { return mSceneStatus == SceneStatus.ScenePlay && mMainController.IsReadyForScenePlay; }
        }

        // The base handles a gesture that falls on the UI: it returns true so the scene leaves it alone.
        protected virtual bool ProcessSceneTapAfterBase(TapGesture pTapGesture)
        {
            // Returns true when the gesture falls on the host's UI. Overrides can call the base
            // first and stop when it returns true.
            return IsOnUI(pTapGesture);
        }

        protected virtual bool ProcessSceneDragAfterBase(DragGesture pDragGesture)
        {
            return IsOnUI(pDragGesture);
        }

        protected virtual bool ProcessScenePinchAfterBase(PinchGesture pPinchGesture)
        {
            return IsOnUI(pPinchGesture);
        }

        private bool IsOnUI(Gesture pGesture)
        {
            Transform tUIRootTrans = mMainController.SceneUIRootTrans;
            // Walks up from the selected object. A gesture on a button under the UI root gives
            // true; no selection gives false.
            for (Transform tTrans = pGesture.Selection != null ? pGesture.Selection.transform : null; tTrans != null; tTrans = tTrans.parent)
            {
                if (tTrans == tUIRootTrans)
                {
                    return true;
                }
            }
            return false;
        }

        private bool AcceptsGesture(TallenorGestureType pType)
        {
            return mSceneStatus == SceneStatus.ScenePlay && (mValidGestureTypes & pType) != 0 && AllowSceneTouch;
        }

        private void OnSceneTap(TapGesture pGesture)
        {
            if (AcceptsGesture(TallenorGestureType.Tap))
            {
                // The return value is not used here.
                ProcessSceneTapAfterBase(pGesture);
            }
        }

        private void OnSceneDrag(DragGesture pGesture)
        {
            if (AcceptsGesture(TallenorGestureType.Drag))
            {
                ProcessSceneDragAfterBase(pGesture);
            }
        }

        private void OnScenePinch(PinchGesture pGesture)
        {
            if (AcceptsGesture(TallenorGestureType.Pinch))
            {
                ProcessScenePinchAfterBase(pGesture);
            }
        }

        private void SubscribeGestures(bool pSubscribe)
        {
            // Subscribes only the kinds in mValidGestureTypes at the time of the call. The Down
            // and Up flags have no handler here.
            if (mGesturesSubscribed == pSubscribe)
            {
                return;
            }
            mGesturesSubscribed = pSubscribe;

            TapRecognizer tTap = mMainController.GestureTapRecognizer;
            DragRecognizer tDrag = mMainController.GestureDragRecognizer;
            PinchRecognizer tPinch = mMainController.GesturePinchRecognizer;
            if (tTap != null && (mValidGestureTypes & TallenorGestureType.Tap) != 0)
            {
                if (pSubscribe) tTap.OnGesture += OnSceneTap;
                else tTap.OnGesture -= OnSceneTap;
            }
            if (tDrag != null && (mValidGestureTypes & TallenorGestureType.Drag) != 0)
            {
                if (pSubscribe) tDrag.OnGesture += OnSceneDrag;
                else tDrag.OnGesture -= OnSceneDrag;
            }
            if (tPinch != null && (mValidGestureTypes & TallenorGestureType.Pinch) != 0)
            {
                if (pSubscribe) tPinch.OnGesture += OnScenePinch;
                else tPinch.OnGesture -= OnScenePinch;
            }
        }

        #endregion
    }
}
