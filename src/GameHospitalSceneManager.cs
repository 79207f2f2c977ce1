using UnityEngine;
using System.Collections;
using System.Collections.Generic;



[AddComponentMenu("Game/Global/Scene Manager - Hospital")]
public class GameHospitalSceneManager : GameSceneManagerBase
{
	#region -- Member Data --
	/// <summary>
	/// Phase of the scene: drag rotation and the per-frame character turn only run in StateFlow,
	/// and ProcessButtonClick ignores clicks while the phase is None.
	/// </summary>
	private enum PlayStatus
	{
		None,
		PrepareFlow,
		PlayFlow,
		StateFlow,
		SwitchMode
	}
	
	/// <summary>
	/// Starts at None, becomes PlayFlow at the end of SwitchToPrepareFlowMode, and is reset to None
	/// by PlayEnd, CleanContent and the finishing coroutine.
	/// </summary>
	private PlayStatus mPlayStatus;
	private GameData mData;
    /// <summary>
    /// Changed only through SetCurMessionStep, which lets the mission being left tidy up first.
    /// </summary>
    private GameHospitalMessionType mCurMessionType;
    

    // character parameters.
    private Transform mCharacterParentTrans;
    private Transform mSceneRotTrans;
    private TallenorCommon.GlobalCommon.TallenorSceneObjectShadow mCharacterShadow;
    private GameAnimPlayerController mCharacterAnimationController;
    private TallenorCommon.GlobalCommon.TallenorRoleIdleAnimationPlayer mCharacterAnimationPlayer;
    private TallenorCommon.DressOrganization.TallenorDressController mDressController;
    /// <summary>
    /// Single-entry array built in InitContent for the original character and set to null in
    /// CleanContent.
    /// </summary>
    private TallenorCommon.GlobalCommon.TallenorAnimationFlowRole[] mAnimFlowRoles;

    // background parameters.
    private GameObject mTempPonyRole;
    private GameObject mGameBackgroundObj;
    /// <summary>
    /// Camera local pose saved by RecordInitSceneInfos and put back by ResumeInitSceneInfos.
    /// </summary>
    private Vector3 mMainCameraOriginPos;
    private Quaternion mMainCameraOriginRotation;
    private GameScreenshotCapture mGameScreenshotCapture;
    /// <summary>
    /// While true, AllowSceneTouch returns false; OnScreenshotProcessFinished clears it.
    /// </summary>
    private bool mIsScreenshotCapturing;

    // UI parameters
    private GameObject mTrayUIObj;
    /// <summary>
    /// Pool of particle systems reused in turn by PlayTaskCompleteParticleEffect, with
    /// mSmallCurParticleIndex as its cursor.
    /// </summary>
    private ParticleSystem[] mSmallTaskCompleteEffectPars;
    private int mSmallCurParticleIndex;
    private ParticleSystem[] mBigTaskCompleteEffectPars;
    private int mCurBigParticlIndex;
    /// <summary>
    /// Pool for splice-bone effects; mCurSpliceParticleIndex points at the next system to use.
    /// </summary>
    private ParticleSystem[] mSpliceBoneParticlePars;
    private int mCurSpliceParticleIndex;
    private GameObject mShiledButtonsObj;
    private GameObject mRightParentObj;
    private UITexture mBackground;
    private Transform mBackgroundTrans;
    /// <summary>
    /// Fraction of the background height counted as the usable field in InitBackground.
    /// </summary>
    private float mBackgroundEdgeRatio;
    /// <summary>
    /// Three X-ray hit colliders, filled in SwitchToPrepareFlowMode; all but one are hidden per
    /// session.
    /// </summary>
    private GameObject[] mXRayCheckColliderObjs;
    /// <summary>
    /// Three shield-bone sprites matching the colliders by index, filled in InitUI.
    /// </summary>
    private GameObject[] mXRayShiledBoneObjs;
    /// <summary>
    /// Prefab names under Resources, indexed by the random X-ray index 0 to 2, so at least three
    /// entries are needed.
    /// </summary>
    public string[] spliceBoneResName;
    private GameObject mSpliceBoneObj;
    private GameHospitalCureListData mCureListData;
    private GameHospitalXRayController targetXRayController;
    private GameHospitalWoundplastController targetWoundplastController;

    // audio parameters
    public AudioClip mCureListShowAudio;
    public AudioClip mMessionCompleteAudio;
    public AudioClip mClipCollideAudio;
    public AudioClip mInjectionWorkAudio;
    public AudioClip mWashAudion;
    public AudioClip mInPlateAudio;
    public AudioClip mSprayAudio;
    public AudioClip mThermometerAudio;
    public AudioClip mWoundplastWorkAudio;
    public AudioClip mHeartWorkAudio;
    public AudioClip mSpliceBoneAudio;
    public AudioClip mXRayMachineMoveAudio;
    public AudioClip mEatMedcineAudio;
    public AudioClip mXRayFindAudio;
    public AudioClip mSinleCompleteAudio;
    public AudioClip mEatMedcinePersonAudio;
    public AudioClip mSickPersonAudio;
    public AudioClip mSprayPersonAudio;
    public AudioClip mInjectionOrClipPersonAudio;
    public AudioClip mRecoveryPersonAudio;
    public AudioClip mAllCompleteEffectAudio;
    public AudioClip mToolCompletePersonAudio;
    public AudioClip mTapToolAudio;
    /// <summary>
    /// Makes the recovery voice in PlayUpdate play once, the first frame "dress_01" is seen
    /// playing.
    /// </summary>
    private bool mIsAllComplete;


    // system utility parameters
    private float mCameraRotateY;
    private float mCameraLerpY;
    /// <summary>
    /// All UITextures under the UI root; CleanHospitalAssets unloads their textures.
    /// </summary>
    private UITexture[] mUITextures;
    /// <summary>
    /// Atlases whose textures CleanUI unloads: the first sprite's atlas under the UI root and the
    /// check-list sprite's atlas.
    /// </summary>
    private UIAtlas mUnloadAtlas;
    private UIAtlas mUnloadListAtlas;
    private GameObject mCheckListObj;
    /// <summary>
    /// Lookup from clip type to clip, filled in InitContent; a type that is not a key is reported
    /// with a warning and skipped.
    /// </summary>
    private Dictionary<GameAudioClipType, AudioClip> mHospitalAudioClipDatas;
    public GameObject mFireWorkPrefab;
    public GameObject mCongratulationPrefab;
    public GameObject mGetGiftPrefab;
    public GameObject mAllCompleteStrengthPrefab;
    public Material mFaceRedMaterialPrefab;
    /// <summary>
    /// Per-session instance of mFaceRedMaterialPrefab, made in CreatCharacter and exposed by
    /// FaceRedMaterial.
    /// </summary>
    private Material mFaceRedMaterial;
    private UICamera mUICamera;
    private GameFeedGiftEffect giftEffect;
    private GameScrollViewArrawController mTargetArrawController;
    /// <summary>
    /// Flips on every one-shot in PlayEffectAudio, so one-shots alternate between the character's
    /// controller and this object's AudioSource.
    /// </summary>
    private bool mIsChangeAudioSouce;
    /// <summary>
    /// First instance that received a main controller; later instances destroy themselves in the
    /// MainController setter.
    /// </summary>
    private static GameHospitalSceneManager mSharedHospitalController = null;

