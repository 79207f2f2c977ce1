/*
 * Runs as the single persistent controller of the game. It owns the shared scene roots, the
 * gesture recognizers, background music and the flow between scene managers. Start gathers tagged
 * scene objects. On the first Update in the Init state it builds the scene table, the recognizers
 * and the game data, then activates the Main scene manager and moves to Play. A later scene change
 * begins when the current manager reports it will exit. The SceneSwitchTransition coroutine then
 * plays a loading screen and waits for a chain of flags that the ITallenorSceneManagerController
 * callbacks set. It retires the old manager and activates the next one, whose id was chosen
 * earlier with WillSwitchNextScene or WillReturnPrevScene.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Xml.Serialization;
using System.Collections.Generic;
using System.Linq;

using TallenorCommon.SceneManagement;

/// <summary>
/// Only one instance takes effect; Awake destroys this component on any later copy, and the rest of
/// the game reaches it through SharedController.
/// </summary>
[AddComponentMenu("Game/Main Controller")]
public class GameMainController : MonoBehaviour, ITallenorSceneManagerController
{
    // Game Data 
    private enum GameStatus
    {
        /// <summary>
        /// Before Start has run; Update does nothing in this state.
        /// </summary>
        Non,
        /// <summary>
        /// Set by Start; the next Update runs the one-time setup and leaves this state in the same
        /// frame.
        /// </summary>
        Init,
        /// <summary>
        /// Set after the Main scene is activated; scene managers may already initialise
        /// (IsReadyForSceneInit) but not yet play.
        /// </summary>
        Prepare,           
        SwitchScene,
        /// <summary>
        /// Normal running state, set by PrepareGamePlay; the back key and the scene-play and
        /// scene-exit gates only act here.
        /// </summary>
        Play
    }
    
    /// <summary>
    /// Drives the one-shot setup in Update and the IsReadyFor* gates that scene managers poll.
    /// </summary>
    private GameStatus mGameStatus = GameStatus.Non;
    
    private GameData mData;
    private GamePluginManager mPluginManager;
    private TallenorCommon.DressOrganization.TallenorDressController mDressController;
    /// <summary>
    /// True once the basic dress preparation has been started. SceneSwitchTransition checks it so
    /// that preparation runs at most once, whether CreatCharacterDress or a transition starts it
    /// first.
    /// </summary>
    private bool mBasicDressStartPrepared;
    /// <summary>
    /// Name of the clip now loaded into the AudioSource. PlayBgMusic compares it to decide between
    /// adjusting looping and loading a new clip.
    /// </summary>
    private string mCurrBgMusicName = null;
    private GameBgMusicContentInfo mGameBgMusinContentInfo;
    
	private bool mGameQuitIsProcessing;
    
    // Global
    private static GameMainController mSharedController = null;

    private Transform mScreenRootTrans;
    private Transform mUIRootTrans;
    private Transform mSceneRootTrans;
    private Transform mSceneContentRootTrans;
    private Transform mSceneMainCharacterParentTrans;
    private Transform mSceneCharacterMainBoneTrans;
    private Transform mSceneBackgroundRootTrans;
    private Transform mSceneCharacterRootTrans;
    private Transform mSceneMainCharacterTrans;
    private Camera mSceneMainCamera;
    private ParticleSystem mSceneMainCharacterSuitEffect;
    
    private GameGesturePanel mGesturePanel;
    
    private TallenorCommon.GlobalCommon.TallenorUIScreenMask mScreenMask;
    
    
    private TapRecognizer mTapRecognizer;
    private DragRecognizer mDragRecognizer;
    private DragRecognizer mTwoFingerDragRecognizer;
    private PinchRecognizer mPinchRecognizer;
    private SwipeRecognizer mSwipeRecognizer;
    private LongPressRecognizer mLongPressRecognizer;
    private FingerDownDetector mFingeDown;
    private FingerUpDetector mFingeUp;
    
    /// <summary>
    /// Static table from scene id to its Resources prefab name and additive flag, filled by
    /// InitSceneDatas.
    /// </summary>
    private Dictionary<GameSceneId, GameSceneData> mSceneManagerDatas;
    /// <summary>
    /// Managers of exited scenes kept alive and inactive so that re-entering reuses them instead of
    /// loading the prefab again.
    /// </summary>
    private Dictionary<GameSceneId, GameSceneManagerBase> mRetainedSceneManagers;
    /// <summary>
    /// Navigation history used as a stack. WillReturnPrevScene pops it, and re-entering an id
    /// already in it cuts off everything after that id.
    /// </summary>
    private List<GameSceneId> mPassedSceneIds;
    /// <summary>
    /// Target of the next activation. OnSceneWillExit reads it to choose retention, and
    /// ActivateWillEnteredScene consumes it.
    /// </summary>
    private GameSceneId mWillEnteredSceneId;
    private GameSceneId mPreExitSceneId;
    private GameSceneManagerBase mCurrSceneManager;
    /// <summary>
    /// Every activation appends here, so it records each entry in order and may hold repeats.
    /// </summary>
    private List<GameSceneId> mEnteredSceneIds;
    
    /// <summary>
    /// Loading-screen prefabs and the names of their in, idle and out animations; one is picked at
    /// random per transition.
    /// </summary>
    private List<GameTransitionData> mSceneTransitionDatas;
    private bool mSceneTransitionIsPlaying;
        
    /// <summary>
    /// Starts true so a transition does not wait unless other code lowers it through
    /// CopyDressStartPrepared.
    /// </summary>
    private bool mCopyDressStartPrepared = true;
    
    /// <summary>
    /// Handshake flags between SceneSwitchTransition and the scene manager callbacks. Each is
    /// raised by a callback, awaited by the coroutine and then reset by it.
    /// </summary>
    private bool mOldSceneDidExit;
    private bool mNewSceneWillEnter;
    private bool mNewSceneDidEnter;
    private bool mTransitionIsRunning = false;
    
    //////////////////////////////////////////////////////////////////////////////////////////
    private bool mInterstitialIsPlaying ;
	
	private GameObject mNewMoreAppObj;
	
	private GameGlobelUserData mGameGlobelUserData;
	
  	/////////////////////////////////////////////////////////////////////////////////////////////////
	private float mLoadNewSceneProgressBarValue;
	/// <summary>
	/// True when no loading bar is being animated. It is lowered when a high-end transition starts
	/// and raised again after the bar reaches 100.
	/// </summary>
	private bool mLoadNewSceneFinished = true;
    private GameObject mCameraWallObj;
    private UICamera[] mNGUIWallObjs;
    private UILabel mProgressBarLabel = null;
   	private UISlider mProgressSlider = null;
	/// <summary>
	/// Time.time until which Update keeps advancing the bar; when it passes, one frame is skipped
	/// and a new window of 0.1–0.5 s is set.
	/// </summary>
	private float mLoadTime ;
	/// <summary>
	/// Ceiling for the bar: a random 85–98 while the new scene loads, raised to 100 once the new
	/// manager reports it will enter.
	/// </summary>
	private float mLoadLimit;
	
	/// <summary>
	/// True when width/height is at most 4:3; computed once in InitGlobalRefences.
	/// </summary>
	private bool mScreenRatioIsNarrow ;
	
	 /// <summary>
	 /// Raised when the newly activated manager begins entering; SceneSwitchTransition waits on it
	 /// before playing the out animation.
	 /// </summary>
	 void ITallenorSceneManagerController.OnSceneWillEnter(TallenorSceneManagerBase pSceneManager)
    {
        mNewSceneWillEnter = true;
    }
    
    /// <summary>
    /// Raised when the new manager has fully entered; SceneSwitchTransition waits on it before the
    /// final asset clean and marking the switch finished.
    /// </summary>
    void ITallenorSceneManagerController.OnSceneDidEnter(TallenorSceneManagerBase pSceneManager)
    {
        mNewSceneDidEnter = true;
		
  }
    
    /// <summary>
    /// Starts a scene switch. Calls from any manager other than the current one are ignored.
    /// </summary>
    void ITallenorSceneManagerController.OnSceneWillExit(TallenorSceneManagerBase pSceneManager)
    {
        if (pSceneManager != mCurrSceneManager) return;
        
        // The old manager is kept for reuse only if the destination is marked additive. With the
        // table from InitSceneDatas, where every entry is false, the old manager is always
        // destroyed.
        if (mSceneManagerDatas.ContainsKey(mWillEnteredSceneId))
        {
            mCurrSceneManager.IsSceneRetained = mSceneManagerDatas[mWillEnteredSceneId].isAdditive;
        }
        
        // Cleared before the coroutine starts so it waits for this manager's OnSceneDidExit rather
        // than a stale value.
        mOldSceneDidExit = false;
        StartCoroutine(SceneSwitchTransition());
        
    }
    
    void ITallenorSceneManagerController.OnSceneDidExit(TallenorSceneManagerBase pSceneManager)
    {
        // Every exiting manager is deactivated first. A manager that is not current has no
        // transition waiting on it, so it is destroyed at once.
        pSceneManager.gameObject.SetActive(false);
        
        if (pSceneManager != mCurrSceneManager)
        {
            Destroy(pSceneManager.gameObject);
            return;
        }
        
        // Releases SceneSwitchTransition, which then retains or destroys this manager itself.
        mOldSceneDidExit = true;
    }  
    
    /// <summary>
    /// Exposes the recognizers built in InitGestureRecognizers so that scene managers can subscribe
    /// to gestures; they are null before the Init step of Update has run.
    /// </summary>
    TapRecognizer ITallenorSceneManagerController.GestureTapRecognizer { get { return mTapRecognizer; } }
    DragRecognizer ITallenorSceneManagerController.GestureDragRecognizer { get { return mDragRecognizer; } }
    PinchRecognizer ITallenorSceneManagerController.GesturePinchRecognizer { get { return mPinchRecognizer; } }
    SwipeRecognizer ITallenorSceneManagerController.GestureSwipeRecognizer { get { return mSwipeRecognizer; } }
    DragRecognizer ITallenorSceneManagerController.GestureTwoFingerDragRecognizer { get { return mTwoFingerDragRecognizer; } }
    FingerDownDetector ITallenorSceneManagerController.GestureFingerDownRecognizer { get { return mFingeDown; } }
    FingerUpDetector ITallenorSceneManagerController.GestureFingerUpRecognizer { get { return mFingeUp; } }
    LongPressRecognizer ITallenorSceneManagerController.GestureLongPressRecognizer { get { return mLongPressRecognizer; } }
    Transform ITallenorSceneManagerController.SceneContentRootTrans { get { return mSceneContentRootTrans; } }
    Transform ITallenorSceneManagerController.SceneBackgroundRootTrans { get { return mSceneBackgroundRootTrans; } }
    Transform ITallenorSceneManagerController.SceneUIRootTrans { get { return mUIRootTrans; } }
    /// <summary>
    /// Scenes may set up once setup has reached Prepare, which happens before the Main scene
    /// manager gets its first frame.
    /// </summary>
    bool ITallenorSceneManagerController.IsReadyForSceneInit { get { return mGameStatus == GameStatus.Play || mGameStatus == GameStatus.Prepare; } }
    /// <summary>
    /// Scene play is held back during the loading animation and while an interstitial is on screen.
    /// </summary>
    bool ITallenorSceneManagerController.IsReadyForScenePlay { get { return mGameStatus == GameStatus.Play && !mSceneTransitionIsPlaying && !mInterstitialIsPlaying ; } }
    /// <summary>
    /// A scene cannot begin exiting while a transition animation is still playing, which prevents a
    /// second switch from overlapping.
    /// </summary>
    bool ITallenorSceneManagerController.IsReadyForSceneExit { get { return mGameStatus == GameStatus.Play && !mSceneTransitionIsPlaying; } }

    void Awake() 
    {
        // Unity's bool conversion treats a destroyed controller as absent, so a replacement can
        // take over if the earlier one was destroyed.
        if (mSharedController) 
        {
            Destroy(this);
            return;
        }
        
        DontDestroyOnLoad(this);   
        mSharedController = this;
        
        // Initial background music volume; PlayBgMusic later overrides it per track.
        GetComponent<AudioSource>().volume = 0.7f;
    }
    
    void Start()
    {
        // Must run before the mask lines below, because mScreenMask is only found inside
        // InitGlobalRefences.
        InitGlobalRefences();
        
        // The screen starts covered by an opaque white mask whose collider blocks touches;
        // PrepareGamePlay fades it out and frees input.
        mScreenMask.MaskColor = Color.white;
        mScreenMask.ColliderEnabled = true;
        
        mGameStatus = GameStatus.Init;
    }

    void OnApplicationPause(bool pPause)
    {
        // On pause the game record is saved and daily-present checks stop. On resume pending local
        // notifications are cleared and the checks restart.
        if (pPause)
        {
            ShouldCheckDailyPresent = false;
            if (mData != null)
            {
                mData.SaveRecord();
            }
        }
        else
        {
            if (mPluginManager != null)
            {
                mPluginManager.CleanLocalNotifications();
            }
            
            ShouldCheckDailyPresent = true;
        }
    }  
    
    void Update()
    {
        switch (mGameStatus)
        {            
            // Runs only once: the code in this case moves the status to Prepare and then, inside
            // PrepareGamePlay, to Play, all in the same frame.
            case GameStatus.Init:
                // Order matters: the scene table must exist before ActivateWillEnteredScene looks
                // up Main, and mData must be set before PrepareGamePlay reads it.
                InitSceneDatas();
                InitGestureRecognizers();
                InitDataConfigurations();
                
                mWillEnteredSceneId = GameSceneId.Main;
                
                ActivateWillEnteredScene();
                
                mGameStatus = GameStatus.Prepare;
                
                PrepareGamePlay("Main");
                break;
            
            default:
                break;
        }
        
        // The back key is handled only while no finger is on the screen, so it does not fire
        // during a gesture.
        if(mPluginManager != null && mPluginManager.BackKeyIsTouched && Input.touchCount <1)
        {
            ProcessBackKeyEvent();
        }
        
	// Animates the loading bar while a transition shows one. Example: value 40, limit 90 and
	// tAddValue 2 give 42, so the label shows "42%" and the slider eases toward 0.42. The value
	// never passes mLoadLimit until the limit is raised to 100.
	if (!mLoadNewSceneFinished && mProgressBarLabel != null)
	{
		// While inside the current window the bar advances by 1–3 each frame. When the window has
		// passed, that frame only sets a new window of 0.1–0.5 s, which produces short pauses in
		// the climb.
		if (mLoadTime < Time.time)
		{
			 mLoadTime = Time.time + UnityEngine.Random.Range (0.1f , 0.5f);
		}
		else
		{
			float tAddValue = UnityEngine.Random.Range(1f , 3f) ;
			
			mLoadNewSceneProgressBarValue = SetLoadNewSceneProgressBar
			(
						mProgressBarLabel,
						mProgressSlider,
						mLoadNewSceneProgressBarValue,
						mLoadLimit,
						UnityEngine.Random.Range(25f , 40f) ,
						tAddValue
			);
        }
    }


    }
    
    // Global
    
    public static GameMainController SharedController
    {
        get { return mSharedController; }
    }
    
    public Transform ScreenRootTrans
    {
        get { return mScreenRootTrans; }
    }
    
    public Transform SceneRootTrans
    {
        get { return mSceneRootTrans; }
    }
    
    public Transform SceneCharacterRootTrans
    {
        get { return mSceneCharacterRootTrans; }
    }
    public Transform SceneCharacterMainBoneTrans
    {
        get { return mSceneCharacterMainBoneTrans; }
    }
    public Transform SceneCharacterTrans
    {
        get { return mSceneMainCharacterTrans; }
    }
    
    public Transform SceneCharaterParentTrans
    {
        get { return mSceneMainCharacterParentTrans; }
    }
    
    
    public TallenorCommon.GlobalCommon.TallenorUIScreenMask MainScreenMask
    {
        get { return mScreenMask; }
    }

    /// <summary>
    /// Fixed upper bound for scene content scaling, exposed to scene managers.
    /// </summary>
    public float SceneContentScaleMaxRatio
    {
        get { return 2f; }
    }

    public string ScreenshotPath 
    { 
        // File path in persistent storage whose extension comes from the platform's default image
        // format.
        get { return Application.persistentDataPath + "/TallenorPony." + TallenorCommon.GlobalCommon.TallenorPlatformSpecialSettings.DefaultImageFormat; } 
    }
    
    /// <summary>
    /// Last destination that was neither Main nor Non, as recorded by WillSwitchNextScene.
    /// </summary>
    public GameSceneId PreExitSceneId { get { return mPreExitSceneId; } }
    
    public bool ShouldCheckDailyPresent { get; set; }
    
    public bool ScreenPopupIsShowing { get; set; }
    
    public bool SceneSwitchTransitionFinished { get; set; }
    
    public bool IsLowEndDevice { get; set; }
    
	/// <summary>
	/// Both device flags are copied from platform settings in InitGlobalRefences;
	/// SceneSwitchTransition reads the low-end setting directly.
	/// </summary>
	public bool IsHeighEndDevice { get; set; }
	
	public bool HaveEnteredMainScene { get; set; }//in the main scene had been entered
	public bool IsScreenRatioNarrow
    {
		get {  return mScreenRatioIsNarrow; }
	}
    
    /// <summary>
    /// Fades the startup white mask to transparent over one second and re-enables touches. Setting
    /// Play here opens the IsReadyForScenePlay and IsReadyForSceneExit gates.
    /// </summary>
    private void PrepareGamePlay(string pLocation)
    {        
        StartCoroutine(mScreenMask.FadeMask(new Color(1f, 1f, 1f, 0f), 1f));
        mScreenMask.ColliderEnabled = false;
        
        if (!mData.AdsIsRemoved)
        {
        }
        
        mGameStatus = GameStatus.Play;
        
    }
    
   
    /// <summary>
    /// Every tagged object used here must exist in the first scene; FindWithTag returns null for a
    /// missing tag, and reading .transform or GetComponent on that result fails.
    /// </summary>
    private void InitGlobalRefences()
    {
        mScreenRootTrans = GameObject.FindWithTag("Screen_Root").transform;
        mUIRootTrans = GameObject.FindWithTag("UI_Root").transform;
        mSceneRootTrans = GameObject.FindWithTag("Scene_Root").transform; 
        mSceneContentRootTrans = GameObject.FindWithTag("Scene_Content_Root").transform; 
        mSceneBackgroundRootTrans = GameObject.FindWithTag("Scene_Background_Root").transform; 
        mSceneCharacterRootTrans = GameObject.FindWithTag("Scene_Character_Root").transform; 
        mSceneMainCharacterTrans = GameObject.FindWithTag("Player").transform;
        // Both the character transform and the main bone reference are taken from the same
        // Player-tagged object.
        mSceneCharacterMainBoneTrans = GameObject.FindWithTag("Player").transform;
        // The character's parent is recorded so that other code can reach it through
        // SceneCharaterParentTrans.
        mSceneMainCharacterParentTrans = mSceneMainCharacterTrans.parent;
        mSceneMainCamera = Camera.main;
        mSceneMainCharacterSuitEffect = GameObject.FindWithTag("Scene_Character_ParticleEffect").GetComponent<ParticleSystem>();
        
        mGesturePanel = GameObject.FindWithTag("UIPanel_GestureIcon").GetComponent<GameGesturePanel>();
        
        IsLowEndDevice = TallenorCommon.GlobalCommon.TallenorPlatformSpecialSettings.IsLowEndDevice;
		IsHeighEndDevice = TallenorCommon.GlobalCommon.TallenorPlatformSpecialSettings.IsHighEndDevice;
        
        mCameraWallObj = GameObject.FindWithTag("CameraWall");
        mNGUIWallObjs = FindObjectsOfType<UICamera>();
        Debug.LogWarning("NGUI Cameras num = " + mNGUIWallObjs.Length);
        
        // Outside transitions the wall collider is off and every NGUI camera is on, so UI input
        // works normally.
        WallObjsOpenOrClose(false);
        
		mNewMoreAppObj = GameObject.FindWithTag("MoreApps_AppShelf");
		GameObject tMoreBt = GameObject.Find("Texture_MoreApp");
		if(tMoreBt != null)
		{
			// The More Apps button is wired only if such an object exists in the scene.
			UIEventListener.Get(tMoreBt).onClick = OnAppShelfButtonClicked;
		}
		
		mGameGlobelUserData = new GameGlobelUserData();
		mGameGlobelUserData.InitUserData();
		
        mScreenMask = mScreenRootTrans.GetComponentInChildren<TallenorCommon.GlobalCommon.TallenorUIScreenMask>();
		
		
	    // Example: 1920x1080 gives 1.78, above 4:3, so the screen is not narrow; 1024x768 gives
	    // exactly the 4:3 value, which is not greater, so it counts as narrow.
	    float tScreenRatio = (float)Screen.width/(float)Screen.height;
	    mScreenRatioIsNarrow = tScreenRatio > 1.3333334f ? false : true;
        
        SceneSwitchTransitionFinished = true;
        
        // The roots of the screen, UI and scene hierarchies survive level loads along with this
        // controller.
        DontDestroyOnLoad(mScreenRootTrans.root);
        DontDestroyOnLoad(mUIRootTrans.root);
        DontDestroyOnLoad(mSceneRootTrans.root);
        
        // Any antialiasing post effect on the main camera is removed at startup.
        AntialiasingAsPostEffect tAASetting = mSceneMainCamera.GetComponent<AntialiasingAsPostEffect>();
        if(tAASetting != null)
        {
            Destroy(tAASetting);
        }
    } 
    
    /// <summary>
    /// Adds every recognizer as a new component on the FingerGestures object in this hierarchy.
    /// Each one is exclusive and uses events instead of SendMessage, and scene managers get them
    /// through the interface properties.
    /// </summary>
    private void InitGestureRecognizers()
    {
        // Passing null clears any gesture prompt icons before scenes begin.
        mGesturePanel.ResetShowedGestureTypes(null);
        FingerGestures tFingerGestures = GetComponentInChildren<FingerGestures>();
        GameObject tFingerGesturesObj = tFingerGestures.gameObject;
        
        mTapRecognizer = tFingerGesturesObj.AddComponent<TapRecognizer>();
        mTapRecognizer.UseSendMessage = false;
        mTapRecognizer.IsExclusive = true;
        
        mDragRecognizer = tFingerGesturesObj.AddComponent<DragRecognizer>();
        mDragRecognizer.UseSendMessage = false;
        mDragRecognizer.IsExclusive = true;
        
        mTwoFingerDragRecognizer = tFingerGesturesObj.AddComponent<DragRecognizer>(); 
        // Same component type as mDragRecognizer, told apart only by needing two fingers.
        mTwoFingerDragRecognizer.RequiredFingerCount = 2;
        mTwoFingerDragRecognizer.UseSendMessage = false;
        mTwoFingerDragRecognizer.IsExclusive = true;
        
        mPinchRecognizer = tFingerGesturesObj.AddComponent<PinchRecognizer>();
        mPinchRecognizer.UseSendMessage = false;
        mPinchRecognizer.IsExclusive = true;
        
        mSwipeRecognizer = tFingerGesturesObj.AddComponent<SwipeRecognizer>();
        mSwipeRecognizer.UseSendMessage = false;
        mSwipeRecognizer.IsExclusive = true;
        
        mLongPressRecognizer = tFingerGesturesObj.AddComponent<LongPressRecognizer>();
        mLongPressRecognizer.UseSendMessage = false;
        mLongPressRecognizer.IsExclusive = true;
        
        mFingeDown = tFingerGesturesObj.AddComponent<FingerDownDetector>();
        mFingeUp = tFingerGesturesObj.AddComponent<FingerUpDetector>();
        mFingeUp.UseSendMessage = false;
    }           

    /// <summary>
    /// Order matters: mData.Init runs before the plugin manager reads RecordVersionIsChanged, and
    /// the dress controller receives the suit effect before the dress coroutine starts.
    /// </summary>
    private void InitDataConfigurations()
    {
        // Music defaults to on at every launch.
        TallenorCommon.GlobalCommon.TallenorGlobalDefs.Settings_MusicIsOn = true;
        
        ShouldCheckDailyPresent = false;
        ScreenPopupIsShowing = false;
        mGameQuitIsProcessing = false;
        
        
        mData = GameData.SharedData;
        mData.Init();
        
        mPluginManager = GamePluginManager.ShareManager;
        mPluginManager.Init();
              
        mPluginManager.InitLocalNotifications(mData.RecordVersionIsChanged);
        
        mDressController  = TallenorCommon.DressOrganization.TallenorDressController.SharedController;
        mDressController.MainCharacterSuitEffect = mSceneMainCharacterSuitEffect;
        
        mBasicDressStartPrepared = false;
		TallenorAdRewardController.SharedController.InitAdReward();
        StartCoroutine(CreatCharacterDress());
    }

    /// <summary>
    /// Starts the dress data load and then binds the main character's skeleton and prepares the
    /// basic outfit. The flag is raised first so SceneSwitchTransition does not start a second
    /// preparation.
    /// </summary>
    public IEnumerator CreatCharacterDress()
    {
        mBasicDressStartPrepared = true;
        // Data preparation completes over later frames; the wait below polls once per frame until
        // it reports ready.
        mDressController.PrepareDressDatas();
        
        while (!mDressController.AllsDressDataPrepareIsReady) yield return new WaitForEndOfFrame();

        // Unlike the transition path, this coroutine does not wait for AllBasicDressPrepareIsReady
        // after starting the basic dress.
        mDressController.SetDressCharacter(mSceneMainCharacterTrans, mData.CharacterRootBoneName);
        mDressController.PrepareBasicDress();
    }

    /// <summary>
    /// Registers the nine scenes with their Resources prefab names. Every entry is non-additive, so
    /// no manager is retained unless a flag here changes. It also resets the navigation state.
    /// </summary>
    private void InitSceneDatas()
    {
        mSceneManagerDatas = new Dictionary<GameSceneId, GameSceneData>();
        
        GameSceneData tSceneData = new GameSceneData(GameSceneId.Main, "scene_manager_main", false);
        mSceneManagerDatas.Add(tSceneData.sceneId, tSceneData);
        
        tSceneData = new GameSceneData(GameSceneId.Dressup, "scene_manager_dressup", false);
        mSceneManagerDatas.Add(tSceneData.sceneId, tSceneData);
        
        tSceneData = new GameSceneData(GameSceneId.Race, "scene_manager_race", false);
        mSceneManagerDatas.Add(tSceneData.sceneId, tSceneData);
        
        tSceneData = new GameSceneData(GameSceneId.FeedIndoor, "scene_manager_feed_indoor", false);
        mSceneManagerDatas.Add(tSceneData.sceneId, tSceneData);
        
        tSceneData = new GameSceneData(GameSceneId.FeedOutdoor, "scene_manager_feed_outdoor", false);
        mSceneManagerDatas.Add(tSceneData.sceneId, tSceneData);
        
        tSceneData = new GameSceneData(GameSceneId.Photo, "scene_manager_photo", false);
        mSceneManagerDatas.Add(tSceneData.sceneId, tSceneData);
        
        tSceneData = new GameSceneData(GameSceneId.Store, "scene_manager_store", false);
        mSceneManagerDatas.Add(tSceneData.sceneId, tSceneData);
      
        tSceneData = new GameSceneData(GameSceneId.Hospital, "scene_manager_hospital", false);
        mSceneManagerDatas.Add(tSceneData.sceneId, tSceneData);
      
        tSceneData = new GameSceneData(GameSceneId.Shower, "scene_manager_shower", false);
        mSceneManagerDatas.Add(tSceneData.sceneId, tSceneData);

        // Navigation state starts empty with no current manager; Update then sets Main as the
        // first target.
        mRetainedSceneManagers = new Dictionary<GameSceneId, GameSceneManagerBase>();
        mPassedSceneIds = new List<GameSceneId>();
        mWillEnteredSceneId = GameSceneId.Non;
        mCurrSceneManager = null;
        mEnteredSceneIds = new List<GameSceneId>();
        
        
        mSceneTransitionDatas = new List<GameTransitionData>();
        // With a single entry, the random pick in SceneSwitchTransition always selects this
        // loading screen.
        mSceneTransitionDatas.Add
        (
            new GameTransitionData
            (
                "UI Root (2D) - Transition", 
                "in", 
                "idle", 
                "out"
            )
        );
        
    }
    
    /// <summary>
    /// Records the next destination before the current manager exits. Main and Non leave the play
    /// counters and PreExitSceneId unchanged; only mCurrentSceneId is always updated.
    /// </summary>
    public void WillSwitchNextScene(GameSceneId pSceneId)
    {
        mWillEnteredSceneId = pSceneId;
        mCurrentSceneId = pSceneId;
        if((pSceneId == GameSceneId.Main) || (pSceneId == GameSceneId.Non))
        {
            return;
        }
        // Visit counters saturate at 3, so after that they can only tell 1, 2 or "three or more".
        // Example: visits give 1, 2, 3, 3 and so on.
        if(pSceneId == GameSceneId.FeedOutdoor)
        {
            mPlayParkNum ++;
        

            if(mPlayParkNum > 2)
            {
                mPlayParkNum = 3;
            }
        }
        if(pSceneId == GameSceneId.Race)
        {
            mPlayRaceNum ++;
            if(mPlayRaceNum > 2)
            {
                mPlayRaceNum = 3;
            }
        }
        
        mPreExitSceneId = pSceneId;
    }
    
    public List<GameSceneId> EnteredSceneIds
    {
        get {  return mEnteredSceneIds; }
    }
	
	private GameSceneId mCurrentSceneId;
	public GameSceneId CurrentSceneId
    {
        get {  return mCurrentSceneId; }
    }
    
    /// <summary>
    /// Pops the history. Example: [Main, Dressup, Store] drops Store and targets Dressup. A history
    /// of one or no entries is cleared and Main is targeted.
    /// </summary>
    public void WillReturnPrevScene()
    {
        if (mPassedSceneIds.Count > 1)
        {
            mPassedSceneIds.RemoveAt(mPassedSceneIds.Count - 1);
            WillSwitchNextScene(mPassedSceneIds[mPassedSceneIds.Count - 1]);
        }
        else
        {
            mPassedSceneIds.Clear();
            WillSwitchNextScene(GameSceneId.Main);
        }
    }

    /// <summary>
    /// Makes mWillEnteredSceneId the current scene. It updates the history, then either reactivates
    /// a retained manager or instantiates the prefab. The new manager then reports back through the
    /// interface callbacks.
    /// </summary>
    private void ActivateWillEnteredScene()
    {        
        mEnteredSceneIds.Add(mWillEnteredSceneId);
        
        int tIndex = mPassedSceneIds.IndexOf(mWillEnteredSceneId);
        
        // A new id is pushed. Re-entering an earlier id cuts the history back to it and destroys
        // any retained managers above it. Example: [Main, Dressup, Store] entering Dressup becomes
        // [Main, Dressup], and a retained Store manager is destroyed.
        if (tIndex < 0)
        {
            mPassedSceneIds.Add(mWillEnteredSceneId);
        }
        else if (tIndex < mPassedSceneIds.Count - 1)
        {
            for (int tDelIndex = mPassedSceneIds.Count - 1; tDelIndex > tIndex; tDelIndex --)
            {
                GameSceneId tGameSceneId = mPassedSceneIds[tDelIndex];
                
                if (mRetainedSceneManagers.ContainsKey(tGameSceneId))
                {
                    GameSceneManagerBase tRetainedSchedular = mRetainedSceneManagers[tGameSceneId];
                    mRetainedSceneManagers.Remove(tGameSceneId);
                    
                    Destroy(tRetainedSchedular.gameObject);
                }
            }
            
            mPassedSceneIds.RemoveRange(tIndex + 1, mPassedSceneIds.Count - tIndex - 1);
        }
                
        // Cleared here so the transition only sees the callbacks that this activation triggers.
        mNewSceneWillEnter = false;
        mNewSceneDidEnter = false;
        
        
        // A retained manager is reused. This path returns without resetting mWillEnteredSceneId.
        if (mRetainedSceneManagers.ContainsKey(mWillEnteredSceneId))
        {
            mCurrSceneManager = mRetainedSceneManagers[mWillEnteredSceneId];
            mRetainedSceneManagers.Remove(mWillEnteredSceneId);
            mCurrSceneManager.gameObject.SetActive(true);
            
            Debug.Log(Time.frameCount + " activate existed scene :" + mCurrSceneManager.SceneId);
            return;
        }
        
        string tManagerName = mSceneManagerDatas[mWillEnteredSceneId].managerNameInResources;
        // The prefab is instantiated as a child of this controller under its Resources name; if
        // the result is null, no current manager is set.
        GameObject tNewScene = TallenorCommon.GlobalCommon.TallenorGlobalDefs.AddChild(gameObject, tManagerName, Resources.Load(tManagerName) as GameObject);
        
        if (tNewScene == null) return;
        
        mCurrSceneManager = tNewScene.GetComponent<GameSceneManagerBase>();
        // The manager needs the controller reference and its id before it runs its own callbacks.
        mCurrSceneManager.MainController = this;
        mCurrSceneManager.SceneId = mWillEnteredSceneId;
        mWillEnteredSceneId = GameSceneId.Non;
        Debug.Log(Time.frameCount + " create new scene :" + mCurrSceneManager.SceneId);
                
   }
       
    public Camera SceneMainCamera
    {
        get { return mSceneMainCamera; }
    }
    
    public GameGlobelUserData UserData
    {
        get { return mGameGlobelUserData; }
    }
    //小马苏醒日程表
    private int mPonyResetValueNum;
    /// <summary>
    /// Reads the stored value from PlayerPrefs each time. A missing key is created with 0. The
    /// setter writes through to PlayerPrefs as well as to the field.
    /// </summary>
    public int GameGetPonyStatusValue
    {
        get
        {
            if(!PlayerPrefs.HasKey("TallenorPony_ResetPowerValue"))
            {
                PlayerPrefs.SetInt("TallenorPony_ResetPowerValue" , 0);
                mPonyResetValueNum = 0;
                return mPonyResetValueNum;
            }
            else
            {
                mPonyResetValueNum = PlayerPrefs.GetInt("TallenorPony_ResetPowerValue");
                return mPonyResetValueNum;
            }
        }
        set
        {
            mPonyResetValueNum = value;
            PlayerPrefs.SetInt("TallenorPony_ResetPowerValue" , mPonyResetValueNum);
        }
        
    }
    
    /// <summary>
    /// The setter applies a change everywhere sound is produced: dress sound effects, the
    /// background AudioSource, the current scene and every UIPlaySound under the screen root,
    /// including inactive ones. Setting the value it already has does nothing.
    /// </summary>
    public bool MusicIsOn
    {
        get { return TallenorCommon.GlobalCommon.TallenorGlobalDefs.Settings_MusicIsOn; }
        set
        {
            if (TallenorCommon.GlobalCommon.TallenorGlobalDefs.Settings_MusicIsOn == value) return;

            TallenorCommon.GlobalCommon.TallenorGlobalDefs.Settings_MusicIsOn = value;

            mDressController.DressSoundEffectDisabled = !TallenorCommon.GlobalCommon.TallenorGlobalDefs.Settings_MusicIsOn;

            if (GetComponent<AudioSource>() != null)
            {
                if (TallenorCommon.GlobalCommon.TallenorGlobalDefs.Settings_MusicIsOn)
                {
                    GetComponent<AudioSource>().Play();
                }
                else
                {
                    GetComponent<AudioSource>().Stop();
                }
            }
            if (mCurrSceneManager != null)
            {
                mCurrSceneManager.SwitchSceneSound(TallenorCommon.GlobalCommon.TallenorGlobalDefs.Settings_MusicIsOn);
            }
            if (mScreenRootTrans != null)
            {
                UIPlaySound[] uiSounds = mScreenRootTrans.GetComponentsInChildren<UIPlaySound>(true);
                if (uiSounds != null)
                {
                    foreach (UIPlaySound uiSound in uiSounds)
                    {
                        uiSound.enabled = TallenorCommon.GlobalCommon.TallenorGlobalDefs.Settings_MusicIsOn;
                    }
                }
            }
        }
    }
    /// <summary>
    /// Runs one scene switch, started from OnSceneWillExit. It covers the screen, waits for the old
    /// manager to exit and retires it, then activates the next scene. After that it waits for the
    /// new manager's callbacks, uncovers the screen and cleans assets. The interstitial coroutine
    /// runs alongside and gates scene play on its own.
    /// </summary>
    private IEnumerator SceneSwitchTransition()
    {
        StartCoroutine(ShowInteri());
		SceneSwitchTransitionFinished = false;
        // During the switch the wall collider blocks input and the NGUI cameras are disabled.
        WallObjsOpenOrClose(true);
        AudioSource tCharacterSound = mSceneMainCharacterTrans.GetComponentInChildren<AudioSource>();
        if (tCharacterSound != null)
        {
            tCharacterSound.Stop();
        }
        
        GameTransitionData tTransitionData = null;
        GameObject tTransitionObj = null;
        Animation[] tTransAnmis = null;
        bool tAnimationIsPlaying = true;
        mSceneTransitionIsPlaying = true;
        
        UIAtlas tUnloadAtlas = null;
        UITexture tUnloadTexture = null;	
        
        mProgressBarLabel = null;
        mProgressSlider = null;
        
        // Other devices get an animated loading screen with a progress bar; low-end devices get an
        // activity indicator and a fade to black instead.
        if (!TallenorCommon.GlobalCommon.TallenorPlatformSpecialSettings.IsLowEndDevice)
        {
            tTransitionData = mSceneTransitionDatas[UnityEngine.Random.Range(0, mSceneTransitionDatas.Count)];
            tTransitionObj = GameObject.Instantiate(Resources.Load(tTransitionData.nameInResources)) as GameObject;
            DontDestroyOnLoad(tTransitionObj);
            tTransAnmis = tTransitionObj.GetComponentsInChildren<Animation>();
            tUnloadAtlas = tTransitionObj.GetComponentInChildren<UISprite>().atlas;
            tUnloadTexture = tTransitionObj.GetComponentInChildren<UITexture>();
            
            mProgressBarLabel = tTransitionObj.GetComponentInChildren<UILabel>();
            mProgressSlider = tTransitionObj.GetComponentInChildren<UISlider>();
            
            // The bar may climb only to 85–98 until the new scene is ready, so it cannot reach 100
            // early.
            mLoadLimit = UnityEngine.Random.Range(85f , 98f);
            mLoadNewSceneFinished = false;
            
            foreach (Animation tAnim in tTransAnmis)
            {
                tAnim.Play(tTransitionData.inAnimationName);
            }
            
            // The wait ends as soon as any one of the loading screen's Animations reports it is
            // not playing.
            while (tAnimationIsPlaying)
            {
                yield return new WaitForEndOfFrame();
                    
                foreach (Animation tAnim in tTransAnmis)
                {
                    if (!tAnim.isPlaying) tAnimationIsPlaying = false;
                }
            }
            
            // The idle animation loops on screen while the old scene unloads and the new one
            // loads.
            foreach (Animation tAnim in tTransAnmis)
            {
                tAnim.Play(tTransitionData.idleAnimationName);
            }
        }
        else
        {            
            mPluginManager.StartActivityIndicator(Localization.Get("txt_loading_info_processing"));
            mScreenMask.ColliderEnabled = true;
            yield return StartCoroutine(mScreenMask.FadeMask(Color.black, 1f));
        }
        
        // Cleared so the exiting manager passes IsReadyForSceneExit and can finish; OnSceneDidExit
        // then releases the wait below.
        mSceneTransitionIsPlaying = false;
        
        while (!mOldSceneDidExit) yield return new WaitForEndOfFrame();
        // The old manager was deactivated by OnSceneDidExit; here it is either kept for reuse or
        // destroyed, as decided in OnSceneWillExit.
        mOldSceneDidExit = false;
            
        if (mCurrSceneManager.IsSceneRetained)
        {            
            mRetainedSceneManagers.Add(mCurrSceneManager.SceneId, mCurrSceneManager);
        }
        else
        {
            Destroy(mCurrSceneManager.gameObject);
        }
            
        mCurrSceneManager = null;
        // Optional unload of unused assets after the old scene is gone, controlled by the plugin
        // manager.
        if (mPluginManager.ShouldCleanAssetsAfterSceneExited)
        {
            yield return StartCoroutine(TallenorCommon.GlobalCommon.TallenorGlobalDefs.CleanUnusedAssets());
        }
        // Covers the case where the dress preparation has not started. Unlike CreatCharacterDress,
        // it also waits until the basic dress is ready.
        if (!mBasicDressStartPrepared)
        {        
            mBasicDressStartPrepared = true;
            mDressController.PrepareDressDatas();
            
            while (!mDressController.AllsDressDataPrepareIsReady) yield return new WaitForEndOfFrame();

            mDressController.SetDressCharacter(mSceneMainCharacterTrans, mData.CharacterRootBoneName);
            mDressController.PrepareBasicDress();
            
            while (!mDressController.AllBasicDressPrepareIsReady) yield return new WaitForEndOfFrame();
        }
            
        mScreenMask.MaskColor = Color.clear;
        mGesturePanel.ResetShowedGestureTypes(null);
        
        // Waits for any level load in progress and one more frame before activating the next
        // manager.
        while (Application.isLoadingLevel) 
            yield return new WaitForEndOfFrame();
        
        yield return new WaitForEndOfFrame();
			
        ActivateWillEnteredScene();

        // The new manager signals through OnSceneWillEnter.
        while (!mNewSceneWillEnter)
            yield return new WaitForEndOfFrame();
        mNewSceneWillEnter = false;
        
        while (!mCopyDressStartPrepared) 
            yield return new WaitForEndOfFrame();
        // Toggling twice always runs the MusicIsOn setter, because setting an unchanged value
        // returns early. This applies the current sound setting to the new scene manager and its
        // UI sounds.
        bool tMusicIsOn = MusicIsOn;
        MusicIsOn = !tMusicIsOn;
        MusicIsOn = tMusicIsOn;
        
		
        // Lets Update take the bar all the way to 100.
        mLoadLimit = 100f;
        
        // Raised again so the new scene does not start playing until the out animation or fade-in
        // has finished.
        mSceneTransitionIsPlaying = true;
        if (!TallenorCommon.GlobalCommon.TallenorPlatformSpecialSettings.IsLowEndDevice)
        {
            foreach (Animation tAnim in tTransAnmis)
            {
                tAnim.Play(tTransitionData.outAnimationName);
            }
            tAnimationIsPlaying = true;
            
            while (tAnimationIsPlaying)
            {
                yield return new WaitForEndOfFrame();
                    
                foreach (Animation tAnim in tTransAnmis)
                {
                    if (!tAnim.isPlaying) tAnimationIsPlaying = false;
                }
            }
            
            
            // The loading screen is kept until Update has filled the bar to 100.
            while(mLoadNewSceneProgressBarValue < 100)
            {
                    yield return new WaitForEndOfFrame();
            }
            
			
            mProgressBarLabel = null;
            mProgressSlider = null;
            
            mLoadNewSceneFinished = true;
            mLoadNewSceneProgressBarValue = 0;
            
            // The loading screen's atlas texture and UITexture texture are unloaded before the
            // object is destroyed.
            if(tUnloadAtlas != null)
            {
                Texture2D tTex = tUnloadAtlas.spriteMaterial.mainTexture as Texture2D;
                Resources.UnloadAsset(tTex);
                tUnloadAtlas = null;
            }
            
            if(tUnloadTexture != null)
            {
                Texture2D tTempTexture = tUnloadTexture.mainTexture as Texture2D;
                Resources.UnloadAsset(tTempTexture);
                tUnloadTexture = null;
            }
            
            Destroy(tTransitionObj);
            tTransitionObj = null;
        }
        else
        {
            yield return StartCoroutine(mScreenMask.FadeMask(Color.clear,1f));
            mScreenMask.ColliderEnabled = false;
            mPluginManager.StopActivityIndicator();
        }
        
        // With this cleared and status Play, IsReadyForScenePlay can pass once no interstitial is
        // showing, so the new scene may start.
        mSceneTransitionIsPlaying = false;
         
        while (!mNewSceneDidEnter) yield return new WaitForEndOfFrame();
        mNewSceneDidEnter = false;

        // A final asset clean runs after the new scene has fully entered; the wall is then lifted.
        yield return StartCoroutine(TallenorCommon.GlobalCommon.TallenorGlobalDefs.CleanUnusedAssets());
        SceneSwitchTransitionFinished = true;
        WallObjsOpenOrClose(false);
    }
    
    /// <summary>
    /// Shows an interstitial when ads are not removed and the ad controller accepts the request. It
    /// keeps mInterstitialIsPlaying raised until the ad controller sets its end flag. The ad
    /// controller's end flag is cleared before the wait.
    /// </summary>
    public IEnumerator ShowInteri()
    {
        Debug.Log("ShowInteri->1");
        if(!mData.AdsIsRemoved && TallenorAdRewardController.SharedController.InterstitialShow("sceneTransitions"))
        {
            Debug.Log("ShowInteri->2");
            mInterstitialIsPlaying = true;
            TallenorAdRewardController.SharedController.mInterstitialEnd = false;
            
            
            while(!TallenorAdRewardController.SharedController.mInterstitialEnd)
            {
                
				yield return new WaitForEndOfFrame();
            }
            Debug.Log("ShowInteri->3");
            mInterstitialIsPlaying = false;
        }
        
        
    }
    
    //  动画换场景时  滑动条从0加载到100的方法
    private float SetLoadNewSceneProgressBar(UILabel pTargetLabel ,
                         UISlider pTargetSlider , 
                         float pTargetValue ,
                         float pLimitValue , 
                         float pAddSpeedValue = 10 , 
                         float pAddValue = 0.5f 
                        )
    {
        // Adds pAddValue, clamps to 0..pLimitValue and shows the whole percentage. The slider only
        // eases toward value/100 by Time.deltaTime * pAddSpeedValue per call. Example: at 60 fps
        // with speed 30 it covers about half the remaining gap each frame.
        pTargetValue += pAddValue ;
        pTargetValue = Mathf.Clamp(pTargetValue, 0 , pLimitValue);
        float tTargetValue = pTargetValue/100;
        
        pTargetSlider.value = Mathf.Lerp(pTargetSlider.value , tTargetValue , Time.deltaTime * pAddSpeedValue);
        
        int tLabelValue = (int)pTargetValue;
        pTargetLabel.text = String.Format("{0}{1}" , tLabelValue , "%");
        
        return pTargetValue;
    }
	
    /// <summary>
    /// Open means input is blocked: the wall collider is enabled and every NGUI camera is disabled.
    /// Closed reverses both.
    /// </summary>
    public void WallObjsOpenOrClose(bool pIsOpen)
    {
        mCameraWallObj.GetComponent<Collider>().enabled = pIsOpen;
        for(int i = 0 ; i < mNGUIWallObjs.Length ; i ++)
        {
            mNGUIWallObjs[i].enabled = !pIsOpen;
        }
    }
    
    public bool CopyDressStartPrepared
    {
        // Write-only gate: lowering it makes SceneSwitchTransition wait after the new scene begins
        // entering until it is raised again.
        set { mCopyDressStartPrepared = value;}
    }
        
    public void RequestCleanAssets()
    {
        // StartCoroutine needs this object to be active, so the request is skipped otherwise.
        if(gameObject.activeInHierarchy)
        {
            StartCoroutine(TallenorCommon.GlobalCommon.TallenorGlobalDefs.CleanUnusedAssets());
        }
    }
    
    public void ScreenFadeMask(Color pToColor, float pDuration)
    {
        StartCoroutine(MainScreenMask.FadeMask(pToColor, pDuration));
    }
    
    /// <summary>
    /// Attaches a skinned model from Resources to pGo. Each SkinnedMeshRenderer's bones are
    /// remapped to same-named transforms under pGo that have no SkinnedMeshRenderer. The renderer
    /// is then reparented under pGo with pGo's layer, and the remaining instance is destroyed.
    /// </summary>
    public void LoadGameObjectModel(GameObject pGo, string pModelResName)
    {
        if (pGo == null) return;
        if (string.IsNullOrEmpty(pModelResName)) return;
        
        GameObject tModelGo = GameObject.Instantiate(Resources.Load(pModelResName, typeof(GameObject))) as GameObject;
        if (tModelGo == null) return;//if the locale model is null, it still can dress.
        
        SkinnedMeshRenderer[] tModelSkinRenders = tModelGo.GetComponentsInChildren<SkinnedMeshRenderer>();
        
        if (tModelSkinRenders == null || tModelSkinRenders.Length <= 0) return;
        
        // The bone search list is taken before any renderer is moved in, so renderers attached in
        // this call are not matched as bones.
        Transform[] tAllBones = pGo.GetComponentsInChildren<Transform>();
        List<Transform> tBones = new List<Transform>(tAllBones.Length);
        foreach (SkinnedMeshRenderer tModelSkinRenderer in tModelSkinRenders)
        {
            Transform[] tModelBones = tModelSkinRenderer.bones;
            foreach (Transform tBone in tModelBones)
            {
                foreach (Transform tModelBone in tAllBones)
                {
                    if (tModelBone.name == tBone.name && tModelBone.GetComponent<SkinnedMeshRenderer>() == null)
                    {
                        tBones.Add(tModelBone);
                        break;
                    }
                }
            }

            // A bone without a match is left out, so the array holds only the bones that were
            // found.
            tModelSkinRenderer.bones = tBones.ToArray();
            tBones.Clear();
            tModelSkinRenderer.transform.parent = pGo.transform;
            tModelSkinRenderer.gameObject.layer = pGo.layer;
            
            tModelSkinRenderer.updateWhenOffscreen = true;
        }
        
        // The renderers were already moved under pGo, so destroying the rest of the instance
        // leaves them in place.
        Destroy(tModelGo);
    }
    
    /// <summary>
    /// Reverses LoadGameObjectModel by destroying every object under pGo that holds a
    /// SkinnedMeshRenderer, including pGo itself if it has one.
    /// </summary>
    public void UnloadGameObjectModel(GameObject pGo)
    {
        if (pGo == null)return;
        
        SkinnedMeshRenderer[] tModelSkinRenders = pGo.GetComponentsInChildren<SkinnedMeshRenderer>();
        if (tModelSkinRenders == null || tModelSkinRenders.Length <= 0) return;
        
        foreach (SkinnedMeshRenderer tModelSkinRender in tModelSkinRenders)
        {
            Destroy(tModelSkinRender.gameObject);
        }
    }
    
    /// <summary>
    /// With no argument this unmutes; mute silences the source without stopping playback.
    /// </summary>
    public void MuteBgMusic (bool isMute = false)
	{
		
        if (GetComponent<AudioSource>() == null) return;
        
		GetComponent<AudioSource>().mute = isMute;
	}
    
    /// <summary>
    /// Same track: only looping is adjusted. A looping source that should loop resumes if stopped.
    /// A looping source that should not loop has looping turned off. A non-looping source that
    /// should loop gets looping and resumes. A new track unloads the old clip and loads and plays
    /// the new one when music is on.
    /// </summary>
    public void PlayBgMusic(GameBgMusicContentInfo pGameBgMusicContentInfo, bool pIsLooped = true)
    {
        if (GetComponent<AudioSource>() == null || string.IsNullOrEmpty(pGameBgMusicContentInfo.BgMusicName))  return;
        if (!GetComponent<AudioSource>().enabled) return;
        
        // Volume is applied before the same-track check, so it updates even when the clip is kept.
        GetComponent<AudioSource>().volume = pGameBgMusicContentInfo.BgMusicVolum;
        if (mCurrBgMusicName == pGameBgMusicContentInfo.BgMusicName)
        {
            if (GetComponent<AudioSource>().loop && pIsLooped)
            {
                if (!GetComponent<AudioSource>().isPlaying && MusicIsOn)
                {
                    GetComponent<AudioSource>().Play();
                }
                
                return;
            }
            else if (GetComponent<AudioSource>().loop)
            {
                GetComponent<AudioSource>().loop = false;
            }
            else if (pIsLooped)
            {
                GetComponent<AudioSource>().loop = true;
                    
                if (!GetComponent<AudioSource>().isPlaying && MusicIsOn)
                {
                    GetComponent<AudioSource>().Play();
                }
            }
            
            return;
        }
        
        // The previous clip is unloaded before the new one loads. The name is recorded even if the
        // load returns null.
        if (GetComponent<AudioSource>().clip != null)
        {
            Resources.UnloadAsset(GetComponent<AudioSource>().clip);
            GetComponent<AudioSource>().clip = null;
        }
        
        mGameBgMusinContentInfo = pGameBgMusicContentInfo;
        mCurrBgMusicName = pGameBgMusicContentInfo.BgMusicName;
        
        AudioClip tBgAudio = Resources.Load(mCurrBgMusicName, typeof(AudioClip)) as AudioClip;
        if (tBgAudio != null)
        {
            GetComponent<AudioSource>().loop = pIsLooped;
            GetComponent<AudioSource>().clip = tBgAudio;
            if (MusicIsOn)
            {
                GetComponent<AudioSource>().Play();  
            }
        }
    }
    
    public void StopBgMusic()
    {
        if (GetComponent<AudioSource>() == null) return;
        
        GetComponent<AudioSource>().Stop();
    }
    
    /// <summary>
    /// Replays the last track passed to PlayBgMusic, looped.
    /// </summary>
    public void ResumeBgMusic()
    {
        PlayBgMusic(mGameBgMusinContentInfo, true);
    }
    
    public GameBgMusicContentInfo BgMusicName { get { return mGameBgMusinContentInfo; } }
    
    public bool BgMusicIsPlaying(GameBgMusicContentInfo pBgMusicName)
    {
        if (GetComponent<AudioSource>() == null) return false;
        
        // Reports playing only when the loaded clip's name equals the requested name.
        if (GetComponent<AudioSource>().clip == null || GetComponent<AudioSource>().clip.name != pBgMusicName.BgMusicName) return false;
        
        return GetComponent<AudioSource>().isPlaying;
    }
    
    /// <summary>
    /// Gesture types already used in this scene are replaced with None before the panel shows them.
    /// The array is changed in place, so a caller passing its own array sees those changes.
    /// </summary>
    public void GesturePromptResetIcons(GameSceneId pSceneId, params TallenorCommon.SceneManagement.TallenorGestureType[] pGestureTypes)
    {
        if (pGestureTypes != null)
        {
            for (int tIndex = 0; tIndex < pGestureTypes.Length; tIndex ++)
            {
                if (mData.GestureIconIsUsed(pSceneId, pGestureTypes[tIndex]))
                {
                    pGestureTypes[tIndex] = TallenorCommon.SceneManagement.TallenorGestureType.None;
                }
            }
        }
        
        mGesturePanel.ResetShowedGestureTypes(pGestureTypes);
    }
    
    /// <summary>
    /// Hides the icon now and records its use in game data, so GesturePromptResetIcons hides it in
    /// later visits.
    /// </summary>
    public void GesturePromptGestureUsed(GameSceneId pSceneId, TallenorCommon.SceneManagement.TallenorGestureType pGestureType)
    {
        mGesturePanel.HideGestureIcon(pGestureType);
        mData.GestureIconUsed(pSceneId, pGestureType);
    }
    
    public void UpdateStoreProductItemPriceLabels()
    {
        // Forwards only when the current manager is the store scene; otherwise it does nothing.
        if (mCurrSceneManager == null) return;
        if (!(mCurrSceneManager is GameStoreSceneManager)) return;
        
        GameStoreSceneManager tStoreScene = (GameStoreSceneManager)mCurrSceneManager;
        tStoreScene.UpdateStoreProductItemPriceLabels();
    }
    
    
    public GameSceneId EnterStoreFromScene { get; set; }
    
    public bool EnterFeedIndoorShowGift { get; set; }
    
    
    /// <summary>
    /// Back-key presses reach the current scene manager only in the Play state.
    /// </summary>
    private void ProcessBackKeyEvent()
    {
        switch (mGameStatus)
        {
            case GameStatus.Play:
                if (mCurrSceneManager != null)
                {
                    mCurrSceneManager.ProcessBackEvent();
                }
                break;
            
            default:
                break;
        }
    }

	public bool IsGameButtonClicked { get; set; }
	
	public AppShelfSceneStatus CurrentSceneStatus { get; set; }
	
	/// <summary>
	/// Saves the record, cleans up the plugin manager and quits.
	/// </summary>
	public void WantEndGame()
    {  
        if (mData != null)
        {
            mData.SaveRecord();
        }       
        
        mPluginManager.Clean();
        Application.Quit();
    }
    
    /// <summary>
    /// On cancel the quit flag is cleared and nothing else happens. Otherwise it cleans up the
    /// plugin manager and quits without saving the record.
    /// </summary>
    private void AskForGameQuitPromptFinished(bool pQuitCancelled)
    {
        if (pQuitCancelled)
        {                            
            mGameQuitIsProcessing = false;
            return;
        }
        
        mPluginManager.Clean();
        Application.Quit();
    }
    
    private void OnAppShelfButtonClicked(GameObject pObj)
    {
    	Dictionary<string ,object> tDic = new Dictionary<string, object>();
    	tDic.Add("Clicks" , "More_Apps");
    	
    	// The click is counted with its location only on the cover page or map page; other
    	// statuses send no count.
    	switch(CurrentSceneStatus)
    	{
        	case AppShelfSceneStatus.CoverPage:
        	TallenorAdRewardController.SharedController.ActivitiesNumberCount("Cover_Page", tDic);
        	break;
        	
        	case AppShelfSceneStatus.MapPage:
        	TallenorAdRewardController.SharedController.ActivitiesNumberCount("Map", tDic);
        	break;
    	}
    	
    	IsGameButtonClicked = true;
    	// The shelf is shown only if its location is ready; the button flag is set either way.
    	if(TallenorAdRewardController.SharedController.AppShelfLocationIsReady("moreApps"))
        {
        TallenorAdRewardController.SharedController.AppShelfShow("moreApps");
        }
    }
    
    
    public void ShowOrHideAppShelf(bool pIsShowAppShelf = true)
    {
        if(mNewMoreAppObj == null) return;
        if(pIsShowAppShelf)
        {
            // Started by name so the hide branch can stop it with StopCoroutine by the same name.
            StartCoroutine("ShowAppShelfProgress");
        }
        else
        {
            StopCoroutine("ShowAppShelfProgress");
            // Slides the shelf down to its hidden local position over half a second.
            iTween.MoveTo(mNewMoreAppObj , iTween.Hash( "position"  , new Vector3(-62,-100,0) ,
                                                        "islocal"   , true,
                                                        "time"      , 0.5f,
                                                        "easetype"  , iTween.EaseType.easeInBack
                                                    )
                        );
        }
    }
    
    /// <summary>
    /// Waits one frame and then polls until the ad controller reports the shelf location ready. It
    /// then slides the shelf up to its shown position with an elastic ease.
    /// </summary>
    private IEnumerator ShowAppShelfProgress()
    {
        yield return new WaitForEndOfFrame();
        
        while(!TallenorAdRewardController.SharedController.AppShelfLocationIsReady("moreApps"))
        {
            yield return new WaitForEndOfFrame();
        }
        
        
        iTween.MoveTo(mNewMoreAppObj , iTween.Hash( 
                                                    "position"  , new Vector3(-62,50,0) ,
                                                    "islocal"   , true,
                                                    "time"      , 1f,
                                                    "easetype"  , iTween.EaseType.easeOutElastic
                                                    )
                    );
    }
    
    
    public GameSceneId PowerLessTipTargetId { get; set; }
    
    /// <summary>
    /// Must be run with StartCoroutine; calling it directly runs none of its body. Showing adds the
    /// tip under the UI camera, fills it for PowerLessTipTargetId, blocks input with the wall
    /// collider and scales it in. Hiding scales pTargetObj out, waits for the tween, then
    /// deactivates it, frees input and destroys it.
    /// </summary>
    public IEnumerator ShowOrHidePowerLessTip(bool pIsShowTip, bool pIsGoNewScene = true, GameObject pTargetObj = null)
    {
        if(pIsShowTip)
        {
            GameObject tTipObj = Instantiate(Resources.Load("PonyPwerLessTip", typeof(GameObject))) as GameObject;
            GamePowerLessTipController tController = tTipObj.GetComponentInChildren<GamePowerLessTipController>();
            tController.SetTargetDataBySceneId(PowerLessTipTargetId);
            
            tTipObj.transform.parent = mUIRootTrans.GetComponentInChildren<UICamera>().transform;
            tTipObj.transform.localPosition = Vector3.zero;
            tTipObj.transform.localScale = Vector3.one;
            
            IsPowerLessTipShow = true;
            mCameraWallObj.GetComponent<Collider>().enabled = true;
            
            iTween.ScaleFrom(   tTipObj , 
                                iTween.Hash(    "scale",    Vector3.one * 0.01f, 
                                                "time",     0.5f ,
                                                "easetype", iTween.EaseType.easeOutBack
                                            )
                            );
        }
        else
        {
            // Recorded before the hide animation so other code can read whether to continue to a
            // new scene.
            ShouldGoNewScene = pIsGoNewScene;
            iTween.ScaleTo(pTargetObj , iTween.Hash(    "scale" , Vector3.one * 0.01f , 
                                                        "time" , 0.5f,
                                                        "easetype" ,iTween.EaseType.easeInBack
                                                    )
                            );
            // The wait equals the 0.5 s tween, so the object is deactivated only after it has
            // shrunk.
            yield return new WaitForSeconds(0.5f);
            pTargetObj.SetActive(false);
            IsPowerLessTipShow = false;
            mCameraWallObj.GetComponent<Collider>().enabled = false;
            Destroy(pTargetObj,0.1f);
        }
    }
    public bool IsPowerLessTipShow{ get; set; }
    
    public bool ShouldGoNewScene{ get; set; }
    
    private int mPlayParkNum ;
    /// <summary>
    /// Capped visit count for the park scene, from 1 to 3, maintained by WillSwitchNextScene.
    /// </summary>
    public int PlayedParkNum
    {
        get {return mPlayParkNum ;}
    }
    
    
    private int mPlayRaceNum ;
    /// <summary>
    /// Capped visit count for the race scene, following the same rule as PlayedParkNum.
    /// </summary>
    public int PlayedRaceNum
    {
        get{ return mPlayRaceNum ;}
    }
    
    
    public bool IsPlayedTwiceScene {get; set; }
}
