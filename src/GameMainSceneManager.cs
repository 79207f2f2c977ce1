/*
 * Runs the main map scene: a cover page with a start button, a camera fly-in along an animated
 * path, and then an interactive map. On the map, drag and pinch move a camera rig and tapping a
 * building flies the camera to it and switches to that building's scene. The private PlayStatus
 * value gates everything: scene touches and the per-frame camera smoothing act only in Play, while
 * coroutines such as SwitchToPrapareFlow, SwitchToMapFlow, StartShowInvitation and
 * SwitchEnterNextScene move the status between CoverFlow, PrepareFlow, SwitchFlow, None and Play.
 * Shared controller flags such as HaveEnteredMainScene and PreExitSceneId decide whether the cover
 * page is shown or the camera starts near the building the player last left.
 */
using UnityEngine;
using TallenorCommon.GlobalCommon;
using TallenorCommon.DressOrganization;
using TallenorCommon.SceneManagement;
using System;
using System.Collections;
using System.Collections.Generic;

[AddComponentMenu("Game/Global/Scene Manager - Main")]
public class GameMainSceneManager : GameSceneManagerBase
{
    /// <summary>
    /// 目前播放Flow中的状态.
    /// </summary>
    private enum PlayStatus
    {
        /// <summary>
        /// Set on start, by PlayEnd and while a popup or power-less tip is open; scene touches are
        /// refused and PlayUpdate does nothing.
        /// </summary>
        None,
        /// <summary>
        /// The only status in which scene gestures are handled and PlayUpdate smooths the camera
        /// rig toward the drag and pinch targets.
        /// </summary>
        Play,
        VerifyParentalGate,
        /// <summary>
        /// Set by SwitchToPrapareFlow; each frame PlayUpdate pins the camera to the animated path
        /// transform and aims it at the focus transform.
        /// </summary>
        PrepareFlow,
        /// <summary>
        /// Transition status used during camera flights and while the invitation popup shrinks;
        /// taps are refused and OnInvitationUIPressed ignores presses.
        /// </summary>
        SwitchFlow,
        /// <summary>
        /// Set once the start button appears; in this status the back key ends the game unless the
        /// camera is still zooming out.
        /// </summary>
        CoverFlow
    }

    private PlayStatus mPlayStatus;
    /// <summary>
    /// 此场景开始音效.
    /// </summary>
    public AudioClip startAudio;

    /// <summary>
    /// Sound toggle button, found in InitUI and kept in sync with the sound state by
    /// SwitchSceneSound.
    /// </summary>
    GameUISwitchSpriteIDButton mMusicButton;
    /// <summary>
    /// Transition player on the start button; StartAppearStartButton only shows the button and
    /// enters CoverFlow when this was found.
    /// </summary>
    TallenorUITransitionPlayer mStartButtonTransPlayer;

    #region Lerp Smooth Move Camera
    /// <summary>
    /// Focus and path transforms are looked up only on first entry (HaveEnteredMainScene false), so
    /// PrepareFlow must only be entered from the cover page or these are still null.
    /// </summary>
    private Transform mCameraFlowFocusTrans;
    private Transform mCameraFlowPathTrans;

    public GameObject mEnvironmentPrefab;
    private GameObject mEnvironmentObj;

    private GameObject mStartButtonObj;
    private GameObject mMainNameSpriteObj;
    private GameObject mMainCloudObj;
    private GameObject mPlayCenterUIObj;
    private GameObject mCloudsParentObj;

    /// <summary>
    /// Two-level camera rig built in InitMainSceneContent: the X parent sits under the scene root,
    /// the Y parent under the X parent, and the camera under the Y parent once SwitchToMapFlow
    /// ends, so drag moves x and y on separate transforms.
    /// </summary>
    private Transform mCameraMoveXParentTrans;
    private Transform mCametaMoveYParentTrans;

    /// <summary>
    /// Drag targets for the rig. Clamped to x -0.33..0.23 and y -0.2..0.2 while dragging, then
    /// pulled into the narrower range of SetSmoothBackCameraMove on release. They start at 0, so on
    /// entering Play the rig drifts toward 0 until a drag sets them.
    /// </summary>
    private float mLerpPosX;
    private float mLerpPosY;
    /// <summary>
    /// Pinch target for the camera's local z, clamped to -0.2..0.4.
    /// </summary>
    private float mCameraLerpPosZ;

    /// <summary>
    /// Set by SetCameraTrans when returning from a known building scene, so SwitchToMapFlow tweens
    /// the camera from that building out to the overview pose.
    /// </summary>
    private bool mIsCameraNeedMove;

    /// <summary>
    /// Lerp rate of the rig parents: 8 until the first drag, 6 from each drag start, and 4 after a
    /// release that had to pull the targets back into range.
    /// </summary>
    private float mBackSpeed = 8f;
    private float mCameraLerpSpeed = 5f;
    /// <summary>
    /// Gates the per-frame rig smoothing in PlayUpdate.
    /// </summary>
    private bool mIsDragCameraToMove = true;

    #endregion

    public AudioClip mBuildingClickAudio;
    private GameInvitationController mInvitationController;
    private GameObject mInvitationUiObj;

    /// <summary>
    /// Building data keyed by the scene each building opens; filled in InitMainSceneContent and
    /// used when the invitation or power-less tip must enter a scene without a tap.
    /// </summary>
    private Dictionary<GameSceneId, GameMainMapBuildingData> mSceneIdBuildingDatas;

    GameObject mForParentObj;
    GameObject mTermsOfUseObj;

    /// <summary>
    /// Overview camera pose, picked per screen ratio in InitMainSceneContent; used as the zoom-out
    /// target and as the default in SetCameraTrans.
    /// </summary>
    private Vector3 mCameraRecordPos = Vector3.zero;
    private Vector3 mCameraRecordEular = Vector3.zero;

    public GameObject mDollPrefab;
    GameAnimPlayerController mCharacterAnimationController;
    TallenorDressController mDressController;
    GameData mData;

    /// <summary>
    /// Overrides only the setter, which forwards to the base; reads use the inherited getter.
    /// </summary>
    public override ITallenorSceneManagerController MainController
    {
        set
        {
            base.MainController = value;
        }
    }

    protected override void InitSceneElementTypes()
    {
        base.InitSceneElementTypes();
        // OR keeps whatever element types the base already set and adds UI and Content.
        mOwnedSceneElementTypes |= SceneElementType.UI | SceneElementType.Content;
    }

    protected override void Clean()
    {
        // Requests the level named Empty before the base cleanup runs.
        Application.LoadLevel("Empty");
        base.Clean();
    }