    #endregion

    /// <summary>
    /// Level loaded by Init; Clean leaves it by loading "Empty".
    /// </summary>
    public string FlyingLevelName = "Hospital";
    public string screenshotCaptureObjectPrefabName = "common_screenshot_capture";
    public string backgroundResourceName = "pony_hospital_bg";

    #region -- Inherited Member Data --

    /// <summary>
    /// After the base setter, the first instance registers as the shared controller and any later
    /// one removes its own component and stops. It then caches the scene transforms and disables
    /// the idle animation player found on the character.
    /// </summary>
    public override TallenorCommon.SceneManagement.ITallenorSceneManagerController MainController
    {
        set
        {
            base.MainController = value;

			if (mGameMainController != null)
			{
                if (mSharedHospitalController != null)
                {
                    GameObject.Destroy(this);
                    return;
                }

                mSharedHospitalController = this;
				mCharacterParentTrans = mGameMainController.SceneCharaterParentTrans;

                mSceneRotTrans = mGameMainController.SceneRootTrans;

                this.mCharacterAnimationPlayer = this.mCharacterTrans.GetComponent<TallenorCommon.GlobalCommon.TallenorRoleIdleAnimationPlayer>();
                if (this.mCharacterAnimationPlayer != null)
                    this.mCharacterAnimationPlayer.enabled = false;
			}
        }
    }

    /// <summary>
    /// Clears CopyDressStartPrepared; SwitchToPrepareFlowMode sets it again after the X-ray variant
    /// is chosen. Then fetches the shared dress controller and game data and loads the level.
    /// </summary>
    protected override void Init()
    {
        base.Init();

        mGameMainController.CopyDressStartPrepared = false;

		mDressController = TallenorCommon.DressOrganization.TallenorDressController.SharedController;
        mData = GameData.SharedData;
        Application.LoadLevel(FlyingLevelName);
    }

    /// <summary>
    /// Holds back scene setup until the dress controller reports all basic dress parts ready, then
    /// defers to the base checks.
    /// </summary>
    protected override bool IsSceneReadyForInitialization
    {
        get
        {
            // The full dress should be loaded completely.
            if (!mDressController.AllBasicDressPrepareIsReady)
            {
                return false;
            }

            return base.IsSceneReadyForInitialization;
        }
    }

    protected override void Clean()
    {
        Application.LoadLevel("Empty");

        base.Clean();
    }

    /// <summary>
    /// Adds UI, Content and Background to the owned element mask, matching the Init and Clean
    /// overrides this class provides for those three.
    /// </summary>
    protected override void InitSceneElementTypes()
    {
        base.InitSceneElementTypes();

        mOwnedSceneElementTypes |= 
            TallenorCommon.SceneManagement.TallenorSceneManagerBase.SceneElementType.UI |
            TallenorCommon.SceneManagement.TallenorSceneManagerBase.SceneElementType.Content |
            TallenorCommon.SceneManagement.TallenorSceneManagerBase.SceneElementType.Background;
    }

    /// <summary>
    /// Saves the camera's local pose before InitContent moves it, so ResumeInitSceneInfos can
    /// restore it.
    /// </summary>
    protected override void RecordInitSceneInfos()
    {
        base.RecordInitSceneInfos();

        mMainCameraOriginPos = mMainCamera.transform.localPosition;
        mMainCameraOriginRotation = mMainCamera.transform.localRotation;


    }

    /// <summary>
    /// Restores the saved pose and resets scale to one, which was not recorded; a null camera skips
    /// the restore.
    /// </summary>
    protected override void ResumeInitSceneInfos()
    {
        if (mMainCamera != null)
        {
            mMainCamera.transform.localPosition = mMainCameraOriginPos;
            mMainCamera.transform.localRotation = mMainCameraOriginRotation;
            mMainCamera.transform.localScale = Vector3.one;
        }

        base.ResumeInitSceneInfos();
    }

    protected override bool IsSceneReadyForExit
    {
        get
        {
            return base.IsSceneReadyForExit;
        }
    }

    public static GameHospitalSceneManager SharedHospitalController
    {
        get
        {
			return mSharedHospitalController;
        }
    }


    #endregion

    #region -- Background --

    protected override void InitBackgroundDistance()
    {
        base.InitBackgroundDistance();

        mBackgroundDistance /= 1.0f;
    }

    /// <summary>
    /// Builds the background from backgroundResourceName, scales it by 1.7 and normalizes its UV
    /// rect. It centres the texture and raises its parent to y 0.7 while keeping the parent's z.
    /// </summary>
    protected override void InitBackground()
    {
        base.InitBackground();

        mBackground = GenerateBackgroundUiTexture(new Vector3(1.89f, 1.70f, 1.70f), 0, null, backgroundResourceName);
        mBackground.transform.localScale = new Vector3(1.7f, 1.7f, 1.7f);
        TallenorCommon.GlobalCommon.TallenorGlobalDefs.NormalizeUITextureUVRect(mBackground, false);

        mBackgroundTrans = mBackground.transform;
        mBackgroundTrans.localPosition = new Vector3(0, 0, 0);
        mBackgroundTrans.parent.localPosition = new Vector3(0, 0.7f, mBackgroundTrans.parent.localPosition.z);

        mBackgroundEdgeRatio = .9f;
        // Half the scaled height times the edge ratio; for example, a height of 1024 at scale 1.7
        // gives 1.7 * 1024 * 0.9 / 2 = 783.36 units above and below centre.
        float fieldHeight = mBackgroundTrans.localScale.y * mBackground.height * mBackgroundEdgeRatio / 2.0f;

        Vector3 pos = mBackgroundTrans.localPosition;
        pos.y += fieldHeight;
        pos = mBackgroundRootTrans.TransformPoint(pos);

        pos = mBackgroundTrans.localPosition;
        pos.y -= fieldHeight;
        pos = mBackgroundRootTrans.TransformPoint(pos);
    }

    /// <summary>
    /// Destroys the generated background before the base cleanup runs.
    /// </summary>
    protected override void CleanBackground()
    {
        if (mBackground != null)
        {
            GameObject.Destroy(mBackground.gameObject);
            mBackground = null;
        }

        base.CleanBackground();
    }


    #endregion

    #region -- Content --

