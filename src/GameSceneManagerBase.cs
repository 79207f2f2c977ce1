/*
 * Shared behaviour for game scenes. When a GameMainController is assigned, it caches that
 * controller's character and scene transforms so they can be snapshotted and restored. UI and
 * scene touch are blocked while the scene is locked or a store-limit check is pending. Store
 * buttons run that check before opening the mini store popup or switching to the Store scene.
 * Scenes that may not be entered get a lock-mask prefab, and on first update and at play end a
 * locked or unlocked activity timer is started or ended. Spawned child objects are tracked so
 * Clean can destroy them.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using TallenorCommon.SceneManagement;
using TallenorCommon.GlobalCommon;
using TabTale.Plugins.PSDK;

public abstract class GameSceneManagerBase : TallenorSceneManagerBase
{  
    /// <summary>
    /// Key for the scene-name lookup, the entry check, the lock mask's owner and the store's return
    /// scene.
    /// </summary>
    public GameSceneId SceneId { get; set; }
    public override TallenorCommon.SceneManagement.ITallenorSceneManagerController MainController
    {
        set
        {
            // The base setter stores the value in mMainController. The cached references below are
            // refreshed only when it is a GameMainController; otherwise they keep their previous
            // values.
            base.MainController = value;
            if (mMainController != null && mMainController is GameMainController)
            {
                mGameMainController = (GameMainController)mMainController;
                // These are the transforms that RecordInitSceneInfos snapshots and
                // ResumeInitSceneInfos restores; each step there skips a transform that is null.
                mCharacterRootTrans = mGameMainController.SceneCharacterRootTrans;
                mCharacterTrans = mGameMainController.SceneCharacterTrans;
                mSceneRootTrans = mGameMainController.SceneRootTrans;
            }
        }
    }

    protected GameMainController mGameMainController;
    protected string emptySceneLevelName = "Empty";

    /// <summary>
    /// True only while a CheckStoreLimit coroutine is pending. It blocks UI touch and makes
    /// ProcessBackEvent swallow the back key.
    /// </summary>
    protected bool mStoreProductInfoIsProcessing = false;
    private GameSceneLockMask mGameSceneLockMask = null;

    private string mSceneName = null;

    protected override void Init()
    {
        base.Init();
        // Resetting the timing flag lets the first PlayUpdate after each Init start the activity
        // timer again.
        mStoreProductInfoIsProcessing = false;
        mRecordedActivitiesTimeCount = false;
    }

    protected override void Clean()
    {
        // Spawned children are destroyed before the base cleanup runs.
        CleanDynamicChildObjects();
        base.Clean();
    }

    /// <summary>
    /// Unlike AllowSceneTouch, this does not consult the base class; it depends only on the lock
    /// flag and the pending store check.
    /// </summary>
    protected virtual bool AllowUITouch
    {
        get 
        {
            if (mSceneIsLocking)
            {
                return false;
            }
            return mStoreProductInfoIsProcessing == false;
        }
    }

    protected override bool AllowSceneTouch
    {
        get
        {
            if (mSceneIsLocking)
            {
                return false;
            }
            return base.AllowSceneTouch;
        }
    }

    /// <summary>
    /// Evaluated once per PlayStart, at the start of CheckCreateSceneLockMask.
    /// </summary>
    protected virtual bool ShouldLockScene
    {
        get 
        { 
            return !GameData.SharedData.IsSceneAllowEnter(SceneId);
        }
    }

    protected virtual bool SceneIsLocking
    {
        get
        {
            return mSceneIsLocking;
        }
    }

    protected UnityEngine.Transform mCharacterRootTrans;
    protected UnityEngine.Transform mCharacterTrans;
    protected UnityEngine.Transform mSceneRootTrans;
    private string mSceneLockMaskObjectPrefabName = "common_scene_lock_mask";
    public string miniStoreObjectPrefabName = "common_mini_store";
    private GameMiniStoreManager mMiniStoreManager = null;

    /// <summary>
    /// Flow: run the store-limit check, then claim the shared popup flag, show the mask and fade,
    /// spawn the mini store and wait for its finish event, then undo everything in reverse. If the
    /// check fails, only pFailureAction runs.
    /// </summary>
    protected IEnumerator UpdateProductInfosAndShowMiniStore(GameStoreProductId pProductId, System.Action pFailureAction = null)
    {
        mStoreProductInfoIsProcessing = true;

        bool canEntered = false;
        // Yielding on StartCoroutine waits for the check to finish. canEntered becomes true only
        // if the callback reports true; a false result, or no callback at all, leaves it false.
        yield return StartCoroutine(GameGlobalDefs.CheckStoreLimit(delegate(bool pResult) 
        {
            if (pResult)
            {
                canEntered = true;
            }            
        }));

        mStoreProductInfoIsProcessing = false;

        if (canEntered)
        {
            // A second request while a mini store is open ends here silently, without calling
            // pFailureAction.
            if (mMiniStoreIsProcessing)
            {
                yield break;
            }

            mMiniStoreIsProcessing = true;

            // Waits for any other popup to release the shared flag and then claims it, so only one
            // popup is shown at a time.
            while (mGameMainController.ScreenPopupIsShowing)
            {
                yield return new WaitForEndOfFrame();
            }

            mGameMainController.ScreenPopupIsShowing = true;            

            mGameMainController.MainScreenMask.ColliderEnabled = true;

            Vector3 savedScreenMaskPos = mGameMainController.MainScreenMask.transform.localPosition;
            // The mask is moved to z 0.01 while the popup is open; the saved position is restored
            // after the popup closes.
            mGameMainController.MainScreenMask.transform.localPosition = new Vector3(0, 0, 0.01f);

            mGameMainController.ScreenFadeMask(new Color(0, 0, 0, 0.5f), 0.3f);

            GameObject miniStoreObject = Instantiate(Resources.Load(miniStoreObjectPrefabName)) as GameObject;
            if (miniStoreObject != null)
            {
                mMiniStoreManager = miniStoreObject.GetComponent<GameMiniStoreManager>();
                mMiniStoreManager.singleStoreProductId = pProductId;
                // OnMiniStoreFinished is the only shown code that clears mMiniStoreIsProcessing
                // and so ends the wait loop below.
                mMiniStoreManager.onMiniStoreFinished += OnMiniStoreFinished;
            }

            while (mMiniStoreIsProcessing)
            {
                yield return new WaitForEndOfFrame();
            }

            Destroy(miniStoreObject);

            mGameMainController.ScreenFadeMask(Color.clear, 0.3f);

            mGameMainController.ScreenPopupIsShowing = false;

            mGameMainController.MainScreenMask.ColliderEnabled = false;
            mGameMainController.MainScreenMask.transform.localPosition = savedScreenMaskPos;

            mMiniStoreManager = null;

            // The store is entered only after the popup flag, mask and fade have been released, so
            // the scene switch starts from a clear screen.
            if (mEnterStoreWhenMiniStoreFinished)
            {
                mEnterStoreWhenMiniStoreFinished = false;
                StartCoroutine(UpdateProductInfosAndEnterStore());
            }
        }
        else
        {
            if (pFailureAction != null)
            {
                pFailureAction();
            }
        }
    }

    /// <summary>
    /// Same limit check as the mini store. On success it records this scene as the store's origin
    /// before switching.
    /// </summary>
    protected IEnumerator UpdateProductInfosAndEnterStore(System.Action pFailureAction = null)
    {
        mStoreProductInfoIsProcessing = true;

        bool canEntered = false;
        yield return StartCoroutine(GameGlobalDefs.CheckStoreLimit(delegate(bool pResult)
        {
            if (pResult)
            {
                canEntered = true;
            }
        }));

        mStoreProductInfoIsProcessing = false;

        if (canEntered)
        {
            // Set before the switch so the Store scene can read where it was entered from.
            mGameMainController.EnterStoreFromScene = this.SceneId;
            EnterGameScene(GameSceneId.Store);
        }
        else
        {
            if (pFailureAction != null)
            {
                pFailureAction();
            }
        }
    }
    private bool mMiniStoreIsProcessing = false;
    private bool mEnterStoreWhenMiniStoreFinished = false;

    /// <summary>
    /// Every finish state clears the processing flag; only EnterStore schedules a follow-up, which
    /// runs once the popup coroutine has torn down.
    /// </summary>
    public virtual void OnMiniStoreFinished(GameMiniStoreManager.FinishedState pState)
    {
        switch (pState)
        {
            case GameMiniStoreManager.FinishedState.EnterStore:
                mEnterStoreWhenMiniStoreFinished = true;
                break;
            case GameMiniStoreManager.FinishedState.BuySuccessful:
                break;
            case GameMiniStoreManager.FinishedState.Closed:
            case GameMiniStoreManager.FinishedState.BuyFailed:
                break;
        }
        mMiniStoreIsProcessing = false;
    }

    /// <summary>
    /// Snapshots the local transforms after the base class records its own state.
    /// </summary>
    protected override void RecordInitSceneInfos()
    {
        base.RecordInitSceneInfos();

        if (mCharacterRootTrans != null)
        {
            mCharacterRootOriginPos = mCharacterRootTrans.localPosition;
            mCharacterRootOriginScale = mCharacterRootTrans.localScale;
            mCharacterRootOriginRotation = mCharacterRootTrans.localRotation;
        }

        if (mCharacterTrans != null)
        {
            mCharacterOriginPos = mCharacterTrans.localPosition;
            mCharacterOriginScale = mCharacterTrans.localScale;
            mCharacterOriginRotation = mCharacterTrans.localRotation;
        }
    }

    /// <summary>
    /// Restores in reverse order compared with RecordInitSceneInfos: character transforms first,
    /// then the base state.
    /// </summary>
    protected override void ResumeInitSceneInfos()
    {
        if (mCharacterRootTrans != null)
        {
            mCharacterRootTrans.localPosition = mCharacterRootOriginPos;
            mCharacterRootTrans.localScale = mCharacterRootOriginScale;
            mCharacterRootTrans.localRotation = mCharacterRootOriginRotation;
        }

        if (mCharacterTrans != null)
        {
            mCharacterTrans.localPosition = mCharacterOriginPos;
            mCharacterTrans.localScale = mCharacterOriginScale;
            mCharacterTrans.localRotation = mCharacterOriginRotation;
        }

        base.ResumeInitSceneInfos();
    }

    /// <summary>
    /// Clicks are dropped while AllowUITouch is false. Only buttons that implement
    /// IGameUIButtonIdentifier reach ProcessButtonClick.
    /// </summary>
    protected virtual void OnSpriteButtonClicked(TallenorUIWidget<TallenorUISpriteButtonData> pButton)
    {
        if (!AllowUITouch)
        {
            return;
        }

        if (pButton is IGameUIButtonIdentifier)
        {
            ProcessButtonClick((IGameUIButtonIdentifier)pButton);
        }

    }

    protected virtual void OnSpriteButtonPressed(TallenorUIWidget<TallenorUISpriteButtonData> pButton, bool pIsDown)
    {
        if (!AllowUITouch)
        {
            return;
        }

        if (pButton is IGameUIButtonIdentifier)
        {
            ProcessButtonPress((IGameUIButtonIdentifier)pButton, pIsDown);
        }

        // The pressed visual follows pIsDown whether or not ProcessButtonPress handled the id, but
        // it is not updated while touch is blocked.
        pButton.Pressed = pIsDown;
    }

    protected virtual void OnSwitchSpriteButtonClicked(TallenorUIWidget<TallenorUISwitchSpriteButtonData> pButton)
    {
        if (!AllowUITouch)
        {
            return;
        }

        if (pButton is IGameUIButtonIdentifier)
        {
            ProcessButtonClick((IGameUIButtonIdentifier)pButton);
        }
    }

    /// <summary>
    /// Switch buttons only update their pressed visual; they are never routed to
    /// ProcessButtonPress.
    /// </summary>
    protected virtual void OnSwitchSpriteButtonPressed(TallenorUIWidget<TallenorUISwitchSpriteButtonData> pButton, bool pIsDown)
    {
        if (!AllowUITouch)
        {
            return;
        }

        pButton.Pressed = pIsDown;
    }

    /// <summary>
    /// Returns true when the id was handled, so an override can call this and fall back on its
    /// result. Home and Map both lead to the Main scene.
    /// </summary>
    protected virtual bool ProcessButtonClick(IGameUIButtonIdentifier pButton)
    {
        bool result = true;

        switch (pButton.ButtonId)
        {
            case GameButtonId.Common_Home:
                EnterGameScene(GameSceneId.Main);
                break;
            case GameButtonId.Common_Map:
                EnterGameScene(GameSceneId.Main);
                break;
            case GameButtonId.Common_Store:
                StartCoroutine(UpdateProductInfosAndEnterStore());
                break;
            case GameButtonId.Common_Music:
                // Toggles music on the base controller reference, so it does not need the
                // GameMainController cast.
                mMainController.MusicIsOn = !mMainController.MusicIsOn;
                break;
            default:
                result = false;
                break;
        }

        return result;
    }

    /// <summary>
    /// The base handles no ids and always returns false; overrides add cases.
    /// </summary>
    protected virtual bool ProcessButtonPress(IGameUIButtonIdentifier pButton, bool pIsPressDown)
    {
        bool result = true;
        switch (pButton.ButtonId)
        {
            default:
                result = false;
                break;
        }

        return result;
    }

    /// <summary>
    /// Checks run in priority order, and any true return consumes the back key: the Android PSDK
    /// handler, an unfinished scene transition, an active lock mask, a pending store check, then an
    /// open mini store. Only when none applies does the base handle it.
    /// </summary>
    public override bool ProcessBackEvent()
    {
        if (Application.platform == RuntimePlatform.Android && PSDKMgr.Instance.OnBackPressed())
        {
            return true;
        }

        if (!mGameMainController.SceneSwitchTransitionFinished)
        {
            return true;
        }

        if (mGameSceneLockMask != null && mGameSceneLockMask.SceneLockMaskIsProcessing)
        {
            mGameSceneLockMask.ProcessBackEvent();
            return true;
        }

        if (mStoreProductInfoIsProcessing)
        {
            return true;
        }

        if (mMiniStoreIsProcessing)
        {
            if (mMiniStoreManager != null)
            {
                mMiniStoreManager.ProcessBackEvent();
            }
            return true;
        }

        return base.ProcessBackEvent();
    }

    protected bool IsUIButtonClick { get; set; }

    protected override void PlayStart()
    {
        base.PlayStart();
        // Starting the coroutine sets mSceneIsLocking before its first yield, so the timer suffix
        // chosen in the first PlayUpdate reflects the lock state.
        StartCoroutine(CheckCreateSceneLockMask());
    }

    private bool mRecordedActivitiesTimeCount = false;
   
    protected override void PlayUpdate()
    {
        base.PlayUpdate();

        // Runs once per Init. For a scene whose mapped name is "Beach" and which is locked, the
        // timer started is "Beach_duration_locked".
        if (!mRecordedActivitiesTimeCount)
        {
            mRecordedActivitiesTimeCount = true;

            if (GameData.SharedData.mSceneName.ContainsKey(SceneId))
            {
                String activitiesIdentifier = GameData.SharedData.mSceneName[SceneId];

                if (!String.IsNullOrEmpty(activitiesIdentifier))
                {
                    if (mSceneIsLocking)
                    {
                        activitiesIdentifier += "_duration_locked";
                    }
                    else
                    {
                        activitiesIdentifier += "_duration_unlocked";
                    }
                    UnityEngine.Debug.LogWarning("playUpdate -> " + activitiesIdentifier);
                    TallenorAdRewardController.SharedController.ActivitiesTimeCountNotWithPara(activitiesIdentifier);
                }
            }
        }
    }

    protected override void PlayEnd()
    {
        base.PlayEnd();
        // Ends the timer matching the current lock state. After an in-mask purchase that state is
        // unlocked, which matches the timer restarted in OnSceneLockMaskProcessFinished.
        if (GameData.SharedData.mSceneName.ContainsKey(SceneId))
        {
            String activitiesIdentifier = GameData.SharedData.mSceneName[SceneId];

            if (activitiesIdentifier != String.Empty)
            {
                if (mSceneIsLocking)
                {
                    activitiesIdentifier += "_duration_locked";
                }
                else
                {
                    activitiesIdentifier += "_duration_unlocked";
                }
                UnityEngine.Debug.LogWarning("playEnd -> " + activitiesIdentifier);
                TallenorAdRewardController.SharedController.EndActivitiesTimeCountNotWithPara(activitiesIdentifier);
            }
        }
    }

    /// <summary>
    /// Returns early if the scene may be entered or a mask already exists; otherwise it waits for
    /// the scene transition to finish before loading the mask prefab.
    /// </summary>
    private IEnumerator CheckCreateSceneLockMask()
    {
        mSceneIsLocking = ShouldLockScene;

        if (!mSceneIsLocking)
        {
            yield break;
        }

        if (mGameSceneLockMask != null)
        {
            yield break;
        }

        while (!mGameMainController.SceneSwitchTransitionFinished)
        {
            yield return new WaitForEndOfFrame();
        }

        GameObject sceneLockMaskObject = Instantiate(Resources.Load(mSceneLockMaskObjectPrefabName)) as GameObject;
        if (sceneLockMaskObject != null)
        {
            mGameSceneLockMask = sceneLockMaskObject.GetComponent<GameSceneLockMask>();
            mGameSceneLockMask.OwenerSceneId = this.SceneId;
            mGameSceneLockMask.onSceneLockMaskProcessFinished += OnSceneLockMaskProcessFinished;
        }
    }

    /// <summary>
    /// Stays false until CheckCreateSceneLockMask evaluates ShouldLockScene.
    /// </summary>
    private bool mSceneIsLocking = false;

    /// <summary>
    /// Clearing the reference first stops ProcessBackEvent from forwarding back events to the
    /// finished mask.
    /// </summary>
    protected virtual void OnSceneLockMaskProcessFinished(GameButtonId pButtonId)
    {
        mGameSceneLockMask = null;
        mGameMainController.RequestCleanAssets();
        switch (pButtonId)
        {
            case GameButtonId.Common_Map:
                EnterGameScene(GameSceneId.Main);
                break;
            case GameButtonId.Common_Store:
                mGameMainController.EnterStoreFromScene = this.SceneId;
                EnterGameScene(GameSceneId.Store);
                break;
            // A purchase made from the mask unlocks the scene in place: the locked timer is ended
            // and the unlocked timer is started, so the later PlayEnd closes the right one.
            case GameButtonId.Store_Mini_BuySucceed:
                mSceneIsLocking = false;
                String activitiesIdentifier = GameData.SharedData.mSceneName.ContainsKey(SceneId) ? GameData.SharedData.mSceneName[SceneId] : String.Empty;
                if (activitiesIdentifier != String.Empty)
                {

                    activitiesIdentifier = GameData.SharedData.mSceneName[SceneId] + "_duration_locked";
                    UnityEngine.Debug.LogWarning("mini sucessed - > " + activitiesIdentifier);
                    TallenorAdRewardController.SharedController.EndActivitiesTimeCountNotWithPara(activitiesIdentifier);

                    activitiesIdentifier = GameData.SharedData.mSceneName[SceneId] + "_duration_unlocked";
                    UnityEngine.Debug.LogWarning("mini sucessed - > " + activitiesIdentifier);
                    TallenorAdRewardController.SharedController.ActivitiesTimeCountNotWithPara(activitiesIdentifier);
                }
                break;
        }
    }

    /// <summary>
    /// Asks the controller to switch scenes and calls PlayEnd so this scene's activity timer is
    /// ended.
    /// </summary>
    protected virtual void EnterGameScene(GameSceneId pSceneId)
    {
        GameMainController.SharedController.WillSwitchNextScene(pSceneId);
        PlayEnd();
    }

    /// <summary>
    /// Returns null when the prefab is null or the spawned object lacks T. The object is tracked
    /// even when T is missing.
    /// </summary>
    protected T AddDynamicChildObject<T>(GameObject pParent, GameObject pPrefab) where T : Component
    {
        if (pPrefab == null)
        {
            Debug.LogError("Dynamic Object Prefab is null");
            return null;
        }

        if (mDynamicGenerateObjects == null)
        {
            mDynamicGenerateObjects = new List<GameObject>();
        }

        GameObject addObject = pParent.AddChild(null, pPrefab);
        mDynamicGenerateObjects.Add(addObject);

        return addObject.GetComponent<T>();
    }

    /// <summary>
    /// Only objects spawned through AddDynamicChildObject are destroyed; null or untracked objects
    /// are ignored.
    /// </summary>
    protected void RemoveDynamicChildObject(GameObject pObject)
    {
        if (pObject == null)
        {
            return;
        }

        if (mDynamicGenerateObjects == null)
        {
            return;
        }

        if (!mDynamicGenerateObjects.Contains(pObject))
        {
            return;
        }

        mDynamicGenerateObjects.Remove(pObject);
        Destroy(pObject);
    }

    /// <summary>
    /// Destroys every tracked object and empties the list, keeping it for later spawns.
    /// </summary>
    protected void CleanDynamicChildObjects()
    {
        if (mDynamicGenerateObjects == null)
        {
            return;
        }

        foreach (GameObject obj in mDynamicGenerateObjects)
        {
            Destroy(obj);
        }

        mDynamicGenerateObjects.Clear();
    }

    private Vector3 mCharacterRootOriginPos;
    private Vector3 mCharacterRootOriginScale;
    private Quaternion mCharacterRootOriginRotation;

    private Vector3 mCharacterOriginPos;
    private Vector3 mCharacterOriginScale;
    private Quaternion mCharacterOriginRotation;

    private List<GameObject> mDynamicGenerateObjects = null;
}