    GameMapBuildingNameController[] mBuldingControllers;
    private string CoverPageSceneName;
    private string MapSceneName;

    /// <summary>
    /// Creates the environment, a new invitation controller object and the list of building name
    /// controllers from the environment, then loads invitation data. Runs before InitUI needs
    /// mInvitationController.
    /// </summary>
    protected override void InitContent()
    {
        base.InitContent();
        mData = GameData.SharedData;
        mDressController = TallenorDressController.SharedController;

        // These names prefix the timing event keys, e.g. "Map_Scene" becomes
        // "Map_Scene_duration_unlocked"; the same key is passed to the start and end calls so each
        // timing pairs up.
        CoverPageSceneName = "Cover_Page_Scene";
        MapSceneName = "Map_Scene";
        mEnvironmentObj = Instantiate(mEnvironmentPrefab);
        GameObject lInvitationObj = new GameObject("InvitationObj");
        mInvitationController = lInvitationObj.AddComponent<GameInvitationController>();
        mBuldingControllers = mEnvironmentObj.GetComponentsInChildren<GameMapBuildingNameController>();
        // Moves the character root 10 units along x for this scene; CleanContent puts it back at
        // zero.
        mCharacterRootTrans.localPosition = Vector3.right * 10;
        mInvitationController.InitInvitationData();
    }

    protected override void CleanContent()
    {
        if (mBackgroundRootTrans != null)
        {
            // InitMainSceneContent disabled this collider; it is switched back on for whatever
            // scene follows.
            mBackgroundRootTrans.GetComponent<Collider>().enabled = true;
        }

        if (mCharacterRootTrans)
        {
            mCharacterRootTrans.localPosition = Vector3.zero;
        }

        // The camera must leave the rig before the rig objects are destroyed, since destroying a
        // GameObject also destroys its children and would take the camera with it.
        mMainCamera.transform.parent = mSceneRootTrans;

        // Only when mClearHaveEnterMap is set is HaveEnteredMainScene reset here, so the next
        // entry shows the cover page again instead of starting on the map.
        if (mClearHaveEnterMap)
            mGameMainController.HaveEnteredMainScene = false;
        // Puts the camera back to a fixed local pose under the scene root.
        mMainCamera.transform.localPosition = new Vector3(0, 0.3f, 1.25f);
        mMainCamera.transform.localEulerAngles = new Vector3(0, 180, 0);
        Destroy(mCameraMoveXParentTrans.gameObject);
        Destroy(mCametaMoveYParentTrans.gameObject);

        for (int i = 0; i < mBuldingControllers.Length; i++)
        {
            mBuldingControllers[i] = null;
        }
        mBuldingControllers = null;

        if (mEnvironmentObj != null)
        {
            Destroy(mEnvironmentObj);
            mEnvironmentObj = null;
            mEnvironmentPrefab = null;
        }

        mCameraFlowFocusTrans = null;
        mCameraFlowPathTrans = null;

        mStartButtonObj = null;
        mMainNameSpriteObj = null;
        mMainCloudObj = null;
        mPlayCenterUIObj = null;
        mCloudsParentObj = null;

        // Empties the building lookup so no building data references outlive the environment
        // destroyed above.
        mSceneIdBuildingDatas.Clear();

        mCameraMoveXParentTrans = null;
        mCametaMoveYParentTrans = null;

        mBuildingClickAudio = null;

        mForParentObj = null;
        mTermsOfUseObj = null;

        mDressController = null;

        base.CleanContent();
    }

    protected override void InitUI()
    {
        base.InitUI();

        mMusicButton = mUiRootTrans.GetComponentInChildren<GameUISwitchSpriteIDButton>();
        // The music button is wired to separate switch handlers; the loop below wires the regular
        // sprite-ID buttons.
        mMusicButton.onWidgetClicked += OnSwitchSpriteButtonClicked;
        mMusicButton.onWidgetPressed += OnSwitchSpriteButtonPressed;

        // With the parental gate on, the music button is pulled 5% toward the centre while keeping
        // its side: x -400 becomes -380, x 400 becomes 380.
        if (GamePluginManager.ShareManager.IsParentalGateEnabled)
        {
            Vector3 lTempPos;
            lTempPos = mMusicButton.transform.localPosition;
            float x = Mathf.Abs(lTempPos.x) * 19f / 20f;
            if (lTempPos.x > 0)
            {
                lTempPos.x = x;
            }
            else
            {
                lTempPos.x = -x;
            }

            mMusicButton.transform.localPosition = lTempPos;
        }

        GameUISpriteIDButton[] lButtons;
        lButtons = mUiRootTrans.GetComponentsInChildren<GameUISpriteIDButton>();

        for (int i = 0; i < lButtons.Length; ++i)
        {
            // The parents and terms buttons are cached so the flows can hide them once the map
            // starts.
            if (lButtons[i].buttonId == GameButtonId.Main_ForParents)
            {
                mForParentObj = lButtons[i].gameObject;
            }

            if (lButtons[i].buttonId == GameButtonId.Main_TermsOfuse)
            {
                mTermsOfUseObj = lButtons[i].gameObject;
            }

            switch (lButtons[i].buttonId)
            {
                case GameButtonId.Main_MoreGame:
                case GameButtonId.Main_Facebook:
                    // These two buttons are hidden, and continue skips the handler subscription
                    // and the start-button check for them; CleanUI still unsubscribes them, which
                    // is harmless because removing a handler that was never added from a C# event
                    // does nothing.
                    lButtons[i].gameObject.SetActive(false);
                    continue;
                // Unlike the music button above, these two are always pulled 5% toward the centre,
                // parental gate or not; x 200 becomes 190.
                case GameButtonId.Main_Contest:
                case GameButtonId.Common_Music:
                    Vector3 lTempPos;
                    lTempPos = lButtons[i].transform.localPosition;

                    float lXPos = Mathf.Abs(lTempPos.x) * 19f / 20f;
                    if (lTempPos.x > 0)
                    {
                        lTempPos.x = lXPos;
                    }
                    else
                    {
                        lTempPos.x = -lXPos;
                    }
                    lButtons[i].transform.localPosition = lTempPos;
                    break;
            }

            if (lButtons[i].buttonId == GameButtonId.Main_Start)
            {
                // Caches the start button and its transition player, used by
                // StartAppearStartButton and SwitchToPrapareFlow.
                mStartButtonTransPlayer = lButtons[i].GetComponent<TallenorUITransitionPlayer>();
                mStartButtonObj = lButtons[i].gameObject;
            }

            // Every remaining button routes clicks to ProcessButtonClick through the base
            // handlers.
            lButtons[i].onWidgetClicked += OnSpriteButtonClicked;
            lButtons[i].onWidgetPressed += OnSpriteButtonPressed;
        }

        // GameObject.Find only returns active objects, so the invitation texture must be active at
        // this point; it is hidden right away and shown only by StartShowInvitation.
        mInvitationUiObj = GameObject.Find("TextureInvitation");
        mInvitationUiObj.SetActive(false);
        TallenorDressController.SharedController.StopCharacterIdleAnimation(true);
        GameMainController.SharedController.SceneCharacterRootTrans.gameObject.SetActive(false);
        // InitMainSceneContent never waits (it only ends with yield break or falls off the end),
        // so StartCoroutine runs its whole body before InitUI returns and the camera rig and
        // building lookup exist right after this call.
        StartCoroutine(InitMainSceneContent());
    }