    /// <summary>
    /// Starts hospital music and shows the character root with its capsule collider off. It poses
    /// the character and camera, stops the dress idle animation and builds the audio clip map.
    /// </summary>
    protected override void InitContent()
    {
        base.InitContent();
        mGameMainController.PlayBgMusic(mData.BgMusicResourceName(GameBgMusicType.Hospital), true);
        mCharacterParentTrans = mCharacterTrans.parent;

        mCharacterRootTrans.gameObject.SetActive(true);
        CapsuleCollider collider = mCharacterRootTrans.GetComponent<CapsuleCollider>();
        if (collider != null)
        {
            collider.enabled = false;
        }

        // The parent sits 0.7 up and the character 0.7 down, so the character keeps its spot while
        // the parent's pivot, which StateFlow rotates, is 0.7 above the character's origin.
        mCharacterParentTrans.localPosition = Vector3.up * 0.7f;
        mCharacterParentTrans.localRotation = Quaternion.identity;
        mCharacterParentTrans.localScale = Vector3.one;

        mCharacterTrans.localPosition = Vector3.down * 0.7f;
        mCharacterTrans.localRotation = Quaternion.identity;
        mCharacterTrans.localScale = Vector3.one;

        // Auto-yaw is turned off so the fixed 90-degree root yaw holds; CleanContent turns
        // auto-yaw back on, and the finishing sequence turns the root to zero.
        mCharacterRootTrans.GetComponent<WindowAutoYaw>().enabled = false;
        mCharacterRootTrans.localEulerAngles = new Vector3(0, 90, 0);

        // Fixed close-up camera facing back toward the character; the pose saved earlier restores
        // it on exit.
        mMainCamera.transform.localPosition = new Vector3(0.0f, 0.46f, 2.02f);
        mMainCamera.transform.localEulerAngles = new Vector3(0, -180, 0);
        mMainCamera.transform.localScale = Vector3.one;

        mDressController.UpdateStyleItems(true, true, true);
        mDressController.StopCharacterIdleAnimation(true);

        // About 3D.
        mBackgroundRootTrans.GetComponent<Collider>().enabled = false;
        mCharacterTrans.gameObject.SetActive(true);

        this.mCharacterShadow = this.mCharacterRootTrans.GetComponentInChildren<TallenorCommon.GlobalCommon.TallenorSceneObjectShadow>();
        if (this.mCharacterShadow != null)
            this.mCharacterShadow.gameObject.SetActive(false);

        mAnimFlowRoles = new TallenorCommon.GlobalCommon.TallenorAnimationFlowRole[1];
        mAnimFlowRoles[0] = new TallenorCommon.GlobalCommon.TallenorAnimationFlowRole(mCharacterTrans.gameObject, mData.CharacterRootBoneName);

        // Dictionary.Add throws on a repeated key, so each type may appear once. A clip left empty
        // in the inspector still gets an entry, and GetEffectAudioLength returns 0 for it.
        mHospitalAudioClipDatas = new Dictionary<GameAudioClipType, AudioClip>();
        mHospitalAudioClipDatas.Add(GameAudioClipType.Hospital_CureListShowAudio, mCureListShowAudio);
        mHospitalAudioClipDatas.Add(GameAudioClipType.Hospital_MessionCompleteAudio, mMessionCompleteAudio);
        mHospitalAudioClipDatas.Add(GameAudioClipType.Hospital_ClipCollideAudio, mClipCollideAudio);
        mHospitalAudioClipDatas.Add(GameAudioClipType.Hospital_InjectionWorkAudio, mInjectionWorkAudio);
        mHospitalAudioClipDatas.Add(GameAudioClipType.Hospital_WashAudion, mWashAudion);
        mHospitalAudioClipDatas.Add(GameAudioClipType.Hospital_InPlateAudio, mInPlateAudio);
        mHospitalAudioClipDatas.Add(GameAudioClipType.Hospital_SprayAudio, mSprayAudio);
        mHospitalAudioClipDatas.Add(GameAudioClipType.Hospital_ThermometerAudio, mThermometerAudio);
        mHospitalAudioClipDatas.Add(GameAudioClipType.Hospital_WoundplastWorkAudio, mWoundplastWorkAudio);
        mHospitalAudioClipDatas.Add(GameAudioClipType.Hospital_HeartWorkAudio, mHeartWorkAudio);
        mHospitalAudioClipDatas.Add(GameAudioClipType.Hospital_SpliceBoneAudio, mSpliceBoneAudio);
        mHospitalAudioClipDatas.Add(GameAudioClipType.Hospital_XRayMachineMoveAudio, mXRayMachineMoveAudio);
        mHospitalAudioClipDatas.Add(GameAudioClipType.Hospital_EatMedcineAudio, mEatMedcineAudio);
        mHospitalAudioClipDatas.Add(GameAudioClipType.Hospital_XRayFindAudio, mXRayFindAudio);
        mHospitalAudioClipDatas.Add(GameAudioClipType.Hospital_SingleCompleteAudio, mSinleCompleteAudio);
        mHospitalAudioClipDatas.Add(GameAudioClipType.Hospital_EatMedcinePersonAudio, mEatMedcinePersonAudio);
        mHospitalAudioClipDatas.Add(GameAudioClipType.Hospital_SickPersonAudio, mSickPersonAudio);
        mHospitalAudioClipDatas.Add(GameAudioClipType.Hospital_SprayPersonAudio, mSprayPersonAudio);
        mHospitalAudioClipDatas.Add(GameAudioClipType.Hospital_InjectionOrClipPersonAudio, mInjectionOrClipPersonAudio);
        mHospitalAudioClipDatas.Add(GameAudioClipType.Hospital_RecoveryPersonAudio, mRecoveryPersonAudio);
        mHospitalAudioClipDatas.Add(GameAudioClipType.AllCompleteAudio, mAllCompleteEffectAudio);
        mHospitalAudioClipDatas.Add(GameAudioClipType.Hospital_MessionCompletePersonAudio, mToolCompletePersonAudio);
        mHospitalAudioClipDatas.Add(GameAudioClipType.Hospital_TapToolAudio, mTapToolAudio);
    }

    /// <summary>
    /// Undoes InitContent: it resets the phase, reparents the camera and drops hospital assets. It
    /// destroys the clone, then re-enables auto-yaw and the colliders. It hides and re-poses the
    /// character with the same 0.7 offsets and shows the shadow again. The base cleanup runs last.
    /// </summary>
    protected override void CleanContent()
    {
        mPlayStatus = PlayStatus.None;
        mMainCamera.transform.parent = mSceneRotTrans;
        this.CleanHospitalAssets();

        if (this.mTempPonyRole != null)
        {
            GameObject.Destroy(this.mTempPonyRole);
            this.mTempPonyRole = null;
        }


        mAnimFlowRoles = null;
        if (this.mCharacterAnimationController != null)
        {
            Destroy(this.mCharacterAnimationController);
        }

        if (mCharacterRootTrans != null)
        {
            mCharacterRootTrans.GetComponent<WindowAutoYaw>().enabled = true;

            // About 3D
            CapsuleCollider collider = mCharacterRootTrans.GetComponent<CapsuleCollider>();
            if (collider != null)
            {
                collider.enabled = true;
            }
        }

        // About 3D
        if (mBackgroundRootTrans != null)
        {
            mBackgroundRootTrans.GetComponent<Collider>().enabled = true;
        }

        if (mCharacterRootTrans != null)
        {
            mCharacterRootTrans.gameObject.SetActive(false);
        }

        if (mCharacterTrans != null)
        {
            mCharacterTrans.gameObject.SetActive(false);
            mCharacterTrans.localPosition = Vector3.down  * 0.7f;
            mCharacterTrans.localRotation = Quaternion.identity;
            mCharacterTrans.localScale = Vector3.one;

        }

        if (mCharacterParentTrans != null)
        {
            mCharacterParentTrans.localPosition = Vector3.up  * 0.7f;
            mCharacterParentTrans.localRotation = Quaternion.identity;
            mCharacterParentTrans.localScale = Vector3.one;
        }

        if (this.mCharacterShadow != null)
            this.mCharacterShadow.gameObject.SetActive(true);

        base.CleanContent();
    }

