/*
 * Runs the bath scene. Init loads the level named by FlyingLevelName, and InitContent, InitUI and
 * InitBackground place the character, camera, background and UI. ProcessWhenSceneInited starts
 * CreatCharacter, which clones the character, layers copied materials on its body, ties leaf and
 * hair groups to bones, builds the tip-sprite maps, and then hands off to SwitchToPrepareFlowMode,
 * which enters PlayFlow. In PlayFlow, tool components call the public hit, drag-end and tick
 * messages; these advance per-tool progress values and fade the material layers. A chain of
 * completion flags (shampoo, nozzle, towel, then blower, flour and perfume) gates which tools can
 * make progress. PlayEnd or SwitchToEndFlowMode leaves the scene, and the Clean overrides undo the
 * staging.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using TallenorCommon.GlobalCommon;
using TallenorCommon.Sound;
using TallenorCommon.MakeupSalon;
using TallenorCommon.SceneManagement;
using TallenorCommon.DressOrganization;
using TallenorCommon.AnimationOrganization;

/// <summary>
/// Game shower scene manager.
/// </summary>
[AddComponentMenu("Game/Global/Scene Manager - Shower")]
public class GameShowerSceneManager : GameSceneManagerBase {

    #region - Enumerates -

    /// <summary>
    /// Input gate for the scene. AllowSceneTouch and ProcessSceneDragAfterBase need PlayFlow, while
    /// ProcessButtonClick accepts PrepareFlow, PlayFlow or StateFlow. SwitchMode takes the next
    /// value, 4.
    /// </summary>
    enum PlayStatus : int {
        None = 0,

        PrepareFlow = 1,
        PlayFlow = 2,
        StateFlow = 3,
        SwitchMode,
    }

    #endregion

    #region - Fields -

    /// <summary>
    /// Starts at None. SwitchToPrepareFlowMode sets it to PlayFlow once the scene transition ends,
    /// and PlayEnd, CleanContent and SwitchToEndFlowMode put it back to None so touches and clicks
    /// stop.
    /// </summary>
    private PlayStatus mPlayStatus;

    // Reference the data
    private GameData mData;

    /// <summary>
    /// The clone's child whose name contains "body". CreatCharacter gives it a MeshCollider built
    /// from its skinned mesh and a GameShowerColliderData of type Body, and its renderer carries
    /// the five material layers.
    /// </summary>
    private GameObject makeupTarget;

    private TallenorMakeupPaintKit mMakeupKit;

    private TallenorMakeupPaintKit mMainMakeupKit;

    /// <summary>
    /// Clone of the character made in CreatCharacter and named "Stooge". The original is hidden
    /// while the clone takes every tool animation, and CleanContent destroys the clone.
    /// </summary>
    private GameObject mTempPonyRole;

    /// <summary>
    /// First taken from the main controller when MainController is set, then replaced in
    /// InitContent by the character's actual parent, which is posed so the character pivots 0.7
    /// units above its own origin.
    /// </summary>
    private Transform mCharacterParentTrans;

    /// <summary>
    /// One-element array built in InitContent for the character and its root bone.
    /// </summary>
    private TallenorAnimationFlowRole[] mAnimFlowRoles;

    /// <summary>
    /// Scene root from the main controller. CleanContent puts the main camera back under it.
    /// </summary>
    private Transform mSceneRotTrans;

    /// <summary>
    /// Hidden for the whole scene and shown again in CleanContent.
    /// </summary>
    private TallenorSceneObjectShadow mCharacterShadow;

    /// <summary>
    /// Disabled as soon as the controller is assigned, so its idle does not fight the scene's own
    /// animation calls.
    /// </summary>
    private TallenorRoleIdleAnimationPlayer mCharacterAnimationPlayer;

    /// <summary>
    /// Lives on the clone, not on the original. All character animation and every one-shot effect
    /// sound go through it, so it must exist before PlayEffectAudio is called with pIsOneShot true.
    /// </summary>
    private GameAnimPlayerController mCharacterAnimationController;

    private TallenorDressController mDressController;

    /// <summary>
    /// Stored in RecordInitSceneInfos and written back in ResumeInitSceneInfos, because InitContent
    /// moves the camera under a new parent.
    /// </summary>
    private Vector3 mMainCameraOriginPos;

    private Quaternion mMainCameraOriginRotation;

    /// <summary>
    /// Created in InitContent between the main camera and its old parent. The bubble emitter and
    /// the background's BackParent are also put under it, so turning it turns all of them together.
    /// PlayEnd destroys it.
    /// </summary>
    private Transform mCameraRotateParentTrans;

    /// <summary>
    /// Inspector template. CreatCharacter uses an Instantiate copy, so alpha changes never touch
    /// this asset.
    /// </summary>
    public Material stainMaterialResName;

    public Material waterMaterialResName;

    public Material towelMaterialResName;

    public Material faceMatertialResName;

    /// <summary>
    /// Runtime copy in body material slot 0. Shampoo lowers its alpha to 0.5, and nozzle ticks
    /// lower it further toward 0.
    /// </summary>
    private Material mStainMaterial;

    /// <summary>
    /// Runtime copy in slot 1. It starts transparent, nozzle ticks raise its alpha, and towel ticks
    /// lower it.
    /// </summary>
    private Material mWaterMaterial;

    /// <summary>
    /// Runtime copy in slot 2. It starts transparent, and nozzle ticks overwrite its whole colour
    /// with the water colour.
    /// </summary>
    private Material mTowelMaterial;

    /// <summary>
    /// Runtime copy in slot 3. It starts transparent.
    /// </summary>
    private Material mFaceMaterial;

    // <record the real rotate Y value>
    private float mCameraRotateY;
    /// <summary>
    /// Both this field and mCameraRotateY are set once from the rotate parent after it is turned to
    /// -60 degrees. Unity reads that angle back as 300.
    /// </summary>
    private float mCameraLerpY;

    /// <summary>
    /// UI shield shown while RightParent is held down. Showing it also disables the checklist
    /// collider.
    /// </summary>
    private GameObject mUIToolShieldObj;

    private GameObject mRightParentObj;

    // Prefab
    public GameObject mRibcageLeafPrefab;

    public GameObject mScullLeafPrefab;

    public GameObject mPelvisLeafPrefab;

    /// <summary>
    /// The during shampoo particle.
    /// </summary>
    private ParticleSystem mShampooParticle;

    /// <summary>
    /// The shake water particle.
    /// </summary>
    private ParticleSystem mShakeWaterParticle;

    /// <summary>
    /// The finished particle.
    /// </summary>
    private ParticleSystem mFinishedParitlce;

    /// <summary>
    /// Every UITexture under the UI root when InitUI runs. CleanShowerAssets unloads their
    /// textures, so InitUI must have run before cleanup.
    /// </summary>
    private UITexture[] mUITextures;

    /// <summary>
    /// Atlas of the first UISprite found under the UI root. CleanUI unloads its texture.
    /// </summary>
    private UIAtlas mUnloadAtlas;

    /// <summary>
    /// Atlas of the SpriteCheckList sprite. CleanUI unloads its texture.
    /// </summary>
    private UIAtlas mUnloadListAtlas;

    /// <summary>
    /// Shared throttle timestamp. Every continuous tool (shampoo, nozzle, towel, blower, flour,
    /// perfume) advances only when Time.time has passed it, then pushes it 0.2 s ahead. Two tools
    /// used in the same window therefore share one tick.
    /// </summary>
    private float mOperatDuration;

    /// <summary>
    /// Found by name in InitUI. Its parent is hidden there.
    /// </summary>
    private UISprite mFinishFillSprite;

    private UITexture mBackground;
    private Transform mBackgroundTrans;

    /// <summary>
    /// Set to 0.9 in InitBackground.
    /// </summary>
    private float mBackgroundEdgeRatio;

    /// <summary>
    /// Found by type in InitContent and reparented under the camera rotate parent. If no such
    /// component exists, the reparent line throws.
    /// </summary>
    private GameBubbleEmitController mEmitController;

    #endregion

    #region - Assets -

    public AudioClip mFinishedEffectAudio;

    public AudioClip mBrushMoveAudio;

    public AudioClip mBrushDropAudio;

    public AudioClip mShampooMoveAudio;

    public AudioClip mNozzleWorkAudio;

    public AudioClip mTowelWorkAudio;

    public AudioClip mBlowerWorkAudio;

    public AudioClip mFlourWorkAudio;

    public AudioClip mPerfumeWorkAudio;

    public AudioClip mTipAudio;

    public AudioClip mTapBubbleAudio;

    public AudioClip mMessionCompleteAudio;

    #endregion

    #region= Property_EffectAudio=
    /// <summary>
    /// Built in InitContent, one clip per enum key. PlayEffectAudio and GetEffectAudioLength log a
    /// warning and do nothing for a key that is not here.
    /// </summary>
    private Dictionary<GameAudioClipType, AudioClip> mShowerAudioClipDatas;
    #endregion

    #region = Property_CompleteEffect =

    /// <summary>
    /// Pool for the large task-complete effect. mCompleteParticleIndex walks it round-robin and
    /// wraps to 0 at Length.
    /// </summary>
    private ParticleSystem[] mCompleteParticleSystems;

    private int mCompleteParticleIndex;

    /// <summary>
    /// Pool shared by comb and brush hits. mCombParticleIndex wraps to 0 at Length, so with 4
    /// systems the fifth hit reuses the first.
    /// </summary>
    private ParticleSystem[] mCombSingleParticles;

    private int mCombParticleIndex;

    public GameObject mFireWorkPrefab;

    public GameObject mCongratulationPrefab;

    public GameObject mGetGiftPrefab;
    #endregion

    /// <summary>
    /// Scroll arrow controller that MoveToolPage delegates to.
    /// </summary>
    private GameScrollViewArrawController mTargetArrawController;

    /// <summary>
    /// Checklist panel. Closing it through back, Continue or CloseCheckList also sets
    /// IsDragToRotateCamera.
    /// </summary>
    private GameShowerCureListData mShowerCureListData;

    /// <summary>
    /// Found by name "SpriteCheckList". Its Animation, Collider and sprite atlas are all used, so
    /// the object needs all three.
    /// </summary>
    private GameObject mCheckListObj;

    #region - HospitalTipEffect -

    /// <summary>
    /// Tip data for dragging tools, exposed to other components through ShowerToolsTipData.
    /// </summary>
    private GameHospitalTipData mDragToolTipData;

    #endregion

    /// <summary>
    /// Camera on the UICamera found among the UI root's parents. GetWorldToUIPos projects into it.
    /// </summary>
    private Camera mUICamera;
    /// <summary>
    /// Maps each hair collider object to the tip sprite placed over it. Built in CreatCharacter.
    /// </summary>
    private Dictionary<GameObject, UISprite> mHairTipDatas;
    /// <summary>
    /// Maps each leaf collider object to its tip sprite. Built in CreatCharacter.
    /// </summary>
    private Dictionary<GameObject, UISprite> mLeafTipDatas;

    #region - Special field -

    /// <summary>
    /// Level loaded by Init.
    /// </summary>
    public string FlyingLevelName = "Shower";

    /// <summary>
    /// Resource name passed to GenerateBackgroundUiTexture in InitBackground.
    /// </summary>
    public string backgroundResourceName = "pony_spa_bg";

    #endregion

    /// <summary>
    /// Single registered instance, set in the MainController setter and read through
    /// SharedShowerController.
    /// </summary>
    private static GameShowerSceneManager mSharedShowerController = null;
    #region - Initialization -

    /// <summary>
    /// Runs base assignment first and acts only when a main controller resulted. A second instance
    /// destroys its own component and returns without caching anything, so only the first instance
    /// keeps the transforms and disables the idle player.
    /// </summary>
    public override ITallenorSceneManagerController MainController {
        set {
            base.MainController = value;
            if (mGameMainController != null) {
                if (mSharedShowerController != null) {
                    Destroy(this);
                    return;
                }
                mSharedShowerController = this;
                mCharacterParentTrans = mGameMainController.SceneCharaterParentTrans;
                mSceneRotTrans = mGameMainController.SceneRootTrans;
                mCharacterAnimationPlayer = mCharacterTrans.GetComponent<TallenorRoleIdleAnimationPlayer>();
                if (mCharacterAnimationPlayer != null) {
                    mCharacterAnimationPlayer.enabled = false;
                }
            }
        }
    }


    /// <summary>
    /// Clears CopyDressStartPrepared here; SwitchToPrepareFlowMode sets it back to true once the
    /// character is ready. Then the shower level is loaded by name.
    /// </summary>
    protected override void Init() {
        base.Init();

        mGameMainController.CopyDressStartPrepared = false;
        mDressController = TallenorDressController.SharedController;

        // Initialization
        mData = GameData.SharedData;
        Application.LoadLevel(FlyingLevelName);
    }

    /// <summary>
    /// Adds one condition to the base check: initialization waits until the dress controller
    /// reports all basic dress preparation as ready.
    /// </summary>
    protected override bool IsSceneReadyForInitialization {
        get {
            if (!(
                mDressController.AllBasicDressPrepareIsReady
                ))
                return false;
            return base.IsSceneReadyForInitialization;
        }
    }

    /// <summary>
    /// Loads the level named "Empty" before base cleanup runs.
    /// </summary>
    protected override void Clean() {
        Application.LoadLevel("Empty");
        base.Clean();
    }

    /// <summary>
    /// Adds the UI, Content and Background flags, matching the Init and Clean overrides for those
    /// three element types in this class.
    /// </summary>
    protected override void InitSceneElementTypes() {
        base.InitSceneElementTypes();

        mOwnedSceneElementTypes |=
            SceneElementType.UI |
            SceneElementType.Content |
            SceneElementType.Background;
    }

    /// <summary>
    /// Saves the camera's local pose, which ResumeInitSceneInfos restores after InitContent has
    /// re-parented and moved the camera.
    /// </summary>
    protected override void RecordInitSceneInfos() {
        base.RecordInitSceneInfos();

        // Camera
        mMainCameraOriginPos = mMainCamera.transform.localPosition;
        mMainCameraOriginRotation = mMainCamera.transform.localRotation;
    }

    /// <summary>
    /// Restores the recorded position and rotation, forces scale to one, and skips all of this if
    /// the camera is gone.
    /// </summary>
    protected override void ResumeInitSceneInfos() {
        // Camera
        if (mMainCamera != null) {
            mMainCamera.transform.localPosition = mMainCameraOriginPos;
            mMainCamera.transform.localRotation = mMainCameraOriginRotation;
            mMainCamera.transform.localScale = Vector3.one;
        }

        base.ResumeInitSceneInfos();
    }


    protected override bool IsSceneReadyForExit {
        get {
            return base.IsSceneReadyForExit;
        }
    }
    public static GameShowerSceneManager SharedShowerController {
        get {
            return mSharedShowerController;
        }
    }
    /// <summary>
    /// Starts the Spa music looping, then stages the character. The parent is set 0.7 up and the
    /// character 0.7 down, so the character's world position is unchanged while rotations of the
    /// parent pivot about a point 0.7 above it. The capsule collider, WindowAutoYaw and background
    /// collider are switched off here and back on in CleanContent.
    /// </summary>
    protected override void InitContent() {
        base.InitContent();
        mGameMainController.PlayBgMusic((mData.BgMusicResourceName(GameBgMusicType.Spa)), true);

        mCharacterParentTrans = mCharacterTrans.parent;
        mCharacterRootTrans.gameObject.SetActive(true);
        CapsuleCollider pColl = mCharacterRootTrans.GetComponent<CapsuleCollider>();
        if (pColl != null) {
            pColl.enabled = false;
        }
        mCharacterParentTrans.localPosition = Vector3.up * 0.7f;
        mCharacterParentTrans.localRotation = Quaternion.identity;
        mCharacterParentTrans.localScale = Vector3.one;

        mCharacterTrans.localPosition = Vector3.down * 0.7f;
        mCharacterTrans.localRotation = Quaternion.identity;
        mCharacterTrans.localScale = Vector3.one;

        (mCharacterRootTrans.GetComponent<WindowAutoYaw>()).enabled = false;
        // Auto-yaw is off and yaw is zeroed, so only this scene sets the character's facing.
        mCharacterRootTrans.localEulerAngles = Vector3.zero;

        // Camera
        mCameraRotateParentTrans = new GameObject("MainCameraRotateParent").transform;
        // The camera moves under the new rotate parent and is placed 1.4 up and 2.85 along Z,
        // turned 180 degrees to face back and tilted 10 degrees down.
        mCameraRotateParentTrans.parent = mMainCamera.transform.parent;
        mMainCamera.transform.parent = mCameraRotateParentTrans;
        mMainCamera.transform.localPosition = new Vector3(0, 1.4f, 2.85f);
        mMainCamera.transform.localEulerAngles = new Vector3(10.0f, -180, 0);
        mMainCamera.transform.localScale = Vector3.one;

        mEmitController = FindObjectOfType(typeof(GameBubbleEmitController)) as GameBubbleEmitController;
        mEmitController.transform.parent = mCameraRotateParentTrans;

        // Refreshes the dress style items and stops the dress controller's idle animation before
        // the clone is made from this character.
        mDressController.UpdateStyleItems(true, true, true);
        mDressController.StopCharacterIdleAnimation(true);

        mBackgroundRootTrans.GetComponent<Collider>().enabled = false;
        mCharacterTrans.gameObject.SetActive(true);
        mCharacterShadow = mCharacterRootTrans.GetComponentInChildren<TallenorSceneObjectShadow>();
        if (mCharacterShadow != null) {
            mCharacterShadow.gameObject.SetActive(false);
        }

        // Init animation
        mAnimFlowRoles = new TallenorAnimationFlowRole[1];
        // The flow role takes the character object and the root bone name from GameData.
        mAnimFlowRoles[0] = new TallenorAnimationFlowRole(mCharacterTrans.gameObject, mData.CharacterRootBoneName);

        #region = Init_AudioClipData =

        // Dictionary.Add throws on a repeated key, so each enum key may appear only once. A null
        // inspector clip is stored as is, and GetEffectAudioLength returns 0 for it.
        mShowerAudioClipDatas = new Dictionary<GameAudioClipType, AudioClip> ();
        mShowerAudioClipDatas.Add (GameAudioClipType.Shower_ToolFinishedAudio, mFinishedEffectAudio);
        mShowerAudioClipDatas.Add (GameAudioClipType.Shower_BrushMoveAudio, mBrushMoveAudio);
        mShowerAudioClipDatas.Add (GameAudioClipType.Shower_BrushDropAudio, mBrushDropAudio);
        mShowerAudioClipDatas.Add (GameAudioClipType.Shower_ShampooMoveAudio, mShampooMoveAudio);
        mShowerAudioClipDatas.Add (GameAudioClipType.Shower_NozzleWorkAudio, mNozzleWorkAudio);
        mShowerAudioClipDatas.Add (GameAudioClipType.Shower_TowelWorkAudio, mTowelWorkAudio);
        mShowerAudioClipDatas.Add (GameAudioClipType.Shower_BlowerWorkAudio, mBlowerWorkAudio);
        mShowerAudioClipDatas.Add (GameAudioClipType.Shower_FlourWorkAudio, mFlourWorkAudio);
        mShowerAudioClipDatas.Add (GameAudioClipType.Shower_PerfumeWorkAudio, mPerfumeWorkAudio);
        mShowerAudioClipDatas.Add (GameAudioClipType.Shower_TipAudio, mTipAudio);
        mShowerAudioClipDatas.Add (GameAudioClipType.Shower_TapBubbleAudio, mTapBubbleAudio);
        mShowerAudioClipDatas.Add (GameAudioClipType.Hospital_MessionCompleteAudio, mMessionCompleteAudio);
        #endregion
    }

    /// <summary>
    /// Sets status to None first so no touch or click is handled during teardown. The camera goes
    /// back under the scene root before CleanShowerAssets nulls mCameraRotateParentTrans.
    /// </summary>
    protected override void CleanContent() {
        mPlayStatus = PlayStatus.None;
        mMainCamera.transform.parent = this.mSceneRotTrans;

        CleanShowerAssets();

        // Destroys the clone and its animation controller. The original character then gets its
        // auto-yaw and colliders back and is reset to the same local pose InitContent used.
        if (mTempPonyRole != null) {
            Destroy(mTempPonyRole);
            mTempPonyRole = null;
        }
        if (mCharacterAnimationController != null) {
            Destroy(mCharacterAnimationController);
        }

        if (mCharacterRootTrans != null) {
            (mCharacterRootTrans.GetComponent<WindowAutoYaw>()).enabled = true;
            CapsuleCollider pColl = mCharacterRootTrans.GetComponent<CapsuleCollider>();
            if (pColl != null) {
                pColl.enabled = true;
            }
        }
        if (mBackgroundRootTrans != null) {
            mBackgroundRootTrans.GetComponent<Collider>().enabled = true;
        }
        if (mCharacterRootTrans != null) {
            mCharacterRootTrans.gameObject.SetActive(false);
        }
        if (mCharacterTrans != null) {
            mCharacterTrans.gameObject.SetActive(false);
            mCharacterTrans.localPosition = Vector3.down * 0.7f;
            mCharacterTrans.localRotation = Quaternion.identity;
            mCharacterTrans.localScale = Vector3.one;
        }

        if (mCharacterParentTrans != null) {
            mCharacterParentTrans.localPosition = Vector3.up * 0.7f;
            mCharacterParentTrans.localRotation = Quaternion.identity;
            mCharacterParentTrans.localScale = Vector3.one;
        }

        // Restores the shadow that InitContent hid.
        if (mCharacterShadow != null) {
            mCharacterShadow.gameObject.SetActive(true);
        }

        base.CleanContent();
    }

    /// <summary>
    /// Registers click and press handlers on every sprite-ID button, which CleanUI removes again.
    /// It then caches the UI textures, atlases, checklist parts, particle pools and shield by
    /// object name. GameObject.Find returns only active objects, so these must be active at this
    /// point.
    /// </summary>
    protected override void InitUI() {
        base.InitUI();
        mUICamera = (mUiRootTrans.GetComponentInParent(typeof(UICamera)).GetComponent<Camera>());

        GameUISpriteIDButton[] pButtons = mUiRootTrans.GetComponentsInChildren<GameUISpriteIDButton>();
        foreach (GameUISpriteIDButton pButton in pButtons) {
            pButton.onWidgetClicked += OnSpriteButtonClicked;
            pButton.onWidgetPressed += OnSpriteButtonPressed;
        }

        mUITextures = mUiRootTrans.GetComponentsInChildren<UITexture>();
        mUnloadAtlas = (mUiRootTrans.GetComponentInChildren(typeof(UISprite)) as UISprite).atlas;
        #region - ShowerData -
        mDragToolTipData = mUiRootTrans.GetComponentInChildren<GameHospitalTipData>();
        mShowerCureListData = mUiRootTrans.GetComponentInChildren<GameShowerCureListData>();
        mCheckListObj = GameObject.Find("SpriteCheckList");
        mUnloadListAtlas = mCheckListObj.GetComponent<UISprite>().atlas;
        mTargetArrawController = mUiRootTrans.GetComponentInChildren<GameScrollViewArrawController>();
        mCompleteParticleSystems = GameObject.Find("CompleteParticleParent").GetComponentsInChildren<ParticleSystem>();
        mCombSingleParticles = GameObject.Find("ShowerSingleCompleteParents").GetComponentsInChildren<ParticleSystem>();
        #endregion
        mFinishFillSprite = GameObject.Find("SpriteFillCircle").GetComponent<UISprite>();
        // Hides the fill circle's parent, not the sprite itself.
        mFinishFillSprite.transform.parent.gameObject.SetActive(false);
        mUIToolShieldObj = GameObject.Find("Showr_Sprite_ToolShield");

        mRightParentObj = GameObject.Find("RightParent");
        // Press handler on RightParent. Pressing shows the tool shield and disables the checklist
        // collider; releasing does the reverse.
        UIEventListener.Get(mRightParentObj).onPress = OnSpecialButtonClick;
        // Starts with the shield hidden and the checklist tappable.
        this.SetToolShieldActive(false);
    }

    /// <summary>
    /// Runs only while the UI root still exists. It unhooks the same handlers InitUI added, then
    /// unloads the textures of both cached atlases.
    /// </summary>
    protected override void CleanUI() {
        if (mUiRootTrans != null) {
            GameUISpriteIDButton[] pButtons = mUiRootTrans.GetComponentsInChildren<GameUISpriteIDButton>();
            foreach (GameUISpriteIDButton pButton in pButtons) {
                pButton.onWidgetClicked -= OnSpriteButtonClicked;
                pButton.onWidgetPressed -= OnSpriteButtonPressed;
            }
            // Clear cached atlas
            Texture2D pAtlasTexture = (Texture2D)mUnloadAtlas.spriteMaterial.mainTexture;
            Resources.UnloadAsset(pAtlasTexture);
            mUnloadAtlas = null;

            Texture2D pListTexture = (Texture2D)mUnloadListAtlas.spriteMaterial.mainTexture;
            Resources.UnloadAsset(pListTexture);
            mUnloadListAtlas = null;
        }
        base.CleanUI();
    }

    /// <summary>
    /// Builds the background from backgroundResourceName at scale 1.7 and normalizes its UV rect.
    /// It centres the background and lifts the parent to y 0.7, keeping the parent's z.
    /// </summary>
    protected override void InitBackground() {
        base.InitBackground();
        // Background
        this.mBackground = GenerateBackgroundUiTexture(new Vector3(1.89f, 1.7f, 1.7f), 0, null, backgroundResourceName);
        mBackground.transform.localScale = new Vector3(1.7f, 1.7f, 1.7f);

        TallenorGlobalDefs.NormalizeUITextureUVRect(mBackground, false);

        this.mBackgroundTrans = mBackground.transform;
        this.mBackgroundTrans.localPosition = new Vector3(0, 0, 0);
        this.mBackgroundTrans.parent.localPosition = new Vector3(0, 0.7f, mBackgroundTrans.parent.localPosition.z);
        this.mBackgroundEdgeRatio = 0.9f;

        float OffY = this.mBackgroundTrans.localScale.y * this.mBackground.height * this.mBackgroundEdgeRatio / 2;
        Vector3 pTemp = this.mBackgroundTrans.localPosition;
        pTemp.y += OffY;
        pTemp = this.mBackgroundRootTrans.TransformPoint(pTemp);
        pTemp = this.mBackgroundTrans.localPosition;
        pTemp.y -= OffY;
        pTemp = this.mBackgroundRootTrans.TransformPoint(pTemp);
    }

    /// <summary>
    /// Destroys the generated background object before base cleanup.
    /// </summary>
    protected override void CleanBackground() {
        if (this.mBackground != null) {
            UnityEngine.Object.Destroy(this.mBackground.gameObject);
            this.mBackground = null;
        }
        base.CleanBackground();
    }

    /// <summary>
    /// Wraps the background root in a new BackParent under the camera rotate parent, so the
    /// background turns with the camera. Setting Transform.parent keeps world pose, so BackParent
    /// is placed at the root's position first and only then moved to local (0, 0.32, -2.7) and
    /// scaled 1.6.
    /// </summary>
    protected override void ProcessWhenSceneInited() {
        base.ProcessWhenSceneInited();

        Transform pBackParentTrans = new GameObject("BackParent").transform;
        pBackParentTrans.parent = this.mCameraRotateParentTrans;
        pBackParentTrans.position = mBackgroundRootTrans.position;
        mBackgroundRootTrans.parent = pBackParentTrans;
        pBackParentTrans.localPosition = new Vector3(0, 0.32f, -2.7f);
        pBackParentTrans.localScale = Vector3.one * 1.6f;

        // Turns the camera rig -60 degrees about Y, records the angle, and starts building the
        // clone.
        mCameraRotateParentTrans.localEulerAngles = -Vector3.up * 60f;
        this.mCameraRotateY = mCameraRotateParentTrans.localEulerAngles.y;
        this.mCameraLerpY = mCameraRotateY;
        StartCoroutine(CreatCharacter());
    }

    /// <summary>
    /// In PlayFlow only, the Q key plays the tool complete effect, W starts the end flow, and E
    /// queues the single-complete animation followed by idle.
    /// </summary>
    protected override void PlayUpdate() {
        base.PlayUpdate();

        switch (mPlayStatus) {
            case PlayStatus.PrepareFlow:
                break;
            case PlayStatus.PlayFlow:
                #region - Test -
                if (Input.GetKeyDown(KeyCode.Q)) {
                    PlayShowerCompleteEffect();
                }
                if (Input.GetKeyDown(KeyCode.W)) {
                    StartCoroutine(SwitchToEndFlowMode());
                }
                if (Input.GetKeyDown(KeyCode.E)) {
                    PlayCurAnimationQueue(GameCharacterAnimType.Shower_SingleComplete, GameCharacterAnimType.Common_Idle, false);
                }
                #endregion
                break;
        }
    }
    private IEnumerator Test() {
        mCharacterAnimationController.PlayCharacterAnim(GameCharacterAnimType.Common_Idle, WrapMode.Once);
        yield return new WaitForSeconds(0.1f);
        mCharacterAnimationController.StopCharacterAnim();
    }
    /// <summary>
    /// Hands the original character back to the dress controller. The background root is moved
    /// under the content root before the rotate parent is destroyed, because destroying a
    /// GameObject also destroys its children; the camera is likewise moved to the rotate parent's
    /// own parent first.
    /// </summary>
    protected override void PlayEnd() {

        NGUIDebug.Clear();

        mPlayStatus = PlayStatus.None;

        mDressController.SetDressCharacter(mCharacterTrans, mData.CharacterRootBoneName);

        mBackgroundRootTrans.parent = mContentRootTrans;
        mMainCamera.transform.parent = this.mCameraRotateParentTrans.parent;
        Destroy(mCameraRotateParentTrans.gameObject);

        base.PlayEnd();

    }
    /// <summary>
    /// Base handling runs first. Outside ScenePlay the event is not consumed. An open checklist is
    /// closed first; otherwise the scene ends and switches to Main.
    /// </summary>
    public override bool ProcessBackEvent() {
        if (base.ProcessBackEvent()) {
            return true;
        }

        if (mSceneStatus != SceneStatus.ScenePlay) {
            return false;
        }
        if ((mShowerCureListData != null && mShowerCureListData.IsCheckListShow)) {
            mShowerCureListData.ShowOrHideCureList(false);
            IsDragToRotateCamera = true;
            return true;
        }
        mGameMainController.WillSwitchNextScene(GameSceneId.Main);
        PlayEnd();
        return true;
    }
    /// <summary>
    /// Ignored unless status is PrepareFlow, PlayFlow or StateFlow. The identifier must be a
    /// GameUISpriteIDButton or the cast throws. Unknown button ids fall through to base handling.
    /// </summary>
    protected override bool ProcessButtonClick(IGameUIButtonIdentifier pButton) {

        if (mPlayStatus != PlayStatus.PlayFlow && mPlayStatus != PlayStatus.PrepareFlow && mPlayStatus != PlayStatus.StateFlow) {
            return false;
        }

        bool pTempIsFinish = true;
        GameUISpriteIDButton pTemp = (GameUISpriteIDButton)pButton;
        switch (pTemp.buttonId) {
            case GameButtonId.Race_Next:
                mGameMainController.WillSwitchNextScene(GameSceneId.Main);
                PlayEnd();
                break;
            case GameButtonId.Race_Continue:
                if (pTempIsFinish) {
                    mShowerCureListData.ShowOrHideCureList(false);
                    IsDragToRotateCamera = true;
                }
                break;
            case GameButtonId.Race_Back:
                mShowerCureListData.ShowOrHideCureList(true);
                break;
            case GameButtonId.Hospital_CloseCheckList:
                mShowerCureListData.ShowOrHideCureList(false);
                IsDragToRotateCamera = true;
                break;
            default:
                pTempIsFinish = false;
                break;
        }

        if (!pTempIsFinish) {
            pTempIsFinish = base.ProcessButtonClick(pButton);
        }
        return pTempIsFinish;
    }

    /// <summary>
    /// Press handler for RightParent. pIsDown true means held.
    /// </summary>
    void OnSpecialButtonClick(GameObject pObj, bool pIsDown) {
        SetToolShieldActive(pIsDown);
    }
    /// <summary>
    /// Drops scene references, including the inspector material and prefab fields and the dress
    /// controller. Each cached UITexture that still has a texture gets it unloaded, and the array
    /// is then released.
    /// </summary>
    void CleanShowerAssets() {
        makeupTarget = null;
        mMakeupKit = null;
        mMainMakeupKit = null;
        mDressController = null;
        mCameraRotateParentTrans = null;
        stainMaterialResName = null;
        waterMaterialResName = null;
        towelMaterialResName = null;
        faceMatertialResName = null;
        mStainMaterial = null;
        mWaterMaterial = null;
        mTowelMaterial = null;
        mFaceMaterial = null;

        mCheckListObj=null;
        mShowerCureListData=null;
        mUIToolShieldObj=null;
        mRightParentObj=null;
        mRibcageLeafPrefab=null;
        mPelvisLeafPrefab=null;
        mScullLeafPrefab=null;
        mShampooParticle=null;
        mShakeWaterParticle=null;
        mFinishedParitlce=null;
        mFireWorkPrefab=null;
        mCongratulationPrefab=null;
        mGetGiftPrefab=null;
        mDragToolTipData=null;

        for (int i = 0; i < mUITextures.Length; i++) {
            if (mUITextures[i].mainTexture != null) {
                Texture2D mTempTexture = (Texture2D)mUITextures[i].mainTexture;
                Resources.UnloadAsset(mTempTexture);
                mUITextures[i] = null;
            }
        }
        mUITextures=null;
    }

    #endregion

    #region - Input Event Process -

    /// <summary>
    /// Adds tap and drag to the gestures the base accepts.
    /// </summary>
    protected override void InitSceneGestureTypes() {
        base.InitSceneGestureTypes();
        mValidGestureTypes |=
            TallenorGestureType.Tap |
                TallenorGestureType.Drag;
    }

    /// <summary>
    /// Scene touches are refused in every status except PlayFlow.
    /// </summary>
    protected override bool AllowSceneTouch {
        get {
            if (mPlayStatus != PlayStatus.PlayFlow) {
                return false;
            }
            return base.AllowSceneTouch;
        }
    }

    /// <summary>
    /// Raycasts from the current mouse position rather than the gesture's own data. A hit on a
    /// GameObjectLookAtMainCamera plays the tap bubble sound and forwards the tap. It returns false
    /// even after a hit, so the tap is not reported as consumed.
    /// </summary>
    protected override bool ProcessSceneTapAfterBase(TapGesture pTapGesture) {
        if (base.ProcessSceneTapAfterBase(pTapGesture)) {
            return true;
        }
        Ray pRay = mMainCamera.ScreenPointToRay(Input.mousePosition);
        RaycastHit pHit;
        if (Physics.Raycast(pRay, out pHit)) {
            GameObjectLookAtMainCamera pTemp = pHit.transform.GetComponent<GameObjectLookAtMainCamera>();
            if (pTemp != null) {
                PlayEffectAudio(GameAudioClipType.Shower_TapBubbleAudio, false, true);
                pTemp.GetTapMessage();
            }
        }

        return false;
    }

    /// <summary>
    /// In PlayFlow a drag not used by base is consumed here with no further action.
    /// </summary>
    protected override bool ProcessSceneDragAfterBase(DragGesture pDragGesture) {
        if (base.ProcessSceneDragAfterBase(pDragGesture)) {
            return true;
        }
        if (mPlayStatus != PlayStatus.PlayFlow) {
            return false;
        }

        return true;
    }
    /// <summary>
    /// Set true when PlayFlow starts and whenever the checklist is closed.
    /// </summary>
    private bool IsDragToRotateCamera { get; set; }
    #endregion

    #region - Main Body -

    IEnumerator CreatCharacter() {
        // Clones the character at its current world pose and parents the clone where the character
        // was. The original is hidden.
        mTempPonyRole = Instantiate(mCharacterTrans.gameObject, mCharacterTrans.position, mCharacterTrans.rotation);

        mTempPonyRole.name = "Stooge";
        mTempPonyRole.transform.parent = mCharacterParentTrans;
        mCharacterTrans.gameObject.SetActive(false);
        // Particle systems found by name. WaterEffectParent supplies the first system among its
        // children.
        mShampooParticle = GameObject.Find("ShapooParticlePrefab").GetComponent<ParticleSystem>();
        mShakeWaterParticle = GameObject.Find("WaterEffectParent").GetComponentInChildren<ParticleSystem>();
        mFinishedParitlce = GameObject.Find("FinishedParticle").GetComponent<ParticleSystem>();

        // Reuses the clone's controller or adds one. The idle is played once so the skeleton takes
        // a pose before the bone lookups below.
        mCharacterAnimationController = mTempPonyRole.GetComponent<GameAnimPlayerController>();
        if (mCharacterAnimationController == null) {
            mCharacterAnimationController = mTempPonyRole.AddComponent<GameAnimPlayerController>();
        }
        mCharacterAnimationController.InitAnimationCompoment(mTempPonyRole.transform);
        mCharacterAnimationController.PlayCharacterAnim(GameCharacterAnimType.Common_Idle, WrapMode.Once);

        // Only direct children are scanned. Wing, dress and shoe parts are hidden. A "body" child
        // becomes makeupTarget with a MeshCollider built from its skinned mesh; if no child
        // matches, the code after the loop throws.
        foreach (Transform pTrans in mTempPonyRole.transform) {
            if (pTrans.name.Contains("wing") || pTrans.name.Contains("dress") || pTrans.name.Contains("shoes")) {
                pTrans.gameObject.SetActive(false);
            } else if (pTrans.name.Contains("body")) {
                makeupTarget = pTrans.gameObject;
                MeshCollider pTempMeshCollider = makeupTarget.AddComponent<MeshCollider>();
                SkinnedMeshRenderer pMeshRender = makeupTarget.GetComponent<SkinnedMeshRenderer>();
                pTempMeshCollider.sharedMesh = pMeshRender.sharedMesh;
                GameShowerColliderData pData = makeupTarget.AddComponent<GameShowerColliderData>();
                pData.selfShowerColliderType = ShowerColliderType.Body;
            }
        }
        // A copy of the body material is taken, and the skin colour is read from the centre pixel
        // of its texture. For a 512x512 texture that is pixel (256, 256). GetPixel needs a
        // readable texture.
        SkinnedMeshRenderer pBodyMeshRender = makeupTarget.GetComponent<SkinnedMeshRenderer>();
        Material pFirstMaterial = GameObject.Instantiate(pBodyMeshRender.material);
        Texture2D pTexture = (Texture2D)pFirstMaterial.mainTexture;
        Color pSkinColor = pTexture.GetPixel(pTexture.width / 2, pTexture.height / 2);
        mWaterMaterial = Instantiate(waterMaterialResName);
        mStainMaterial = Instantiate(stainMaterialResName);

        mTowelMaterial = Instantiate(towelMaterialResName);
        mFaceMaterial = Instantiate(faceMatertialResName);
        // Fills five slots on one renderer: stain 0, water 1, towel 2, face 3 and the copied body
        // material 4. The materials getter returns a new array, so the array is edited and then
        // assigned back.
        pBodyMeshRender.materials = new Material[5];
        Material[] pTempMaterials = pBodyMeshRender.materials;
        pTempMaterials[4] = pFirstMaterial;
        pTempMaterials[3] = mFaceMaterial;
        pTempMaterials[2] = mTowelMaterial;
        pTempMaterials[1] = mWaterMaterial;
        pTempMaterials[0] = mStainMaterial;
        pBodyMeshRender.materials = pTempMaterials;

        // Water, towel and face start fully transparent. Stain keeps the alpha of its template.
        Color pColor = mWaterMaterial.color;
        pColor.a = 0;
        mWaterMaterial.color = pColor;

        pColor = mTowelMaterial.color;
        pColor.a = 0;
        mTowelMaterial.color = pColor;

        pColor = mFaceMaterial.color;
        pColor.a = 0;
        mFaceMaterial.color = pColor;

        // After 0.1 s of the idle the clone stops. The ribcage and pelvis leaf and hair groups and
        // the head leaf group with PonyHeadShield are then parented to the named bones so they
        // follow the animation. Hair children take the sampled skin colour.
        yield return new WaitForSeconds(0.1f);
        mCharacterAnimationController.StopCharacterAnim();
        Transform pTempTrans = GameObject.Find("Horse001Ribcage").transform;
        Transform pLeafTrans = GameObject.Find("Leaf_Parent_Ribcage").transform;
        Transform pHairTrans = GameObject.Find("Hair_Ribcage_Parent").transform;
        pLeafTrans.parent = pTempTrans;
        pHairTrans.parent = pTempTrans;
        foreach (Transform pTrans in pHairTrans) {
            pTrans.GetComponent<Renderer>().material.color = pSkinColor;
        }
        pTempTrans = GameObject.Find("Horse001Pelvis").transform;
        pLeafTrans = GameObject.Find("Leaf_Parent_Pelvis").transform;
        pHairTrans = GameObject.Find("Hair_Pelvis_Parent").transform;
        pLeafTrans.parent = pTempTrans;
        pHairTrans.parent = pTempTrans;
        foreach (Transform pTrans in pHairTrans) {
            pTrans.GetComponent<Renderer>().material.color = pSkinColor;
        }
        pTempTrans = GameObject.Find("Horse001Scull").transform;
        pLeafTrans = GameObject.Find("Leaf_Parent_Head").transform;
        pLeafTrans.parent = pTempTrans;
        pLeafTrans = GameObject.Find("PonyHeadShield").transform;
        pLeafTrans.parent = pTempTrans;
        // One frame is allowed to finish before screen projection. Tip sprites are then given out
        // in the order FindObjectsOfType returns collider data. Each leaf or hair collider takes
        // the next sprite, so there must be at least as many sprites as those colliders.
        yield return new WaitForEndOfFrame();
        UISprite[] mTipSprites = GameObject.Find("HairOrLeafTipParent").GetComponentsInChildren<UISprite>();
        GameShowerColliderData[] pColliderDatas = FindObjectsOfType(typeof(GameShowerColliderData)) as GameShowerColliderData[];
        int mTipIndex = 0;
        mLeafTipDatas = new Dictionary<GameObject, UISprite>();
        mHairTipDatas = new Dictionary<GameObject, UISprite>();
        for (int i = 0; i < pColliderDatas.Length; i++) {
            if (pColliderDatas[i].selfShowerColliderType == ShowerColliderType.LeafType) {
                mLeafTipDatas.Add(pColliderDatas[i].gameObject, mTipSprites[mTipIndex]);
                // Placed over the collider's UI projection at half scale, then lifted 100 units
                // along its own up axis. Because TransformPoint applies the 0.5 scale, that is 50
                // units in the parent's space. Alpha 0 keeps it hidden until a blink.
                mTipSprites[mTipIndex].transform.position = GetWorldToUIPos(pColliderDatas[i].transform.position);
                mTipSprites[mTipIndex].transform.localScale = Vector3.one * 0.5f;
                mTipSprites[mTipIndex].transform.position = mTipSprites[mTipIndex].transform.TransformPoint( Vector3.up * 100f);
                mTipSprites[mTipIndex].alpha = 0f;
                mTipIndex++;
            } else if (pColliderDatas[i].selfShowerColliderType == ShowerColliderType.Hair) {
                mHairTipDatas.Add(pColliderDatas[i].gameObject, mTipSprites[mTipIndex]);
                mTipSprites[mTipIndex].transform.position = GetWorldToUIPos(pColliderDatas[i].transform.position);
                mTipSprites[mTipIndex].transform.localScale = Vector3.one * 0.5f;
                mTipSprites[mTipIndex].transform.position = mTipSprites[mTipIndex].transform.TransformPoint(Vector3.up * 100f);
                mTipSprites[mTipIndex].alpha = 0f;
                mTipIndex++;
            }
        }
        yield return new WaitForEndOfFrame();

        // Switches the idle to loop, then waits for the scene transition before play starts.
        mCharacterAnimationController.PlayCharacterAnim(GameCharacterAnimType.Common_Idle, WrapMode.Loop);
        StartCoroutine(SwitchToPrepareFlowMode());
    }

    IEnumerator FaceRedMaterialChange() {
        float pTempTime = Time.time + 1f;
        Color pTempColor = mFaceMaterial.color;
        while (pTempTime > Time.time) {
            pTempColor.a += Time.deltaTime * 1f;
            mFaceMaterial.color = pTempColor;
            yield return new WaitForEndOfFrame();
        }
    }

    void SetMakeUpkitDataAndBrushData() {

    }

    void SetBlotAndScar() {
        float[,] pData = new float[,] { { 0.43164062f, 0.15625f }, { 0.390625f, 0.2421875f }, { 0.5546875f, 0.234375f }, { 0.296875f, 0.25195312f }, { 0.26953125f, 0.30664062f } };
        for (int i = 0; i < 5; i++) {
            MakeupKit.Paint(new Vector2(pData[i, 0], pData[i, 1]));
            MakeupKit.PaintEnd();
        }

    }

    public TallenorMakeupPaintKit MakeupKit { get; set; }
    #region - OperatTip -
    /// <summary>
    /// Shared between ShowerTipArrawEffect and StopShowerTipEffect. Clearing it ends the blink at
    /// its next frame.
    /// </summary>
    private bool IsTipShouldShow { get; set; }
    /// <summary>
    /// Blinks every sprite in one map. Every 0.25 s the count rises and alpha becomes count mod 2,
    /// giving 1, 0, 1, 0, 1, 0 over about 1.5 s; the first toggle is immediate because the timer
    /// starts at 0. On exit, early or not, all sprites end at alpha 0.
    /// </summary>
    public IEnumerator ShowerTipArrawEffect(bool pIsHairTip = false) {
        IsTipShouldShow = true;
        float pTempTime = 0;
        float pChangeNumber = 0;
        ICollection pTaregetSprites;
        if (pIsHairTip) {
            pTaregetSprites = mHairTipDatas.Values;
        } else {
            pTaregetSprites = mLeafTipDatas.Values;
        }
        while (IsTipShouldShow && pChangeNumber < 6) {
            if (pTempTime < Time.time) {
                pTempTime = Time.time + 0.25f;
                pChangeNumber++;
                float pChangeValue = pChangeNumber % 2f;
                foreach (UISprite pSprite in pTaregetSprites) {
                    pSprite.alpha = pChangeValue;
                }
            }
            yield return new WaitForEndOfFrame();
        }
        IsTipShouldShow = false;
        foreach (UISprite pSprite in pTaregetSprites) {
            pSprite.alpha = 0f;
        }
    }

    public void StopShowerTipEffect() {
        IsTipShouldShow = false;
    }

    /// <summary>
    /// Deactivates the tip sprite of a finished target. A null or unmapped target is ignored. A
    /// deactivated sprite stays hidden even while a blink changes its alpha.
    /// </summary>
    public void DisableTipArraw(GameObject pTargetObj, bool pIsHairTip = false) {
        if (pTargetObj == null) {
            return;
        }
        if (pIsHairTip) {
            if (mHairTipDatas.ContainsKey(pTargetObj)) {
                mHairTipDatas[pTargetObj].gameObject.SetActive(false);
            }
        } else {
            if (mLeafTipDatas.ContainsKey(pTargetObj)) {
                mLeafTipDatas[pTargetObj].gameObject.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Read-only access to the drag tool tip data.
    /// </summary>
    public GameHospitalTipData ShowerToolsTipData {
        get {
            return mDragToolTipData;
        }
    }
    # endregion

    /// <summary>
    /// The shield and the checklist collider are always set opposite, so the checklist cannot be
    /// tapped while the shield is up.
    /// </summary>
    public void SetToolShieldActive(bool pIsActive) {
        mUIToolShieldObj.SetActive(pIsActive);
        SetCheckListButtonActive(!pIsActive);
    }

    #region - Shower Tools Data -

    /// <summary>
    /// Per-hit message from tools. Comb and brush place the next pooled particle at the hit, facing
    /// the surface normal, and count hits out of 11 and 9. For example, the 3rd comb hit moves the
    /// fill from 2/11 to 3/11, and the 11th plays the complete effect unless pIsComplete is set.
    /// </summary>
    public void GetShowerToolHitDataMessage(ShowerToolType pTargetType, Vector3 pNormalVec, Vector3 pHitPos,bool pIsComplete) {
        float mFromValue = 0;
        float  mToValue=0;
        switch (pTargetType) {
            case ShowerToolType.Shower_MessionComb:
                mCombSingleParticles[mCombParticleIndex].transform.position = pHitPos;
                mCombSingleParticles[mCombParticleIndex].transform.forward = pNormalVec;
                mCombParticleIndex++;
                if (mCombParticleIndex == mCombSingleParticles.Length) {
                    mCombParticleIndex = 0;
                }
                mFromValue = leafMessionCompleteNum / 11f;
                leafMessionCompleteNum++;
                mToValue = leafMessionCompleteNum / 11f;
                combProgressValue = mToValue;
                SetFinishedSpriteFillAmount(mFromValue, mToValue);
                if (leafMessionCompleteNum == 11 &&!pIsComplete) {
                    PlayShowerCompleteEffect();
                }
                break;
            case ShowerToolType.Shower_MessionShampoo:
                // The shampoo particle faces along the normal and is pushed 0.02 units off the
                // surface.
                mShampooParticle.transform.position = pHitPos;
                mShampooParticle.transform.forward = pNormalVec;
                Vector3 mTemp = mShampooParticle.transform.TransformPoint(Vector3.forward* 0.02f);
                mShampooParticle.transform.position = mTemp;
                // At most one step per 0.2 s. Until shampoo completes, stain alpha drops by 0.15
                // but is clamped at 0.5: 1.0, 0.85, 0.7, 0.55, 0.5. Progress adds 0.1 and Clamp
                // caps it exactly at 1, so the equality test can hold after about ten steps.
                if (mOperatDuration < Time.time) {
                    mOperatDuration = Time.time + 0.2f;
                    if (!shampooMessionCompleteStatus) {
                        Color mTempColor = mStainMaterial.color;
                        if (mTempColor.a > 0.5f) {
                            mTempColor.a -= 0.15f;
                            mTempColor.a = Mathf.Clamp(mTempColor.a , 0.5f,1f);
                            mStainMaterial.color = mTempColor;
                        }
                    }
                    mFromValue = shampooProgressValue;
                    shampooProgressValue += 0.1f;
                    shampooProgressValue= Mathf.Clamp(shampooProgressValue,0,1);
                    mToValue = shampooProgressValue;
                    SetFinishedSpriteFillAmount(mFromValue, mToValue);
                    if (shampooProgressValue == 1) {
                        if (!shampooMessionCompleteStatus && !pIsComplete) {
                            shampooMessionCompleteStatus = true;
                            PlayShowerCompleteEffect();
                        }
                        return;
                    }
                }
                break;
            case ShowerToolType.Shower_MessionBrush:
                mCombSingleParticles[mCombParticleIndex].transform.position = pHitPos;
                mCombSingleParticles[mCombParticleIndex].transform.forward = pNormalVec;
                mCombParticleIndex++;
                if (mCombParticleIndex == mCombSingleParticles.Length) {
                    mCombParticleIndex = 0;
                }
                mFromValue = hairMessionCompleteNum / 9f;
                hairMessionCompleteNum++;
                mToValue = hairMessionCompleteNum / 9f;
                brushProgressValue = mToValue;
                SetFinishedSpriteFillAmount(mFromValue, mToValue);
                if (hairMessionCompleteNum == 9 && !pIsComplete) {
                    PlayShowerCompleteEffect();
                }
                break;
            // Flour and perfume advance only after the towel step has completed, in 0.1 steps with
            // the shared 0.2 s throttle. Each plays the complete effect once, when it reaches 1
            // and its flag is still false.
            case ShowerToolType.Shower_MessionFlour:
                if (towelMessionCompleteStatus) {
                    if (mOperatDuration < Time.time) {
                        mOperatDuration = Time.time + 0.2f;
                        mFromValue = flourProgressValue;
                        flourProgressValue += 0.1f;
                        flourProgressValue = Mathf.Clamp(flourProgressValue, 0, 1);
                        mToValue = flourProgressValue;
                        SetFinishedSpriteFillAmount(mFromValue, mToValue);
                        if (flourProgressValue == 1 && !flourMessionCompleteStatus && !pIsComplete) {
                            flourMessionCompleteStatus = true;
                            PlayShowerCompleteEffect();
                        }
                    }
                }
                break;
            case ShowerToolType.Shower_MessionPerfume:
                if (towelMessionCompleteStatus) {
                    if (mOperatDuration < Time.time) {
                        mOperatDuration = Time.time + 0.2f;
                        mFromValue = perfumeProgressValue;
                        perfumeProgressValue += 0.1f;
                        perfumeProgressValue = Mathf.Clamp(perfumeProgressValue, 0, 1);
                        mToValue = perfumeProgressValue;
                        SetFinishedSpriteFillAmount(mFromValue, mToValue);
                        if (perfumeProgressValue == 1 && !perfumeMessionCompleteStatus&& !pIsComplete) {
                            PlayShowerCompleteEffect();
                            perfumeMessionCompleteStatus = true;
                        }
                    }
                }
                break;
        }
    }

    /// <summary>
    /// Chooses the end animation when a drag stops. Most tools use playLoopAnimIndex, 0 for
    /// EndFirst and anything else for EndSecond, followed by SingleComplete. Nozzle plays the
    /// shake-water animation instead, and blower plays the single-complete-once animation and then
    /// idle.
    /// </summary>
    public void GetToolDragEndMessage(ShowerToolType pTargetType) {
        switch (pTargetType) {
            case ShowerToolType.Shower_MessionComb:
                if (playLoopAnimIndex == 0) {
                    PlayCurAnimationQueue(GameCharacterAnimType.Shower_EndFirst, GameCharacterAnimType.Shower_SingleComplete, false);
                } else {
                    PlayCurAnimationQueue(GameCharacterAnimType.Shower_EndSecond, GameCharacterAnimType.Shower_SingleComplete, false);
                }
                break;
            case ShowerToolType.Shower_MessionShampoo:
                // Parks the shampoo particle 100 units below the origin so it leaves view.
                mShampooParticle.transform.position = Vector3.down * 100.0f;
                if (playLoopAnimIndex == 0) {
                    PlayCurAnimationQueue(GameCharacterAnimType.Shower_EndFirst, GameCharacterAnimType.Shower_SingleComplete, false);
                } else {
                    PlayCurAnimationQueue(GameCharacterAnimType.Shower_EndSecond, GameCharacterAnimType.Shower_SingleComplete, false);
                }
                break;
            case ShowerToolType.Shower_MessionNozzle:
                PlayCurAnimationQueue(GameCharacterAnimType.Shower_ShakeWater, GameCharacterAnimType.Shower_SingleComplete, false);
                break;
            case ShowerToolType.Shower_MessionTowel:
                if (playLoopAnimIndex == 0) {
                    PlayCurAnimationQueue(GameCharacterAnimType.Shower_EndFirst, GameCharacterAnimType.Shower_SingleComplete, false);
                } else {
                    PlayCurAnimationQueue(GameCharacterAnimType.Shower_EndSecond, GameCharacterAnimType.Shower_SingleComplete, false);
                }
                break;
            case ShowerToolType.Shower_MessionBlower:
                PlayCurAnimationQueue(GameCharacterAnimType.Shower_SingelCompleteOnce, GameCharacterAnimType.Common_Idle, false);
                break;
            case ShowerToolType.Shower_MessionBrush:
                if (playLoopAnimIndex == 0) {
                    PlayCurAnimationQueue(GameCharacterAnimType.Shower_EndFirst, GameCharacterAnimType.Shower_SingleComplete, false);
                } else {
                    PlayCurAnimationQueue(GameCharacterAnimType.Shower_EndSecond, GameCharacterAnimType.Shower_SingleComplete, false);
                }
                break;
            case ShowerToolType.Shower_MessionFlour:
                if (playLoopAnimIndex == 0) {
                    PlayCurAnimationQueue(GameCharacterAnimType.Shower_EndFirst, GameCharacterAnimType.Shower_SingleComplete, false);
                } else {
                    PlayCurAnimationQueue(GameCharacterAnimType.Shower_EndSecond, GameCharacterAnimType.Shower_SingleComplete, false);
                }
                break;
            case ShowerToolType.Shower_MessionPerfume:
                if (playLoopAnimIndex == 0) {
                    PlayCurAnimationQueue(GameCharacterAnimType.Shower_EndFirst, GameCharacterAnimType.Shower_SingleComplete, false);
                } else {
                    PlayCurAnimationQueue(GameCharacterAnimType.Shower_EndSecond, GameCharacterAnimType.Shower_SingleComplete, false);
                }
                break;
        }
    }

    /// <summary>
    /// Continuous per-call message for the nozzle, towel and blower tools. Each step needs the tool
    /// before it in the chain and, on completion, resets that earlier tool, so shampoo, nozzle and
    /// towel run in that order.
    /// </summary>
    public void GetShowerToolMessage(ShowerToolType pTargetType, bool pIsComplete) {
        float mFromValue=0;
        float mToValue=0;
        switch (pTargetType) {
            #region - UpRow -
            case ShowerToolType.Shower_MessionNozzle:
                // Every call fades existing shampoo particles by 0.8 times deltaTime. Called each
                // frame, a particle at alpha 1 clears in about 1.25 s.
                int pParticalCount = mShampooParticle.particleCount;
                ParticleSystem.Particle[] pParticalDatas = new ParticleSystem.Particle[pParticalCount];
                mShampooParticle.GetParticles(pParticalDatas);
                for (int i = 0; i < pParticalDatas.Length; i++) {
                    Color mTempColor = (Color)pParticalDatas[i].color;
                    mTempColor.a -= Time.deltaTime * 0.8f;
                    mTempColor.a = Mathf.Clamp(mTempColor.a, 0, 1);
                    pParticalDatas[i].color = mTempColor;
                }
                mShampooParticle.SetParticles(pParticalDatas, pParticalCount);

                // Throttled. Water alpha rises by 0.15, and the same colour is written to the
                // towel layer. Before shampoo completes, the method returns here, so water builds
                // up without progress.
                if (mOperatDuration < Time.time) {
                    mOperatDuration = Time.time + 0.2f;
                    Color mTempColor =  mWaterMaterial.color;
                    mTempColor.a += 0.15f;
                    mTempColor.a = Mathf.Clamp(mTempColor.a, 0, 1);
                    mWaterMaterial.color = mTempColor;
                    mTowelMaterial.color = mTempColor;
                    if (!shampooMessionCompleteStatus) {
                        return;
                    }
                    // Only a stain already brought down to 0.5 by shampoo is lowered further: 0.5,
                    // 0.35, 0.2, 0.05, then 0.
                    Color mTempStainColor = mStainMaterial.color;
                    if (mTempStainColor.a <=0.5f) {
                        mTempStainColor.a -= 0.15f;
                        mTempStainColor.a = Mathf.Clamp(mTempStainColor.a, 0f, 1f);
                        mStainMaterial.color = mTempStainColor;
                    }
                    mFromValue = nozzleProgressValue;
                    nozzleProgressValue+=0.1f;
                     nozzleProgressValue= Mathf.Clamp(nozzleProgressValue,0,1);
                     mToValue = nozzleProgressValue;
                    SetFinishedSpriteFillAmount(mFromValue, mToValue);
                    // Completing the nozzle clears the shampoo progress and flag, so shampoo must
                    // be redone before the nozzle can complete again.
                    if (nozzleProgressValue==1) {
                        if (!nozzleMessionCompleteStatus &&!pIsComplete) {
                            nozzleMessionCompleteStatus = true;
                            PlayShowerCompleteEffect();
                            shampooProgressValue = 0;
                            shampooMessionCompleteStatus = false;
                        }
                        return;
                    }
                }
                break;

            case ShowerToolType.Shower_MessionTowel:
                // Throttled. Water and towel alpha each drop by 0.15 down to 0. Progress counts
                // only after the nozzle has completed, and completing the towel clears the nozzle
                // progress and flag.
                if (mOperatDuration < Time.time) {
                    mOperatDuration = Time.time + 0.2f;
                    Color mTempColor = mWaterMaterial.color;
                    mTempColor.a -= 0.15f;
                    mTempColor.a = Mathf.Clamp(mTempColor.a, 0, 1);
                    mWaterMaterial.color = mTempColor;

                    Color mTempWhiteColor = mTowelMaterial.color;
                    mTempWhiteColor.a -= 0.15f;
                    mTempWhiteColor.a = Mathf.Clamp(mTempWhiteColor.a, 0, 1);
                    mTowelMaterial.color = mTempWhiteColor;

                    if (!nozzleMessionCompleteStatus) {
                        return;
                    }

                    mFromValue = towelProgressValue;
                    towelProgressValue += 0.1f;
                    towelProgressValue = Mathf.Clamp(towelProgressValue, 0, 1);
                    mToValue = towelProgressValue;
                    SetFinishedSpriteFillAmount(mFromValue, mToValue);
                    if (towelProgressValue == 1) {
                        if (!towelMessionCompleteStatus && !pIsComplete) {
                            towelMessionCompleteStatus = true;
                            PlayShowerCompleteEffect();
                            nozzleProgressValue = 0;
                            nozzleMessionCompleteStatus = false;
                        }
                        return;
                    }
                }
                break;
            #endregion
            #region - DownRow -

            // Blower progress needs the towel step complete. It follows the same 0.1 steps and 0.2
            // s throttle as flour and perfume.
            case ShowerToolType.Shower_MessionBlower:
                if (towelMessionCompleteStatus) {
                    if (mOperatDuration < Time.time) {
                        mOperatDuration = Time.time + 0.2f;
                        mFromValue = blowerProgressValue;
                        blowerProgressValue += 0.1f;
                        blowerProgressValue = Mathf.Clamp(blowerProgressValue, 0, 1);
                        mToValue = blowerProgressValue;
                        SetFinishedSpriteFillAmount(mFromValue, mToValue);
                        if (blowerProgressValue == 1 && !blowerMessionCompleteStatus && !pIsComplete) {
                            blowerMessionCompleteStatus = true;
                            PlayShowerCompleteEffect();
                        }
                    }
                }
                break;

            #endregion
        }
    }

    private void ResetAllToolStatus(int pLimitIndex = 0) {
        if (nozzleProgressValue != 0 && pLimitIndex < 1) {
            nozzleProgressValue = 0;
            nozzleMessionCompleteStatus = false;
        }
        if (towelProgressValue != 0 && pLimitIndex < 2) {
            towelProgressValue = 0;
            towelMessionCompleteStatus = false;
        }
        if (blowerProgressValue != 0 && pLimitIndex < 3) {
            blowerProgressValue = 0;
            blowerMessionCompleteStatus = false;
        }

        if (brushProgressValue != 0 && pLimitIndex < 4) {
            brushProgressValue = 0;
            brushMessionCompleteStatus = false;
        }
        if (flourProgressValue != 0 && pLimitIndex < 5) {
            flourProgressValue = 0;
            flourMessionCompleteStatus = false;
        }
        if (perfumeProgressValue != 0 && pLimitIndex < 6) {
            perfumeProgressValue = 0;
            perfumeMessionCompleteStatus = false;
        }
    }

    /// <summary>
    /// Plays the shake-water particle system found in CreatCharacter.
    /// </summary>
    public void PlayShakeWaterEffect() {
        mShakeWaterParticle.Play();
    }

    /// <summary>
    /// Plays the finish particle and the tool-finished sound as a one-shot through the animation
    /// controller.
    /// </summary>
    public void PlayShowerCompleteEffect() {
        mFinishedParitlce.Play();
        PlayEffectAudio(GameAudioClipType.Shower_ToolFinishedAudio, false, true);
    }

    /// <summary>
    /// When pIsSmall is false, plays the next pooled complete effect at pTargetPos and advances the
    /// index, wrapping it to 0 at the pool length.
    /// </summary>
    public void PlayTaskCompleteParticleEffect(Vector3 pTargetPos, bool pIsSmall) {
        if (pIsSmall) {
        } else {
            mCompleteParticleSystems[mCompleteParticleIndex].transform.position = pTargetPos;
            mCompleteParticleSystems[mCompleteParticleIndex].Play();
            mCompleteParticleIndex++;
            if (mCompleteParticleIndex == mCompleteParticleSystems.Length) {
                mCompleteParticleIndex = 0;
            }
        }
    }

    public void SetFinishedSpriteFillAmount(float pFromValue, float pToValue) {
    }

    public void SetCurMessionStep(ShowerToolType pToolType) {
    }

    private void ItweenSpriteFillChange(float pValue) {
        mFinishFillSprite.fillAmount = pValue;
    }

    private ShowerToolType mCurShowerToolType{get;set;}
    /// <summary>
    /// Restarts the checklist animation from its first frame if it is already playing, then marks
    /// the step. Progress is showerAllMessionCompleteNum divided by 8, for example 3 gives 0.375.
    /// This method does not change that count.
    /// </summary>
    public void GetMessionCompleteMessage(ShowerToolType pToolType) {
        if (mCheckListObj.GetComponent<Animation>().isPlaying) {
            mCheckListObj.GetComponent<Animation>().Stop();
            mCheckListObj.GetComponent<Animation>().Rewind();
        }
        mCheckListObj.GetComponent<Animation>().Play();
        mShowerCureListData.ActiveCureStepFinishedObj(pToolType);
        float pTempValue = ((float)showerAllMessionCompleteNum) / 8;
        mShowerCureListData.SetCureProgressValue(pTempValue);
    }

    /// <summary>
    /// The collider decides whether the checklist sprite can be tapped.
    /// </summary>
    public void SetCheckListButtonActive(bool pIsEnabled) {
        mCheckListObj.GetComponent<Collider>().enabled = pIsEnabled;
    }

    #region - AnimationControl -

    /// <summary>
    /// Queues two animations on the clone in RandomList mode, with loop passed through.
    /// </summary>
    public void PlayCurAnimationQueue(GameCharacterAnimType pFirstType, GameCharacterAnimType pSecondType, bool pIsLoop = false) {
        mCharacterAnimationController.PlayCharacterAnimsQueue(pFirstType, pSecondType, pIsLoop, AnimListPlayMode.RandomList);
    }

    public void PlayCurAnimation(GameCharacterAnimType pFirstType, WrapMode pWrapMode) {
        mCharacterAnimationController.PlayCharacterAnim(pFirstType, pWrapMode);
    }

    public void StopCurAnim() {
        mCharacterAnimationController.StopCharacterAnim();
    }

    #endregion

    #region - AudioControl -

    /// <summary>
    /// Does nothing while music is off, so effect sounds follow the music setting. One-shots go
    /// through the animation controller at volume 1, ignoring pVolume and pIsLoop. Other clips
    /// replace whatever this object's AudioSource is playing; the source is added on first use.
    /// </summary>
    public void PlayEffectAudio(GameAudioClipType pTargetType, bool pIsLoop = false, bool pIsOneShot = false, float pVolume = 1) {

        if (!mGameMainController.MusicIsOn) {
            return;
        }

        AudioSource pTempSource = transform.GetComponent<AudioSource>();

        if (pTempSource == null) {
            pTempSource = this.gameObject.AddComponent<AudioSource>();
        }

        // parameter checking
        if (!(mShowerAudioClipDatas.ContainsKey(pTargetType))) {
            Debug.LogWarning("not exist");
            return;
        }

        AudioClip pClip = mShowerAudioClipDatas[pTargetType];

        if (pIsOneShot) {
            mCharacterAnimationController.PlayTargetAudio(pClip,false,true,1f);
        } else {
            pTempSource.volume = pVolume;
            pTempSource.loop = pIsLoop;
            pTempSource.clip = pClip; 
            pTempSource.Play();
        }
    }

    /// <summary>
    /// Stops the effect audio.
    /// </summary>
    public void StopEffectAudio() {

        // Also skipped while music is off. It stops only this object's AudioSource, not one-shots
        // playing through the animation controller.
        if (!mGameMainController.MusicIsOn) {
            return;
        }
        AudioSource pTempSource = transform.GetComponent<AudioSource>();
        if (pTempSource == null) {
            pTempSource = this.gameObject.AddComponent<AudioSource>();
        }
        pTempSource.Stop();
    }
    /// <summary>
    /// Gets the effect audio length.
    /// </summary>
    /// <returns>The effect audio length.</returns>
    /// <param name="pTargetType">P target type.</param>
    public float GetEffectAudioLength(GameAudioClipType pTargetType) {
        // parameter checking
        if (!(mShowerAudioClipDatas.ContainsKey(pTargetType))) {
            Debug.LogWarning("not exist");
            return 0;
        }

        // Length in seconds. It returns 0 for an unknown key or a null clip.
        AudioClip pClip = mShowerAudioClipDatas[pTargetType];
        if (pClip == null) {
            return 0;
        }

        return pClip.length;
    }

    #endregion

    #region - Fly Control -

    /// <summary>
    /// Forwards the position to the scroll arrow controller.
    /// </summary>
    public void MoveToolPage(Vector3 pPos) {
        mTargetArrawController.MoveToolMenu(pPos);
    }

    #endregion

    #region - Shower Data -

    /// <summary>
    /// Comb hit count. The comb step completes at 11.
    /// </summary>
    public int leafMessionCompleteNum { get; set; }

    /// <summary>
    /// Brush hit count. The brush step completes at 9.
    /// </summary>
    public int hairMessionCompleteNum { get; set; }

    /// <summary>
    /// Set when shampoo reaches 1. The nozzle needs it for progress and clears it on its own
    /// completion.
    /// </summary>
    public bool shampooMessionCompleteStatus { get; set; }

    /// <summary>
    /// Set when the nozzle reaches 1. The towel needs it for progress and clears it on its own
    /// completion.
    /// </summary>
    public bool nozzleMessionCompleteStatus { get; set; }

    /// <summary>
    /// Set when the towel reaches 1. Blower, flour and perfume all need it.
    /// </summary>
    public bool towelMessionCompleteStatus { get; set; }

    public bool blowerMessionCompleteStatus { get; set; }

    public bool brushMessionCompleteStatus { get; set; }

    public bool flourMessionCompleteStatus { get; set; }

    public bool perfumeMessionCompleteStatus { get; set; }

    /// <summary>
    /// Gets or sets the play loop anim index.
    /// </summary>
    /// <value>The play loop anim index.</value>
    public int playLoopAnimIndex { get; set; }

    /// <summary>
    /// Mirrors leafMessionCompleteNum divided by 11 after each comb hit.
    /// </summary>
    public float combProgressValue { get; set; }

    /// <summary>
    /// The continuous progress values run from 0 to 1 in 0.1 steps, clamped at both ends.
    /// </summary>
    public float shampooProgressValue { get; set; }

    public float nozzleProgressValue { get; set; }

    public float towelProgressValue { get; set; }

    public float blowerProgressValue { get; set; }

    public float brushProgressValue { get; set; }

    public float flourProgressValue { get; set; }

    public float perfumeProgressValue { get; set; }

    /// <summary>
    /// Gets or sets the shower all mession complete number.
    /// </summary>
    /// <value>The shower all mession complete number.</value>
    public int showerAllMessionCompleteNum { get; set; }

    /// <summary>
    /// Gets or sets the shower tools first page finished number.
    /// </summary>
    /// <value>The shower tools first page finished number.</value>
    public int showerToolsFirstPageFinishedNum { get; set; }

    /// <summary>
    /// Gets or sets the shower tools second page finished number.
    /// </summary>
    /// <value>The shower tools second page finished number.</value>
    public int showerToolsSecondPageFinishedNum { get; set; }

    #endregion

    /// <summary>
    /// Marks dress copying as allowed, then polls once per frame until the scene transition ends
    /// before enabling play and camera drag. Status goes straight from None to PlayFlow.
    /// </summary>
    IEnumerator SwitchToPrepareFlowMode() {

        mGameMainController.CopyDressStartPrepared = true;
        while (!(
            mGameMainController.SceneSwitchTransitionFinished
        )) {
            yield return new WaitForEndOfFrame();
        }
        mPlayStatus = PlayStatus.PlayFlow;
        IsDragToRotateCamera = true;
    }

    /// <summary>
    /// Sets status to None at once to block input, then queues the win and all-complete animations
    /// looping and spawns the effects. After 3 s a gift effect is added under "Center" and one gift
    /// is credited before it shows. The scene changes to Main only after the effect reports it has
    /// hidden.
    /// </summary>
    IEnumerator SwitchToEndFlowMode() {
        mPlayStatus = PlayStatus.None;
        yield return new WaitForEndOfFrame();
        mCharacterAnimationController.PlayCharacterAnimsQueue(GameCharacterAnimType.Race_Win, GameCharacterAnimType.Shower_AllComplete, true, AnimListPlayMode.RandomList);
        CreateCompleteEffectObjs();
        yield return new WaitForSeconds(3.0f);
        GameObject pGiftParentObj = GameObject.Find("Center");
        GameObject giftEffectObj = TallenorGlobalDefs.AddChild(pGiftParentObj, null, mGetGiftPrefab);
        giftEffectObj.transform.localPosition = Vector3.zero;

        GameFeedGiftEffect giftEffect = giftEffectObj.GetComponent<GameFeedGiftEffect>();
        giftEffect.GiftCategory = GameFeedCategory.Gift;
        mData.AddFeedRemainingCount(GameFeedCategory.Gift, 1);

        while (!giftEffect.IsGiftEffectHide) {
            yield return new WaitForEndOfFrame();
        }

        EnterGameScene(GameSceneId.Main);
    }

    /// <summary>
    /// Fireworks go under "Bottom" and the congratulation effect under "Top", each with zeroed
    /// local pose. Only the root object's layer is set; GameObject.layer does not pass to children.
    /// </summary>
    private void CreateCompleteEffectObjs() {
        Transform pTempParentTrans = GameObject.Find("Bottom").transform;
        GameObject pFireWork = Instantiate(mFireWorkPrefab);
        pFireWork.transform.parent = pTempParentTrans;
        pFireWork.transform.localPosition = Vector3.zero;
        pFireWork.transform.localEulerAngles = Vector3.zero;
        pFireWork.transform.localScale = Vector3.one;
        pFireWork.layer = pTempParentTrans.gameObject.layer;

        pTempParentTrans = GameObject.Find("Top").transform;
        pFireWork = Instantiate(mCongratulationPrefab);
        pFireWork.transform.parent = pTempParentTrans;
        pFireWork.transform.localPosition = Vector3.zero;
        pFireWork.transform.localEulerAngles = Vector3.zero;
        pFireWork.transform.localScale = Vector3.one;
        pFireWork.layer = pTempParentTrans.gameObject.layer;
    }
    #endregion

    #endregion

    #region - Language -

    /// <summary>
    /// Starts the base store coroutine with null.
    /// </summary>
    public void GoToStore() {
        StartCoroutine(UpdateProductInfosAndEnterStore(null));
    }

    /// <summary>
    /// Projects a world point through the main camera to the screen, drops the depth, and
    /// unprojects through the UI camera at z 0. A point at the main camera's screen centre lands at
    /// the UI camera's screen centre.
    /// </summary>
    private Vector3 GetWorldToUIPos(Vector3 pWorldPos) {
        Vector3 pScreenPos = mMainCamera.WorldToScreenPoint(pWorldPos);
        pScreenPos.z = 0;
        Vector3 pTargetPos = mUICamera.ScreenToWorldPoint(pScreenPos);
        pTargetPos.z = 0;
        return pTargetPos;
    }

    private Vector3 GetUIToScreenPos(Camera pCamera, Vector3 pPos) {
        return pCamera.WorldToScreenPoint(pPos);
    }

    private GameObject GetMainCameraScreenRay(Vector3 pScreenPos) {
        Ray pRay = mMainCamera.ScreenPointToRay(pScreenPos);
        RaycastHit pHit;
        if (Physics.Raycast(pRay, out pHit, Mathf.Infinity)) {
            return pHit.transform.gameObject;
        }
        return null;
    }

    #endregion
}