    protected override void CleanUI()
    {
        // Unsubscribing is skipped when the UI root is already gone, because the buttons can no
        // longer be reached.
        if (mUiRootTrans != null)
        {
            mMusicButton.onWidgetClicked -= OnSwitchSpriteButtonClicked;
            mMusicButton.onWidgetPressed -= OnSwitchSpriteButtonPressed;

            GameUISpriteIDButton[] lButtons;
            lButtons = mUiRootTrans.GetComponentsInChildren<GameUISpriteIDButton>();

            for (int i = 0; i < lButtons.Length; ++i)
            {
                lButtons[i].onWidgetClicked -= OnSpriteButtonClicked;
                lButtons[i].onWidgetPressed -= OnSpriteButtonPressed;
            }
        }

        base.CleanUI();
    }

    public override void SwitchSceneSound(bool pEnabled)
    {
        base.SwitchSceneSound(pEnabled);
        // Keeps the button's on/off look in step with the sound, and enables the button's own
        // UIPlaySound only while scene sound is off.
        mMusicButton.IsOn = pEnabled;
        mMusicButton.GetComponent<UIPlaySound>().enabled = !pEnabled;
    }

    protected override void PlayStart()
    {
        base.PlayStart();
        mPlayStatus = PlayStatus.None;
        GameMainController.SharedController.PlayBgMusic(GameData.SharedData.BgMusicResourceName(GameBgMusicType.MainMap), true);
        mGameMainController.ShowOrHideAppShelf(true);

        // On first entry the start button waits 1 second; when returning from another scene it
        // appears at once.
        float lWaitTime = mGameMainController.HaveEnteredMainScene == true ? 0.0f : 1.0f;
        // Invoke calls by method name, so renaming StartAppearStartButton silently stops it from
        // running.
        Invoke("StartAppearStartButton", lWaitTime);
    }

    void StartAppearStartButton()
    {
        if (mStartButtonTransPlayer != null)
        {
            mStartButtonTransPlayer.gameObject.SetActive(true);
            mStartButtonTransPlayer.Appear();
            // CoverFlow is set even when returning to the map; SwitchToMapFlow replaces it later,
            // and until then mIsZoomOut keeps the back key from ending the game during the zoom.
            mPlayStatus = PlayStatus.CoverFlow;
            GameMainController.SharedController.CurrentSceneStatus = AppShelfSceneStatus.CoverPage;
        }

        // On return the cover is skipped: the parent buttons are hidden and the map flow starts
        // straight away.
        if (mGameMainController.HaveEnteredMainScene == true)
        {
            mForParentObj.SetActive(false);
            mTermsOfUseObj.SetActive(false);

            StartCoroutine(SwitchToMapFlow());

            // With no invitation pending, the controller's own invitation object is run in its
            // hidden mode.
            if (!mInvitationController.CheckShouldAddInvatation)
                StartCoroutine(mInvitationController.ShowInvitationObj(false));
        }
    }

    protected override void PlayUpdate()
    {
        base.PlayUpdate();
        // Keyboard shortcut that works in any status: pressing E starts entering the scene of
        // every building whose target is Race.
        if (Input.GetKeyDown(KeyCode.E))
        {
            GameMainMapBuildingData[] lBuildingDatas = GameObject.FindObjectsOfType<GameMainMapBuildingData>();
            for (int i = 0; i < lBuildingDatas.Length; i++)
            {
                if (lBuildingDatas[i].targetSceneId == GameSceneId.Race)
                {
                    StartCoroutine(SwitchEnterNextScene(lBuildingDatas[i]));
                }
            }
        }
        switch (mPlayStatus)
        {
            case PlayStatus.PrepareFlow:
                {
                    // The camera follows the animated path transform, which SwitchToPrapareFlow's
                    // animation moves, and keeps facing the focus point.
                    mMainCamera.transform.position = mCameraFlowPathTrans.position;
                    mMainCamera.transform.LookAt(mCameraFlowFocusTrans);
                }
                break;
            case PlayStatus.Play:
                {
                    if (mIsDragCameraToMove)
                    {
                        Vector3 lTargetPos;

                        lTargetPos = new Vector3(mLerpPosX, mCameraMoveXParentTrans.localPosition.y, mCameraMoveXParentTrans.localPosition.z);

                        // Lerp with t = deltaTime × speed moves a fixed share of the remaining gap
                        // each frame: at 60 fps and speed 8, t ≈ 0.133, so about 13% of the
                        // distance closes per frame and the rig eases in.
                        mCameraMoveXParentTrans.localPosition = Vector3.Lerp(mCameraMoveXParentTrans.localPosition, lTargetPos, Time.deltaTime * mBackSpeed);

                        lTargetPos = new Vector3(mCametaMoveYParentTrans.localPosition.x, mLerpPosY, mCametaMoveYParentTrans.localPosition.z);

                        mCametaMoveYParentTrans.localPosition = Vector3.Lerp(mCametaMoveYParentTrans.localPosition, lTargetPos, Time.deltaTime * mBackSpeed);

                        lTargetPos = new Vector3(mMainCamera.transform.localPosition.x, mMainCamera.transform.localPosition.y, mCameraLerpPosZ);

                        mMainCamera.transform.localPosition = Vector3.Lerp(mMainCamera.transform.localPosition, lTargetPos, Time.deltaTime * mCameraLerpSpeed);

                    }
                    // Polled every frame in Play; only the first call opens the popup, because
                    // StartShowInvitation sets mIsInvitationShowing before its first wait and
                    // later calls stop on that flag.
                    if (mInvitationController.CheckShouldAddInvatation)
                        StartCoroutine(StartShowInvitation());
                }
                break;
        }
    }