    /// <summary>
    /// Releases references and unloads UI textures. The two loops expect the three-entry X-ray
    /// arrays made in InitUI and SwitchToPrepareFlowMode. A UITexture whose main texture is null is
    /// left in the array.
    /// </summary>
    private void CleanHospitalAssets()
    {
        mFireWorkPrefab = null;
        mCongratulationPrefab = null;
        mGetGiftPrefab = null;
        mAllCompleteStrengthPrefab = null;
        mFaceRedMaterialPrefab = null;
        mFaceRedMaterial = null;
        mDressController = null;
        mRightParentObj = null;
        mCheckListObj = null;
        mCureListShowAudio = null;
        mMessionCompleteAudio = null;
        mClipCollideAudio = null;
        mInjectionWorkAudio = null;
        mWashAudion = null;
        mInPlateAudio = null;
        mSprayAudio = null;
        mThermometerAudio = null;
        mWoundplastWorkAudio = null;
        mHeartWorkAudio = null;
        mSpliceBoneAudio = null;
        mXRayMachineMoveAudio = null;
        mEatMedcineAudio = null;
        mXRayFindAudio = null;
        mSinleCompleteAudio = null;
        mEatMedcinePersonAudio = null;
        mSickPersonAudio = null;
        mSprayPersonAudio = null;
        mInjectionOrClipPersonAudio = null;
        mRecoveryPersonAudio = null;
        for (int i = 0; i < 3; i++)
        {
            mXRayCheckColliderObjs[i] = null;
            mXRayShiledBoneObjs[i] = null;
        }
        mXRayCheckColliderObjs = null;
        mXRayShiledBoneObjs = null;

        for (int tUITextureIndex = 0;tUITextureIndex < mUITextures.Length;tUITextureIndex++)
        {
            if(mUITextures[tUITextureIndex].mainTexture != null)
            {
                Texture2D tTargetTexture = (Texture2D)mUITextures[tUITextureIndex].mainTexture;
                // Resources.UnloadAsset frees the texture's memory; any widget still pointing at
                // it will lose its image.
                Resources.UnloadAsset(tTargetTexture);
                mUITextures[tUITextureIndex] = null;
            }
        }
        mUITextures = null;
    }

    #endregion

    #region -- UI --

    /// <summary>
    /// Hooks click and press handlers on every sprite button under the UI root; CleanUI unhooks the
    /// same set. It caches the atlases, UI camera and controllers, and disables multi-touch.
    /// </summary>
    protected override void InitUI()
    {
        base.InitUI();

        GameUISpriteIDButton[] pGameUISpriteButtons = mUiRootTrans.GetComponentsInChildren<GameUISpriteIDButton>();
        foreach (GameUISpriteIDButton pNGUIButton in pGameUISpriteButtons)
        {
            pNGUIButton.onWidgetClicked += this.OnSpriteButtonClicked;
            pNGUIButton.onWidgetPressed += this.OnSpriteButtonPressed;
        }

        mUITextures = mUiRootTrans.GetComponentsInChildren<UITexture>();
        mUnloadAtlas = mUiRootTrans.GetComponentInChildren<UISprite>().atlas;
        mUICamera = GameObject.FindObjectOfType<UICamera>();
        mUICamera.allowMultiTouch = false;
        mTargetArrawController = mUiRootTrans.GetComponentInChildren<GameScrollViewArrawController>();

        // GameObject.Find only returns active objects, so these lookups need the named objects
        // active when InitUI runs.
        mCheckListObj = GameObject.Find("SpriteCheckList");
        mUnloadListAtlas = mCheckListObj.GetComponent<UISprite>().atlas;

        // Found while still active and then deactivated, so later SetActive calls reach it through
        // this reference.
        mShiledButtonsObj = GameObject.Find("ShieldMenus");
        mShiledButtonsObj.GetComponent<Collider>().enabled = true;
        mShiledButtonsObj.SetActive(false);

        mRightParentObj = GameObject.Find("TopRight");
        // Holding the top-right group down shows the shield and disables the check-list collider;
        // releasing reverses it.
        UIEventListener.Get(mRightParentObj).onPress = OnSpecialButtonPressed;

        // Looks up SpriteShiledBone_0 to SpriteShiledBone_2; the index matches the XRayCollider
        // objects and spliceBoneResName.
        mXRayShiledBoneObjs = new GameObject[3];
        for (int i = 0; i < mXRayShiledBoneObjs.Length; i++)
        {
            string pTargetSpritObjName = "SpriteShiledBone_" + i.ToString();
            mXRayShiledBoneObjs[i] = GameObject.Find(pTargetSpritObjName);
        }
        mSmallTaskCompleteEffectPars = GameObject.Find("SmallCompleteParticles").GetComponentsInChildren<ParticleSystem>();
        mBigTaskCompleteEffectPars = GameObject.Find("BigCompleteParticles").GetComponentsInChildren<ParticleSystem>();
        mSpliceBoneParticlePars = GameObject.Find("SpliceBoneParticle").GetComponentsInChildren<ParticleSystem>();
        mTrayUIObj = GameObject.Find("Sprite_Tray");
        targetXRayController = mUiRootTrans.GetComponentInChildren<GameHospitalXRayController>();
        targetWoundplastController = mUiRootTrans.GetComponentInChildren<GameHospitalWoundplastController>();
        mCureListData = mUiRootTrans.GetComponentInChildren<GameHospitalCureListData>();

        this.mGameScreenshotCapture = null;
        this.mIsScreenshotCapturing = false;

    }

    /// <summary>
    /// Unhooks the button handlers and unloads both cached atlas textures, only when the UI root
    /// still exists.
    /// </summary>
    protected override void CleanUI()
    {
        if (mUiRootTrans != null)
        {            
            GameUISpriteIDButton[] pGameUISpriteButtons = mUiRootTrans.GetComponentsInChildren<GameUISpriteIDButton>();
            foreach (GameUISpriteIDButton pNGUIButton in pGameUISpriteButtons)
            {
                pNGUIButton.onWidgetClicked -= OnSpriteButtonClicked;
                pNGUIButton.onWidgetPressed -= OnSpriteButtonPressed;
            }
			
            Texture2D pIconTex = (Texture2D)mUnloadAtlas.spriteMaterial.mainTexture;
            Resources.UnloadAsset(pIconTex);
            mUnloadAtlas = null;

            Texture2D pListTex = (Texture2D)mUnloadListAtlas.spriteMaterial.mainTexture;
            Resources.UnloadAsset(pListTex);
            mUnloadListAtlas = null;
        }

        base.CleanUI();
    }

    #endregion

    /// <summary>
    /// Starts the coroutine chain CreatCharacter, then SwitchToPrepareFlowMode, once the base setup
    /// is done.
    /// </summary>
    protected override void ProcessWhenSceneInited()
    {
        base.ProcessWhenSceneInited();

        StartCoroutine(CreatCharacter());
    }

    #region -- Flow --


