/*
 * Runs one lane-based race: the player's character follows a points track, shifts among three
 * lanes, jumps, gathers coins and power-ups, races two generated AI dolls and ends on a results
 * panel. InitContent and InitUI find race-level objects by name or tag and wire up colliders,
 * effects and UI. ProcessWhenSceneInited starts a coroutine chain (SwitchToPrepareFlowMode,
 * TimeCountDown, SwitchToRaceFlow), and the end-line message extends it into GameOverEffect and
 * EndStateFlow. mPlayStatus gates keyboard, button, drag, camera and pause handling. Events set a
 * target speed that PlayUpdate eases the actual speed toward, and FixedPlayUpdate spends that
 * speed moving along the track. CleanContent and CleanUI undo the setup.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using TallenorCommon.DressOrganization;
using TallenorCommon.GlobalCommon;
using TallenorCommon.SceneManagement;

//$$GameCodeDesigner-Content-CocoCommon.SceneManagement.CocoUIScreenContentAudioGestureController
[AddComponentMenu("Game/Global/Scene Manager - Race")]
public class GameRaceSceneManager : GameSceneManagerBase {
	#region Define
	
	/// <summary>
	/// Phase of the race. None comes before the flow starts and after PlayEnd. CountDownFlow covers
	/// the 3-2-1-go countdown, RaceFlow the running, and StateFlow the results panel once its
	/// buttons are up. SwitchMode marks transitions where PlayUpdate and FixedPlayUpdate move
	/// nothing but buttons are still processed.
	/// </summary>
	private enum PlayStatus {
		None,
		
		CountDownFlow,
		RaceFlow,
		StateFlow,
		
		SwitchMode
	}
	
	/// <summary>
	/// Written by Init, CleanContent, PlayEnd and the flow coroutines. It is read by PlayUpdate,
	/// FixedPlayUpdate, ProcessButtonClick, AllowSceneTouch, the drag handler, InitCamera,
	/// ShowSystemUisComplete and OnApplicationPause to decide whether input acts.
	/// </summary>
	private PlayStatus mPlayStatus;
	
	#endregion
	
	#region Data
	
	//$$CodeGen_Declaration_Array Type="Outlet" BeginRegion="Data" OutletElementType="GameDataController" OutletWidgetNamePrefix="Data"
	private GameData mData;
	//$$CodeGen_Declaration_Array Type="Outlet" EndRegion="Data"
	#endregion
	
	#region Asset
	
	public	string			RaceLevelName = "Race";
	
	public string			screenshotCaptureObjectPrefabName = "common_screenshot_capture";
	
	#endregion
	
	#region Control
	
	#endregion
	
	#region Scene
	
	/// <summary>
	/// Unloads unused assets before base.Init and resets the phase. It clears
	/// CopyDressStartPrepared, which SwitchToPrepareFlowMode later sets to true, and caches the
	/// shared dress controller and data. As its last step it loads the level named by
	/// RaceLevelName. InitContent later looks up that level's objects by name and tag, such as
	/// EndLineParent, the speed lines and Race_Pony_Points.
	/// </summary>
	protected override void Init() {
		
		Resources.UnloadUnusedAssets();
		base.Init();
		mPlayStatus = PlayStatus.None;
		
		mGameMainController.CopyDressStartPrepared = false;
		
		mDressController = TallenorDressController.SharedController;
		
		//$$CodeGen_Code BeginRegion="Data Binding" for="Outlet Array" DataElementType="GameDataController" DataWidgetNamePrefix="Data"
		mData = GameData.SharedData;
		//$$CodeGen_Code EndRegion="Data Binding"
		
		//$$CodeGen_Code CodePosition="Init-End"
		Application.LoadLevel(RaceLevelName);
	}
	
	/// <summary>
	/// Initialization waits until the dress controller reports all basic dress items prepared; only
	/// then are the base conditions consulted.
	/// </summary>
	protected override bool IsSceneReadyForInitialization {
		get {
			if (!mDressController.AllBasicDressPrepareIsReady) {
				return false;
			}
			return base.IsSceneReadyForInitialization;
		}
	}
	
	/// <summary>
	/// Loads the level named "Empty" before the base cleanup, replacing the race level that Init
	/// loaded.
	/// </summary>
	protected override void Clean() {
		
		//$$CodeGen_Code CodePosition="Clean-Begin"
		Application.LoadLevel("Empty");
		//$$CodeGen_Code CodePosition="Clean-End"
		base.Clean();
	}
	
	/// <summary>
	/// ORs UI and Content into the inherited flags rather than assigning, so any element types the
	/// base already set are kept.
	/// </summary>
	protected override void InitSceneElementTypes() {
		base.InitSceneElementTypes();
		
		mOwnedSceneElementTypes |= (TallenorSceneManagerBase.SceneElementType.UI | TallenorSceneManagerBase.SceneElementType.Content);
	}
	
	/// <summary>
	/// Stores the camera's local pose before the race moves it. The race later parents the camera
	/// to the character parent and then to the end line, and ResumeInitSceneInfos puts it back from
	/// these values.
	/// </summary>
	protected override void RecordInitSceneInfos() {
		base.RecordInitSceneInfos();
		
		//$$CodeGen_Code CodePosition="Record Init Scene Infos-Begin"
		mMainCameraOriginPos = mMainCamera.transform.localPosition;
		mMainCameraOriginRotation = mMainCamera.transform.localRotation;
		//$$CodeGen_Code CodePosition="Record Init Scene Infos-End"
	}
	
	/// <summary>
	/// Restores the pose recorded in RecordInitSceneInfos and resets scale to one. It does this
	/// before base.ResumeInitSceneInfos, and only while the camera still exists.
	/// </summary>
	protected override void ResumeInitSceneInfos() {
		
		//$$CodeGen_Code CodePosition="Resume Init Scene Infos-Begin"
		if (mMainCamera != null) {
			mMainCamera.transform.localPosition = mMainCameraOriginPos;
			mMainCamera.transform.localRotation = mMainCameraOriginRotation;
			mMainCamera.transform.localScale = Vector3.one;
		}
		//$$CodeGen_Code CodePosition="Resume Init Scene Infos-End"
		base.ResumeInitSceneInfos();
	}
	
	protected override bool IsSceneReadyForExit {
		get {
			return base.IsSceneReadyForExit;
		}
	}
	
	/// <summary>
	/// Holds the first manager whose MainController setter ran with a game main controller present.
	/// Any later manager destroys its own component instead of replacing this one.
	/// </summary>
	private static GameRaceSceneManager mSharedRaceController = null;
	public static GameRaceSceneManager SharedRaceController {
		get { return mSharedRaceController; }
	}
	
	/// <summary>
	/// After the base assignment, the first instance registers itself and caches the character
	/// parent and scene root from the game main controller. It disables the idle animation player,
	/// which CleanContent re-enables. It reuses the character's GameAnimPlayerController or adds
	/// one and initializes it. CleanContent destroys that component, and every race animation call
	/// in this class goes through it.
	/// </summary>
	public override ITallenorSceneManagerController MainController {
		set {
			base.MainController = value;
			
			//$$CodeGen_Code CodePosition="Update Main Controller-Post-Update-Begin"
			if(mGameMainController != null) {
				if(mSharedRaceController != null) {
					Destroy(this);
				} else {
					mSharedRaceController = this;
					mCharacterParentTrans		= mGameMainController.SceneCharaterParentTrans;
					mSceneRotTrans				= mGameMainController.SceneRootTrans;
					
					mCharacterAnimationPlayer = mCharacterTrans.GetComponent<TallenorRoleIdleAnimationPlayer>();
					if(mCharacterAnimationPlayer != null) {
						mCharacterAnimationPlayer.enabled = false;
					}
					mCharacterAnimationController = mCharacterTrans.GetComponent<GameAnimPlayerController>();
					if(mCharacterAnimationController == null) {
						mCharacterAnimationController = mCharacterTrans.gameObject.AddComponent<GameAnimPlayerController>();
					}
					mCharacterAnimationController.InitAnimationCompoment(mCharacterTrans);
				}
			}
			//$$CodeGen_Code CodePosition="Update Main Controller-Post-Update-End"
		}
	}
	#endregion
	
	#region Content
	/// <summary>
	/// Builds race content on top of the base. It plays race music, saves the camera's near clip
	/// plane and sets it to 1; CleanContent restores the saved value. It resets the character
	/// hierarchy: the parent sits 0.7 above the root and the character 0.7 below the parent, so the
	/// character's local offsets cancel and it stands at the root. PonyJump and ChangeLine move the
	/// character and the parent from these rest values.
	/// </summary>
	protected override void InitContent() {
		base.InitContent();

		mGameMainController.PlayBgMusic(mData.BgMusicResourceName(GameBgMusicType.Race), true);
		
		// The minimum drag distance scales with screen width. For example, a 900-pixel-wide screen
		// gives 900 / 30 = 30.
		mMinDragDis = Screen.width / 30f;
		mPathData = new ObjOnPathData();
        mCameraClipRecord = mMainCamera.nearClipPlane;
        mMainCamera.nearClipPlane = 1.0f;
		
        mEndLineObj = GameObject.Find("EndLineParent");
        
		mCharacterRootTrans.gameObject.SetActive(true);
		mCharacterTrans.localPosition = Vector3.up * -.7f;
		mCharacterTrans.localRotation = Quaternion.identity;
		mCharacterTrans.localScale = Vector3.one;
		mCharacterParentTrans.localPosition = Vector3.up * 0.7f;
		mCharacterParentTrans.localEulerAngles = new Vector3(0, 0, 0);
		mCharacterParentTrans.localScale = Vector3.one;

		// WindowAutoYaw is turned off because SetPonyRootTransform writes the root's yaw from the
		// track every fixed step. CleanContent turns it back on. The root faces -180 degrees about
		// Y, the same heading CreateAiPlayers gives the AI roots.
		mCharacterRootTrans.GetComponent<WindowAutoYaw>().enabled = false;
		mCharacterRootTrans.localPosition = Vector3.up * 0.01f;
		mCharacterRootTrans.localEulerAngles = new Vector3(0f, -180f, 0f);
		mCharacterRootTrans.localScale = Vector3.one;
		
		mCharacterTrans.gameObject.SetActive(true);
		
		//$$CodeGen_Code CodePosition="Init-Post-Content-Begin"
		mDressController.UpdateStyleItems(true, true, true);
		// Applies the current dress items to the player and stops the dress controller's idle
		// animation so race animations can take over the character.
		mDressController.StopCharacterIdleAnimation(true);
		
		// The camera is placed at the object stored in mCameraMoveTrans and aimed at
		// mCameraFocusTrans. PlayUpdate repeats this each frame while mIsNeedCameraAnim is set, so
		// the camera follows that object's animation during the countdown.
		mCameraMoveTrans = GameObject.Find("camera_move_focus_001").transform;
		mCameraFocusTrans = GameObject.Find("camera_move_path_001").transform;
		mMainCamera.transform.position = mCameraMoveTrans.position;
		mMainCamera.transform.LookAt(mCameraFocusTrans);
		
		// The big speed line goes under the character parent, which only shifts sideways between
		// lanes. The small and middle lines go under the character, which ChangeLine also yaws
		// during lane changes. All three share one local rotation. PonySpeedAutoReduce and the
		// sprint-effect methods drive them through colour and UV-speed calls.
		mRunSpeedLineController = GameObject.FindWithTag("SpeedLineBig").GetComponent<GameRaceSpeedLineController>();
		mRunSpeedLineController.transform.parent = mCharacterParentTrans;
		mRunSpeedLineController.transform.localPosition = Vector3.zero;
		mRunSpeedLineController.transform.localEulerAngles = new Vector3(-90f, 180f, 0);
		
		mSprintSpeedLineController = GameObject.FindWithTag("SpeedLineSmall").GetComponent<GameRaceSpeedLineController>();
		mSprintSpeedLineController.transform.parent = mCharacterTrans;
		mSprintSpeedLineController.transform.localPosition = Vector3.zero;
		mSprintSpeedLineController.transform.localEulerAngles = new Vector3(-90f, 180f, 0);

		mSprintLineController = GameObject.FindWithTag("SpeedLineMiddle").GetComponent<GameRaceSpeedLineController>();
		mSprintLineController.transform.parent = mCharacterTrans;
		mSprintLineController.transform.localPosition = Vector3.zero;
		mSprintLineController.transform.localEulerAngles = new Vector3(-90f, 180f, 0);
		
		// The magnet trigger starts disabled. PonyGetMagnetProp enables it for 5 seconds and
		// PonyGetFlyProp for most of a flight. The magnet group is parented to the character so it
		// travels with the lane the player is in.
		mMagnetParent = GameObject.FindWithTag("Magnet");
		mMagnetColliderObj = GameObject.FindWithTag("MagnetCollider");
		if (mMagnetColliderObj.GetComponent<Collider>().enabled) {
			mMagnetColliderObj.GetComponent<Collider>().enabled = false;
		}
		mMagnetParent.transform.parent = mCharacterTrans;
		mMagnetParent.transform.localPosition = Vector3.zero;
		mMagnetEffctLineController = mMagnetParent.GetComponentInChildren<GameRaceSpeedLineController>();
		
		// The shield stays hidden until a Shield pickup. It is hidden again when a vine hit
		// consumes it or when GameOverEffect runs.
		mShieldObj = GameObject.FindWithTag("Shield");
		mShieldObj.SetActive(false);
		mShieldObj.transform.parent = mCharacterTrans;
		mShieldObj.transform.localPosition = Vector3.zero;
		
		// Collision moves from the root to the character. A trigger capsule and a Rigidbody with
		// gravity off are added, so the trigger events that report obstacles and pickups can fire
		// while SetPonyRootTransform places the body directly. CleanContent destroys both added
		// components. The capsule centre of 0.75 is the value PonyCrouch returns to.
		mCharacterRootTrans.GetComponent<Collider>().enabled = false;
		mCharacterCapsuleCollider = mCharacterTrans.gameObject.AddComponent<CapsuleCollider>();
		mCharacterCapsuleCollider.center = new Vector3(0f, 0.75f, 0f);
		mCharacterCapsuleCollider.isTrigger = true;
		mCharacterCapsuleCollider.radius = 0.65f;
		mCharacterCapsuleCollider.height = 1.6f;
		
		Rigidbody curCharacterRig = mCharacterTrans.gameObject.AddComponent<Rigidbody>();
		curCharacterRig.useGravity = false;
		
		// Both pickup effects sit 0.7 up and 0.7 forward on the character. GetObstacleMessage and
		// PonyGetFlyProp play them only while their objects are active, and GameOverEffect
		// deactivates the coin effect.
		mGetCoinEffectController = GameObject.FindWithTag("GetCoinEffect").GetComponentInChildren<GameGetPropEffectController>();
		mGetCoinEffectController.transform.parent = mCharacterTrans;
		mGetCoinEffectController.transform.localPosition = new Vector3(0f, 0.7f, 0.7f);
		
		mGetFlyEffectController = GameObject.FindWithTag("GetPropEffect").GetComponentInChildren<GameGetPropEffectController>();
		mGetFlyEffectController.transform.parent = mCharacterTrans;
		mGetFlyEffectController.transform.localPosition = new Vector3(0f, 0.7f, 0.7f);
		
		// The shadow moves under the character parent, so it stays on the ground while PonyJump
		// raises the character. PonyJump shrinks the shadow instead and tweens it back to this (3,
		// 5, 3) resting scale. CleanContent returns the shadow to the character.
		mCharacterShadow = mCharacterRootTrans.GetComponentInChildren<TallenorSceneObjectShadow>();
		if (mCharacterShadow != null) {
			mCharacterShadow.transform.parent = mCharacterParentTrans;
			mCharacterShadow.transform.localPosition = new Vector3(0.02f, -0.7f, 0f);
			mCharacterShadow.transform.localScale = new Vector3(3f, 5f, 3f);
		}
		// The skinned renderers are cached for ResumePonyColor and PonyCollideWood. The character
		// is then hidden until SwitchToPrepareFlowMode reactivates it.
		mMeshRenders = mCharacterTrans.GetComponentsInChildren<SkinnedMeshRenderer>();
		mCharacterTrans.gameObject.SetActive(false);
		mGameTrack = GameObject.Find("Race_Pony_Points").GetComponent<GameTrackPoints>();
		
		IsHaveShield = false;
		IsHaveSprint = false;
		IsHaveFly = false;
		
		// mAnimFlowRoles holds the player at index 0 and the AI dolls at 1..aiCount. With two AIs
		// it has three entries, which gives PonyRankingChange the ranks 0, 1 and 2 that its sprite
		// names cover.
		int aiCount = 2;
		
		mAnimFlowRoles = new TallenorAnimationFlowRole[aiCount + 1];
		mAnimFlowRoles[0] = new TallenorAnimationFlowRole(mCharacterTrans.gameObject, mData.CharacterRootBoneName);
		
		// Maps each clip type used by PlayEffectAudio and GetEffectAudioLength to an inspector
		// clip. Dictionary.Add throws on a repeated key, so each type may be added only once here.
		mRaceAudioClipDatas = new Dictionary<GameAudioClipType, AudioClip>();
		mRaceAudioClipDatas.Add (GameAudioClipType.Race_TimeCutAudio, mTimeCutAudio);
		mRaceAudioClipDatas.Add (GameAudioClipType.Race_GetCoinAudio, mGetCoinAudio);
		mRaceAudioClipDatas.Add (GameAudioClipType.Race_GetFlyPropAudio, mGetFlyPropAudio);
		mRaceAudioClipDatas.Add (GameAudioClipType.Race_GetPropAudio, mGetPropAudio);
		mRaceAudioClipDatas.Add (GameAudioClipType.Race_CollideObstacleAudio, mCollideObstacleAudio);
		mRaceAudioClipDatas.Add (GameAudioClipType.Race_JumpAudio, mJumpAudio);
		mRaceAudioClipDatas.Add (GameAudioClipType.Race_CrouchAudio, mCrouchAudio);
		mRaceAudioClipDatas.Add (GameAudioClipType.Race_CollideEndAudio, mCollideEndAudio);
		mRaceAudioClipDatas.Add (GameAudioClipType.Race_ScoreAddingAudio, mScoreAddingAudio);
		mRaceAudioClipDatas.Add (GameAudioClipType.Race_FontUIFallEffectAudio, mFontUIFallEffectAudio);
		mRaceAudioClipDatas.Add (GameAudioClipType.Race_ShowSysUIAudio, mShowSysUIAudio);
		
		// Must follow the sizing of mAnimFlowRoles, because CreateAiPlayers fills entries 1 and 2
		// of that array.
		if (mIsShouldAddAiPlayers) {
			CreateAiPlayers(aiCount);
		}
		//$$CodeGen_Code CodePosition="Init-Post-Content-End"
	}
	
	/// <summary>
	/// Reverses InitContent, resetting the phase first and running CleanRaceAssets. It restores the
	/// near clip plane, destroys the added animation controller and every AI doll, re-enables the
	/// idle player and WindowAutoYaw, removes the added collider, Rigidbody and attached effect
	/// objects, and resets the same rest offsets InitContent used. base.CleanContent runs last,
	/// after everything this class added is gone.
	/// </summary>
	protected override void CleanContent() {
		//$$CodeGen_Code CodePosition="Clean-Content-Begin"
		mPlayStatus = PlayStatus.None;
		CleanRaceAssets();
		
		mAnimFlowRoles = null;
		
		mMainCamera.nearClipPlane = mCameraClipRecord;
		
		if (mCharacterAnimationController != null) {
			Destroy(mCharacterAnimationController);
		}
		// CleanRaceAssets has already nulled mDressController, so the shared dress controller is
		// fetched again to release each AI doll's dress before the doll is destroyed.
		if (mAIAnimRoles != null) {
			foreach (TallenorAnimationFlowRole aiAnimRole in mAIAnimRoles) {
				if (TallenorDressController.SharedController != null) {
					TallenorDressController.SharedController.CleanDressCharacter(aiAnimRole.RoleObject.transform);
				}
				Destroy(aiAnimRole.RoleObject);
			}
			mAIAnimRoles = null;
		}
		
		if (mCharacterAnimationPlayer != null) {
			mCharacterAnimationPlayer.enabled = true;
		}

		if (mCharacterRootTrans != null) {
			mCharacterRootTrans.GetComponent<Collider>().enabled = false;
			mCharacterRootTrans.GetComponent<WindowAutoYaw>().enabled = true;
		}
		if (mCharacterRootTrans != null) {
			mCharacterRootTrans.gameObject.SetActive(false);
		}
		
		if (mCharacterTrans != null) {
			mCharacterTrans.gameObject.SetActive(false);
			mCharacterTrans.localPosition = Vector3.up * -.7f;
			mCharacterTrans.localRotation = Quaternion.identity;
			mCharacterTrans.localScale = Vector3.one;
			
			Destroy(mCharacterTrans.GetComponent<Collider>());
			Destroy(mCharacterTrans.GetComponent<Rigidbody>());
			Destroy(mRunSpeedLineController.gameObject);
			Destroy(mSprintSpeedLineController.gameObject);
			Destroy(mSprintLineController.gameObject);
			Destroy(mMagnetParent); mMagnetParent = null;
			Destroy(mShieldObj); mShieldObj = null;
			Destroy(mGetCoinEffectController.gameObject);
			Destroy(mGetFlyEffectController.gameObject);
		}
		if (mCharacterParentTrans != null) {
			mCharacterParentTrans.localPosition = Vector3.up * 0.7f;
			mCharacterParentTrans.localRotation = Quaternion.identity;
			mCharacterParentTrans.localScale = Vector3.one;
		}
		// Hands the shadow back to the character at a small offset above its origin and makes it
		// visible, since a flight or interaction jump may have left it hidden.
		if (mCharacterShadow != null) {
			mCharacterShadow.transform.parent = mCharacterTrans;
			mCharacterShadow.transform.localPosition = Vector3.up * 0.01f;
			mCharacterShadow.transform.localScale = new Vector3(3f, 5f, 3f);
			
			mCharacterShadow.gameObject.SetActive(true);
		}
		//$$CodeGen_Code CodePosition="Clean-Content-End"
		
		base.CleanContent();
	}
	
	/// <summary>
	/// Drops references to UI widgets, track data, effects and clips, asks the track to clean its
	/// assets, and removes an AudioSource from the character if one is there. It dereferences
	/// mGameTrack, mMeshRenders, mCharacterTrans and mUITextures without null checks, so
	/// InitContent and InitUI must have run first.
	/// </summary>
	private void CleanRaceAssets() {
		//$$CodeGen_Code_Comment "Assets - Parameters"
		mDollPrefab = null;
		
		mStarLabel = null;
		mRankSprite = null;
		mDistancePointTrans = null;

		mCountDownSprite = null;
		mCountDownPlayTween = null;
		mGrayUiBg = null;
		
		mFinalGiftLabel = null;
		mFinalStarLabel = null;
		mFinalTimeLabel = null;
		mFinalRankSprite = null;
		mStateUiObj = null;
		mFinalSureUiObj = null;
		mFinalCloseUiObj = null;
		mNewRecordObj = null;
		mSystemUiObj = null;
		
		mGameTrack.CleanTrackAssets();
		mGameTrack = null;
		mPathData = null;
		mCurInteractionJump = null;
		mEndLineObj = null;
		mMagnetColliderObj = null;
		mMagnetEffctLineController = null;
		
		for (int i = 0; i < mMeshRenders.Length; i++) {
			mMeshRenders[i] = null;
		}
		mMeshRenders = null;
		
		mDressController = null;
		
		mTimeCutAudio = null;
		mGetCoinAudio = null;
		mGetFlyPropAudio = null;
		mGetPropAudio = null;
		mCollideObstacleAudio = null;
		mJumpAudio = null;
		mCrouchAudio = null;
		mCollideEndAudio = null;
		mScoreAddingAudio = null;
		mFontUIFallEffectAudio = null;
		mShowSysUIAudio = null;
		mWinPersonAudio = null;
		mLosePersonAudio = null;
		
		AudioSource audioSource = mCharacterTrans.GetComponent<AudioSource>();
		if (audioSource != null) {
			Destroy(audioSource);
		}
		
		// Each UITexture found by InitUI has its texture unloaded through Resources.UnloadAsset,
		// and its slot is then cleared. Entries whose texture is null keep their reference until
		// the whole array is dropped.
		for (int i = 0; i < mUITextures.Length; i++) {
			if (mUITextures[i].mainTexture != null) {
				Texture2D curTexture = (Texture2D)mUITextures[i].mainTexture;
				Resources.UnloadAsset(curTexture);
				mUITextures[i] = null;
			}
		}
		mUITextures = null;
	}
	#endregion
	
	#region UI
	/// <summary>
	/// Subscribes to each active GameUISpriteIDButton under the UI root; CleanUI removes the same
	/// handlers. It then finds named UI objects and hides most of them until their phase. Tutorial
	/// objects are set up only when the HaveEnteredRace preference key is absent. Otherwise the
	/// TipUI group is hidden and mHaveEnteredRace lets drags act directly.
	/// </summary>
	protected override void InitUI() {
		base.InitUI();
		
		//$$CodeGen_Code CodePosition="Init UI-Pre-UI-Begin"
		GameUISpriteIDButton[] spriteIDButtons = mUiRootTrans.GetComponentsInChildren<GameUISpriteIDButton>();
		foreach (GameUISpriteIDButton spriteIDButton in spriteIDButtons) {
			spriteIDButton.onWidgetClicked += OnSpriteButtonClicked;
			spriteIDButton.onWidgetPressed += OnSpriteButtonPressed;
		}
		
		mGameScreenshotCapture 				= null;
		mIsScreenshotCapturing				= false;
		
		// Collected here so CleanRaceAssets can unload these textures when the scene is cleaned.
		mUITextures = mUiRootTrans.GetComponentsInChildren<UITexture>();
		//$$CodeGen_Code CodePosition="Init UI-Pre-UI-End"
		
		//$$CodeGen_Code CodePosition="Init UI-Post-UI-Begin"
		mEffectController = (GameUIEffectController)GameObject.FindObjectOfType(typeof(GameUIEffectController));
		mAddScoreParticle = GameObject.Find("Particle_star_003").GetComponent<ParticleSystem>();
		
		mTimeCutUIPlayTween = GameObject.Find("TimeCutUI").GetComponent<UIPlayTween>();
		
		mHaveEnteredRace = CheckHavaEnteredRace();
		
		// First-time setup. Max speed is capped at 1.2 until SetTipAllFinished restores 1.8. The
		// tip parent is instantiated from Resources, and each direction tip starts hidden until
		// GetObstacleMessage reveals it on a tutorial trigger. The bottom shield's click handler
		// ends the tutorial.
		if (!mHaveEnteredRace) {
			mMaxPonySpeed = 1.2f;

			mTeachParentObj = Instantiate(Resources.Load("TeachTipParent", typeof(GameObject)), Vector3.zero, Quaternion.identity) as GameObject;
			
			mBottomBgObj = GameObject.Find("SpriteGiftBg");
			mBottomTipShieldObj = GameObject.Find("BottomTipShield");
			UIEventListener.Get(mBottomTipShieldObj).onClick = OnBottomShieldClick;
			mBottomTipShieldObj.SetActive(false);
			
			mTipLeftUIObj = GameObject.Find("LeftTip");
			mTipLeftUIObj.SetActive(false);
			mTipRightUIObj = GameObject.Find("RightTip");
			mTipRightUIObj.SetActive(false);
			mTipUpUIObj = GameObject.Find("TopTip");
			mTipUpUIObj.SetActive(false);
			mTipBottomUIObj = GameObject.Find("BottomTip");
			mTipBottomUIObj.SetActive(false);
		} else {
			GameObject pTipUIObj = GameObject.Find("TipUI");
			pTipUIObj.SetActive(false);
		}
		
		// Progress marker on the distance bar. CheckCrossedDistance tweens its local x through
		// SetSliderValue.
		mDistancePointTrans = GameObject.Find("Sprite_pony").transform;
		
		mStarLabel = GameObject.Find("Label - Gold").GetComponent<UILabel>();
		mStarLabel.text = mGetStarNum.ToString();
		mPlayTweenStarParent = mStarLabel.GetComponentInParent<UIPlayTween>();
		
		mCountDownPlayTween = GameObject.Find("PlayTween - CountDown").GetComponent<UIPlayTween>();
		mCountDownSprite = GameObject.Find("Label - CountDown").GetComponent<UISprite>();
		// The countdown sprite's atlas and, below, the gray background's atlas are remembered so
		// CleanUI can unload their textures.
		mUnloadRaceAtlas = mCountDownSprite.atlas;
		mCountDownSprite.gameObject.SetActive(false);
		
		mRankSprite = GameObject.Find("Label - Rank").GetComponent<UISprite>();
		mRankSprite.gameObject.SetActive(false);
		
		mGrayUiBg = GameObject.Find("Sprite - GrayBg - State");
		mUnloadAtlas = mGrayUiBg.GetComponent<UISprite>().atlas;
		mGrayUiBg.SetActive(false);
		
		mStateUiObj = GameObject.Find("StateUI");
		
		mFinalStarLabel = GameObject.Find("Label - TotalScore").GetComponent<UILabel>();

		mFinalGiftLabel = GameObject.Find("Label - TotalGold").GetComponent<UILabel>();
		
		mFinalTimeLabel = GameObject.Find("Label - TotalTime").GetComponent<UILabel>();
		
		mNewRecordObj = GameObject.Find("Sprite - Factor");
		mNewRecordObj.SetActive(false);

		mFinalRankSprite = GameObject.Find("Sprite - FinalRank").GetComponent<UISprite>();
		mFinalRankSprite.gameObject.SetActive(false);

		mFinalSureUiObj = GameObject.Find("UI - Sprite Button - Next");
		mFinalSureUiObj.SetActive(false);
		mFinalCloseUiObj = GameObject.Find("UI - Sprite Button - Close");
		mFinalCloseUiObj.SetActive(false);
		
		mStateUiObj.SetActive(false);

		mSystemUiObj = GameObject.Find("SystemUI");
		mSystemUiObj.SetActive(false);
		
		//$$CodeGen_Code CodePosition="Init UI-Post-UI-End"
	}
	
	/// <summary>
	/// Only while the UI root still exists, unsubscribes the handlers InitUI added and unloads the
	/// two atlas textures it remembered. It then clears those references before base.CleanUI.
	/// </summary>
	protected override void CleanUI() {
		
		//$$CodeGen_Code CodePosition="Clean UI-Begin"
		if (mUiRootTrans != null) {
			GameUISpriteIDButton[] spriteIDButtons = mUiRootTrans.GetComponentsInChildren<GameUISpriteIDButton>();
			foreach (GameUISpriteIDButton spriteIDButton in spriteIDButtons) {
				spriteIDButton.onWidgetClicked -= OnSpriteButtonClicked;
				spriteIDButton.onWidgetPressed -= OnSpriteButtonPressed;
			}

			Texture2D curAtlasTexture = (Texture2D)mUnloadAtlas.spriteMaterial.mainTexture;
			Resources.UnloadAsset (curAtlasTexture);
			mUnloadAtlas = null;
			Texture2D curRaceAtlasTexture = (Texture2D)mUnloadRaceAtlas.spriteMaterial.mainTexture;
			Resources.UnloadAsset (curRaceAtlasTexture);
			mUnloadRaceAtlas = null;
		}
		//$$CodeGen_Code CodePosition="Clean UI-End"
		
		base.CleanUI();
	}
	
	/// <summary>
	/// With AI players enabled, the flow first dresses the AI dolls, and CharacterRandomDress then
	/// continues into SwitchToPrepareFlowMode. Otherwise it goes straight to
	/// SwitchToPrepareFlowMode.
	/// </summary>
	protected override void ProcessWhenSceneInited() {
		base.ProcessWhenSceneInited();
		
		//$$CodeGen_Code CodePosition="Deal With Scene Init-Begin"
		if (mIsShouldAddAiPlayers) {
			StartCoroutine(CharacterRandomDress());
		} else {
			StartCoroutine(SwitchToPrepareFlowMode());
		}
		//$$CodeGen_Code CodePosition="Deal With Scene Init-End"
	}
	#endregion
	
	#region Animation
	/// <summary>
	/// Each frame, keys Q, R, J, K, U and H trigger flight, countdown, results, star tween, magnet
	/// and confetti regardless of mPlayStatus. While mIsNeedCameraAnim is set, the camera stays on
	/// its animated anchor. In RaceFlow, E, A, D and W act and the actual speed eases toward the
	/// target.
	/// </summary>
	protected override void PlayUpdate() {
		base.PlayUpdate();
		if (Input.GetKeyDown(KeyCode.Q)) {
			StartCoroutine(PonyGetFlyProp());
		}
		if (Input.GetKeyDown(KeyCode.R)) {
			StartCoroutine(TimeCountDown());
		}
		if (Input.GetKeyDown(KeyCode.J)) {
			StartCoroutine(EndStateFlow());
		}
		if (Input.GetKeyDown(KeyCode.K)) {
			mPlayTweenStarParent.Play(true);
		}
		if (Input.GetKeyDown(KeyCode.U)) {
			StartCoroutine(PonyGetMagnetProp());
		}
		if (Input.GetKeyDown(KeyCode.H)) {
			CreateCompletePaperEffectObjs();
		}
		if (mIsNeedCameraAnim) {
			mMainCamera.transform.position = mCameraMoveTrans.position;
			mMainCamera.transform.LookAt(mCameraFocusTrans);
		}
		
		switch (mPlayStatus) {
		case PlayStatus.CountDownFlow:
			break;
		case PlayStatus.RaceFlow:
			// E lowers the target speed by 0.5. PonySpeedAutoReduce clamps the target back into
			// [mMinPonySpeed, mMaxPonySpeed] and adds 1 on its next one-second tick, so the
			// slowdown is brief.
			if (Input.GetKeyDown(KeyCode.E) && !IsInteractionJumpUp) {
				mPonyTempSpeed -= 0.5f;
			}

			if (mIsCanMove) {
				if (!IsGameOver) {
					if (Input.GetKeyDown(KeyCode.A)) {
						PonyChangeLine(-1);
					}
					if (Input.GetKeyDown(KeyCode.D)) {
						PonyChangeLine(1);
					}
				
					if (Input.GetKeyDown(KeyCode.W)) {
						StartCoroutine(PonyJump());
					}
				
					if (Input.GetKeyDown(KeyCode.S)) {
					}
				}
				
				// Exponential easing. With acceleration 5 and a 1/60 s frame, each frame closes
				// 5/60 ≈ 8% of the gap, so 0.5 heading to 1.8 becomes about 0.61 after one frame.
				// It is skipped while mIsLimitSpeed, because PonyCollideWood's tween then writes
				// the speed directly.
				if (!mIsLimitSpeed) {
					mPonySpeedValue = Mathf.Lerp(mPonySpeedValue, mPonyTempSpeed, Time.deltaTime * mPonyAcceleration);
				}
			}
			
			break;
		case PlayStatus.StateFlow:
			break;
		}
			
	}
	
	/// <summary>
	/// In RaceFlow with movement allowed, each fixed step first places the root on the track, then
	/// eases the lane offset and yaw. Once mIsCanMove is false, for example after GameOverEffect, a
	/// jump in progress keeps the root's height pinned to mContactPointY while x and z stay put.
	/// </summary>
	protected override void FixedPlayUpdate() {
		base.FixedPlayUpdate();
		
		switch (mPlayStatus) {
		case PlayStatus.CountDownFlow:
			break;
		case PlayStatus.RaceFlow:
		        if (mIsCanMove) {
					SetPonyRootTransform();
					ChangeLine();
		        } else {
					if (IsJumpUp) {
						mCharacterRootTrans.position =
							new Vector3(mCharacterRootTrans.position.x, mContactPointY, mCharacterRootTrans.position.z);
					}
				}
			break;
		}
	}
	
	protected override void PlayStart() {
		
		//$$CodeGen_Code CodePosition="Deal With Play Start-Begin"
		base.PlayStart();
		//$$CodeGen_Code CodePosition="Deal With Play Start-End"
	}
	
	/// <summary>
	/// The camera is reparented to the scene root before the end line is destroyed, because
	/// GameOverEffect made the camera a child of that object. Then every coroutine on this
	/// component stops, mesh visibility is restored, and the dress controller targets the player
	/// again, since CharacterRandomDress left it on the last AI doll. The dressed item in the wing
	/// category is shown again before the phase returns to None.
	/// </summary>
	protected override void PlayEnd() {
		
		//$$CodeGen_Code CodePosition="Deal With Play End-Begin"
        mMainCamera.transform.parent = mSceneRotTrans;
        Destroy(mEndLineObj);
        
		StopAllCoroutines();
		ResumePonyColor();
		mDressController.SetDressCharacter(mCharacterTrans, mData.CharacterRootBoneName);
		
		mWingRender = FindCurDressedStyleMeshRenderer("wing");
		if (mWingRender != null) {
			mWingRender.gameObject.SetActive(true);
		}
		
		mPlayStatus = PlayStatus.None;
		//$$CodeGen_Code CodePosition="Deal With Play End-End"

		base.PlayEnd();
	}
	#endregion
	
	#region Event
	/// <summary>
	/// True from the start of TimeCountDown until the camera anchor's animation stops playing;
	/// PlayUpdate follows the anchor while it is set.
	/// </summary>
	private bool mIsNeedCameraAnim { get; set; }
	
	/// <summary>
	/// If the base does not consume Back, this leaves for the Main scene while the results Next
	/// button is visible. Otherwise it toggles the pause panel, unless a tutorial tip
	/// (mIsLimitSysUI) or a panel animation blocks it. It returns true in every branch.
	/// </summary>
	public override bool ProcessBackEvent() {
		if (base.ProcessBackEvent()) {
			return true;
		}
		
		//$$CodeGen_Code CodePosition="Process Back Key-Begin"
		if (mFinalSureUiObj.activeSelf) {
			GameMainController.SharedController.WillSwitchNextScene(GameSceneId.Main);
			PlayEnd();
		} else {
			if (!mIsLimitSysUI && !IsSystemUIsChanging) {
				IsSystemUIOnOff = !IsSystemUIOnOff;
				ShowSystemUIs();
			}
		}
		//$$CodeGen_Code CodePosition="Process Back Key-End"
		return true;
	}

	/// <summary>
	/// Clicks are ignored in None. Known ids return true; unknown ids fall through to the base
	/// handler. Back, Next and the checklist close id leave for Main, and Restart requests the Race
	/// scene again. Pause and Continue open or close the panel. Race_Back closes the panel with
	/// IsShouldGoMapScene set, so ShowSystemUisComplete switches scenes once the close tween ends.
	/// </summary>
	protected override bool ProcessButtonClick(IGameUIButtonIdentifier pButton) {
		if((mPlayStatus != PlayStatus.RaceFlow) && (mPlayStatus != PlayStatus.CountDownFlow)
			&& (mPlayStatus != PlayStatus.StateFlow) && (mPlayStatus != PlayStatus.SwitchMode)) {
			return false;
		}
		
		bool ret = true;
		
		// Every button routed here must be a GameUISpriteIDButton; the direct cast throws an
		// InvalidCastException for any other identifier.
		GameUISpriteIDButton curUiButton = (GameUISpriteIDButton)pButton;
		switch (curUiButton.buttonId) {
		case GameButtonId.Common_Back:
			//$$CodeGen_Code CodePosition="Process Common_Back Click-Begin"
			GameMainController.SharedController.WillSwitchNextScene(GameSceneId.Main);
			PlayEnd();
			//$$CodeGen_Code CodePosition="Process Common_Back Click-End"
			break;
		case GameButtonId.Race_Pause:
			//$$CodeGen_Code CodePosition="Process Race_Pause Click-Begin"
			if (!mIsLimitSysUI && !IsSystemUIsChanging && !IsSystemUIOnOff) {
				IsSystemUIOnOff = true;
				ShowSystemUIs();
			}
			//$$CodeGen_Code CodePosition="Process Race_Pause Click-End"
			break;
		// Starts closing the panel but does not wait for its tween before requesting the scene
		// switch and ending play.
		case GameButtonId.Race_Restart:
			//$$CodeGen_Code CodePosition="Process Race_Restart Click-Begin"
			if (!IsSystemUIsChanging) {
				IsSystemUIOnOff = false;
				ShowSystemUIs();
			}
			
			GameMainController.SharedController.WillSwitchNextScene(GameSceneId.Race);
			PlayEnd();
			//$$CodeGen_Code CodePosition="Process Race_Restart Click-End"
			break;
		case GameButtonId.Race_Continue:
			//$$CodeGen_Code CodePosition="Process Race_Continue Click-Begin"
			Debug.LogWarning ("00000");
			if (!IsSystemUIsChanging) {
				Debug.LogWarning ("1111");
				IsSystemUIOnOff = false;
				ShowSystemUIs();
			}
			//$$CodeGen_Code CodePosition="Process Race_Continue Click-End"
			break;
		case GameButtonId.Race_Back:
			//$$CodeGen_Code CodePosition="Process Race_Back Click-Begin"
			if (!IsSystemUIsChanging) {
				IsSystemUIOnOff = false;
				IsShouldGoMapScene = true;
				ShowSystemUIs();

			}
			//$$CodeGen_Code CodePosition="Process Race_Back Click-End"
			break;
		case GameButtonId.Race_Next:
			//$$CodeGen_Code CodePosition="Process Race_Next Click-Begin"
			GameMainController.SharedController.WillSwitchNextScene(GameSceneId.Main);
			PlayEnd();
			//$$CodeGen_Code CodePosition="Process Race_Next Click-End"
			break;
		case GameButtonId.Race_Faster:
			//$$CodeGen_Code CodePosition="Process Race_Faster Click-Begin"
			PonyRunFaster();
			//$$CodeGen_Code CodePosition="Process Race_Faster Click-End"
			break;
		case GameButtonId.Race_Jump:
			//$$CodeGen_Code CodePosition="Process Race_Jump Click-Begin"
			StartCoroutine(PonyJump());
			//$$CodeGen_Code CodePosition="Process Race_Jump Click-End"
			break;
		// Cycles through the three camera poses in InitCamera, which acts only during RaceFlow or
		// CountDownFlow.
		case GameButtonId.Race_ChangeCamera:
			//$$CodeGen_Code CodePosition="Process Race_ChangeCamera Click-Begin"
			InitCamera();
			//$$CodeGen_Code CodePosition="Process Race_ChangeCamera Click-End"
			break;
		case GameButtonId.Hospital_CloseCheckList:
			//$$CodeGen_Code CodePosition="Process Hospital_CloseCheckList Click-Begin"
			GameMainController.SharedController.WillSwitchNextScene(GameSceneId.Main);
			PlayEnd();
			//$$CodeGen_Code CodePosition="Process Hospital_CloseCheckList Click-End"
			break;
		default:
			ret = false;
			break;
		}
		
		if (!ret) {
			ret = base.ProcessButtonClick(pButton);
		}
		
		return ret;
	}
	
	/// <summary>
	/// Adds tap and drag to the inherited gesture flags; the drag path is handled in
	/// ProcessSceneDragAfterBase.
	/// </summary>
	protected override void InitSceneGestureTypes() {
		base.InitSceneGestureTypes();
		
		//$$CodeGen_Code CodePosition="Init Gesture Types-Begin"
		mValidGestureTypes |= (TallenorGestureType.Tap | TallenorGestureType.Drag);
		//$$CodeGen_Code CodePosition="Init Gesture Types-End"
	}
	
	/// <summary>
	/// Scene touches are always allowed during RaceFlow so drags can steer. Other phases use the
	/// base rule.
	/// </summary>
	protected override bool AllowSceneTouch {
		get {
			if (mPlayStatus == PlayStatus.RaceFlow) {
				return true;
			}
			return base.AllowSceneTouch;
		}
	}

	/// <summary>
	/// Classifies a drag while IsDrag is false. The larger of the horizontal and vertical span
	/// wins: right gives 2, left 1, upward 3, and a mainly downward drag sets nothing. For example,
	/// start (100,100) to (160,120) gives spans 60 and 20; 60 − 20 &gt; 0 with x positive, so index
	/// 2 and one lane right. PonyChangeLine and PonyJump set IsDrag, so the rest of that gesture is
	/// ignored until Ended clears it.
	/// </summary>
	protected override bool ProcessSceneDragAfterBase(DragGesture pDragGesture) {
		if (base.ProcessSceneDragAfterBase(pDragGesture)) {
			return true;
		}
		
		//$$CodeGen_Code CodePosition="Process Drag After Base-Begin"
		if(!mIsCanDrag || IsSystemUIsChanging || mPlayStatus != PlayStatus.RaceFlow) {
			return false;
		}
		
		switch (pDragGesture.Phase) {
		case ContinuousGesturePhase.Started:
			break;
		case ContinuousGesturePhase.Updated:
			if (!IsDrag) {
				float curXSpan = pDragGesture.Position.x - pDragGesture.StartPosition.x;
				float curYSpan = pDragGesture.Position.y - pDragGesture.StartPosition.y;
				
				float curSpan = Mathf.Sqrt(Mathf.Pow(curXSpan, 2) + Mathf.Pow(curYSpan, 2));
				if (curSpan > 0) {
					float magnitudeValue = Mathf.Abs(curXSpan) - Mathf.Abs(curYSpan);
					if (magnitudeValue > 0) {
						if (curXSpan > 0) {
							mOperationIndex = 2;
						} else if (curXSpan < 0) {
							mOperationIndex = 1;
						}
						
					} else {
						if (curYSpan > 0) {
							mOperationIndex = 3;
						}
					}
				}
				
				// Tutorial mode. Each Updated event whose direction matches the tip's required
				// index counts once, and the second match completes the step through
				// FinishedTipStep, which performs the move. The handler returns false without
				// acting itself. Index 4, the bottom tip, never matches a drag; that tip ends
				// through OnBottomShieldClick.
				if (!mHaveEnteredRace) {
					if (mOperationIndex == mNeedOperaIndex) {
						mNeedWorkLimitNum += 1;
						if (mNeedWorkLimitNum == 2) {
							FinishedTipStep(mOperationIndex);
						}
					}
					return false;
				} else {

					switch (mOperationIndex) {
					case 1:
						PonyChangeLine(-1);
						break;
					case 2:
						PonyChangeLine(1);
						break;
					case 3:
						StartCoroutine(PonyJump());
						break;
					}
				}
			}
			break;
		case ContinuousGesturePhase.Ended:
			// Resets the classification so the next drag is judged afresh.
			mOperationIndex = 0;
			IsDrag = false;
			break;
		}
		//$$CodeGen_Code CodePosition="Process Drag After Base-End"
		
		return true;
	}
	
	/// <summary>
	/// Clears the capture state and asks the main controller to clean assets once a screenshot
	/// capture reports that it has finished.
	/// </summary>
	private void OnScreenshotProcessFinished() {
		//$$CodeGen_Code CodePosition="Capture Screenshot Deal - Process Finished-Begin"
		mGameScreenshotCapture = null;
		mGameMainController.RequestCleanAssets();
		mIsScreenshotCapturing = false;
		//$$CodeGen_Code CodePosition="Capture Screenshot Deal - Process Finished-End"
	}
	#endregion
	
	//$$CodeGen_Code CodePosition="Util"
	#region Util
	private IEnumerator SwitchToPrepareFlowMode()
	{
		// Marks the prepare flow as started and shows the character. A white fade runs only if
		// this is entered during RaceFlow; from ProcessWhenSceneInited or CharacterRandomDress the
		// phase is None, so there is no fade. The content root is reset and the idle animation
		// loops. The method waits frame by frame for the scene transition to finish before
		// starting the countdown.
		mGameMainController.CopyDressStartPrepared = true;
		bool isFading = mPlayStatus == PlayStatus.RaceFlow;
		
		mPlayStatus = PlayStatus.SwitchMode;
		mCharacterTrans.gameObject.SetActive(true);
		
		if (isFading) {
			isFading = true;
			yield return StartCoroutine(mGameMainController.MainScreenMask.FadeMask(Color.white, 1f));
		}
		
		mContentRootTrans.localPosition = Vector3.zero;
		mContentRootTrans.localRotation = Quaternion.identity;
		mContentRootTrans.localScale = Vector3.one;
		if (isFading) {
			mGameMainController.ScreenFadeMask(new Color(1f, 1f, 1f, 0f), 1f);
		}

		mCharacterAnimationController.PlayCharacterAnim(GameCharacterAnimType.Common_Idle, WrapMode.Loop);
		
		while (!mGameMainController.SceneSwitchTransitionFinished) {
			yield return new WaitForEndOfFrame();
		}
		
		StartCoroutine(TimeCountDown());
	}
	
	/// <summary>
	/// Dresses the AI dolls one after another. For each doll it points the dress controller at the
	/// doll, prepares random items, waits frame by frame until they are ready, applies them, and
	/// has the AI controller set up its shadow. The dress controller is left targeting the last
	/// doll, and PlayEnd points it back at the player. SwitchToPrepareFlowMode follows after one
	/// more frame.
	/// </summary>
	private IEnumerator CharacterRandomDress() {
		List<bool> IsUnlock = new List<bool>();
		IsUnlock.Add(false);
		IsUnlock.Add(false);
		IsUnlock.Add(false);
		IsUnlock.Add(false);
		for (int i = 0; i < mAIAnimRoles.Length; i++) {
			mDressController.SetDressCharacter(mAIAnimRoles[i].RoleObject.transform, mData.CharacterRootBoneName);
			mDressController.PrepareRandomStyleItems(false);
			
			while (!mDressController.AllWillAddedStyleItemsIsReady) {
				yield return new WaitForEndOfFrame();
			}
			mDressController.UpdateStyleItems(false, false, true);
						
			GameObject pObj = GameObject.Find("asset_dress_001_item_001");
			if(pObj != null) {
				pObj.SetActive(false);
			}
			
			mAiControllers[i].InitShadow();
		}

		yield return new WaitForEndOfFrame();
		StartCoroutine(SwitchToPrepareFlowMode());
	}
	
	/// <summary>
	/// Returns early when music is off or the type is unmapped. One-shot requests alternate sources
	/// through mIsChangeAudioSouce: the first goes to the character animation controller, the next
	/// uses PlayOneShot on this object's AudioSource, and so on. This lets quick repeats like two
	/// coins overlap. Other requests replace the source's clip, loop flag and volume and restart
	/// it; pVolume applies only on that path.
	/// </summary>
	public void PlayEffectAudio(GameAudioClipType pTargetType, bool pIsLoop = false, bool pIsOneShot = false, float pVolume = 1f) {
		if(!mGameMainController.MusicIsOn) {
			return;
		}
		
		AudioSource curAudioSource = transform.GetComponent<AudioSource>();
		if (curAudioSource == null) {
			curAudioSource = gameObject.AddComponent<AudioSource>();
		}
		if (!mRaceAudioClipDatas.ContainsKey(pTargetType)) {
			Debug.LogWarning ("not exist");
			return;
		}
		AudioClip tagetAudioClip = mRaceAudioClipDatas[pTargetType];
		if (pIsOneShot) {
			if(!mIsChangeAudioSouce) {
				mCharacterAnimationController.PlayTargetAudio(tagetAudioClip, false, false);
			} else {
				curAudioSource.PlayOneShot(tagetAudioClip);
			}
			mIsChangeAudioSouce = !mIsChangeAudioSouce;
		} else {
			curAudioSource.volume = pVolume;
			curAudioSource.loop = pIsLoop;
			curAudioSource.clip = tagetAudioClip;
			curAudioSource.Play();
		}
	}
	
	/// <summary>
	/// Stops this object's AudioSource, which ends a looping clip such as the score-adding sound
	/// started by GetChampionEffect. A source is added if absent, and nothing happens when music is
	/// off.
	/// </summary>
	public void StopEffectAudio() {
		if(!mGameMainController.MusicIsOn) {
			return;
		}
		AudioSource curAudioSource = transform.GetComponent<AudioSource>();
		if (curAudioSource == null) {
			curAudioSource = gameObject.AddComponent<AudioSource>();
		}
		
		curAudioSource.Stop();
	}
	
	/// <summary>
	/// Returns 0 for a type missing from the map or mapped to a null clip; otherwise it returns the
	/// clip's length in seconds.
	/// </summary>
	public float GetEffectAudioLength(GameAudioClipType pTargetType) {
		if (!mRaceAudioClipDatas.ContainsKey(pTargetType)) {
			Debug.LogWarning ("not exist");
			return 0f;
		}

		AudioClip tagetAudioClip = mRaceAudioClipDatas[pTargetType];
		
		if (tagetAudioClip == null) {
			return 0f;
		} else {
			return tagetAudioClip.length;
		}
	}
	
	/// <summary>
	/// Uses the same AudioSource as PlayEffectAudio, so it first stops whatever that source was
	/// playing. Passing a null clip therefore works as a plain stop.
	/// </summary>
	public void PlayAnimFlowAudio(AudioClip pTargetAudio, bool pIsLooped = false, bool pIsOnece = false, float pAudioVolum = 1f) {
		AudioSource curSourceAudio = gameObject.GetComponent<AudioSource>();
		if (curSourceAudio == null) {
			curSourceAudio = gameObject.AddComponent<AudioSource>();
		}
		curSourceAudio.playOnAwake = false;
		curSourceAudio.Stop();
		if (pTargetAudio == null) {
			return;
		}
		// audio new play
		if (!pIsOnece) {
			
			curSourceAudio.clip = pTargetAudio;
			curSourceAudio.loop = pIsLooped;
			curSourceAudio.Play();
		} else {
			curSourceAudio.PlayOneShot(pTargetAudio);
		}
	}
	
	/// <summary>
	/// Pauses or resumes the clip assigned to this object's AudioSource, and does nothing without a
	/// source or clip. CleanAnimAudio clears the countdown clip once it ends, so a later resume
	/// finds no clip and does not replay it.
	/// </summary>
	public void PauseAnimFlowAudio(bool pIsPause = true) {
		if (gameObject.GetComponent<AudioSource>() == null) {
			return;
		}
		if (gameObject.GetComponent<AudioSource>().clip == null) {
			return;
		}
		if (pIsPause) {
			gameObject.GetComponent<AudioSource>().Pause();
		} else {
			gameObject.GetComponent<AudioSource>().Play();
		}
	}
	
	/// <summary>
	/// Runs the countdown. It starts the camera anchor animation and, after 1.5 s, sizes the AI
	/// progress markers and shows the countdown sprite. It plays the countdown clip, passes −200 to
	/// the strength controller, and steps through 3, 2, 1, go. Once the camera animation finishes,
	/// it tweens the camera to the behind-view pose over 1 s and starts SwitchToRaceFlow 1.1 s
	/// later.
	/// </summary>
	private IEnumerator TimeCountDown() {
		//$$CodeGen_Code CodePosition="Pony TimeCountDown-Begin"
		if(GameMainController.SharedController.GameGetPonyStatusValue < 3) {
			GameMainController.SharedController.GameGetPonyStatusValue++;	
		}
		mCameraMoveTrans.parent.GetComponent<Animation>().Play();
		mIsNeedCameraAnim = true;
		mPlayStatus = PlayStatus.CountDownFlow;
		
		yield return new WaitForSeconds(1.5f);
		
		mLimitWidth = 560;
		// Progress-bar speed in bar units per second. With a width of 560 it is 560 / 29 ≈ 19.3,
		// which is also handed to each AI marker.
		mPointUiMoveSpeed = (1f/29f) * mLimitWidth;
		if (mIsShouldAddAiPlayers) {
			for (int i = 0; i < mAiControllers.Length; i++) {
				mAiControllers[i].InitStoogeUi(mPointUiMoveSpeed, mLimitWidth);
			}
		}
		mCameraPosIndex = 2;
		mCountDownSprite.gameObject.SetActive(true);
		
		if (mGameMainController.MusicIsOn) {
			PlayAnimFlowAudio(mTimeCutAudio, false, false, 1f);
			// Once the clip's length has passed, CleanAnimAudio clears it from the source so pause
			// and resume cannot replay it.
			Invoke("CleanAnimAudio", mTimeCutAudio.length);
		}

		
		isCantPause = false;
		GameStrengthController.SharedController.AddStrengthValue(-200, 0);
		
		// Each change is followed by 0.7 s of scaled time, so 3, 2, 1 and go appear 0, 0.7, 1.4
		// and 2.1 s after the sprite is shown.
		TimeCountChange("race_time_3", .5f);
		yield return new WaitForSeconds(.7f);
		TimeCountChange("race_time_2", .5f);
		yield return new WaitForSeconds(.7f);
		TimeCountChange("race_time_1", .5f);
		yield return new WaitForSeconds(.7f);
		TimeCountChange("race_time_go", .5f);
		
		while (mCameraMoveTrans.parent.GetComponent<Animation>().isPlaying) {
			yield return new WaitForEndOfFrame();
		}
		mIsNeedCameraAnim = false;
		
		// SwitchMode covers the camera tween, so neither countdown nor race handling runs until
		// SwitchToRaceFlow sets RaceFlow.
		mPlayStatus = PlayStatus.SwitchMode;
		yield return new WaitForEndOfFrame();

		// The pose rotation (12, −180, 0) at local position (0, 2.78, 5.58) matches InitCamera's
		// case 0, whose yaw of 180 is the same heading.
		iTween.RotateTo(mMainCamera.gameObject, iTween.Hash("rotation", new Vector3(12f, -180f, 0f), "islocal", true, "time", 1f));
		iTween.MoveTo(mMainCamera.gameObject, iTween.Hash("position", new Vector3(0f, 2.78f, 5.58f), "islocal", true, "time", 1.0f));
		
		yield return new WaitForSeconds(1.1f);
		
		StartCoroutine(SwitchToRaceFlow());
		//$$CodeGen_Code CodePosition="Pony TimeCountDown-End"
	}
	
	/// <summary>
	/// Resets scale to one before swapping the sprite, and MakePixelPerfect resizes the widget to
	/// the new sprite. The countdown tween is then replayed forward, so each digit animates from
	/// the same starting size.
	/// </summary>
	private void TimeCountChange(string pSpritename, float pChangeTime) {
		mCountDownSprite.transform.localScale = Vector3.one;
		mCountDownSprite.spriteName = pSpritename;
		mCountDownSprite.MakePixelPerfect();
		mCountDownPlayTween.Play(true);
	}
	
	/// <summary>
	/// Clears the source's clip only if it is still the countdown clip, so a clip assigned after
	/// the countdown is left alone.
	/// </summary>
	private void CleanAnimAudio() {
		if (GetComponent<AudioSource>() == null) {
			return;
		}
		if (GetComponent<AudioSource>().clip != mTimeCutAudio) {
			return;
		}
		GetComponent<AudioSource>().clip = null;
	}
	
	/// <summary>
	/// When IsHaveSprint is set, the race starts at max speed with a 0.7 s sprint effect; otherwise
	/// a 0.3 s sprint window opens. A second PonyCanSprint is started by name because only
	/// coroutines started from a string can be stopped by StopCoroutine("PonyCanSprint") in
	/// PonyRunFaster. The camera is parented to the character parent so it follows lane shifts.
	/// Then movement, speed, ranking, pathing, distance and timer coroutines start.
	/// </summary>
	private IEnumerator SwitchToRaceFlow() {
		if (IsHaveSprint == true) {
			mPonyTempSpeed = mMaxPonySpeed;
			mPonySpeedValue = mMaxPonySpeed;

			StartCoroutine(PonySprintEffect(0.7f));
		} else {
			StartCoroutine(PonyCanSprint(0.3f));
		}
		mFactorValue = 1f;
		// Resets the coin count and the multiplier for this run. Restarting the race through
		// RestartRace passes through here again.
		mGetStarNum = 0;
		
		// Stays true until the first PonyCanSprint window ends. A boost during that opening window
		// sets the target straight to max, not +1.
		isRunFaster = true;
		
		mMainCamera.transform.parent = mCharacterParentTrans;
		
		mPlayStatus = PlayStatus.RaceFlow;
		mIsCanMove = true;
		
		if (!mHaveEnteredRace) {
			mIsCanDrag = false;
		}
		
		if (mIsShouldAddAiPlayers) {
			mRankSprite.gameObject.SetActive(true);
		}
		mCharacterAnimationController.PlayCharacterAnim(GameCharacterAnimType.Race_Run, WrapMode.Loop);
		
		StartCoroutine("PonyCanSprint", 0.7f);
		StartCoroutine(PonySpeedAutoReduce());
		if (mIsShouldAddAiPlayers) {
			StartCoroutine(PonyRankingChange());
		}
		StartCoroutine(PonyAutoFindWay());
		StartCoroutine(CheckCrossedDistance());
		StartCoroutine(PonyUsedTimeAutoAdd());
		
		if (mIsShouldAddAiPlayers) {
			// First-time players' AIs start later, in SetTipAllFinished, after the tutorial ends.
			if (mHaveEnteredRace) {
			
				foreach (GameAIPlayerController aiController in mAiControllers) {
					aiController.SetAiStart ();
				}
			}
		}
		yield break;
	}
	
	/// <summary>
	/// Only works in RaceFlow while running, on the ground and before game over. Outside a sprint
	/// window, it adds mPonyAcceleration (60% of it while slowed) to the target and clamps: 1.0 + 5
	/// clamps to 1.8. Inside a window, it plays the sprint effect and either sets the target to max
	/// (opening window) or adds 1 to both target and actual speed, clamped. It then stops the named
	/// PonyCanSprint and closes the window.
	/// </summary>
	private void PonyRunFaster() {
		//$$CodeGen_Code CodePosition="Pony RunFaster-Begin"
		if (mPlayStatus != PlayStatus.RaceFlow) {
			return;
		}
		if (!mIsCanRunFaster || !mIsCanMove || IsInteractionJumpUp || IsGameOver) {
			return;
		}
		float addValue = mPonyAcceleration;
		if (mIsLimitSpeed) {
			addValue = mPonyAcceleration * 0.6f;
		}
		if (!mIsCanSprint) {
			mPonyTempSpeed += addValue;
			mPonyTempSpeed = Mathf.Clamp(mPonyTempSpeed, mMinPonySpeed, mMaxPonySpeed);
		} else {
			
			StartCoroutine(PonySprintEffect(0.5f));
			
			if (isRunFaster) {
				mPonyTempSpeed = mMaxPonySpeed;
			} else {
				mPonyTempSpeed += 1;
				mPonyTempSpeed = Mathf.Clamp(mPonyTempSpeed, mMinPonySpeed, mMaxPonySpeed);
				mPonySpeedValue += 1;
				mPonySpeedValue = Mathf.Clamp(mPonySpeedValue, mMinPonySpeed, mMaxPonySpeed);

			}
			
			StopCoroutine("PonyCanSprint");
			mIsCanSprint = false;
		}
		//$$CodeGen_Code CodePosition="Pony RunFaster-End"
	}
	
	private void CanRunFaster(bool pCanRunFaster) {
		//$$CodeGen_Code CodePosition="Pony CanRunFaster-Begin"
		mIsCanRunFaster = pCanRunFaster;
		//$$CodeGen_Code CodePosition="Pony CanRunFaster-End"
	}
	
	/// <summary>
	/// IsDrag is set before any guard, so a drag that reaches here is consumed even if the jump is
	/// refused. At most mJumpLimitTime jumps run at once. The character rises from local y −0.7 to
	/// 1.6 (2.3 units) in 0.3 s and falls back in 0.3 s. Meanwhile the shadow shrinks to (1, 2, 1)
	/// and regrows to its resting (3, 5, 3).
	/// </summary>
	private IEnumerator PonyJump() {
		//$$CodeGen_Code CodePosition="Pony PonyJump-Begin"
		IsDrag = true;
		if (mPlayStatus != PlayStatus.RaceFlow) {
			yield break;
		}
		if ((IsJumpUp) || IsInteractionJumpUp || IsJumpUpLimit || !mIsCanMove || IsGameOver || mIsLimitSpeed) {
			yield break;
		}
		if (mCurJumpTimes >= mJumpLimitTime) {
			yield break;
		}
		mCurJumpTimes++;
		IsJumpUp = true;
		
		PlayEffectAudio(GameAudioClipType.Race_JumpAudio, false, true);
		mCharacterAnimationController.PlayCharacterAnim(GameCharacterAnimType.Race_Jump, WrapMode.Once);
		iTween.ScaleTo(mCharacterShadow.gameObject, iTween.Hash("scale", new Vector3(1f, 2f, 1f), "time", 0.3f, "easetype", iTween.EaseType.easeOutQuad));
		iTween.MoveTo(mCharacterTrans.gameObject, iTween.Hash("y", 1.6f, "islocal", true, "time", 0.3f, "easetype", iTween.EaseType.easeOutQuad));
		yield return new WaitForSeconds(.3f);
		iTween.MoveTo(mCharacterTrans.gameObject, iTween.Hash("y", -0.7f, "islocal", true, "time", 0.3f, "easetype", iTween.EaseType.easeInQuad));
		iTween.ScaleTo(mCharacterShadow.gameObject, iTween.Hash("scale", new Vector3(3f, 5f, 3f), "time", 0.3f, "easetype", iTween.EaseType.easeInQuad));
		yield return new WaitForSeconds(.3f);
		// Returns to the run loop only if no interaction jump, stop or slowdown took over during
		// the jump.
		if (!IsInteractionJumpUp && mIsCanMove && !mIsLimitSpeed) {
			mCharacterAnimationController.PlayCharacterAnim(GameCharacterAnimType.Race_Run, WrapMode.Loop);
		}
		mCurJumpTimes--;
		
		IsJumpUp = false;
		//$$CodeGen_Code CodePosition="Pony PonyJump-End"
	}
	
	/// <summary>
	/// Drops the capsule centre to the origin for 0.767 s, then back to 0.75, the centre
	/// InitContent set. It has the same drag and state guards as PonyJump, without the slowdown
	/// check.
	/// </summary>
	private IEnumerator PonyCrouch() {
		//$$CodeGen_Code CodePosition="Pony PonyCrouch-Begin"
		IsDrag = true;
		if (mPlayStatus != PlayStatus.RaceFlow) {
			yield break;
		}
		if ((IsCrouch) || IsInteractionJumpUp || IsJumpUpLimit || !mIsCanMove || IsGameOver) {
			yield break;
		}
		IsCrouch = true;
		
		mCharacterAnimationController.PlayCharacterAnim(GameCharacterAnimType.Race_Crouch, WrapMode.Once);
		mCharacterCapsuleCollider.center = Vector3.zero;
		yield return new WaitForSeconds(0.767f);
		mCharacterCapsuleCollider.center = Vector3.up * 0.75f;
		if (!IsInteractionJumpUp && mIsCanMove) {
			mCharacterAnimationController.PlayCharacterAnim(GameCharacterAnimType.Race_Run, WrapMode.Loop);
		}
		IsCrouch = false;
		//$$CodeGen_Code CodePosition="Pony PonyCrouch-End"
	}
	

	/// <summary>
	/// Moves one lane in pDire (−1 left, 1 right); moves past an edge, Left with −1 or Right with
	/// +1, do nothing. A move stores a ±60 degree yaw kick that ChangeLine eases out. From Center
	/// any pDire other than −1 goes Right.
	/// </summary>
	private void PonyChangeLine(int pDire) {
		//$$CodeGen_Code CodePosition="Pony PonyChangeLine-Begin"
		mOperationIndex = 0;
		IsDrag = true;
		switch (mPonyTrackState) {
		case PonyTrackState.Left:
			if (pDire == 1) {
				mTempCharacterTransEulY = mChangeLineRot;
				mPonyTrackState = PonyTrackState.Center;
			}
			break;
		case PonyTrackState.Center:
			if (pDire == -1) {
				mTempCharacterTransEulY = -mChangeLineRot;
				mPonyTrackState = PonyTrackState.Left;
			} else {
				mTempCharacterTransEulY = mChangeLineRot;
				mPonyTrackState = PonyTrackState.Right;
			}
			break;
		case PonyTrackState.Right:
			if (pDire == -1) {
				mTempCharacterTransEulY = -mChangeLineRot;
				mPonyTrackState = PonyTrackState.Center;
			}
			break;
		//$$CodeGen_Code CodePosition="Pony PonyChangeLine-End"
		}
	}
	
	/// <summary>
	/// The player's lane. ChangeLine maps Left, Center and Right to character-parent x offsets of
	/// −2.2, 0 and 2.2.
	/// </summary>
	private enum PonyTrackState {
		Left = -1,
		
		Center,
		
		Right
	}
	
	/// <summary>
	/// Called each fixed step while moving. The yaw kick decays toward 0 while the actual yaw
	/// follows the kick, and x moves toward the lane target, all at rate Time.deltaTime × 10. With
	/// a 0.02 s step that closes 20% of each gap per step: 0 → 2.2 reaches 0.44 after one step and
	/// about 1.96 after ten. The parent's y and z are forced back to 0.7 and 0.
	/// </summary>
	private void ChangeLine() {
		float curPosX = mCharacterParentTrans.localPosition.x;
		mTempCharacterTransEulY = Mathf.Lerp(mTempCharacterTransEulY, 0f, Time.deltaTime * 10f);
		mCharacterTransEulY = Mathf.Lerp(mCharacterTransEulY, mTempCharacterTransEulY, Time.deltaTime * 10f);
		switch (mPonyTrackState) {
		case PonyTrackState.Left:
			curPosX = Mathf.Lerp(curPosX, -2.2f, Time.deltaTime * 10f);
			break;
		case PonyTrackState.Center:
			curPosX = Mathf.Lerp(curPosX, 0f, Time.deltaTime * 10f);
			break;
		case PonyTrackState.Right:
			curPosX = Mathf.Lerp(curPosX, 2.2f, Time.deltaTime * 10f);
			break;
		}
		mCharacterParentTrans.localPosition = new Vector3(curPosX, 0.7f, 0f);
		mCharacterTrans.localEulerAngles = new Vector3(0f, mCharacterTransEulY, 0f);
	}
	
	/// <summary>
	/// With the default pTempIndex of 10 the index cycles 0 → 1 → 2 → 0; any other value selects
	/// that pose directly. Poses are local to the camera's parent: 0 is the race behind-view, 1 a
	/// side view from x −11, and 2 a view from z −11.8. TimeCountDown leaves the index at 2, so the
	/// first ChangeCamera press shows pose 0.
	/// </summary>
	private void InitCamera(bool isChange = false, int pTempIndex = 10) {
		if (mPlayStatus != PlayStatus.RaceFlow && mPlayStatus != PlayStatus.CountDownFlow) {
			return;
		}
		if (pTempIndex == 10) {
			mCameraPosIndex++;
			if (mCameraPosIndex > 2) {
				mCameraPosIndex = 0;
			}
		} else {
			mCameraPosIndex = pTempIndex;
		}
		switch (mCameraPosIndex) {
		case 0:
			mMainCamera.transform.localEulerAngles = new Vector3(12f, 180f, 0f);
			mMainCamera.transform.localPosition = new Vector3(0f, 2.78f, 5.58f);
			break;
		case 1:
			mMainCamera.transform.localEulerAngles = new Vector3(18f, 90f, 0f);
			mMainCamera.transform.localPosition = new Vector3(-11f, 5f, 0f);
			break;
		case 2:
			mMainCamera.transform.localEulerAngles = new Vector3(18f, 0f, 0f);
			mMainCamera.transform.localPosition = new Vector3(0f, 5f, -11.8f);
			break;
		}
	}
	
	/// <summary>
	/// Opens a sprint window for pCanTime seconds, then closes it and ends the opening-window
	/// bonus. Windows do not extend each other, because whichever instance ends first clears the
	/// flag. The 0.3 s and 0.7 s windows started together in SwitchToRaceFlow therefore close at
	/// 0.3 s.
	/// </summary>
	private IEnumerator PonyCanSprint(float pCanTime) {
		mIsCanSprint = true;
		yield return new WaitForSeconds(pCanTime);
		if (isRunFaster) {
			isRunFaster = false;
		}
		mIsCanSprint = false;
	}
	
	/// <summary>
	/// Same sprint-line effect as PonySprintEffect, but with no timer, because interaction jumps
	/// end through InteractionFallProgress rather than after a fixed time.
	/// </summary>
	private void OpenPonySprintEffect(bool isOpenEffect) {
		if (isOpenEffect) {
			IsOpenFastestEffect = true;
			mSprintSpeedLineController.SetCurUseColor(0);
			mSprintSpeedLineController.StartOrStopUvChange(true);
			mSprintSpeedLineController.SetUvChangeSpeed(3f);
			mSprintLineController.SetCurUseColor(0);
			mSprintLineController.StartOrStopUvChange(true);
			mSprintLineController.SetUvChangeSpeed(3f);
		} else {
			mSprintSpeedLineController.StartOrStopUvChange(false);
			mSprintLineController.StartOrStopUvChange(false);
			IsRunFastestLineOn = false;
			IsOpenFastestEffect = false;
		}
	}
	
	/// <summary>
	/// Shows the sprint lines in colour 0 at UV speed 3 for pTime seconds. While
	/// IsOpenFastestEffect is set, PonySpeedAutoReduce leaves those lines alone. When any instance
	/// ends, the lines are switched off even if another instance is still running.
	/// </summary>
	private IEnumerator PonySprintEffect(float pTime) {
		IsOpenFastestEffect = true;
		mSprintSpeedLineController.SetCurUseColor(0);
		mSprintSpeedLineController.StartOrStopUvChange(true);
		mSprintSpeedLineController.SetUvChangeSpeed(3f);
		mSprintLineController.SetCurUseColor(0);
		mSprintLineController.StartOrStopUvChange(true);
		mSprintLineController.SetUvChangeSpeed(3f);
		yield return new WaitForSeconds(pTime);
		mSprintSpeedLineController.StartOrStopUvChange(false);
		mSprintLineController.StartOrStopUvChange(false);
		IsRunFastestLineOn = false;
		IsOpenFastestEffect = false;
	}
	
	/// <summary>
	/// Entry point for trigger reports. On a vine, a shield absorbs the hit and is consumed; flying
	/// ignores it; otherwise PonyCollideWood is stopped and restarted by name so only one slowdown
	/// runs. Only bottom vines count toward mGetObstacleNum. AI contact slows the player unless
	/// flying, shield or not. Shield, Fly, Magnet and tip types dereference pCollideObj, so callers
	/// must pass it for those types.
	/// </summary>
	public void GetObstacleMessage(GameObstacleType pObstacleType, GameObject pCollideObj = null) {
		switch (pObstacleType) {
		case GameObstacleType.BottomVine:
			if (!IsHaveShield) {
				if (!IsHaveFly) {
					StopCoroutine("PonyCollideWood");
					StartCoroutine("PonyCollideWood", false);
					mGetObstacleNum++;
				}
			} else {
				IsHaveShield = false;
				mShieldObj.SetActive(false);
			}
			break;
		case GameObstacleType.MiddleVine:
			if (!IsHaveShield) {
				if (!IsHaveFly) {
					StopCoroutine("PonyCollideWood");
					StartCoroutine("PonyCollideWood", false);
				}
			} else {
				IsHaveShield = false;
				mShieldObj.SetActive(false);
			}
			break;
		case GameObstacleType.Coin:
			PlayEffectAudio(GameAudioClipType.Race_GetCoinAudio, false, true, 1f);
			if (mGetCoinEffectController.gameObject.activeSelf) {
				mGetCoinEffectController.PlayEffct(true);
			}
			// Each coin adds one to the run's count, updates the label and pulses the star tween.
			// EndStateFlow converts this count into score and gifts.
			mGetStarNum++;
			mStarLabel.text = mGetStarNum.ToString();
			mPlayTweenStarParent.Play(true);
			break;
		case GameObstacleType.Shield:
			PlayEffectAudio(GameAudioClipType.Race_GetPropAudio, false, true, 1f);
			IsHaveShield = true;
			mShieldObj.SetActive(true);
			pCollideObj.SetActive(false);
			break;
		case GameObstacleType.Fly:
			PlayEffectAudio(GameAudioClipType.Race_GetPropAudio, false, true, 1f);
			StartCoroutine(PonyGetFlyProp());
			pCollideObj.SetActive(false);
			break;
		case GameObstacleType.Magnet:
			PlayEffectAudio(GameAudioClipType.Race_GetPropAudio, false, true, 1f);
			StartCoroutine(PonyGetMagnetProp());
			pCollideObj.SetActive(false);
			break;
		case GameObstacleType.AiPlayer:
			if (!IsHaveFly) {
				StopCoroutine("PonyCollideWood");
				StartCoroutine("PonyCollideWood", true);
			}
			break;
		// Tip triggers freeze time with timeScale 0 and disable their collider so they fire once.
		// Each records the required drag (1 left, 2 right, 3 up, 4 bottom), shows its tip and
		// allows drags. The drag handler then finishes the step.
		case GameObstacleType.TipLeft:
			mIsLimitSysUI = true;
			pCollideObj.GetComponent<Collider>().enabled = false;
			Time.timeScale = 0f;
			mNeedOperaIndex = 1;
			mTipLeftUIObj.SetActive(true);
			TweenPosition leftTipTween = mTipLeftUIObj.GetComponentInChildren<TweenPosition>();
			leftTipTween.enabled = true;
			mIsCanDrag = true;
			IsDrag = false;
			break;
		case GameObstacleType.TipRight:
			mIsLimitSysUI = true;
			pCollideObj.GetComponent<Collider>().enabled = false;
			Time.timeScale = 0f;
			mNeedOperaIndex = 2;
			mTipRightUIObj.SetActive(true);
			TweenPosition rightTipTween = mTipRightUIObj.GetComponentInChildren<TweenPosition>();
			rightTipTween.enabled = true;
			mIsCanDrag = true;
			IsDrag = false;
			break;
		case GameObstacleType.TipUp:
			mIsLimitSysUI = true;
			pCollideObj.GetComponent<Collider>().enabled = false;
			Time.timeScale = 0f;
			mNeedOperaIndex = 3;
			mIsCanDrag = true;
			IsDrag = false;
			mTipUpUIObj.SetActive(true);
			TweenPosition upTipTween = mTipUpUIObj.GetComponentInChildren<TweenPosition>();
			upTipTween.enabled = true;
			break;
		case GameObstacleType.TipGetStar:
			mIsLimitSysUI = true;
			pCollideObj.GetComponent<Collider>().enabled = false;
			mNeedOperaIndex = 4;
			Time.timeScale = 0f;
			mTipBottomUIObj.SetActive(true);
			mBottomBgObj = GameObject.Find("SpriteGiftBg");
			// The rotation tween must ignore time scale because time was just frozen. On
			// completion it calls SetBottomShield, which enables the click that ends the tutorial.
			iTween.RotateFrom(mBottomBgObj, iTween.Hash("rotation", Vector3.right * 90f, "time", 0.01f, "oncomplete", "SetBottomShield", "oncompletetarget", gameObject, "ignoretimescale", true));
			break;
		}
	}
	
	private void SetCanDrag() {
		mIsCanDrag = true;
	}
	
	/// <summary>
	/// iTween completion callback from the bottom tip's opening rotation. It shows the click shield
	/// and allows input.
	/// </summary>
	private void SetBottomShield() {
		mBottomTipShieldObj.SetActive(true);
		mIsCanDrag = true;
	}
	
	/// <summary>
	/// Clicks before SetBottomShield has run are ignored. The closing rotation ignores time scale
	/// for the same reason as the opening one, and then calls SetTipAllFinished.
	/// </summary>
	private void OnBottomShieldClick(GameObject pObj) {
		if (!mIsCanDrag) {
			return;
		}
		iTween.RotateTo(mBottomBgObj, iTween.Hash("rotation", Vector3.right * 90f, "time", 0.5f, "oncomplete", "SetTipAllFinished", "oncompletetarget", gameObject, "ignoretimescale", true));
	}
	
	/// <summary>
	/// Ends the tutorial. It stores the HaveEnteredRace key, and since CheckHavaEnteredRace tests
	/// only that the key exists, the stored 0 is enough. It unfreezes time, starts the AIs that
	/// SwitchToRaceFlow held back, and restores max speed to 1.8.
	/// </summary>
	private void SetTipAllFinished() {
		mHaveEnteredRace = true;
		PlayerPrefs.SetInt("HaveEnteredRace", 0);
		Time.timeScale = 1f;
		mTipBottomUIObj.SetActive(false);
		mIsLimitSysUI = false;
		IsDrag = false;
		foreach (GameAIPlayerController aiController in mAiControllers) {
			aiController.SetAiStart();
		}
		mMaxPonySpeed = 1.8f;
	}
	
	/// <summary>
	/// Completes a direction tip: it hides the tip, unfreezes time and performs the dragged move,
	/// since the drag handler returned without acting. It then blocks drags again until the next
	/// tip trigger. Index 4 has no case here.
	/// </summary>
	public void FinishedTipStep(int pIndex) {
		switch (pIndex) {
		case 1:
			TweenPosition leftTipTween = mTipLeftUIObj.GetComponentInChildren<TweenPosition>();
			leftTipTween.enabled = false;
			mTipLeftUIObj.SetActive(false);
			Time.timeScale = 1f;
			PonyChangeLine(-1);
			mIsCanDrag = false;
			mNeedWorkLimitNum = 0;
			mIsLimitSysUI = false;
			break;
		case 2:
			TweenPosition rightTipTween = mTipRightUIObj.GetComponentInChildren<TweenPosition>();
			rightTipTween.enabled = false;
			mTipRightUIObj.SetActive(false);
			Time.timeScale = 1f;
			PonyChangeLine(1);
			mIsCanDrag = false;
			mNeedWorkLimitNum = 0;
			mIsLimitSysUI = false;
			break;
		case 3:
			TweenPosition upTipTween = mTipUpUIObj.GetComponentInChildren<TweenPosition>();
			upTipTween.enabled = false;
			mTipUpUIObj.SetActive(false);
			Time.timeScale = 1f;
			StartCoroutine(PonyJump());
			mIsCanDrag = false;
			mNeedWorkLimitNum = 0;
			mIsLimitSysUI = false;
			break;
		}
	}
	
	/// <summary>
	/// JumpLimit blocks manual jumps; JumpLimitResum runs the same landing as an interaction jump's
	/// fall. EndLine sets IsGameOver, which ends the timer, ranking and distance loops, and starts
	/// GameOverEffect.
	/// </summary>
	public void GetInteractionMessage(GameInteractionType pType) {
		switch (pType) {
		case GameInteractionType.JumpLimit:
			IsJumpUpLimit = true;
			break;
		case GameInteractionType.JumpLimitResum:
			InteractionFallProgress();
			break;
		case GameInteractionType.EndLine:
			IsGameOver = true;
			StartCoroutine(GameOverEffect());
			break;
		}
	}
	
	/// <summary>
	/// Flight runs about 5.7 s. The target speed is set to max + 0.8 (2.6 at max 1.8), until
	/// PonySpeedAutoReduce's next one-second tick clamps it back to max. Height tweens toward 26
	/// over 0.7 s and holds until 4.7 s, then descends toward 20.01 over 0.5 s. While
	/// IsInteractionJumpUp is set, SetPonyRootTransform skips its ground cast, so the tweened
	/// height is used. IsHaveFly stays set 0.5 s after landing, so vines are ignored just after
	/// touchdown.
	/// </summary>
	private IEnumerator PonyGetFlyProp() {
		if (mGetFlyEffectController.gameObject.activeSelf) {
			mGetFlyEffectController.PlayEffct(true);
		}
		IsInteractionJumpUp = true;
		IsHaveFly = true;
		mPonyTempSpeed = mMaxPonySpeed + 0.8f;
		mMagnetColliderObj.GetComponent<Collider>().enabled = true;
		mCharacterAnimationController.PlayCharacterAnim(GameCharacterAnimType.Fly_Glide, WrapMode.Loop);
		PlayEffectAudio(GameAudioClipType.Race_GetFlyPropAudio, false, true, 1f);
		mCharacterShadow.gameObject.SetActive(false);
		StartCoroutine(PonySprintEffect(5f));
		iTween.MoveTo(mMainCamera.gameObject, iTween.Hash("z", -7.5f, "islocal", true, "time", 0.7f, "easetype", iTween.EaseType.easeInCubic));
		iTween.ValueTo(gameObject, iTween.Hash("from", mContactPointY, "to", 26f, "easetype", iTween.EaseType.easeOutQuad, "time", 0.7f, "onupdate", "OnItweenJumpHeihtValue"));
		yield return new WaitForSeconds(4.7f);
		mCharacterShadow.gameObject.SetActive(true);
		iTween.ValueTo(gameObject, iTween.Hash("from", mContactPointY, "to", 20.01f, "easetype", iTween.EaseType.easeOutQuad, "time", 0.5f, "onupdate", "OnItweenJumpHeihtValue"));
		iTween.MoveTo(mMainCamera.gameObject, iTween.Hash("z", -5.58f, "islocal", true, "time", 0.6f, "easetype", iTween.EaseType.easeOutCubic));
		mCharacterAnimationController.PlayCharacterAnim(GameCharacterAnimType.Race_Run, WrapMode.Loop);
		yield return new WaitForSeconds(0.5f);
		IsInteractionJumpUp = false;
		mMagnetColliderObj.GetComponent<Collider>().enabled = false;
		yield return new WaitForSeconds(0.5f);
		mCharacterCapsuleCollider.height = 1.6f;
		IsHaveFly = false;
	}
	
	/// <summary>
	/// Enables the magnet trigger and its line effect for 5 seconds of scaled time.
	/// </summary>
	private IEnumerator PonyGetMagnetProp() {
		mMagnetColliderObj.GetComponent<Collider>().enabled = true;
		mMagnetEffctLineController.StartOrStopUvChange(true);
		yield return new WaitForSeconds(5f);
		mMagnetEffctLineController.StartOrStopUvChange(false);
		mMagnetColliderObj.GetComponent<Collider>().enabled = false;
	}
	
	/// <summary>
	/// Started by name so GetObstacleMessage can stop a running slowdown first. The current speed
	/// is halved and then tweened to 0 over 1.8 s, for example 1.6 jumps to 0.8 and slides to 0.
	/// PlayUpdate's easing is skipped meanwhile, so the tween owns the speed. After 2 s the target
	/// returns to max and the easing accelerates the character again.
	/// </summary>
	private IEnumerator PonyCollideWood(bool pIsAi) {
		Debug.LogWarning(pIsAi ? "collide AI !" : "collide vine");
		if (mIsLimitSpeed) {
			foreach (SkinnedMeshRenderer meshRender in mMeshRenders) {
				meshRender.gameObject.SetActive(true);
			}
		}
		mIsLimitSpeed = true;
		PlayEffectAudio(GameAudioClipType.Race_CollideObstacleAudio, false, true, 1f);
		mPonyTempSpeed = 0f;
		mPonySpeedValue = mPonySpeedValue / 2f;
		iTween.ValueTo(gameObject, iTween.Hash("from", mPonySpeedValue, "to", 0f, "time", 1.8f, "onupdate", "CollideWoodSpeedDown"));
		mCharacterAnimationController.PlayCharacterAnimsQueue(GameCharacterAnimType.Race_Collide, GameCharacterAnimType.Race_Run, true, AnimListPlayMode.RandomList);
		yield return new WaitForSeconds(2f);
		mIsLimitSpeed = false;
		mPonyTempSpeed = mMaxPonySpeed;
	}
	
	/// <summary>
	/// iTween onupdate callback that writes the tweened speed directly.
	/// </summary>
	private void CollideWoodSpeedDown(float pValue) {
		mPonySpeedValue = pValue;
	}
	
	/// <summary>
	/// Reactivates each cached renderer's object. PlayEnd calls this before re-dressing the
	/// character.
	/// </summary>
	private void ResumePonyColor() {
		foreach (SkinnedMeshRenderer meshRender in mMeshRenders) {
			meshRender.gameObject.SetActive(true);
		}
	}
	
	/// <summary>
	/// Advances mCurTrackIndex one point at a time until the last point, which feeds the progress
	/// bar. Each step waits in CheckRemainingDistance for the root to pass the next point.
	/// </summary>
	private IEnumerator PonyAutoFindWay() {
		mCurTrackIndex = 0;
		int pointCount = mGameTrack.mPathPoints.Length;
		if (!mIsCanMove) {
			mIsCanMove = true;
		}
		while (mCurTrackIndex < pointCount - 1) {
			yield return StartCoroutine(CheckRemainingDistance(mCurTrackIndex));
			yield return new WaitForFixedUpdate();
		}
	}
	
	/// <summary>
	/// Counts whole seconds of scaled time until game over, so time spent paused at timeScale 0
	/// does not count. FactorChange formats the total.
	/// </summary>
	private IEnumerator PonyUsedTimeAutoAdd() {
		mFinalTimeValue = 0;
		while (!IsGameOver) {
			yield return new WaitForSeconds(1f);
			mFinalTimeValue++;
		}
	}
	
	/// <summary>
	/// The track runs toward decreasing z: the wait lasts while the root's z is still greater than
	/// the next point's z.
	/// </summary>
	private IEnumerator CheckRemainingDistance(int pPointIndex) {
		Vector3 pCurPointPos = mGameTrack.mPathPoints[pPointIndex + 1];
		float pDistance = mCharacterRootTrans.position.z - pCurPointPos.z;
		while (pDistance > 0f) {
			yield return new WaitForFixedUpdate();
			pDistance = mCharacterRootTrans.position.z - pCurPointPos.z;
		}
		mCurTrackIndex++;
	}
	
	/// <summary>
	/// Every 0.2 s the track index is mapped onto the bar, assuming 164 points, and clamped to [0,
	/// width]. For example, index 82 with width 560 gives 280. The marker tweens there at
	/// mPointUiMoveSpeed.
	/// </summary>
	private IEnumerator CheckCrossedDistance() {
		while (!IsGameOver) {
			float pFromValue = mDistancePointTrans.localPosition.x;
			float pDisPercent = mCurTrackIndex / 164f * mLimitWidth;
			pDisPercent = Mathf.Clamp(pDisPercent, 0f, mLimitWidth);
			iTween.ValueTo(gameObject, iTween.Hash("from", pFromValue, "to", pDisPercent, "speed", mPointUiMoveSpeed, "onupdate", "SetSliderValue"));
			yield return new WaitForSeconds(0.2f);
		}
	}
	
	/// <summary>
	/// iTween onupdate callback. It keeps the marker's y and sets its z to 0.
	/// </summary>
	private void SetSliderValue(float pValue) {
		float curPosY = mDistancePointTrans.localPosition.y;
		mDistancePointTrans.localPosition = new Vector3(pValue, curPosY, 0f);
	}
	
	/// <summary>
	/// Sets the target to 0, acceleration to 1.3 and speed to 1.5, so PlayUpdate eases the
	/// character down. At 60 fps each frame keeps about 97.8% of the speed, reaching 0.6 after
	/// roughly 42 frames (0.7 s). The end line is attached to the character parent and the camera
	/// placed under it. Rank 0 plays the win sequence with confetti and, 2 s later, fireworks; any
	/// other rank plays the lose sequence.
	/// </summary>
	private IEnumerator GameOverEffect() {
		mPonyAcceleration = 1.3f;
		mPonyTempSpeed = 0f;
		mPonySpeedValue = 1.5f;
		mRunSpeedLineController.gameObject.SetActive(false);
		mSprintLineController.gameObject.SetActive(false);
		mSprintSpeedLineController.gameObject.SetActive(false);
		mMagnetEffctLineController.gameObject.SetActive(false);
		mGetCoinEffectController.gameObject.SetActive(false);
		if (mShieldObj.activeSelf) {
			mShieldObj.SetActive(false);
		}
		PlayEffectAudio(GameAudioClipType.Race_CollideEndAudio, false, true, 1f);
		mEndLineObj.transform.parent = mCharacterParentTrans;
		mEndLineObj.transform.localPosition = Vector3.zero;
		mMainCamera.transform.parent = mEndLineObj.transform;
		iTween.RotateTo(mEndLineObj, iTween.Hash("rotation", Vector3.zero, "islocal", true, "time", 20f, "easetype", iTween.EaseType.easeOutElastic));
		iTween.MoveTo(mMainCamera.gameObject, iTween.Hash("position", new Vector3(0f, 0.8f, 3.5f), "time", 5f, "islocal", true));
		while (mPonySpeedValue > 0.6f) {
			yield return new WaitForEndOfFrame();
		}
		mIsCanMove = false;
		// isCantPause makes ShowSystemUIs refuse to open the pause panel from here until
		// TimeCountDown clears it.
		isCantPause = true;
		if (mRanking == 0) {
			mCharacterAnimationController.PlayCharacterAnimsQueue(GameCharacterAnimType.Race_Win, GameCharacterAnimType.Race_WinLoop, true, AnimListPlayMode.OneByOneCycle);
			CreateCompletePaperEffectObjs();
			yield return new WaitForSeconds(2f);
			CreateCompleteFireworkEffectObjs();
			yield return new WaitForSeconds(2.5f);
		} else {
			mCharacterAnimationController.PlayCharacterAnimsQueue(GameCharacterAnimType.Race_Lose, GameCharacterAnimType.Common_Idle, true, AnimListPlayMode.RandomList);
			yield return new WaitForSeconds(3f);
		}
		StartCoroutine(EndStateFlow());
	}
	
	/// <summary>
	/// Asks the track for the next mid point and heading for the current speed, mapping its 2D
	/// point to world x and z. When not jumping, the ground height comes from a vertical linecast
	/// from y 80 to −80 against mask 4096, plus 0.01. During a jump, or if the cast misses, the
	/// last or tweened mContactPointY is kept.
	/// </summary>
	private void SetPonyRootTransform() {
		mPathData = mGameTrack.SetNextMidPointandRotationNew(mPathData, mPonySpeedValue);
		float curEulerX = mCharacterRootTrans.localEulerAngles.x;
		float curEulerZ = mCharacterRootTrans.localEulerAngles.z;
		mCharacterRootTrans.localEulerAngles = new Vector3(curEulerX, mPathData.mCurrentAngle, curEulerZ);
		float curPosX = mPathData.mCurrentMidPoint.x;
		float curPosZ = mPathData.mCurrentMidPoint.y;
		if (!IsInteractionJumpUp && !IsJumpUp) {
			RaycastHit hitInfo;
			Vector3 startPos = new Vector3(mCharacterRootTrans.position.x, 80f, mCharacterRootTrans.position.z);
			Vector3 endPos = new Vector3(mCharacterRootTrans.position.x, -80f, mCharacterRootTrans.position.z);
			if (Physics.Linecast(startPos, endPos, out hitInfo, 4096)) {
				mContactPointY = hitInfo.point.y + 0.01f;
			}
		}
		mCharacterRootTrans.position = new Vector3(curPosX, mContactPointY, curPosZ);
	}
	
	/// <summary>
	/// A jump interaction sets acceleration to 25, so each 60 fps frame closes about 42% of the gap
	/// to the pass speed. It also slows the jump animation to 0.3 and opens the sprint effect. With
	/// mIsLimitUse the method stops there, and the shadow and effect stay off until
	/// InteractionFallProgress runs, for instance on JumpLimitResum. Otherwise the height tweens at
	/// speed 30 to the top, then to the fall height, then lands.
	/// </summary>
	public void InteractionJumpActive(GameSceneContentInteractionJump pJump) {
		mCurInteractionJump = pJump;
		PlayEffectAudio(GameAudioClipType.Race_GetFlyPropAudio, false, true, 1f);
		mCharacterShadow.gameObject.SetActive(false);
		mPonyAcceleration = 25f;
		mPonyTempSpeed = mCurInteractionJump.mPassSpeed;
		mCharacterAnimationController.SetCharacterAnimSpeed(GameCharacterAnimType.Race_Jump, 0.3f);
		mCharacterAnimationController.PlayCharacterAnim(GameCharacterAnimType.Race_Jump, WrapMode.Once);
		OpenPonySprintEffect(true);
		if (pJump.mIsLimitUse) {
			return;
		}
		IsInteractionJumpUp = true;
		iTween.ValueTo(gameObject, iTween.Hash("from", mContactPointY, "to", mCurInteractionJump.mJumpTopPosY, "easetype", iTween.EaseType.easeOutQuad, "speed", 30f, "onupdate", "OnItweenJumpHeihtValue", "oncomplete", "InteractionJumpUpProgress"));
	}
	
	/// <summary>
	/// iTween completion callback of the rise. It starts the descent to the fall height, which
	/// calls InteractionFallProgress when it completes.
	/// </summary>
	private void InteractionJumpUpProgress() {
		iTween.ValueTo(gameObject, iTween.Hash("from", mCurInteractionJump.mJumpTopPosY, "to", mCurInteractionJump.mJumpFallPosY, "easetype", iTween.EaseType.easeInQuad, "speed", 30f, "onupdate", "OnItweenJumpHeihtValue", "oncomplete", "InteractionFallProgress"));
	}
	
	/// <summary>
	/// Landing from any interaction jump. It clears the jump flags, resets the manual jump count to
	/// 0, closes the sprint effect, shows the shadow and returns to the run loop with normal
	/// jump-animation speed.
	/// </summary>
	private void InteractionFallProgress() {
		IsJumpUpLimit = false;
		IsInteractionJumpUp = false;
		OpenPonySprintEffect(false);
		mCharacterShadow.gameObject.SetActive(true);
		mCurJumpTimes = 0;
		IsJumpUp = false;
		mCharacterAnimationController.PlayCharacterAnim(GameCharacterAnimType.Race_Run, WrapMode.Loop);
		mCharacterAnimationController.SetCharacterAnimSpeed(GameCharacterAnimType.Race_Jump, 1f);
	}
	
	/// <summary>
	/// Receives tweened heights and clamps them to [0, 100] before SetPonyRootTransform uses them.
	/// </summary>
	private void OnItweenJumpHeihtValue(float pValue) {
		mContactPointY = pValue;
		mContactPointY = Mathf.Clamp(mContactPointY, 0f, 100f);
	}
	
	/// <summary>
	/// Runs once a second while movement is allowed. It adds 1 to the target unless in an
	/// interaction jump, slowed or over, then clamps it, so after E or a collision the target
	/// recovers quickly: 0.5 → 1.5 → 1.8. Fastest lines show in colour 1 only when the target
	/// equals max and no sprint effect is on. The run line shows at a target of 1 or more.
	/// Animation speed is speed × 1.1, floored at 0.9: 1.8 gives 1.98.
	/// </summary>
	private IEnumerator PonySpeedAutoReduce() {
		while (mIsCanMove) {
			if (!IsInteractionJumpUp && !IsGameOver && !mIsLimitSpeed) {
				mPonyTempSpeed += 1;
			}
			mPonyTempSpeed = Mathf.Clamp(mPonyTempSpeed, mMinPonySpeed, mMaxPonySpeed);
			if (!IsOpenFastestEffect) {
				if (mPonyTempSpeed == mMaxPonySpeed) {
					if (!IsRunFastestLineOn) {
						mSprintLineController.SetCurUseColor(1);
						mSprintLineController.StartOrStopUvChange(true);
						mSprintSpeedLineController.SetCurUseColor(1);
						mSprintSpeedLineController.StartOrStopUvChange(true);
						IsRunFastestLineOn = true;
					}
					mSprintLineController.SetUvChangeSpeed(mPonySpeedValue * 1.5f);
					mSprintSpeedLineController.SetUvChangeSpeed(mPonySpeedValue * 1.5f);
				} else if (IsRunFastestLineOn) {
					mSprintLineController.StartOrStopUvChange(false);
					mSprintSpeedLineController.StartOrStopUvChange(false);
					IsRunFastestLineOn = false;
				}
			}
			if (mPonyTempSpeed >= 1f) {
				if (!IsRunSpeedLineOn) {
					mRunSpeedLineController.StartOrStopUvChange(true);
					IsRunSpeedLineOn = true;
				}
				mRunSpeedLineController.SetUvChangeSpeed(mPonySpeedValue * 1.5f);
			} else if (IsRunSpeedLineOn) {
				mRunSpeedLineController.StartOrStopUvChange(false);
				IsRunSpeedLineOn = false;
			}
			mAnimationSpeed = Mathf.Clamp(mPonySpeedValue * 1.1f, 0.9f, Mathf.Infinity);
			mCharacterAnimationController.SetCharacterAnimSpeed(GameCharacterAnimType.Race_Run, mAnimationSpeed);
			yield return new WaitForSeconds(1f);
		}
	}
	
	/// <summary>
	/// Every 0.1 s, each role's rank counts the other roles with smaller z, meaning further along
	/// the track. For example, with the player at −50 and AIs at −60 and −40, the player is rank 1
	/// and shows race_rank_2. Ties share a rank. AI ranks go to their controllers at index i+1. The
	/// sprite changes only when the rank differs from mRanking, which is updated after the wait.
	/// </summary>
	private IEnumerator PonyRankingChange() {
		int[] pRankings = new int[mAnimFlowRoles.Length];
		while (!IsGameOver) {
			for (int i = 0; i < mAnimFlowRoles.Length; i++) {
				for (int j = 0; j < mAnimFlowRoles.Length; j++) {
					if (i == j) {
						continue;
					}
					float pFirstPos = mAnimFlowRoles[i].RoleObject.transform.position.z;
					float pSecondPos = mAnimFlowRoles[j].RoleObject.transform.position.z;
					if (pFirstPos > pSecondPos) {
						pRankings[i]++;
					}
				}
			}
			for (int i = 0; i < mAiControllers.Length; i++) {
				mAiControllers[i].mRankingvalue = pRankings[i + 1];
			}
			switch (pRankings[0]) {
			case 0:
				if (pRankings[0] != mRanking) {
					mRankSprite.spriteName = "race_rank_1";
				}
				break;
			case 1:
				if (pRankings[0] != mRanking) {
					mRankSprite.spriteName = "race_rank_2";
				}
				break;
			case 2:
				if (pRankings[0] != mRanking) {
					mRankSprite.spriteName = "race_rank_3";
				}
				break;
			}
			yield return new WaitForSeconds(0.1f);
			mRanking = pRankings[0];
			for (int i = 0; i < pRankings.Length; i++) {
				pRankings[i] = 0;
			}
		}
	}
	
	//$$CodeGen_Code CodePosition="Pony-Mem Defines"
	#region Memory Defines
	
	private Transform mCharacterParentTrans;
	private Transform mSceneRotTrans;
	
	public GameObject mDollPrefab;
	
	private TallenorSceneObjectShadow mCharacterShadow;
	
	private TallenorRoleIdleAnimationPlayer mCharacterAnimationPlayer;
	private GameAnimPlayerController mCharacterAnimationController;
	
	// dress the pony;
	private TallenorDressController mDressController;
	
	private CapsuleCollider		mCharacterCapsuleCollider;
	
	/// <summary>
	/// Index 0 is the player and 1..n are AI dolls; PonyRankingChange compares their z positions.
	/// </summary>
	private TallenorAnimationFlowRole[] mAnimFlowRoles;
	
	/// <summary>
	/// Yaw kick in degrees applied on each lane change.
	/// </summary>
	private const float mChangeLineRot = 60;
	
	private TallenorAnimationFlowRole[] mAIAnimRoles;
	
	// UI
	private UILabel		mStarLabel;
	private UISprite	mRankSprite;
	private Transform	mDistancePointTrans;
	
	private Vector3									mMainCameraOriginPos;
	private Quaternion								mMainCameraOriginRotation;
	
	private GameScreenshotCapture					mGameScreenshotCapture = null;
	private bool									mIsScreenshotCapturing = false;
	
	private UISprite mCountDownSprite;
	private UIPlayTween mCountDownPlayTween;
	private GameObject mGrayUiBg;
	
	private float mLimitWidth;
	
	private UILabel mFinalGiftLabel;
	private UILabel mFinalStarLabel;
	private UILabel mFinalTimeLabel;
	private UISprite mFinalRankSprite;
	
	private GameObject mStateUiObj;
	private GameObject mFinalSureUiObj;
	private GameObject mFinalCloseUiObj;
	private GameObject mNewRecordObj;
	
	private GameObject mSystemUiObj;
	
	/// <summary>
	/// True during PonyCollideWood's two seconds. It blocks PlayUpdate's speed easing and jumps,
	/// and scales PonyRunFaster's boost by 0.6.
	/// </summary>
	private bool mIsLimitSpeed = false;
	
	private bool mInteractionIsProcessing = false;
	
	/// <summary>
	/// Current camera pose for InitCamera: 0, 1 or 2.
	/// </summary>
	private int mCameraPosIndex = 0;
	/// <summary>
	/// True while a PonyCanSprint window is open, letting PonyRunFaster trigger the sprint branch.
	/// </summary>
	private bool mIsCanSprint = false;
	
	private GameTrackPoints mGameTrack;
	private ObjOnPathData mPathData;
	/// <summary>
	/// Index of the last passed track point. CheckCrossedDistance maps it onto the progress bar.
	/// </summary>
	private int mCurTrackIndex;
	
	private int mCurJumpTimes = 0;
	[SerializeField]
	private GameSceneContentInteraction[] mSceneInteractions;
	
	private bool mIsCanMove = false;
	
	/// <summary>
	/// World y for the root, taken from the ground linecast or from height tweens during flights
	/// and interaction jumps.
	/// </summary>
	private float mContactPointY;
	
	private GameSceneContentInteractionJump mCurInteractionJump;

	private GameRaceSpeedLineController mRunSpeedLineController;
	private GameRaceSpeedLineController mSprintSpeedLineController;
	private GameRaceSpeedLineController mSprintLineController;
	private GameObject mEndLineObj;
	
	private GameObject mMagnetColliderObj;
	private GameObject mMagnetParent;
	private GameRaceSpeedLineController mMagnetEffctLineController;
	
	private GameObject mShieldObj;
	
	private GameAIPlayerController[] mAiControllers;
	
	private PonyTrackState mPonyTrackState = PonyTrackState.Center;
	private float mCharacterTransEulY = 0;
	private float mTempCharacterTransEulY = 0;
	
	private SkinnedMeshRenderer mWingRender;
	
	private GameGetPropEffectController mGetCoinEffectController;
	private GameGetPropEffectController mGetFlyEffectController;
	private SkinnedMeshRenderer[] mMeshRenders;
	
	private GameObject mTeachParentObj;
	private bool mHaveEnteredRace;
	private GameObject mTipLeftUIObj;
	private GameObject mTipRightUIObj;
	private GameObject mTipUpUIObj;
	private GameObject mTipBottomUIObj;
	/// <summary>
	/// Direction of the current drag: 1 left, 2 right, 3 up, 0 none.
	/// </summary>
	private int mOperationIndex;
	/// <summary>
	/// Direction the current tutorial tip requires; 4 means the bottom tip, which ends by click.
	/// </summary>
	private int mNeedOperaIndex;
	/// <summary>
	/// Matching drag updates seen for the current tip; the second one completes it.
	/// </summary>
	private int mNeedWorkLimitNum;
	/// <summary>
	/// Set while a tutorial tip is showing, so the back and pause paths do not open the pause panel
	/// over it.
	/// </summary>
	private bool mIsLimitSysUI;
	private GameObject mBottomTipShieldObj;
	private GameObject mBottomBgObj;
	private UIPlayTween mPlayTweenStarParent;
	private GameUIEffectController mEffectController;
	private ParticleSystem mAddScoreParticle;
	private float mCameraClipRecord;
	private UIPlayTween mTimeCutUIPlayTween;
	private Transform mCameraFocusTrans;
	private Transform mCameraMoveTrans;
	/// <summary>
	/// Toggles after each one-shot effect so consecutive one-shots alternate between two audio
	/// sources.
	/// </summary>
	private bool mIsChangeAudioSouce;
	
	/// <summary>
	/// Replaced in TimeCountDown by width / 29.
	/// </summary>
	private float mPointUiMoveSpeed = 20f;
	/// <summary>
	/// Actual speed passed to the track each fixed step and used for line and animation speeds.
	/// </summary>
	private float mPonySpeedValue = 0.5f;
	/// <summary>
	/// Target speed that events set and PonySpeedAutoReduce clamps to [mMinPonySpeed,
	/// mMaxPonySpeed] each second.
	/// </summary>
	private float mPonyTempSpeed = 1f;
	private bool mIsCanRunFaster = true;
	/// <summary>
	/// Easing rate in PlayUpdate. GameOverEffect sets it to 1.3 and InteractionJumpActive to 25.
	/// </summary>
	private float mPonyAcceleration = 5f;
	/// <summary>
	/// 1.2 during the first-time tutorial, set back to 1.8 in SetTipAllFinished.
	/// </summary>
	private float mMaxPonySpeed = 1.8f;
	private float mMinPonySpeed = 0.5f;
	/// <summary>
	/// Maximum manual jumps in progress at once.
	/// </summary>
	private int mJumpLimitTime = 1;
	public float mAnimationSpeed = 1f;
	/// <summary>
	/// Enables AI creation, dressing, ranking and markers throughout the flow.
	/// </summary>
	private bool mIsShouldAddAiPlayers = true;
	private float mMinDragDis = 15f;
	/// <summary>
	/// Gate for drag steering. It is cleared at race start for first-timers and opened by tutorial
	/// triggers.
	/// </summary>
	private bool mIsCanDrag = true;
	
	//$$CodeGen_Code CodePosition="Pony-Mem Defines-Auido"
	public AudioClip	mTimeCutAudio;
	
	public AudioClip	mGetCoinAudio;
	
	public AudioClip	mGetFlyPropAudio;
	
	public AudioClip	mGetPropAudio;
	
	public AudioClip	mCollideObstacleAudio;
	
	public AudioClip	mJumpAudio;
	
	public AudioClip	mCrouchAudio;
	
	public AudioClip	mCollideEndAudio;
	
	public AudioClip	mScoreAddingAudio;
	
	public AudioClip	mFontUIFallEffectAudio;
	
	public AudioClip	mShowSysUIAudio;

	public AudioClip	mWinPersonAudio;

	public AudioClip	mLosePersonAudio;

	private UIAtlas mUnloadAtlas;
	private UIAtlas mUnloadRaceAtlas;
	private UITexture[] mUITextures;
	
	//$$CodeGen_Code CodePosition="Pony-Mem Defines-DataBuffer"
	private Dictionary<GameAudioClipType, AudioClip> mRaceAudioClipDatas;
	
	//$$CodeGen_Code CodePosition="Pony-Resources"
	public GameObject mFireWorkPrefab;
	public GameObject mCongratulationPrefab;
	
	//$$CodeGen_Code CodePosition="Pony-Study"
	private int mGetStarNum
	{
		// Coins collected this run; it is reset in SwitchToRaceFlow and converted into score and
		// gifts on the results panel.
		get;
		set;
	}
	
	//$$CodeGen_Code AccessModifier="Private" MemberType="Property" PropertyType="Integer" HeadComment="" PropertyName="TempGoldNum"
	private int mTempGoldNum
	{
		get;
		set;
	}
	
	//$$CodeGen_Code AccessModifier="Private" MemberType="Property" PropertyType="Integer" HeadComment="" PropertyName="Ranking"
	private int mRanking
	{
		// Player's last published rank, where 0 is first place. It decides the win or lose
		// sequence and result sprite.
		get;
		set;
	}
	
	//$$CodeGen_Code AccessModifier="Private" MemberType="Property" PropertyType="Integer" HeadComment="" PropertyName="GetScoreValue"
	private int mGetScoreValue
	{
		// Score shown on the results panel while it counts up toward the coin total.
		get;
		set;
	}
	
	//$$CodeGen_Code AccessModifier="Private" MemberType="Property" PropertyType="Integer" HeadComment="" PropertyName="GetGiftValue"
	private int mGetGiftValue
	{
		get;
		set;
	}
	
	//$$CodeGen_Code AccessModifier="Private" MemberType="Property" PropertyType="Integer" HeadComment="" PropertyName="FinalTimeValue"
	private int mFinalTimeValue
	{
		// Whole seconds elapsed in the race, counted by PonyUsedTimeAutoAdd.
		get;
		set;
	}
	
	//$$CodeGen_Code AccessModifier="Private" MemberType="Property" PropertyType="Integer" HeadComment="" PropertyName="GetObstacleNum"
	private int mGetObstacleNum
	{
		get;
		set;
	}
	
	//$$CodeGen_Code AccessModifier="Private" MemberType="Property" PropertyType="Integer" HeadComment="" PropertyName="CurScoreNum"
	private int mCurScoreNum
	{
		get;
		set;
	}
	
	//$$CodeGen_Code AccessModifier="Private" MemberType="Property" PropertyType="Boolean" HeadComment="" PropertyName="isRunFaster"
	private bool isRunFaster
	{
		// True during the opening sprint window; PonyRunFaster then jumps straight to max speed.
		get;
		set;
	}
	
	//$$CodeGen_Code AccessModifier="Private" MemberType="Property" PropertyType="Float" HeadComment="" PropertyName="FactorValue"
	private float mFactorValue
	{
		get;
		set;
	}
	
	//$$CodeGen_Code AccessModifier="Private" MemberType="Property" PropertyType="Float" HeadComment="" PropertyName="TempSpeedValue"
	private float TempSpeedValue
	{
		get;
		set;
	}
	
	//$$CodeGen_Code AccessModifier="Private" MemberType="Property" PropertyType="Boolean" HeadComment="" PropertyName="IsInteractionJumpUp"
	private bool IsInteractionJumpUp
	{
		// Set during flights and interaction jumps. It blocks manual jumps and boosts, and skips
		// the ground cast.
		get;
		set;
	}
	
	//$$CodeGen_Code AccessModifier="Private" MemberType="Property" PropertyType="Boolean" HeadComment="" PropertyName="IsJumpUp"
	private bool IsJumpUp
	{
		get;
		set;
	}
	
	//$$CodeGen_Code AccessModifier="Private" MemberType="Property" PropertyType="Boolean" HeadComment="" PropertyName="IsCrouch"
	private bool IsCrouch
	{
		get;
		set;
	}
	
	//$$CodeGen_Code AccessModifier="Private" MemberType="Property" PropertyType="Boolean" HeadComment="" PropertyName="IsJumpUpLimit"
	private bool IsJumpUpLimit
	{
		get;
		set;
	}

	//$$CodeGen_Code AccessModifier="Private" MemberType="Property" PropertyType="Boolean" HeadComment="" PropertyName="IsGameOver"
	private bool IsGameOver
	{
		// Set by the end line. It ends the timer, ranking and distance coroutines and blocks lane
		// changes, jumps and boosts.
		get;
		set;
	}
	
	//$$CodeGen_Code AccessModifier="Private" MemberType="Property" PropertyType="Boolean" HeadComment="" PropertyName="IsRunSpeedLineOn"
	private bool IsRunSpeedLineOn
	{
		get;
		set;
	}
	
	//$$CodeGen_Code AccessModifier="Private" MemberType="Property" PropertyType="Boolean" HeadComment="" PropertyName="IsRunFastestLineOn"
	private bool IsRunFastestLineOn
	{
		get;
		set;
	}
	
	//$$CodeGen_Code AccessModifier="Private" MemberType="Property" PropertyType="Boolean" HeadComment="" PropertyName="IsOpenFastestEffect"
	private bool IsOpenFastestEffect
	{
		get;
		set;
	}

	//$$CodeGen_Code AccessModifier="Private" MemberType="Property" PropertyType="Boolean" HeadComment="" PropertyName="IsHaveShield"
	private bool IsHaveShield
	{
		get;
		set;
	}
	
	//$$CodeGen_Code AccessModifier="Private" MemberType="Property" PropertyType="Boolean" HeadComment="" PropertyName="IsHaveSprint"
	private bool IsHaveSprint
	{
		get;
		set;
	}
	
	//$$CodeGen_Code AccessModifier="Private" MemberType="Property" PropertyType="Boolean" HeadComment="" PropertyName="IsHaveFly"
	private bool IsHaveFly
	{
		get;
		set;
	}
	
	//$$CodeGen_Code AccessModifier="Private" MemberType="Property" PropertyType="Boolean" HeadComment="" PropertyName="IsDrag"
	private bool IsDrag
	{
		// Set once a drag has been acted on, so the rest of that gesture does nothing; gesture end
		// clears it.
		get;
		set;
	}
	
	//$$CodeGen_Code AccessModifier="Private" MemberType="Property" PropertyType="Boolean" HeadComment="" PropertyName="IsAddGiftNum"
	private bool mIsAddGiftNum
	{
		// True while a gift effect runs; EndStateFlow waits for it before showing the buttons.
		get;
		set;
	}
	
	//$$CodeGen_Code AccessModifier="Private" MemberType="Property" PropertyType="Boolean" HeadComment="" PropertyName="isCantPause"
	private bool isCantPause
	{
		// Set when the finish slowdown ends, so ShowSystemUIs refuses to open the pause panel
		// during results.
		get;
		set;
	}
	
	//$$CodeGen_Code AccessModifier="Public" MemberType="Coroutine" HeadComment="" FunctionName="EndStateFlow"
	private IEnumerator EndStateFlow() {
		// Opens the results panel in SwitchMode, so race input stays off. FactorChange fills time
		// and rank. After the pop-in and rank-sprite animation, first place counts the score up
		// and then adds mGetStarNum / 25 feed gifts; integer division makes 60 coins give 2. The
		// method waits for any gift animation, reveals Next and Close, and switches to StateFlow
		// after 0.51 s.
		mPlayStatus = PlayStatus.SwitchMode;
		mStateUiObj.SetActive(true);
		mGrayUiBg.SetActive(true);
		FactorChange(true);
		
		iTween.ScaleFrom(mStateUiObj, iTween.Hash("scale", Vector3.one * .01f, "time", .8f, "easetype", iTween.EaseType.easeOutElastic));
		
		yield return new WaitForSeconds(0.8f);
		
		mCharacterAnimationController.PlayCharacterAnim(GameCharacterAnimType.Common_Idle, WrapMode.Loop);

		mFinalRankSprite.gameObject.SetActive(true);
		iTween.ScaleFrom(mFinalRankSprite.gameObject, iTween.Hash("scale", Vector3.one * 3f, "time", .3f, "easetype", iTween.EaseType.easeOutBack));
		yield return new WaitForSeconds(0.2f);
		PlayEffectAudio(GameAudioClipType.Race_FontUIFallEffectAudio, false, true, 1f);
		
		yield return new WaitForEndOfFrame();
		
		if (mRanking == 0 ) {
			yield return StartCoroutine(GetChampionEffect());
			int giftCount = mGetStarNum/25;
			mData.AddFeedGiftCount (giftCount);
		}
		
		yield return new WaitForEndOfFrame();
		
		while (mIsAddGiftNum) {
			yield return new WaitForEndOfFrame();
		}
		
		mFinalSureUiObj.SetActive(true);
		iTween.ScaleFrom(mFinalSureUiObj, iTween.Hash("scale", Vector3.one * .01f, "time", .5f, "easetype", iTween.EaseType.easeOutElastic));
		mFinalCloseUiObj.SetActive(true);
		iTween.ScaleFrom(mFinalCloseUiObj, iTween.Hash("scale", Vector3.one * .01f, "time", .5f, "easetype", iTween.EaseType.easeOutElastic));
		
		yield return new WaitForSeconds(0.51f);
		
		mPlayStatus = PlayStatus.StateFlow;
	}
	
	/// <summary>
	/// iTween-style callback that displays a score value. It starts a gift effect only when the
	/// value changes onto a positive multiple of 25.
	/// </summary>
	private void ItweenStarValueChange(int pValue) {
		bool isAdded = mGetScoreValue != pValue;
		mGetScoreValue = pValue;
		mFinalStarLabel.text = mGetScoreValue.ToString ();
		
		if (isAdded && mGetScoreValue > 0 && mGetScoreValue%25 == 0) {
			mIsAddGiftNum = true;
			StartCoroutine(GetGiftEffect());
		}
	}
	
	//$$CodeGen_Code AccessModifier="Public" MemberType="Coroutine" HeadComment="" FunctionName="GetChampionEffect"
	private IEnumerator GetChampionEffect() {
		
		// Counts the displayed score up by 1 every 0.03 s to the coin total while a looping sound
		// plays, then stops it. For example, 60 coins take about 1.8 s and start gift effects at
		// 25 and 50.
		PlayEffectAudio(GameAudioClipType.Race_ScoreAddingAudio, true, false, 1f);
		while (mGetScoreValue < mGetStarNum) {
			mGetScoreValue += 1;
			
			mFinalStarLabel.text = mGetScoreValue.ToString ();
			
			if (mGetScoreValue > 0 && mGetScoreValue%25 == 0) {
				mIsAddGiftNum = true;
				StartCoroutine(GetGiftEffect());
			}
			yield return new WaitForSeconds(0.03f);
		}
		
		StopEffectAudio();
	}
	
	//$$CodeGen_Code AccessModifier="Public" MemberType="Coroutine" HeadComment="" FunctionName="GetGiftEffect"
	private IEnumerator GetGiftEffect() {
		
		// Plays the UI effect and waits for its duration, then plays the sound and particles and
		// adds one gift to the label. Clearing mIsAddGiftNum lets EndStateFlow continue.
		mEffectController.PlayTargetEffect();
		
		yield return new WaitForSeconds(mEffectController.durationTime);
		
		PlayEffectAudio(GameAudioClipType.Race_FontUIFallEffectAudio, false, true, 1f);
		mAddScoreParticle.Play();
		
		yield return new WaitForSeconds(0.1f);
		
		mGetGiftValue += 1;
		
		mFinalGiftLabel.text = mGetGiftValue.ToString();
		mIsAddGiftNum = false;
	}
	
	//$$CodeGen_Code AccessModifier="Private" MemberType="Function" NoBaseFunctionCall="True" HeadComment="" ReturnType="Void" FunctionName="FactorChange" Parameters="Boolean,isSetFactor = false"
	private void FactorChange(bool isSetFactor = false) {		
		
		// Formats seconds as mm:ss: 125 s gives minute 2, second 5, shown as "02:05".
		int minute = mFinalTimeValue / 60;
		int second = mFinalTimeValue % 60;
		mFinalTimeLabel.text = string.Format ("{0:D2}:{1:D2}", minute, second);
		

		
		mFinalStarLabel.text = "0";
		mFinalGiftLabel.text = "0";
		mGetGiftValue = 0;
		// Rank sprites come from localization keys, so the sprite name depends on the active
		// language.
		switch (mRanking) {
		case 0:
			mFinalRankSprite.spriteName = Localization.Get("txt_race_win");
			break;
		default:
			mFinalRankSprite.spriteName = Localization.Get("txt_race_lose");
			break;
		}
		mFinalRankSprite.MakePixelPerfect();
		
		// The winner's labels stay at 0 for GetChampionEffect to count up; other ranks show the
		// coin count at once with 0 gifts.
		if (mRanking != 0 ) {

			mFinalStarLabel.text = mGetStarNum.ToString();
			

			mFinalGiftLabel.text = mGetGiftValue.ToString();
		}
	}

	/// <summary>
	/// Compares against the stored record. Only the first call, when no record exists, writes the
	/// value and returns true.
	/// </summary>
	private bool CheckScoreIsNewRecord(float pCurValue) {
		if (PlayerPrefs.HasKey("RaceScoreRecord")) {
			float scoreRecord = PlayerPrefs.GetFloat("RaceScoreRecord");
			if (pCurValue > scoreRecord) {
				return true;
			} else {
				return false;
			}
		} else {
			PlayerPrefs.SetFloat("RaceScoreRecord", pCurValue);
			return true;
		}
	}
	
	//$$CodeGen_Code AccessModifier="Private" MemberType="Function" NoBaseFunctionCall="True" HeadComment="" ReturnType="Void" FunctionName="CreateCompletePaperEffectObjs" Parameters=""
	private void CreateCompletePaperEffectObjs() {
		// Spawns the confetti prefab under the Top object with a reset transform. Its layer is
		// copied from the parent because reparenting alone does not change a GameObject's layer.
		Transform pTargetMakeTop = GameObject.Find("Top").transform;
		GameObject curObj = Instantiate(mCongratulationPrefab) as GameObject;
		curObj.transform.parent = pTargetMakeTop;
		curObj.transform.localPosition = Vector3.zero;
		curObj.transform.localEulerAngles = Vector3.zero;
		curObj.transform.localScale = Vector3.one;
		curObj.layer = pTargetMakeTop.gameObject.layer;
	}
	
	//$$CodeGen_Code AccessModifier="Private" MemberType="Function" NoBaseFunctionCall="True" HeadComment="" ReturnType="Void" FunctionName="CreateCompleteFireworkEffectObjs" Parameters=""
	private void CreateCompleteFireworkEffectObjs() {
		// Same as the confetti method, but spawns the firework prefab under the Bottom object.
		Transform pTargetMakeBottom = GameObject.Find("Bottom").transform;
		GameObject curObj = Instantiate(mFireWorkPrefab) as GameObject;
		curObj.transform.parent = pTargetMakeBottom;
		curObj.transform.localPosition = Vector3.zero;
		curObj.transform.localEulerAngles = Vector3.zero;
		curObj.transform.localScale = Vector3.one;
		curObj.layer = pTargetMakeBottom.gameObject.layer;
	}
	#endregion
	
	//$$CodeGen_Code CodePosition="Interaction & State"
	#region Interaction & State

	//$$CodeGen_Code AccessModifier="Private" MemberType="Function" NoBaseFunctionCall="False" HeadComment="" ReturnType="Void" FunctionName="OnSceneInteractionFinished" Parameters="GameSceneContentInteraction,pInteraction,Boolean,pInterrupted"
	private void OnSceneInteractionFnished(GameSceneContentInteraction pInteraction, bool pInterrupted) {
		//$$CodeGen_Code CodePosition="Deal With Interaction Finished-Post-End"
		if (mPlayStatus != PlayStatus.RaceFlow) {
			return;
		}
	}
	
	//$$CodeGen_Code AccessModifier="Private" MemberType="Function" NoBaseFunctionCall="True" HeadComment="" ReturnType="Void" FunctionName="ShowSystemUIs" Parameters=""
	private void ShowSystemUIs() {
		// Ignored once isCantPause is set. Opening pauses audio, shows the gray background and
		// scales the panel from 0.01 to 1 over 0.5 s with time scale ignored. Time is then frozen,
		// and any running resume countdown is stopped. Closing scales the panel back down. Both
		// directions finish in ShowSystemUisComplete, and IsSystemUIsChanging stays true in
		// between so callers cannot retrigger.
		if (isCantPause) {
			return;
		}
		IsSystemUIsChanging = true;
		PlayEffectAudio(GameAudioClipType.Race_ShowSysUIAudio, false, true, 1f);
		if (IsSystemUIOnOff) {
			PauseAnimFlowAudio(true);
			mGrayUiBg.SetActive(true);
			mSystemUiObj.transform.localScale = Vector3.one * .01f;
			mSystemUiObj.SetActive(true);
			iTween.ScaleTo(mSystemUiObj, iTween.Hash("scale", Vector3.one, "time", .5f, "easetype", iTween.EaseType.easeOutElastic, "oncomplete", "ShowSystemUisComplete", "oncompletetarget", gameObject, "oncompleteparams", true, "ignoretimescale", true));
			Time.timeScale = 0f;
			StopCoroutine("PauseTimeCut");
		} else {
			mSystemUiObj.transform.localScale = Vector3.one;
			iTween.ScaleTo(mSystemUiObj, iTween.Hash("scale", Vector3.one * .01f, "time", .5f, "easetype", iTween.EaseType.easeInBack, "oncomplete", "ShowSystemUisComplete", "oncompletetarget", gameObject, "oncompleteparams", false, "ignoretimescale", true));
		}
	}
	
	//$$CodeGen_Code AccessModifier="Private" MemberType="Function" NoBaseFunctionCall="True" HeadComment="" ReturnType="Void" FunctionName="ShowSystemUisComplete" Parameters="Boolean,pIsPauseOrResume = false"
	private void ShowSystemUisComplete(bool pIsPauseOrResume = false) {
		// After a close in RaceFlow, the game resumes through the PauseTimeCut countdown with time
		// still frozen. In other phases time resumes at once. PauseTimeCut is started by name so
		// ShowSystemUIs can stop it if the panel reopens. With IsShouldGoMapScene set, either
		// direction clears the countdown sprite, restores time and leaves for Main.
		if (!pIsPauseOrResume) {
			mSystemUiObj.SetActive(false);
			mGrayUiBg.SetActive(false);
			if (mPlayStatus == PlayStatus.RaceFlow) {
				StartCoroutine("PauseTimeCut");
			} else {
				Time.timeScale = 1f;
				if (!IsShouldGoMapScene) {
					PauseAnimFlowAudio(false);
				}
			}
		}
		IsSystemUIsChanging = false;
		if (IsShouldGoMapScene) {
			TimeCountChange(string.Empty, 0.5f);
			Time.timeScale = 1f;
			GameMainController.SharedController.WillSwitchNextScene(GameSceneId.Main);
			PlayEnd();
		}
	}
	
	//$$CodeGen_Code AccessModifier="Private" MemberType="Coroutine" HeadComment="" FunctionName="PauseTimeCut"
	private IEnumerator PauseTimeCut() {
		// Waits on RealTime because timeScale is 0 here and WaitForSeconds would not advance. It
		// shows 3, 2 and 1 for 0.7 s each and go for 0.52 s, about 2.62 s in all, before time and
		// audio resume.
		TimeCountChange("race_time_3", .5f);
		float pTimeDuration = RealTime.time + 0.7f;
		while(RealTime.time < pTimeDuration) {
			yield return new WaitForEndOfFrame();
		}

		TimeCountChange("race_time_2", .5f);
		pTimeDuration = RealTime.time + 0.7f;
		while(RealTime.time < pTimeDuration) {
			yield return new WaitForEndOfFrame();
		}

		TimeCountChange("race_time_1", .5f);
		pTimeDuration = RealTime.time + 0.7f;
		while(RealTime.time < pTimeDuration) {
			yield return new WaitForEndOfFrame();
		}

		TimeCountChange("race_time_go", .5f);
		pTimeDuration = RealTime.time + 0.52f;
		while(RealTime.time < pTimeDuration) {
			yield return new WaitForEndOfFrame();
		}

		Time.timeScale = 1f;
		if (!IsShouldGoMapScene) {
			PauseAnimFlowAudio(false);
		}
	}
	
	//$$CodeGen_Code AccessModifier="Private" MemberType="Property" PropertyType="Boolean" HeadComment="" PropertyName="IsSystemUIsChanging"
	private bool IsSystemUIsChanging
	{
		// True from ShowSystemUIs until its tween's completion callback. The back, button and
		// pause handlers check it.
		get;
		set;
	}
	
	//$$CodeGen_Code AccessModifier="Private" MemberType="Property" PropertyType="Boolean" HeadComment="" PropertyName="IsSystemUIOnOff"
	private bool IsSystemUIOnOff
	{
		// Desired panel state, flipped or set by callers before ShowSystemUIs reads it.
		get;
		set;
	}
	
	//$$CodeGen_Code AccessModifier="Private" MemberType="Property" PropertyType="Boolean" HeadComment="" PropertyName="IsShouldGoMapScene"
	private bool IsShouldGoMapScene
	{
		// Set by Race_Back so the scene switch waits until the panel's close tween completes.
		get;
		set;
	}
	
	/// <summary>
	/// On return from the background, opens the pause panel during the countdown or race when
	/// nothing blocks it. When isCantPause is set the checks also pass, but ShowSystemUIs then
	/// returns at once.
	/// </summary>
	private void OnApplicationPause(bool pIsPaused) {
		if (!pIsPaused) {
			Debug.LogWarning (mPlayStatus + " sss " + isCantPause);
			if (mPlayStatus != PlayStatus.CountDownFlow && mPlayStatus != PlayStatus.RaceFlow && !isCantPause) {
				return; 
			}
			Debug.LogWarning ("pppppppppp");
			if (!mIsLimitSysUI && !IsSystemUIsChanging && !IsSystemUIOnOff) {
				IsSystemUIOnOff = true;
				ShowSystemUIs();
			}
		}	
	}
	
	/// <summary>
	/// Tests only that the key exists; the stored value is never read.
	/// </summary>
	private bool CheckHavaEnteredRace() {
		if (PlayerPrefs.HasKey ("HaveEnteredRace")) {
			return true;
		}
		return false;
	}

	
	/// <summary>
	/// Fades only when started from the results phase. It sets CountDownFlow before InitCamera so
	/// that method's phase guard passes and pose 0 applies, then reruns the countdown.
	/// </summary>
	private IEnumerator RestartRace() {
		bool isFading = mPlayStatus == PlayStatus.StateFlow;
		mPlayStatus = PlayStatus.SwitchMode;
		if (isFading) {
			isFading = true;
			yield return StartCoroutine(mGameMainController.MainScreenMask.FadeMask(Color.white, 1f));
		}
		
		if (isFading) {
			mGameMainController.ScreenFadeMask(new Color(1f, 1f, 1f, 0f), 1f);
		}
		
		mPlayStatus = PlayStatus.CountDownFlow;
		InitCamera(true, 0);
		StartCoroutine(TimeCountDown());
	}
	
	private void ResetRaceDatas() {

	}
	
	/// <summary>
	/// Tells each AI controller to end its run.
	/// </summary>
	private void ClearAiPlayers() {
		foreach (GameAIPlayerController aiController in mAiControllers) {
			aiController.SetAiEnd();
		}
	}
	
	/// <summary>
	/// Builds each AI with a root at the player root facing −180 and a rotate parent 0.7 up in a
	/// lane: AI 0 on the left at −2.2, the others on the right at 2.2. A trigger box 6 units along
	/// local +z, which this heading turns into the track's forward −z, is tagged AIPlayerRoot. The
	/// doll gets the player's capsule and a gravity-free Rigidbody and is tagged AIPlayer. It
	/// registers in mAIAnimRoles for cleanup and in mAnimFlowRoles[i+1] for ranking, and its wing
	/// children are hidden.
	/// </summary>
	private void CreateAiPlayers(int pAiNum) {
		
		mAIAnimRoles = new TallenorAnimationFlowRole[pAiNum];
		mAiControllers = new GameAIPlayerController[pAiNum];
		for (int i = 0; i < pAiNum; i++) {
			GameObject curAiRoot = new GameObject("AI_Pony_Root_" + i.ToString());
			Vector3 tempPos = Vector3.zero;
			if (i >= 1) {
				tempPos = new Vector3(2.2f, 0.01f, 0);
			} else {
				tempPos = new Vector3(-2.2f, 0.01f, 0);
			}
			curAiRoot.transform.position = mCharacterRootTrans.position;
			curAiRoot.transform.eulerAngles = new Vector3(0f, -180f, 0f);
			
			GameObject curAiParent = new GameObject("AI_RotateParent_" + i.ToString());
			curAiParent.transform.parent = curAiRoot.transform;
			curAiParent.transform.localScale = Vector3.one;
			curAiParent.transform.localPosition = new Vector3(0f, 0.7f, 0f) + tempPos;
			curAiParent.transform.localEulerAngles = Vector3.zero;
			
			BoxCollider curBoxCollider = curAiParent.AddComponent<BoxCollider>();
			curBoxCollider.center = new Vector3(0f, 0.5f, 6f);
			curBoxCollider.size = new Vector3(1f, 2f, 0.1f);
			curBoxCollider.isTrigger = true;
			curAiParent.tag = "AIPlayerRoot";
			
			Rigidbody curRig = curAiParent.AddComponent<Rigidbody>();
			curRig.useGravity = false;
			
			GameObject curAIDoll = Instantiate(mDollPrefab) as GameObject;
			curAIDoll.name = "AI_Character_" + i.ToString();
			curAIDoll.tag = "AIPlayer";
			curAIDoll.transform.parent = curAiParent.transform;
			curAIDoll.transform.localScale = Vector3.one;
			curAIDoll.transform.localPosition = new Vector3(0f, -0.7f, 0f);
			curAIDoll.transform.localEulerAngles = Vector3.zero;
			
			CapsuleCollider curCapsuleCollider = curAIDoll.AddComponent<CapsuleCollider>();
			curCapsuleCollider.center = new Vector3(0f, 0.75f, 0f);
			curCapsuleCollider.isTrigger = true;
			curCapsuleCollider.radius = 0.65f;
			curCapsuleCollider.height = 1.6f;
			
			Rigidbody curDollRig = curAIDoll.AddComponent<Rigidbody>();
			curDollRig.useGravity = false;
			
			mAIAnimRoles [i] = new TallenorAnimationFlowRole(curAIDoll, curAIDoll.name);
			GameAIPlayerController curAiController = curAIDoll.AddComponent<GameAIPlayerController>();
			GameAnimPlayerController curAnimationController = curAIDoll.AddComponent<GameAnimPlayerController>();
			curAiController.InitStoogeTrans(curAiParent.transform, curAiRoot.transform, curAnimationController, i);
			mAiControllers[i] = curAiController;
			mAnimFlowRoles[i + 1] = new TallenorAnimationFlowRole(curAIDoll, mData.CharacterRootBoneName);
			
			foreach (Transform item in curAIDoll.transform) {
				if (item.name.Contains("wing")) {
					item.gameObject.SetActive(false);
				}
			}
		}
	}
	
	/// <summary>
	/// Returns the first dressed renderer whose item category equals categoryName, ignoring case,
	/// in the dictionary's enumeration order. It returns null for an empty name or when nothing
	/// matches.
	/// </summary>
	private SkinnedMeshRenderer FindCurDressedStyleMeshRenderer(string categoryName) {
		if (string.IsNullOrEmpty(categoryName)) {
			return null;
		}

		foreach (KeyValuePair<string, SkinnedMeshRenderer> keyValuePair in mDressController.mDressedSytleItemLinkedRenderers) {
			SkinnedMeshRenderer curRenderer = keyValuePair.Value;
			if (curRenderer != null) {
				TallenorDressStyleCategoryItemData styleItemData = mDressController.GetDressStyleCategoryItemData(curRenderer.gameObject);
				if (styleItemData != null && styleItemData.StyleItemInfo.category.Equals(categoryName, System.StringComparison.OrdinalIgnoreCase)) {
					return curRenderer;
				}
			}
		}
		
		return null;
	}
	#endregion
	#endregion
}