    protected override void PlayEnd()
    {
        mPlayStatus = PlayStatus.None;
        GameMainController.SharedController.CurrentSceneStatus = AppShelfSceneStatus.None;
        mGameMainController.ShowOrHideAppShelf(false);

        // Detaches the camera from the rig so it keeps its pose when the rig is destroyed during
        // cleanup.
        mMainCamera.transform.parent = mSceneRootTrans;

        #region 音效播放
        // The one-shot start sound plays only with music on, a clip assigned and an AudioSource on
        // this object.
        if (mMainController.MusicIsOn)
        {
            if (startAudio != null)
            {
                if (GetComponent<AudioSource>() != null)
                {
                    GetComponent<AudioSource>().PlayOneShot(startAudio);
                }
            }
        }
        #endregion
        base.PlayEnd();
    }

    /// <summary>
    /// Handles back in priority order: base, open invitation popup, power-less tip, retaus popup,
    /// then by status. It always returns true, so back is consumed even in SwitchFlow or None,
    /// where nothing else happens.
    /// </summary>
    public override bool ProcessBackEvent()
    {
        if (base.ProcessBackEvent())
            return true;

        if (mInvitationController != null && mInvitationController.mIsInvitationShowing)
        {
            StartCoroutine(StartShowInvitation(false));
            return true;
        }

        GamePowerLessTipController lPowerLessController = GameObject.FindObjectOfType<GamePowerLessTipController>();
        if (lPowerLessController != null)
        {
            lPowerLessController.ProgressBackEvent();
            return true;
        }

        GameRetaus lRetaus = GameObject.FindObjectOfType<GameRetaus>();
        if (lRetaus != null)
        {
            lRetaus.ProcessBackEvent();
            return true;
        }


        if (mPlayStatus == PlayStatus.CoverFlow)
        {
            // During the zoom-out in SwitchToMapFlow the status is still CoverFlow, so this check
            // keeps back from ending the game mid-flight.
            if (!mIsZoomOut)
            {
                string lEventPara = CoverPageSceneName + "_duration_unlocked";
                TallenorAdRewardController.SharedController.EndActivitiesTimeCountNotWithPara(lEventPara);
                GameMainController.SharedController.WantEndGame();
            }
        }
        else if (mPlayStatus == PlayStatus.PrepareFlow || mPlayStatus == PlayStatus.Play)
        {
            // Back from the map clears HaveEnteredMainScene and reloads the main scene, so the
            // player lands on the cover page again.
            GameMainController.SharedController.HaveEnteredMainScene = false;
            GameMainController.SharedController.WillSwitchNextScene(GameSceneId.Main);
            PlayEnd();
        }
        return true;
    }

    #region Test

    /// <summary>
    /// Auto-property that defaults to false; CleanContent reads it to decide whether to reset
    /// HaveEnteredMainScene.
    /// </summary>
    bool mClearHaveEnterMap
    {
        get;
        set;
    }
    #endregion

    #region Button Process & Replenishment
    /// <summary>
    /// Acts only on release and not during SwitchFlow, then closes the invitation popup.
    /// </summary>
    void OnInvitationUIPressed(GameObject PObj, bool pIsDown)
    {
        if (mPlayStatus == PlayStatus.SwitchFlow) return;
        if (pIsDown) return;

        StartCoroutine(StartShowInvitation(false));
        return;
    }

    /// <summary>
    /// Each handled button logs an analytics count before acting; ids not handled here fall through
    /// to the base, and its result is returned.
    /// </summary>
    protected override bool ProcessButtonClick(IGameUIButtonIdentifier pButton)
    {
        bool lProcessSuccessful = true;
        switch (pButton.ButtonId)
        {
            case GameButtonId.Main_Start:
                {
                    // Ends the cover-page timing started in InitMainSceneContent before the fly-in
                    // begins.
                    string lEventPara = CoverPageSceneName + "_duration_unlocked";
                    TallenorAdRewardController.SharedController.EndActivitiesTimeCountNotWithPara(lEventPara);
                    Dictionary<string, object> lDy = new Dictionary<string, object>();
                    lDy.Add("Clicks", "Play");
                    TallenorAdRewardController.SharedController.ActivitiesNumberCount("Cover_Page", lDy);
                    StartCoroutine(SwitchToPrapareFlow());
                }
                break;
            case GameButtonId.Main_ForParents:
                {
                    Dictionary<string, object> lDy = new Dictionary<string, object>();
                    lDy.Add("Clicks", "For_Parents");
                    // The same click is counted under Cover_Page or Map depending on the status;
                    // in any other status it is not counted but the page still opens.
                    if (mPlayStatus == PlayStatus.CoverFlow)
                    {
                        TallenorAdRewardController.SharedController.ActivitiesNumberCount("Cover_Page", lDy);
                    }
                    else if (mPlayStatus == PlayStatus.Play)
                    {
                        TallenorAdRewardController.SharedController.ActivitiesNumberCount("Map", lDy);
                    }

                    GamePluginManager.ShareManager.ShowForParents();
                }
                break;
            case GameButtonId.Main_TermsOfuse:
                GamePluginManager.ShareManager.ShowTermsOfUse();
                break;
            case GameButtonId.Race_Continue:
                {
                    Dictionary<string, object> lDy = new Dictionary<string, object>();
                    lDy.Add("PopUp_Clicks", "Go_Now");
                    TallenorAdRewardController.SharedController.ActivitiesNumberCount("Animation_Scene", lDy);
                    StartCoroutine(InvitationGoNowProgress());
                }

                break;
            case GameButtonId.Race_Back:
                {

                    Dictionary<string, object> lDy = new Dictionary<string, object>();
                    lDy.Add("PopUp_Clicks", "Later");
                    TallenorAdRewardController.SharedController.ActivitiesNumberCount("Animation_Scene", lDy);

                    StartCoroutine(StartShowInvitation(false));
                }
                break;
            case GameButtonId.Common_Music:
                {
                    Dictionary<string, object> lDy = new Dictionary<string, object>();
                    // The label records the state before the toggle below, so "Sound_On" means the
                    // sound was on when the button was pressed.
                    string lStr = mMainController.MusicIsOn ? "Sound_On" : "Sound_Off";
                    lDy.Add("Clicks", lStr);
                    if (mPlayStatus == PlayStatus.CoverFlow)
                    {
                        TallenorAdRewardController.SharedController.ActivitiesNumberCount("Cover_Page", lDy);
                    }
                    else if (mPlayStatus == PlayStatus.Play)
                    {
                        TallenorAdRewardController.SharedController.ActivitiesNumberCount("Map", lDy);
                    }
                    mMainController.MusicIsOn = !mMainController.MusicIsOn;
                }
                break;
            default:
                lProcessSuccessful = false;
                break;
        }
        if (!lProcessSuccessful)
            lProcessSuccessful = base.ProcessButtonClick(pButton);
        return lProcessSuccessful;
    }