    /// <summary>
    /// Keyboard Q adds the celebration effects and enters StateFlow with drag rotation on; W runs
    /// the full finishing sequence.
    /// </summary>
    protected override void PlayUpdate()
    {
        base.PlayUpdate();

        if (Input.GetKeyDown(KeyCode.Q))
        {
            CreateCompleteEffectObjs();
			mPlayStatus = PlayStatus.StateFlow;
            IsDragToRotateCamera = true;
        }

        if (Input.GetKeyDown(KeyCode.W))
        {
            StartCoroutine(SwitchToFinishedAllMessionMode());

        }

		switch (mPlayStatus)
		{
		case PlayStatus.PrepareFlow:
			break;

		case PlayStatus.PlayFlow:
			break;

		case PlayStatus.StateFlow:

			// Lerp with t = deltaTime * 10; at 60 fps t is about 0.17, so each frame closes
			// roughly 17% of the gap to the drag target.
			mCameraLerpY = Mathf.Lerp(mCameraLerpY, mCameraRotateY, Time.deltaTime * 10);
			mCharacterParentTrans.localEulerAngles = new Vector3(0, mCameraLerpY, 0);
            if (mCharacterAnimationController.IsPlayingAnimation("dress_01"))
            {
                if (!mIsAllComplete)
                {
                    PlayEffectAudio(GameAudioClipType.Hospital_RecoveryPersonAudio, false, true);
                    mIsAllComplete = true;
                }
            }
			break;
		}
    }

    /// <summary>
    /// Points the dress controller back at the original character before the base ends play, since
    /// the session animated a clone.
    /// </summary>
    protected override void PlayEnd()
    {
        NGUIDebug.Clear();
        mPlayStatus = PlayStatus.None;

        mDressController.SetDressCharacter(mCharacterTrans, mData.CharacterRootBoneName);

        base.PlayEnd();
    }

    ////////////callback////////////
    public override bool ProcessBackEvent()
    {
        if (base.ProcessBackEvent())
        {
            return true;
        }

        if (mSceneStatus != TallenorCommon.SceneManagement.TallenorSceneManagerBase.SceneStatus.ScenePlay)
        {
            return false;
        }

        if (this.mCureListData != null && this.mCureListData.IsCheckListShow)
        {
            mCureListData.ShowOrHideCureList(false);
            IsDragToRotateCamera = true;
            return true;
        }

        if (this.mSpliceBoneObj.activeSelf)
        {
            this.targetXRayController.ResumeXRayController();
            return true;
        }

        if (this.targetWoundplastController.mIsShowPlate)
        {
            this.StartCoroutine(this.targetWoundplastController.HideWoundplastPlate());
            return true;
        }

        mGameMainController.WillSwitchNextScene(GameSceneId.Main);
        PlayEnd();

        return true;
    }

    /// <summary>
    /// Clicks are refused while the phase is None. Continue and CloseCheckList both close the cure
    /// list and allow drag rotation, Back opens the list, and Pause leaves for the main scene.
    /// Other ids go to the base class.
    /// </summary>
    protected override bool ProcessButtonClick(IGameUIButtonIdentifier pButton)
    {
        if (mPlayStatus != PlayStatus.PlayFlow &&
            mPlayStatus != PlayStatus.PrepareFlow &&
            mPlayStatus != PlayStatus.StateFlow)
        {
            return false;
        }

        bool isProcessed = true;

        // Cast assumes every button reaching here is a GameUISpriteIDButton; any other
        // IGameUIButtonIdentifier would throw InvalidCastException.
        GameUISpriteIDButton pTargetButton = (GameUISpriteIDButton)pButton;
        switch (pTargetButton.buttonId)
        {
            case GameButtonId.Race_Continue:
                PlayEffectAudio(GameAudioClipType.Hospital_CureListShowAudio, false, true);
                mCureListData.ShowOrHideCureList(false);
                IsDragToRotateCamera = true;
                break;
            case GameButtonId.Race_Back:
                PlayEffectAudio(GameAudioClipType.Hospital_CureListShowAudio, false, true);
                mCureListData.ShowOrHideCureList(true);
                break;
            case GameButtonId.Race_Pause:
                mGameMainController.WillSwitchNextScene(GameSceneId.Main);
                PlayEnd();
                break;
            case GameButtonId.Hospital_CloseCheckList:
                PlayEffectAudio(GameAudioClipType.Hospital_CureListShowAudio, false, true);
                mCureListData.ShowOrHideCureList(false);
                IsDragToRotateCamera = true;
                break;
            default:
                isProcessed = false;
                break;
        }

        if (!isProcessed)
        {
            isProcessed = base.ProcessButtonClick(pButton);
        }

        return isProcessed;
    }

    private void OnSpecialButtonPressed(GameObject pObj, bool pIsDown)
    {
        this.SetHospitalShieldActive(pIsDown);
    }

    /// <summary>
    /// Restarts the check-list animation from the start, counts the mission and marks its step
    /// done. The progress bar is set to count / 8; for example, three missions give 0.375.
    /// </summary>
    public void GetMessionCompleteMessage(GameHospitalMessionType pCompleteMession)
    {
        if (mCheckListObj.GetComponent<Animation>().isPlaying)
        {
            mCheckListObj.GetComponent<Animation>().Stop();
            mCheckListObj.GetComponent<Animation>().Rewind();
        }

        mCheckListObj.GetComponent<Animation>().Play();
        messionTotalCompleteNum++;
        mCureListData.ActiveCureStepFinishedObj(pCompleteMession);
        float pProgressValue = messionTotalCompleteNum * 1.0f / 8.0f;
        mCureListData.SetCureProgressValue(pProgressValue);

        // A finished X-ray mission hides all three colliders and shield sprites, including the one
        // picked at random.
        if (pCompleteMession == GameHospitalMessionType.XRayMession)
        {
            for (int i = 0; i < 3; i++)
            {
                this.mXRayCheckColliderObjs[i].SetActive(false);
                this.mXRayShiledBoneObjs[i].SetActive(false);
            }
        }

        this.PlayCurAnimationQueue(GameCharacterAnimType.Hospital_Wash, GameCharacterAnimType.Hospital_CureIdle);
        this.PlayEffectAudio(GameAudioClipType.Hospital_MessionCompletePersonAudio, false, true);

        // The eighth completion starts the finishing sequence. Otherwise the first-page test is
        // checked first, so the second-page test only applies while firstPageMessionFinishedNum is
        // not 4.
        if (messionTotalCompleteNum == 8)
        {
            StartCoroutine(SwitchToFinishedAllMessionMode());
        }
        else
        {            
            if (this.firstPageMessionFinishedNum == 4)
            {
                mTargetArrawController.MoveToolMenu(Vector3.down * 770);
            }
            else if (this.secondPageMessionFinishedNum == 4)
            {
                mTargetArrawController.MoveToolMenu(Vector3.zero);
            }
        }
    }

    /// <summary>
    /// Loops through the two animation types in random-list mode on the clone's controller.
    /// </summary>
    public void PlayCurAnimationQueue(GameCharacterAnimType pFirstType,GameCharacterAnimType pSecondType)
    {
        mCharacterAnimationController.PlayCharacterAnimsQueue(pFirstType, pSecondType, true, AnimListPlayMode.RandomList);
    }

    public void PlayCurAnimation(GameCharacterAnimType pFirstType, WrapMode pWrapMode)
    {
        mCharacterAnimationController.PlayCharacterAnim(pFirstType, pWrapMode);
    }

    /// <summary>
    /// The shield and the check-list button are always set to opposite states.
    /// </summary>
    public void SetHospitalShieldActive(bool pIsActive)
    {
        mShiledButtonsObj.SetActive(pIsActive);
        SetCheckListButtonActive(!pIsActive);
    }

    public void SetCheckListButtonActive(bool pIsEnabled)
    {
        mCheckListObj.GetComponent<Collider>().enabled = pIsEnabled;
    }

    /// <summary>
    /// The index advances before use, so with three systems and a start index of 0, calls use 1, 2,
    /// 0, 1 and so on. A reused system is moved and played again even if still running.
    /// </summary>
    public void PlayTaskCompleteParticleEffect(Vector3 pTargetPosition,bool pIsSmallTask = true)
    {
        if (pIsSmallTask)
        {
            mSmallCurParticleIndex++;
            if (mSmallCurParticleIndex == mSmallTaskCompleteEffectPars.Length)
            {
                mSmallCurParticleIndex = 0;
            }
            mSmallTaskCompleteEffectPars[mSmallCurParticleIndex].transform.position = pTargetPosition;
            mSmallTaskCompleteEffectPars[mSmallCurParticleIndex].Play();
        }
        else
        {
            mCurBigParticlIndex++;
            if (mCurBigParticlIndex == mBigTaskCompleteEffectPars.Length)
            {
                mCurBigParticlIndex = 0;
            }
            mBigTaskCompleteEffectPars[mCurBigParticlIndex].transform.position = pTargetPosition;
            mBigTaskCompleteEffectPars[mCurBigParticlIndex].Play();
        }
    }

    /// <summary>
    /// Uses the current index, then advances, so with three systems the order is 0, 1, 2, 0.
    /// </summary>
    public void PlaySpliceBoneCompleteParticle(Vector3 pTargetPosition)
    {
        mSpliceBoneParticlePars[mCurSpliceParticleIndex].transform.position = pTargetPosition;
        mSpliceBoneParticlePars[mCurSpliceParticleIndex].Play();
        mCurSpliceParticleIndex++;
        if (mCurSpliceParticleIndex == mSpliceBoneParticlePars.Length)
        {
            mCurSpliceParticleIndex = 0;
        }
    }

    /// <summary>
    /// Plays nothing while music is off. One-shots alternate between the character controller and
    /// this object's AudioSource: with the flag false at start, the first goes to the character and
    /// the second to the local source. Otherwise the clip replaces whatever the local source was
    /// playing. pIsLoop and pVolume apply only in that case.
    /// </summary>
    public void PlayEffectAudio(GameAudioClipType pTargetType, bool pIsLoop = false, bool pIsOneShot = false, float pVolume = 1)
    {
        if (!mGameMainController.MusicIsOn)
        {
            return;
        }
        AudioSource pLocalSouce = transform.GetComponent<AudioSource>();
        if (pLocalSouce == null)
        {
            pLocalSouce = gameObject.AddComponent<AudioSource>();
        }

        if (!mHospitalAudioClipDatas.ContainsKey(pTargetType))
        {
            Debug.LogWarning("not exist");
            return;
        }
        AudioClip pTargetClip = mHospitalAudioClipDatas[pTargetType];
        if (pIsOneShot)
        {
            if (!mIsChangeAudioSouce)
            {
                this.mCharacterAnimationController.PlayTargetAudio(pTargetClip, false, false, 1f);
            }
            else
            {
                pLocalSouce.PlayOneShot(pTargetClip);
            }

            mIsChangeAudioSouce = !mIsChangeAudioSouce;

        }
        else
        {
            pLocalSouce.volume = pVolume;
            pLocalSouce.loop = pIsLoop;
            pLocalSouce.clip = pTargetClip;
            pLocalSouce.Play();
        }
    }

    /// <summary>
    /// Stops this object's AudioSource, adding one if missing; sound played through the character
    /// controller is not touched. Does nothing while music is off.
    /// </summary>
    public void StopEffectAudio()
    {
        if (!mGameMainController.MusicIsOn)
        {
            return;
        }
        AudioSource pLocalSouce = transform.GetComponent<AudioSource>();
        if (pLocalSouce == null)
        {
            pLocalSouce = gameObject.AddComponent<AudioSource>();
        }
        pLocalSouce.Stop();
    }

    /// <summary>
    /// Length in seconds of a mapped clip, or 0 when the type is unmapped or its clip is null.
    /// </summary>
    public float GetEffectAudioLength(GameAudioClipType pTargetType)
    {
        if (!mHospitalAudioClipDatas.ContainsKey(pTargetType))
        {
            Debug.LogWarning("not exist");
            return 0;
        }

        AudioClip pTargetClip = mHospitalAudioClipDatas[pTargetType];

        if (pTargetClip == null)
        {
            return 0;
        }

        return pTargetClip.length;
    }

    /// <summary>
    /// Showing starts at scale 0.01 and grows to 1 over 0.5 s with an overshoot ease. Hiding
    /// shrinks it, then iTween calls HideSpliceBones on this object by name.
    /// </summary>
    public void StartSpliceBoneProgress(bool pIsStart)
    {
        if (pIsStart)
        {
            mSpliceBoneObj.transform.localScale = Vector3.one * 0.01f;
            mSpliceBoneObj.SetActive(true);
            iTween.ScaleTo(mSpliceBoneObj, iTween.Hash("Scale", Vector3.one, "time", 0.5f, "easetype", iTween.EaseType.easeOutBack));
        }
        else
        {
            iTween.ScaleTo(mSpliceBoneObj, iTween.Hash("Scale", Vector3.one * 0.01f, "time", 0.5f, "easetype", iTween.EaseType.easeInBack, "oncomplete", "HideSpliceBones", "oncompletetarget", gameObject));
        }
    }

    /// <summary>
    /// Called by name as the iTween oncomplete target, through SendMessage, so renaming it stops
    /// the splice bones from being hidden.
    /// </summary>
    private void HideSpliceBones()
    {
        mSpliceBoneObj.SetActive(false);
    }


    /// <summary>
    /// Slides the tray to local x 150 to show it or -150 to hide it, over 0.5 s; pIncludeObj is
    /// moved only when hiding.
    /// </summary>
    public void ShowOrHideTrayObj(bool pIsShow,GameObject pIncludeObj = null)
    {
        if (pIsShow)
        {
            iTween.MoveTo(mTrayUIObj, iTween.Hash("position", new Vector3(150,0,0), "islocal", true, "time", 0.5f, "easetype", iTween.EaseType.easeOutBack));
        }
        else
        {
            iTween.MoveTo(mTrayUIObj, iTween.Hash("position", new Vector3(-150, 0, 0), "islocal", true, "time", 0.5f, "easetype", iTween.EaseType.easeInBack));

            if (pIncludeObj == null)
            {
                return;
            }

            iTween.MoveTo(pIncludeObj, iTween.Hash("position", new Vector3(-150, 0, 0), "islocal", true, "time", 0.5f, "easetype", iTween.EaseType.easeInBack));
        }
    }

    public GameObject TrayObj
    {
        get
        {
            return mTrayUIObj;
        }
    }