    protected override bool AllowUITouch
    {
        get
        {
            // Reading this property marks a UI press. The scene tap and drag handlers check that
            // flag, clear it and ignore one gesture, so a touch that starts on a button does not
            // also act on the map.
            mGameMainController.IsGameButtonClicked = true;
            return base.AllowUITouch;
        }
    }

    #endregion

    #region Gesture Set

    protected override void InitSceneGestureTypes()
    {
        base.InitSceneGestureTypes();

        // OR adds tap, drag and pinch to the gesture types the base already allows.
        mValidGestureTypes |= (TallenorGestureType.Tap | TallenorGestureType.Drag | TallenorGestureType.Pinch);
    }

    protected override bool AllowSceneTouch
    {
        get
        {
            // Outside Play every scene gesture is refused before it reaches the handlers below.
            if (mPlayStatus != PlayStatus.Play)
            {
                return false;
            }
            return base.AllowSceneTouch;
        }
    }

    protected override bool ProcessSceneTapAfterBase(TapGesture pTapGesture)
    {
        if (base.ProcessSceneTapAfterBase(pTapGesture))
            return true;

        if (mPlayStatus != PlayStatus.Play)
        {
            return false;
        }

        if (mGameMainController.IsGameButtonClicked)
        {
            mGameMainController.IsGameButtonClicked = false;
            return false;
        }

        // Casts a ray from the tap's screen point through the main camera and uses the first
        // collider hit.
        Vector3 lTapRayStartPoint = new Vector3(pTapGesture.Position.x, pTapGesture.Position.y, 0.0f);
        Ray ray = mMainCamera.ScreenPointToRay(lTapRayStartPoint);
        RaycastHit lRayCastHit;
        if (Physics.Raycast(ray, out lRayCastHit))
        {
            GameMainMapBuildingData lBuildingData = lRayCastHit.transform.GetComponent<GameMainMapBuildingData>();
            if (lBuildingData != null)
            {
                // Race needs power of at least 95: at 94.9 the power-less tip opens instead, at 95
                // the scene is entered.
                if (lBuildingData.targetSceneId == GameSceneId.Race
					&& GameStrengthController.SharedController.CurrentPowerValue < 95f)
                {
                    StartCoroutine(EnterNextScenePonyPowerLess(GameSceneId.Race));
                    return true;
                }
                StartCoroutine(SwitchEnterNextScene(lBuildingData));
            }
        }
        // Returns true even when nothing or a non-building was hit, so the tap is consumed either
        // way.
        return true;
    }
    protected override bool ProcessSceneDragAfterBase(DragGesture pDragGesture)
    {
        if (base.ProcessSceneDragAfterBase(pDragGesture))
            return true;

        if (mPlayStatus != PlayStatus.Play)
        {
            return false;
        }

        if (mGameMainController.IsGameButtonClicked)
        {
            mGameMainController.IsGameButtonClicked = false;
            return false;
        }

        switch (pDragGesture.Phase)
        {
            case ContinuousGesturePhase.Started:
                // A drag that starts on a building plays that building's animation as a preview if
                // its scene can be entered.
                DragStartRayProgress(pDragGesture.StartPosition);
                mBackSpeed = 6.0f;
                break;
            case ContinuousGesturePhase.Updated:
                // The new target is the rig's current position plus a frame-scaled delta:
                // DeltaMove.x 100 at deltaTime 0.016 gives 100 × 0.016 × 0.03 = 0.048.
                mLerpPosX = mCameraMoveXParentTrans.localPosition.x + pDragGesture.DeltaMove.x * Time.deltaTime * 0.03f;
                mLerpPosX = Mathf.Clamp(mLerpPosX, -0.33f, 0.23f);
                // Y is subtracted, so a positive screen delta y moves the Y parent down.
                mLerpPosY = mCametaMoveYParentTrans.localPosition.y - pDragGesture.DeltaMove.y * Time.deltaTime * 0.03f;
                mLerpPosY = Mathf.Clamp(mLerpPosY, -0.20f, 0.2f);
                break;
            case ContinuousGesturePhase.Ended:
                // On release the targets are pulled back into the narrower resting range.
                SetSmoothBackCameraMove();
                break;
        }
        return true;
    }
    protected override bool ProcessScenePinchAfterBase(PinchGesture pPinchGesture)
    {
        if (base.ProcessScenePinchAfterBase(pPinchGesture))
            return true;
        if (mPlayStatus != PlayStatus.Play)
            return false;

        switch (pPinchGesture.Phase)
        {
            case ContinuousGesturePhase.Started:
                {

                }
                break;
            case ContinuousGesturePhase.Updated:
                // Pinch Delta 50 at deltaTime 0.02 moves the z target by 50 × 0.02 × 0.1 = 0.1,
                // then clamps it to -0.2..0.4.
                mCameraLerpPosZ = mMainCamera.transform.localPosition.z + pPinchGesture.Delta * Time.deltaTime * 0.1f;
                mCameraLerpPosZ = Mathf.Clamp(mCameraLerpPosZ, -0.2f, 0.4f);
                break;
            case ContinuousGesturePhase.Ended:
                {

                }
                break;
        }
        return true;
    }


    /// <summary>
    /// Pulls the drag targets into the resting range x -0.2..0.12 and y -0.11..0.1; a drag may
    /// overshoot up to the wider clamps, and on release the rig springs back, more slowly (speed 4)
    /// if any axis had to be pulled in. Example: released at x 0.2, the target becomes 0.12.
    /// </summary>
    void SetSmoothBackCameraMove()
    {
        bool lNeedAngleDown = false;

        if (mLerpPosX > 0.12f)
        {
            lNeedAngleDown = true;
            mLerpPosX = 0.12f;
        }
        else if (mLerpPosX < -0.2f)
        {
            lNeedAngleDown = true;
            mLerpPosX = -0.2f;
        }


        if (mLerpPosY > 0.1f)
        {
            lNeedAngleDown = true;
            mLerpPosY = 0.1f;
        }
        else if (mLerpPosY < -0.11f)
        {
            lNeedAngleDown = true;
            mLerpPosY = -0.11f;
        }


        if (lNeedAngleDown)
        {
            mBackSpeed = 4.0f;
        }
    }

    void DragStartRayProgress(Vector2 pStartPos)
    {
        Vector3 lTapRayStartPoint = new Vector3(pStartPos.x, pStartPos.y, 0.0f);
        Ray ray = mMainCamera.ScreenPointToRay(lTapRayStartPoint);
        RaycastHit lRayCastHit;
        if (Physics.Raycast(ray, out lRayCastHit))
        {
            GameMainMapBuildingData lBuildingData = lRayCastHit.transform.GetComponent<GameMainMapBuildingData>();
            if (lBuildingData != null)
            {
				// FeedOutdoor also plays its animation when invitations remain, even if the scene
				// itself is not yet allowed; the same rule is used in SwitchEnterNextScene.
				if (lBuildingData.targetSceneId == GameSceneId.FeedOutdoor) {//add invitation Status
					if (mData.InvitationRemainingTimes > 0 || mData.IsSceneAllowEnter (lBuildingData.targetSceneId)) {
						lBuildingData.PlayTargetAnimation ();
					}
				}
				else {
					if (mData.IsSceneAllowEnter (lBuildingData.targetSceneId)) {
						lBuildingData.PlayTargetAnimation ();
					}
				}
            }
        }
    }
    #endregion

    #region Prepare About
    IEnumerator SwitchToPrapareFlow()
    {
        mForParentObj.SetActive(false);
        mTermsOfUseObj.SetActive(false);
        // The title sprite slides up to local y 620 over 0.5 s while the start button is hidden.
        iTween.MoveTo(mMainNameSpriteObj, iTween.Hash("position", Vector3.up * 620, "islocal", true, "time", 0.5f, "easetype", iTween.EaseType.easeInBack));
        mStartButtonObj.SetActive(false);
        GameMainController.SharedController.CurrentSceneStatus = AppShelfSceneStatus.None;
        mPlayStatus = PlayStatus.PrepareFlow;
        mMainCloudObj.GetComponent<Animation>().Play();
        // The camera path's parent carries the fly-in animation; PlayUpdate copies the path pose
        // to the camera each frame while it plays.
        mCameraFlowPathTrans.parent.GetComponent<Animation>().Play();

        // Polls once per frame until the animation stops, then hands over to the map flow.
        while (mCameraFlowPathTrans.parent.GetComponent<Animation>().isPlaying)
        {
            yield return new WaitForEndOfFrame();
        }

        StartCoroutine(SwitchToMapFlow());
    }

    IEnumerator InitMainSceneContent()
    {
        // The rig is rebuilt on every scene entry; CleanContent destroys both objects again.
        mCameraMoveXParentTrans = new GameObject("CameraMoveXParent").transform;
        mCameraMoveXParentTrans.parent = mSceneRootTrans;

        mCametaMoveYParentTrans = new GameObject("CameraMoveYParent").transform;
        mCametaMoveYParentTrans.parent = mCameraMoveXParentTrans;

        // These lookups use GameObject.Find, so the named objects must be active at this point.
        mCloudsParentObj = GameObject.Find("CloudsParent");
        mBackgroundRootTrans.GetComponent<Collider>().enabled = false;
        mMainCloudObj = GameObject.FindWithTag("Main_Cloud");
        mMainNameSpriteObj = GameObject.Find("Sprite (main_name)");
        mPlayCenterUIObj = GameObject.Find("PlayUICenter");

        mSceneIdBuildingDatas = new Dictionary<GameSceneId, GameMainMapBuildingData>();
        GameMainMapBuildingData[] lBuildingDatas = FindObjectsOfType<GameMainMapBuildingData>();

        for (int i = 0; i < lBuildingDatas.Length; i++)
        {
            // Dictionary.Add throws if two buildings share a target scene id, so each target scene
            // may have only one building.
            mSceneIdBuildingDatas.Add(lBuildingDatas[i].targetSceneId, lBuildingDatas[i]);
        }

        // The overview pose depends on the screen ratio.
        mCameraRecordPos = mGameMainController.IsScreenRatioNarrow == true ? new Vector3(0, 0.4341572f, 1.060019f) : new Vector3(0, 0.4102741f, 0.9658055f);
        mCameraRecordEular = mGameMainController.IsScreenRatioNarrow == true ? new Vector3(13.38023f, -178.4869f, 0f) : new Vector3(13.99004f, -179.1102f, 0f);

        Transform lCameraPathParentTrans = mGameMainController.IsScreenRatioNarrow == true ?
            GameObject.Find("main_camera_001").transform : GameObject.Find("main_camera_002").transform;

        // First entry: the camera starts at the fly-in path's start pose and cover-page timing
        // begins. On return: the cover UI and clouds are hidden and the camera is placed near the
        // building of the scene just left.
        if (mGameMainController.HaveEnteredMainScene == false)
        {
            mCameraFlowFocusTrans = lCameraPathParentTrans.FindChild("main_camera_focus");
            mCameraFlowPathTrans = lCameraPathParentTrans.FindChild("main_camera_path");

            mMainCamera.transform.position = mCameraFlowPathTrans.position;
            mMainCamera.transform.LookAt(mCameraFlowFocusTrans);
            string lEventPara = CoverPageSceneName + "_duration_unlocked";
            TallenorAdRewardController.SharedController.ActivitiesTimeCountNotWithPara(lEventPara);
            yield break;
        }
        else
        {
            mPlayCenterUIObj.SetActive(false);

            mMainCloudObj.SetActive(false);
            mCloudsParentObj.SetActive(false);

            SetCameraTrans(mGameMainController.PreExitSceneId);

        }

    }