    /// <summary>
    /// Setting the current type again does nothing. Leaving the X-ray mission resets the X-ray
    /// controller before the new type is stored.
    /// </summary>
    public void SetCurMessionStep(GameHospitalMessionType pType)
    {
        if (mCurMessionType == pType)
        {
            return;
        }

        switch (mCurMessionType)
        {
            case GameHospitalMessionType.XRayMession:
                    targetXRayController.ResumeXRayController();
                break;
            case GameHospitalMessionType.WoundplastMession:
                break;
        }

        mCurMessionType = pType;
    }

    public GameHospitalMessionType CurrentMessionType
    {
        get
        {
            return mCurMessionType;
        }
    }

    public Material FaceRedMaterial
    {
        get
        {
            return mFaceRedMaterial;
        }
    }

    /// <summary>
    /// Clones the character at the same world pose under the rotating parent and hides the
    /// original. It makes sure the clone has an animation controller and starts the looping care
    /// idle.
    /// </summary>
    IEnumerator CreatCharacter()
    {
        mTempPonyRole = Instantiate(mCharacterTrans.gameObject, mCharacterTrans.position, mCharacterTrans.rotation) as GameObject;
        mTempPonyRole.name = "Stooge";
        mTempPonyRole.transform.parent = mCharacterParentTrans;
        mCharacterTrans.gameObject.SetActive(false);

        this.mCharacterAnimationController = mTempPonyRole.GetComponent<GameAnimPlayerController>();
        if (this.mCharacterAnimationController == null)
            this.mCharacterAnimationController = mTempPonyRole.AddComponent<GameAnimPlayerController>();

        this.mCharacterAnimationController.InitAnimationCompoment(mTempPonyRole.transform);
        this.mCharacterAnimationController.PlayCharacterAnim(GameCharacterAnimType.Hospital_CureIdle, WrapMode.Loop);

        // Iterating a Transform visits direct children only. Wing, dress and shoe parts are
        // hidden, and every child whose name contains "body" gets two materials: a copy of its own
        // and a new face-red instance.
        foreach (Transform pTransform in mTempPonyRole.transform)
        {
            if (pTransform.name.Contains("wing")||pTransform.name.Contains("dress")||pTransform.name.Contains("shoes"))
            {
                pTransform.gameObject.SetActive(false);
            }

            if (pTransform.name.Contains("body"))
            {
                SkinnedMeshRenderer pBodyMesh = pTransform.GetComponent<SkinnedMeshRenderer>();
                Material pFirstMaterial = Instantiate<Material>(pBodyMesh.material);
                mFaceRedMaterial = Instantiate<Material>(mFaceRedMaterialPrefab);
                pBodyMesh.materials = new Material[2];
                // The materials getter returns a copy, so the array is filled and assigned back.
                // mFaceRedMaterial ends up as the instance made for the last body child.
                Material[] pTempMaterials = pBodyMesh.materials;
                pTempMaterials[0] = pFirstMaterial;
                pTempMaterials[1] = mFaceRedMaterial;
                pBodyMesh.materials = pTempMaterials;
            }
        }

        // Waits one frame before the prepare phase begins.
        yield return new WaitForEndOfFrame();
        StartCoroutine(SwitchToPrepareFlowMode());
    }

    public int thornCompleteNum { get; set; }
    public int washCompleteNum { get; set; }
    public int sprayCompleteNum { get; set; }
    public int medicineCompleteNum { get; set; }
    public int spliceBoneCompleteNum { get; set; }
    public int woundplastCompleteNum { get; set; }
    /// <summary>
    /// Raised once per GetMessionCompleteMessage call; reaching 8 ends the session.
    /// </summary>
    private int messionTotalCompleteNum { get; set; }
    /// <summary>
    /// The two page counters are read when a mission completes; a value of 4 scrolls the tool menu.
    /// </summary>
    public int firstPageMessionFinishedNum { get; set; }
    public int secondPageMessionFinishedNum { get; set; }

    #endregion

    #region -- Gesture Processing --

    /// <summary>
    /// Adds drag to the valid gestures; drags are handled in ProcessSceneDragAfterBase.
    /// </summary>
    protected override void InitSceneGestureTypes()
    {
        base.InitSceneGestureTypes();

        mValidGestureTypes |= TallenorCommon.SceneManagement.TallenorGestureType.Drag;
    }

    protected override bool AllowSceneTouch
    {
        get
        {
            if (this.mIsScreenshotCapturing)
                return false;

            return base.AllowSceneTouch;
        }
    }

    /// <summary>
    /// Drags count only in StateFlow, after the base declines them. Moving 30 px in one frame at 60
    /// fps lowers the target yaw by 30 * 0.0167 * 8, about 4 degrees. The drag is consumed even
    /// when rotation is off.
    /// </summary>
    protected override bool ProcessSceneDragAfterBase(DragGesture pDragGesture)
    {
        if (base.ProcessSceneDragAfterBase(pDragGesture))
        {
            return true;
        }
        if (mPlayStatus != PlayStatus.StateFlow)
        {
            return false;
        }

        if (this.IsDragToRotateCamera)
        {
            mCameraRotateY -= pDragGesture.DeltaMove.x * Time.deltaTime * 8;
        }

        return true;
    }

    #endregion

    /// <summary>
    /// Clears the capture, asks the main controller to clean assets and allows scene touch again.
    /// </summary>
    private void OnScreenshotProcessFinished()
    {
        this.mGameScreenshotCapture = null;
        this.mGameMainController.RequestCleanAssets();
        this.mIsScreenshotCapturing = false;
    }

    /// <summary>
    /// Despite the name, the yaw it gates turns mCharacterParentTrans, not the camera.
    /// </summary>
    private bool IsDragToRotateCamera { get; set; }

    /// <summary>
    /// Keeps one random X-ray variant: Random.Range(0, 3) returns 0 to 2, and the other two
    /// colliders and shield sprites are hidden. For example, 1 leaves only XRayCollider1 and
    /// SpriteShiledBone_1. It relies on mXRayShiledBoneObjs from InitUI.
    /// </summary>
    IEnumerator SwitchToPrepareFlowMode()
    {
        mXRayCheckColliderObjs = new GameObject[3];
        for (int i = 0; i < mXRayCheckColliderObjs.Length; i++)
        {
            string pColliderName = "XRayCollider" + i.ToString();
            mXRayCheckColliderObjs[i] = GameObject.Find(pColliderName);
        }

        int tXRayShieldIndex = UnityEngine.Random.Range(0, 3);

        for (int i = 0; i < 3; i++)
        {
            if (tXRayShieldIndex != i)
            {
                mXRayCheckColliderObjs[i].SetActive(false);
                mXRayShiledBoneObjs[i].SetActive(false);
            }
        }


        mGameMainController.CopyDressStartPrepared = true;


        mContentRootTrans.localPosition = Vector3.zero;
        mContentRootTrans.localRotation = Quaternion.identity;
        mContentRootTrans.localScale = Vector3.one;

        // The splice-bone prefab is created only after the scene transition ends. The same index
        // picks it, so its variant matches the visible shield.
        while (!mGameMainController.SceneSwitchTransitionFinished)
        {
            yield return new WaitForEndOfFrame();
        }
        mSpliceBoneObj = Instantiate(Resources.Load(spliceBoneResName[tXRayShieldIndex], typeof(GameObject))) as GameObject;
        GameObject pTempParentObj = GameObject.Find("Center");
        mSpliceBoneObj.transform.parent = pTempParentObj.transform;
        mSpliceBoneObj.transform.localScale = Vector3.one;
        mSpliceBoneObj.transform.localPosition = Vector3.zero;
        mSpliceBoneObj.SetActive(false);
        // PlayFlow begins only once the scene is no longer locked.
        while (SceneIsLocking)
        {
            yield return new WaitForEndOfFrame();
        }
        mPlayStatus = PlayStatus.PlayFlow;
    }