    /// <summary>
    /// Map flow: optional zoom-out, rig setup, possible retaus popup, a forced first visit to the
    /// dress-up scene, then the invitation popup, and finally Play.
    /// </summary>
    IEnumerator SwitchToMapFlow()
    {
        string lEventPara = MapSceneName + "_duration_unlocked";
        TallenorAdRewardController.SharedController.ActivitiesTimeCountNotWithPara(lEventPara);
        mGameMainController.HaveEnteredMainScene = true;

        if (mIsCameraNeedMove)
        {
            Invoke("ShowBuildingNames", 0.8f);
            mIsZoomOut = true;
            // The tween runs 1.5 s and the wait lasts 1.6 s, so the camera has settled before the
            // rig is built around it.
            iTween.MoveTo(mMainCamera.gameObject, iTween.Hash("position", mCameraRecordPos, "islocal", true, "time", 1.5f));
            yield return new WaitForSeconds(1.6f);
            mIsZoomOut = false;
        }
        else
        {
            ShowBuildingNames();
        }
        Invoke("PlayGiftAnimation", 1.0f);
        // The X parent goes where the camera is and the Y parent takes the camera's rotation, so
        // parenting the camera under it keeps its world pose while leaving drag and pinch offsets
        // small around zero.
        mCameraMoveXParentTrans.localPosition = mMainCamera.transform.localPosition;
        mCametaMoveYParentTrans.localPosition = Vector3.zero;

        mCametaMoveYParentTrans.rotation = mMainCamera.transform.rotation;
        mMainCamera.transform.parent = mCametaMoveYParentTrans;

        mMainCloudObj.SetActive(false);
        mCloudsParentObj.SetActive(false);
        yield return new WaitForEndOfFrame();
        // The retaus popup first shows when either park or race has been played exactly twice;
        // after that, returning from FeedOutdoor or Race shows it again.
        if ((mGameMainController.PlayedParkNum == 2 || mGameMainController.PlayedRaceNum == 2)
            && !mGameMainController.IsPlayedTwiceScene)
        {
            mGameMainController.IsPlayedTwiceScene = true;
            showRetaus();
        }
        else if (mGameMainController.PreExitSceneId == GameSceneId.FeedOutdoor || mGameMainController.PreExitSceneId == GameSceneId.Race)
        {
            if (mGameMainController.IsPlayedTwiceScene)
            {
                showRetaus();
            }
        }
        // Waits until the popup's finished callback clears mRetausIsProcessing.
        while (mRetausIsProcessing)
        {
            yield return new WaitForEndOfFrame();
        }
        yield return new WaitForEndOfFrame();
        // Until the dress-up scene has been entered once, the map routes straight to its
        // power-less tip and skips the daily present and invitation for this visit.
        if (!CheckHaveEnterdDressScene())
        {
            mPlayStatus = PlayStatus.None;

            // Yielding the started coroutine waits until the tip flow ends, which may already have
            // switched scenes or set Play.
            yield return StartCoroutine(EnterNextScenePonyPowerLess(GameSceneId.Dressup));

            // Writes the key so later visits skip this detour.
            CheckHaveEnterdDressScene(true);
            yield break;
        }

        mGameMainController.ShouldCheckDailyPresent = true;

        mPlayStatus = PlayStatus.SwitchFlow;

        yield return new WaitForEndOfFrame();

        // With no invitation pending this sets Play at once; otherwise the popup opens and Play
        // comes only after it is closed.
        StartCoroutine(StartShowInvitation());
        while (mPlayStatus != PlayStatus.Play)
        {
            yield return new WaitForEndOfFrame();
        }

        GameMainController.SharedController.CurrentSceneStatus = AppShelfSceneStatus.MapPage;
        // After reaching Play, a visit that came back from Race may open a random care tip.
        RandomPowerlessTip();
    }

    bool mRetausIsProcessing;
    bool mIsZoomOut;
    void showRetaus()
    {
        // Loads the prefab from Resources and subscribes to its finish event; mRetausIsProcessing
        // stays true until that event fires.
        GameObject lRetaus = Instantiate(Resources.Load("common_retaus")) as GameObject;
        if (lRetaus != null)
        {
            GameRetaus lControllRetaus = lRetaus.GetComponent<GameRetaus>();
            lControllRetaus.onRetausProcessFinished += OnRetausProcessFinished;
            mRetausIsProcessing = true;
        }
    }

    void OnRetausProcessFinished()
    {
        mRetausIsProcessing = false;
    }

    void ShowBuildingNames()
    {
        // Started by name through Invoke in SwitchToMapFlow, or called directly when no zoom is
        // needed.
        for (int i = 0; i < mBuldingControllers.Length; i++)
        {
            mBuldingControllers[i].StartChangeColor();
        }
    }

    void PlayGiftAnimation()
    {
        GameMapGiftController lGif = FindObjectOfType<GameMapGiftController>();
        if (lGif != null)
        {
            lGif.NeedPlayAnimation = true;
        }
    }
    /// <summary>
    /// Shows (default) or hides the invitation popup with a scale tween on the texture's parent.
    /// </summary>
    IEnumerator StartShowInvitation(bool pIsShow = true)
    {
        Transform lInvitationRootTrans = mInvitationUiObj.transform.parent;
        if (pIsShow)
        {	//IN

            // No invitation to add: this call is just the way into Play.
            if (!mInvitationController.CheckShouldAddInvatation)
            {
                mPlayStatus = PlayStatus.Play;
                yield break;
            }

            if (mInvitationController.mIsInvitationShowing == true)
            {
                yield break;
            }

            mInvitationController.mIsInvitationShowing = true;

            lInvitationRootTrans = mInvitationUiObj.transform.parent;

            // The popup grows from 1% to full size over 0.4 s; the status becomes None afterwards
            // so the map does not react while it is open.
            lInvitationRootTrans.localScale = Vector3.one * 0.01f;
            mInvitationUiObj.SetActive(true);
            iTween.ScaleTo(lInvitationRootTrans.gameObject, iTween.Hash("scale", Vector3.one, "time", 0.4f, "easetype", iTween.EaseType.easeOutBack));
            yield return new WaitForSeconds(0.4f);
            mPlayStatus = PlayStatus.None;
        }
        else
        {	//OUT
            // SwitchFlow blocks taps while the popup shrinks; the 0.41 s wait outlasts the 0.4 s
            // tween before the texture is hidden and Play resumes.
            mPlayStatus = PlayStatus.SwitchFlow;
            iTween.ScaleTo(lInvitationRootTrans.gameObject, iTween.Hash("scale", Vector3.one * 0.01f, "time", 0.4f, "easetype", iTween.EaseType.easeInBack));
            yield return new WaitForSeconds(0.41f);
            mInvitationUiObj.SetActive(false);
            mPlayStatus = PlayStatus.Play;
            StartCoroutine(mInvitationController.ShowInvitationObj(true));
            mInvitationController.mIsInvitationShowing = false;
        }
    }

    IEnumerator InvitationGoNowProgress()
    {
        // Waits for the popup to finish closing, then enters FeedOutdoor; the dictionary indexer
        // throws if no building targets that scene.
        yield return StartCoroutine(StartShowInvitation(false));
        StartCoroutine(SwitchEnterNextScene(mSceneIdBuildingDatas[GameSceneId.FeedOutdoor]));
    }


    void RandomPowerlessTip()
    {
        if (mGameMainController.PreExitSceneId != GameSceneId.Race)
        {
            return;
        }

        // Random.Range with int arguments excludes the upper bound, so the value is 0 or 1: a
        // 50/50 pick between Shower and Hospital.
        int lValue = UnityEngine.Random.Range(0, 2);
        if (lValue == 0)
        {
            StartCoroutine(EnterNextScenePonyPowerLess(GameSceneId.Shower));
        }
        else
        {
            StartCoroutine(EnterNextScenePonyPowerLess(GameSceneId.Hospital));
        }
    }

    /// <summary>
    /// Places the camera at a fixed pose near the building of the given scene; an id not listed
    /// keeps the overview pose and clears mIsCameraNeedMove, so SwitchToMapFlow skips the zoom-out.
    /// The rotation is the overview rotation in every case.
    /// </summary>
    void SetCameraTrans(GameSceneId pTargetSceneId)
    {
        mIsCameraNeedMove = true;
        Vector3 lPos = mCameraRecordPos;
        switch (pTargetSceneId)
        {
            case GameSceneId.Photo:
                lPos = new Vector3(-0.34f, 0.21F, 0.34f);
                break;
            case GameSceneId.Dressup:
                lPos = new Vector3(0.38f, 0.31f, 0.3f);
                break;
            case GameSceneId.FeedIndoor:
                lPos = new Vector3(-0.18f, 0.47f, 0.24f);
                break;
            case GameSceneId.FeedOutdoor:
                lPos = new Vector3(0.02f, 0.29f, 0.49f);
                break;
            case GameSceneId.Hospital:
                lPos = new Vector3(0.25f, 0.47f, 0.2f);
                break;
            case GameSceneId.Shower:
                lPos = new Vector3(0.24f, 0.146f, 0.69f);
                break;
            case GameSceneId.Store:
                lPos = new Vector3(-0.16f, 0.14f, 0.58f);
                break;
            case GameSceneId.Race:
                lPos = new Vector3(-0.45f, 0.38f, 0.18f);
                break;
            default:
                mIsCameraNeedMove = false;
                break;

        }

        mMainCamera.transform.localPosition = lPos;
        mMainCamera.transform.localEulerAngles = mCameraRecordEular;
    }

    /// <summary>
    /// Only the key's presence matters, not its stored value; passing true writes the key and
    /// reports true. PlayerPrefs keeps it across sessions.
    /// </summary>
    bool CheckHaveEnterdDressScene(bool pIsNeedSetKey = false)
    {
        if (pIsNeedSetKey)
        {
            PlayerPrefs.SetInt("HaveEnteredDressScene", 0);
            return true;
        }

        if (PlayerPrefs.HasKey("HaveEnteredDressScene"))
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Same key check as above; writing the key also grants one extra invitation.
    /// </summary>
    bool CheckHaveEnterdPlayScene(bool pIsNeedSetKey = false)
    {
        if (pIsNeedSetKey)
        {
            PlayerPrefs.SetInt("HaveEnteredPlayScene", 0);
            mData.InvitationAddRemainingTimes(1);
            return true;
        }

        if (PlayerPrefs.HasKey("HaveEnteredPlayScene"))
        {
            return true;
        }
        return false;
    }
    #endregion

    #region Normal Lerp Smooth
    /// <summary>
    /// Flies the camera to a building and then switches to its scene, or opens the store after the
    /// store limit check.
    /// </summary>
    IEnumerator SwitchEnterNextScene(GameMainMapBuildingData pData)
    {
        if (pData.targetSceneId == GameSceneId.Store)
        {
            bool canEntered = false;
            // canEntered is set inside the callback; if the callback has not run by the time the
            // check coroutine ends, it stays false and entry is cancelled.
            yield return StartCoroutine(GameGlobalDefs.CheckStoreLimit(delegate(bool pResult)
            {
                if (pResult)
                {
                    canEntered = true;
                }
            }));

            if (!canEntered)
            {
                yield break;
            }
        }

        mGameMainController.ShowOrHideAppShelf(false);
        if (mGameMainController.MusicIsOn)
        {
            NGUITools.PlaySound(mBuildingClickAudio);
        }

        // Speeds up the building animation to 1.4 so it fits the 1.5 s camera flight.
        pData.SetAnimationSpeed(1.4f);

        if (pData.targetSceneId == GameSceneId.FeedOutdoor)  //add invitation Status
        {
            if (mData.InvitationRemainingTimes > 0 || mData.IsSceneAllowEnter(pData.targetSceneId))
            {
                pData.PlayTargetAnimation();
            }
        }
        else
        {
            if (mData.IsSceneAllowEnter(pData.targetSceneId))
            {
                pData.PlayTargetAnimation();
            }
        }

        // SwitchFlow blocks further taps; the camera leaves the rig so it flies in scene-root
        // local space to the building's cameraTargetPos.
        mPlayStatus = PlayStatus.SwitchFlow;

        mMainCamera.transform.parent = mSceneRootTrans;

        iTween.MoveTo(mMainCamera.gameObject, iTween.Hash("position", pData.cameraTargetPos, "islocal", true, "time", 1.5f));

        yield return new WaitForSeconds(1.6f);

        string lEventPara = MapSceneName + "_duration_unlocked";
        // Ends the map timing started in SwitchToMapFlow before leaving.
        TallenorAdRewardController.SharedController.EndActivitiesTimeCountNotWithPara(lEventPara);

        if (pData.targetSceneId == GameSceneId.Store)
        {
            StartCoroutine(UpdateProductInfosAndEnterStore());
        }
        else
        {
            mGameMainController.WillSwitchNextScene(pData.targetSceneId);
            PlayEnd();
        }
    }

    /// <summary>
    /// Shows the power-less tip for a target scene and waits until it closes, then either enters a
    /// scene or returns the map to Play.
    /// </summary>
    IEnumerator EnterNextScenePonyPowerLess(GameSceneId pTargetSceneId)
    {
        mGameMainController.PowerLessTipTargetId = pTargetSceneId;
        yield return StartCoroutine(mGameMainController.ShowOrHidePowerLessTip(true));

        while (mGameMainController.IsPowerLessTipShow)
        {
            yield return new WaitForEndOfFrame();
        }
        // With no building for the target, an error is logged and the status stays as it was, e.g.
        // None when called from SwitchToMapFlow.
        if (!mSceneIdBuildingDatas.ContainsKey(pTargetSceneId))
        {
            Debug.LogError("GameMainScene ->EnterNextScenePonyPowerLess ->not exit the data");
            yield break;
        }
        if (mGameMainController.ShouldGoNewScene)
        {
			// A Race target enters the FeedIndoor building instead; every other target enters its
			// own building.
			if (pTargetSceneId == GameSceneId.Race){
				StartCoroutine (SwitchEnterNextScene (mSceneIdBuildingDatas [GameSceneId.FeedIndoor]));
			} else {
				StartCoroutine (SwitchEnterNextScene (mSceneIdBuildingDatas [pTargetSceneId]));
			}
            yield break;
        }
        // When no new scene is chosen, the map becomes interactive again and the daily present
        // check is requested.
        mPlayStatus = PlayStatus.Play;
        mGameMainController.ShouldCheckDailyPresent = true;
    }

    #endregion
}