    /// <summary>
    /// Loads the clip from Resources by name on each call and returns silently if it is missing. A
    /// looped or normal play replaces the source's clip, while a once-only play overlaps via
    /// PlayOneShot.
    /// </summary>
    private void PlayAnimFlowAudio(string pAudioResName, bool pIsLooped = false, bool pIsOnece = false, float pAudioVolum = 0.7f)
    {
        if (!mGameMainController.MusicIsOn)
        {
            return;
        }

        AudioSource pLocalSouce = transform.GetComponent<AudioSource>();
        if (pLocalSouce == null)
        {
            pLocalSouce = gameObject.AddComponent<AudioSource>();
        }

        AudioClip pPonySoundClip = Resources.Load(pAudioResName, typeof(AudioClip)) as AudioClip;
        if (pPonySoundClip == null)
        {
            return;
        }

        if (!pIsOnece)
        {
            pLocalSouce.clip = pPonySoundClip;
            pLocalSouce.loop = pIsLooped;
            pLocalSouce.Play();
        }
        else
        {
            pLocalSouce.PlayOneShot(pPonySoundClip);
        }
    }

    /// <summary>
    /// Acts on the AudioSource attached to mCharacterTrans and does nothing if there is none or it
    /// holds no clip. It stops and unloops the source, then unloads and clears the clip.
    /// </summary>
    private void StopAnimFlowAudio()
    {
        if (mCharacterTrans == null)
        {
            return;
        }

        AudioSource pLocalSouce = mCharacterTrans.GetComponent<AudioSource>();
        if (pLocalSouce == null)
        {
            return;
        }

        if (pLocalSouce.clip == null)
        {
            return;
        }

        pLocalSouce.Stop();
        pLocalSouce.loop = false;

        Resources.UnloadAsset(pLocalSouce.clip);
        pLocalSouce.clip = null;
    }

    /// <summary>
    /// Same guards as StopAnimFlowAudio on the character's source; false calls Play instead of
    /// Pause.
    /// </summary>
    private void PauseAnimFlowAudio(bool pIsPause = true)
    {
        if (mCharacterTrans == null)
        {
            return;
        }

        AudioSource pLocalSouce = mCharacterTrans.GetComponent<AudioSource>();
        if (pLocalSouce == null)
        {
            return;
        }

        if (pLocalSouce.clip == null)
        {
            return;
        }

        if (pIsPause)
        {
            pLocalSouce.Pause();
        }
        else
        {
            pLocalSouce.Play();
        }
    }

    /// <summary>
    /// Timed finish: a 0.5 s pause, then a 1.5 s camera move to world (0, 0.7, 2.9). It adds the
    /// effects and turns the root from its 90-degree yaw to zero over 1.3 s while the completion
    /// animations play. After a 4.5 s wait, the strength effect shows for 2.5 s, so 9 s of waits
    /// pass before the gift.
    /// </summary>
    IEnumerator SwitchToFinishedAllMessionMode()
    {
        mPlayStatus = PlayStatus.None;
        IsDragToRotateCamera = true;
        yield return new WaitForSeconds(0.5f);

        Vector3 pTargetPosVec = new Vector3(0, 0.7f, 2.9f);
        iTween.MoveTo(mMainCamera.gameObject, iTween.Hash("position", pTargetPosVec, "time", 1.5f));
        yield return new WaitForSeconds(1.5f);

        this.CreateCompleteEffectObjs();

        iTween.RotateTo(this.mCharacterRootTrans.gameObject, iTween.Hash("rotation", Vector3.zero, "local", true, "time", 1.3f));


        this.mCharacterAnimationController.PlayCharacterAnimListToList(GameCharacterAnimType.Hospital_MessionAllComplete, GameCharacterAnimType.Shower_AllComplete);


        yield return new WaitForSeconds(4.5f);

        GameObject pStrengthObj = Instantiate(mAllCompleteStrengthPrefab, mCharacterRootTrans.position, Quaternion.identity) as GameObject;
        PlayEffectAudio(GameAudioClipType.AllCompleteAudio, false, true);
        yield return new WaitForSeconds(2.5f);

        Destroy(pStrengthObj);
        mPlayStatus = PlayStatus.None;
        yield return new WaitForEndOfFrame();

        // Adds one gift to the feed stock, then waits until the gift effect reports hidden before
        // returning to the main scene.
        GameObject pGiftParentObj = GameObject.Find("GiftCenter");
        GameObject giftEffectObj = TallenorCommon.GlobalCommon.TallenorGlobalDefs.AddChild(pGiftParentObj, null, mGetGiftPrefab);
        giftEffectObj.transform.localPosition = Vector3.zero;
        giftEffect = giftEffectObj.GetComponent<GameFeedGiftEffect>();
        giftEffect.GiftCategory = GameFeedCategory.Gift;
        mData.AddFeedRemainingCount(GameFeedCategory.Gift, 1);


        while (!giftEffect.IsGiftEffectHide)
        {
            yield return new WaitForEndOfFrame();
        }

        EnterGameScene(GameSceneId.Main);
    }

    /// <summary>
    /// Spawns fireworks under "Bottom" and a congratulation under "Top", each with a reset local
    /// transform and its parent's layer on the root object only. Firework audio sources are muted
    /// while music is off.
    /// </summary>
    private void CreateCompleteEffectObjs()
    {
        //Create fireWork
        Transform pFireWorkParentTransform = GameObject.Find("Bottom").transform;
        GameObject tEffectObj = Instantiate(mFireWorkPrefab);
        tEffectObj.transform.parent = pFireWorkParentTransform;
        tEffectObj.transform.localPosition = Vector3.zero;
        tEffectObj.transform.localEulerAngles = Vector3.zero;
        tEffectObj.transform.localScale = Vector3.one;
        tEffectObj.layer = pFireWorkParentTransform.gameObject.layer;
        // TransformPoint(Vector3.up) is one local unit up in the effect's own space. The move
        // therefore scales with its parent; a parent scale of 2 shifts it 2 world units.
        tEffectObj.transform.position = tEffectObj.transform.TransformPoint(Vector3.up);

        if (!mGameMainController.MusicIsOn)
        {
            AudioSource[] targetSources = tEffectObj.GetComponentsInChildren<AudioSource>();

            for (int i = 0; i < targetSources.Length; i++)
            {
                targetSources[i].mute = true;
            }
        }

        //Create Congratulation
        Transform pCongratulationParentTransform = GameObject.Find("Top").transform;
        tEffectObj = Instantiate(mCongratulationPrefab);
        tEffectObj.transform.parent = pCongratulationParentTransform;
        tEffectObj.transform.localPosition = Vector3.zero;
        tEffectObj.transform.localEulerAngles = Vector3.zero;
        tEffectObj.transform.localScale = Vector3.one;
        tEffectObj.layer = pCongratulationParentTransform.gameObject.layer;
    }
}
