/*
 * Runs the indoor feeding scene on top of GameFeedSceneManagerBase. Init and InitContent set up
 * the camera, light and colliders, and Clean and CleanContent undo those changes. Taps are raycast
 * into the scene and become walking, sleeping, gift tapping or item toggling, while button clicks
 * and food drags become feed interactions. Every interaction passes through StartFeedInteraction,
 * then CheckAndStartInteraction, then StartInteraction, which sets the interaction type, waits for
 * walking to stop, runs one per-type coroutine and then returns to Idle. mSwitchingCategory guards
 * that chain so only one interaction runs at a time. Remaining counts live in mData, each eaten
 * food or opened gift uses one, and power changes drive the full-power effects and the low-power
 * sleep prompt.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using TallenorCommon.GlobalCommon;
using TallenorCommon.SceneManagement;

/// <summary>
/// 吃饭室内场景管理器
/// </summary>
[AddComponentMenu("Game/Global/Scene Manager - FeedIndoor")]
public class GameFeedIndoorSceneManager : GameFeedSceneManagerBase 
{
	//允许拖拽
	private bool mAllowDragButton = true;
	//主摄像机灯
	private Light mMainCameraLight;
	//食物拖到位置
	private Vector3 mFoodTargetPosition;
	//室内床
	private GameObject mIndoorBedObject;
	//睡觉提示
	private GameObject mSleepTipsObject;
	//睡觉提示控制器
	private GameSleepTipsController mSleepTipsController;
	//睡觉p特效
	public GameObject sleepParticleSystemPrefab;
	//睡觉粒子特效
	private ParticleSystem mSleepParticleSystem;
	//礼物获得的UI特效
	public GameObject uiGiftEffectPrefab;
	//礼物UI特效是否正在展示
	private bool mIsUiGiftEffectShow = false;
	//是否点击了礼物对象
	private bool mTapedGiftObject = false;
	//拖拽对象
	private GameObject mDraggingFoodObject;
	//角色是否已经心满意足
	private bool mPowerFullTipShow = false;
	//是否正在播放满体力动画
	private bool mPlayingPowerFullAnim = false;
	//打开礼物的特效
	public GameObject openGiftEffectPrefab;
	//礼物按钮
	private GameObject mGiftButtonObject;
	//礼物数量标签
	private UILabel mGiftCountLabel;
	//上次礼物
	private GameFeedCategory mLastGiftCategory;
	//当前交互分类
	private GameFeedCategory mCurrentInteractCategory;
	//正在切换分类
	private bool mSwitchingCategory = false;
	//拖拽位置
	private Vector3 mDragPosition;
	//相机最近裁切面
	private float mCameraNearClipPlane;
	//是否正在小猫互动
	private bool mCharacterIsInteractAnimation = false;
	//能显示睡眠提示
	private bool mCanShowSleepPrompt = false;

	#region SceneManagerBase Override

	/// <summary>
	/// Finds the first GameUISpriteIDButton under the UI root whose id is Feed_Gift and keeps its
	/// object and child label for the gift count. If no such button exists, both stay null and
	/// UpdateGiftRemainingCount does nothing.
	/// </summary>
	protected override void InitUI()
	{
        //强制调用一次基类的虚函数，保证能够顺利执行里面的代码，同时也作为UI初始化的标记，防止重复初始化
		base.InitUI();
		
		//加载礼物数量UI
		GameUISpriteIDButton[] buttonArray = mUiRootTrans.GetComponentsInChildren<GameUISpriteIDButton>();
		foreach (GameUISpriteIDButton button in buttonArray)
		{
			if (button.buttonId == GameButtonId.Feed_Gift)
			{
				mGiftButtonObject = button.gameObject;
				mGiftCountLabel = button.GetComponentInChildren<UILabel>();
				// Goes through the Gift override, so the label text and the button's breathing
				// tween are set as soon as they are found.
				UpdateCategroyRemainingCount(GameFeedCategory.Gift);
				break;
			}
		}
	}
	
	/// <summary>
	/// Saves the camera's near clip plane before forcing it to 1.0, so Clean can put the saved
	/// value back when the scene is torn down.
	/// </summary>
	protected override void Init()
	{
		base.Init();

		if (mMainCamera != null)
		{
			mCameraNearClipPlane = mMainCamera.nearClipPlane;
			mMainCamera.nearClipPlane = 1.0f;
		}
	}
	
	/// <summary>
	/// Restores the near clip plane saved in Init before the base teardown runs.
	/// </summary>
	protected override void Clean()
	{
		if (mMainCamera != null)
		{
			mMainCamera.nearClipPlane = mCameraNearClipPlane;
		}
		
		base.Clean();
	}

	/// <summary>
	/// Places the camera and limits the viewer's yaw. It looks up the food target, bed and sleep
	/// tips objects by tag or name, starts in Idle, and turns off the background collider and the
	/// camera light. CleanContent turns those last two back on.
	/// </summary>
	protected override void InitContent()
	{
		base.InitContent();
		
		//播放背景音乐
        GameMainController.SharedController.PlayBgMusic(mData.BgMusicResourceName(GameBgMusicType.Feed), true);
        
        //主相机位置
		if (mMainCamera != null)
		{
			// The camera sits at (0, 1.6, 4.5), is turned 180 degrees about Y and is tilted down
			// 12 degrees.
			mMainCamera.transform.localPosition = new Vector3(0.0f, 1.6f, 4.5f);
			mMainCamera.transform.localEulerAngles = new Vector3(12.0f, 180.0f, 0.0f);
		}
        
		if (mFeedCameraViewer != null)
		{
			// Lets the view swing only 10 degrees either side of the 180-degree starting yaw.
			mFeedCameraViewer.SetEulerAngleYRange(170.0f, 190.0f);
		}
		
		// FindWithTag returns null when no object has the tag, and the next line dereferences the
		// result, so the scene needs an object tagged FeedIndoor_FoodTarget.
		GameObject foodTargetTrinket = GameObject.FindWithTag("FeedIndoor_FoodTarget");
		mFoodTargetPosition = foodTargetTrinket.transform.position;
		mIndoorBedObject = GameObject.FindWithTag("FeedIndoor_Bed");
		mSleepTipsObject = GameObject.Find("FeedSleepTips");
		if (mSleepTipsObject != null)
		{
			mSleepTipsController = mSleepTipsObject.GetComponent<GameSleepTipsController>();
		}
		
		// Idle is set here because AllowExecutiveAction, AllowClickPrompt and the full-power
		// effects only act while the type is Idle.
		UpdateInteractionType(FeedInteractType.Idle);
		
		//禁用地面碰撞
		if (mBackgroundRootTrans != null)
		{
			mBackgroundRootTrans.GetComponent<BoxCollider>().enabled = false;
		}
		
		//禁用主相机灯
		mMainCameraLight = mMainCamera.GetComponentInChildren<Light>();
		if (mMainCameraLight != null)
		{
			mMainCameraLight.gameObject.SetActive(false);
		}
		
		//此场景看广告增加次数为2次
		mAdAddFeedCount = 2;
	}
	
	/// <summary>
	/// Undoes InitContent's light and collider changes and removes any spawned food or gift objects
	/// and the sleep particles, then lets the base clean up.
	/// </summary>
	protected override void CleanContent()
	{
		//启用主相机灯
		if (mMainCameraLight != null)
		{
			mMainCameraLight.gameObject.SetActive(true);
		}

		//恢复地面碰撞
		if (mBackgroundRootTrans != null)
		{
			mBackgroundRootTrans.GetComponent<BoxCollider>().enabled = true;
		}
		
		// Removes every interaction object the food controller spawned, including any left by an
		// interaction that had not finished.
		mFoodController.DestroyAllInteractionObjects();
		mFoodController.ClearWillEatFood();
		
		DestroySleepParticleSystem();

		base.CleanContent();
	}

	/// <summary>
	/// Adds tap and drag on top of the gesture types the base enables.
	/// </summary>
	protected override void InitSceneGestureTypes()
	{
		base.InitSceneGestureTypes();
		mValidGestureTypes |= TallenorGestureType.Tap;
		mValidGestureTypes |= TallenorGestureType.Drag;
	}

	//是否允许ui触控
	protected override bool AllowUITouch
	{
		// Passes the base answer through unchanged.
		get
		{
			return base.AllowUITouch;
		}
	}

	//是否允许场景触控
	protected override bool AllowSceneTouch
	{
		get
		{
			return base.AllowSceneTouch;
		}
	}
	
	/// <summary>
	/// Prompts are held back while the full-power jump is active. mPlayingPowerFullAnim is set in
	/// OnCharacterPowerChanged and cleared only when power drops below full.
	/// </summary>
	protected override bool AllowShowPrompt
	{
		get
		{
			//正在满足播报期间不能显示
			if (mPlayingPowerFullAnim == true)
			{
				return false;
			}
			return base.AllowShowPrompt;
		}
	}
	
	protected override bool AllowClickPrompt
	{
		get
		{
			// Prompts can be clicked only when no interaction is under way.
			if (CurrentIsInteractionType(FeedInteractType.Idle) == false)
			{
				return false;
			}
			return base.AllowClickPrompt;
		}
	}

	/// <summary>
	/// Returns true on every path, so the scene claims each tap. Taps do nothing while the gift
	/// reward effect is showing. Otherwise, the first collider hit within the far clip distance and
	/// culling mask picks an action in a fixed order: ground trinket tag, floor names, bed name,
	/// sleep tips name, gift tag, then any object carrying GameIndoorSceneItemData.
	/// </summary>
	protected override bool ProcessSceneTapAfterBase(TapGesture pTapGesture)
	{
		//先依据UI是否响应
		if (base.ProcessSceneTapAfterBase(pTapGesture))
		{
			return true;
		}
		
		//礼物特效展示时不响应
		if (mIsUiGiftEffectShow == true)
		{
			return true;
		}
		
		//raycast点击场景
		Ray ray = mMainCamera.ScreenPointToRay(pTapGesture.Position);
		RaycastHit hitInfo;
		if (Physics.Raycast(ray, out hitInfo, mMainCamera.farClipPlane, mMainCamera.cullingMask))
		{	
			GameObject hitGameObject = hitInfo.collider.gameObject;
			
			if (hitGameObject.tag == "Feed_GroundTrinket")
			{
				InteractGroundTrinket(hitGameObject);
			}
			else if ((hitGameObject.name == "feed_floor") || (hitGameObject.name == "Cube"))
			{
				// Walks to the exact hit point, but only if AllowExecutiveAction lets walking
				// start.
				InteractWalk(hitInfo.point);
			}
			else if (hitGameObject.name == "indoor_bed_001")
			{
				// Tapping the bed also plays its take 001_04 clip before sleep starts.
				InteractSleep(hitGameObject, true);
			}
			else if (hitGameObject.name == mSleepTipsObject.name)
			{
				// Matches by name against the sleep tips object found in InitContent. Tapping it
				// starts sleep without the bed's tap clip.
				InteractSleep(hitGameObject, false);
			}
			else if (hitGameObject.tag == "FeedIndoor_Gift")
			{
				PlayObjectAudio(hitGameObject);
				// Only sets the flag. ShowGiftEffect polls it each frame to open the gift that is
				// waiting.
				mTapedGiftObject = true;
			}
			else
			{
				GameIndoorSceneItemData itemData = hitGameObject.GetComponent<GameIndoorSceneItemData>();
				if (itemData != null)
				{
					OnTapSceneTrinket(hitGameObject, itemData);
				}
			}
		}
		
		return true;
	}
	
	/// <summary>
	/// Reports every drag as handled whatever the base returns. Food drags are handled through
	/// OnDragItemStart, OnDragItemUpdate and OnDragItemEnd.
	/// </summary>
	protected override bool ProcessSceneDragAfterBase(DragGesture pDragGesture)
	{
		//先依据UI是否响应
		if (base.ProcessSceneDragAfterBase(pDragGesture))
		{
			return true;
		}
		
		return true;
	}
	
	/// <summary>
	/// Resets this scene's drag gesture prompt icons and starts CheckShowGift, which opens a
	/// waiting gift as the first interaction.
	/// </summary>
	protected override void PlayStart()
	{
		base.PlayStart();
		mGameMainController.GesturePromptResetIcons(SceneId, TallenorGestureType.Drag);
		
		StartCoroutine(CheckShowGift());
	}
	
	//响应物理返回按钮事件
	public override bool ProcessBackEvent()
	{
		// If the base declines, back is ignored unless the scene is in ScenePlay and no gift is
		// being opened. Otherwise it queues the Main scene, ends play and returns true.
		if (base.ProcessBackEvent())
		{
			return true;
		}
		
		if (mSceneStatus != TallenorSceneManagerBase.SceneStatus.ScenePlay)
		{
			return false;
		}
		
		if (mCurrentInteractCategory == GameFeedCategory.Gift)
		{
			return false;
		}
		
		mGameMainController.WillSwitchNextScene(GameSceneId.Main);
		PlayEnd();
		
		return true;
	}

	/// <summary>
	/// Handles the fly button (to the outdoor feed scene) and the gift button here. Any other id
	/// goes to the base, and its result is returned.
	/// </summary>
	protected override bool ProcessButtonClick(IGameUIButtonIdentifier pButton)
	{
		bool ret = true;
		switch (pButton.ButtonId)
		{
		case GameButtonId.Scene_Fly:
			EnterGameScene(GameSceneId.FeedOutdoor);
			break;
		case GameButtonId.Feed_Gift:
			StartFeedInteraction(GameFeedCategory.Gift);
			break;
		default:
			ret = false;
			break;
		}
		
		if (ret == false)
		{
			ret = base.ProcessButtonClick(pButton);
		}
		
		return ret;
	}

	//吃饭交互
	protected override void StartFeedInteraction(GameFeedCategory pCategory, bool pFromDrag = false)
	{
		// Maps the category to an interaction type. A category not listed stays None, so
		// StartInteraction runs no per-type branch and only sets the type and returns to Idle.
		FeedInteractType interactType = FeedInteractType.None;
		switch (pCategory)
		{
		case GameFeedCategory.Carrot:
		case GameFeedCategory.Grape:
		case GameFeedCategory.Grass:
		case GameFeedCategory.Icecream:
		case GameFeedCategory.Water:
		case GameFeedCategory.Lemon:
		case GameFeedCategory.Lolly:
			interactType = FeedInteractType.EatFood;
			break;
		case GameFeedCategory.Gift:
			interactType = FeedInteractType.OpenGift;
			break;
		case GameFeedCategory.Sleep:
			interactType = FeedInteractType.Sleep;
			break;
		case GameFeedCategory.WantToRace:
		case GameFeedCategory.WantToHospital:
		case GameFeedCategory.WantToShower:
			interactType = FeedInteractType.EnterScene;
			break;
		case GameFeedCategory.Stroke:
			interactType = FeedInteractType.Stroke;
			break;
		default:
			break;
		}
		
		// Runs as a coroutine so the count check, walk, animations and waits can span many frames.
		StartCoroutine(CheckAndStartInteraction(interactType, pCategory, pFromDrag));
	}
	
	//检查剩余数量并开始交互
	private IEnumerator CheckAndStartInteraction(FeedInteractType pInteractType, GameFeedCategory pCategory, bool pFromDrag)
	{
		//切换中
		if (mSwitchingCategory == true)
		{
			// A second request while one is set up or playing is dropped, not queued.
			yield break;
		}

		//切换中
		mSwitchingCategory = true;
		
		//已经是交互类型
		if (CurrentIsInteractionType(pInteractType) == true)
		{
			// Requesting the type that is already current just clears the flag and does nothing.
			mSwitchingCategory = false;
			yield break;
		}
		
		//停止移动
		mWalkController.StopMove();
		
		//强制退出触碰提示
		if (IsFeedPromptVisible())
		{
			StartCoroutine(HideFeedPrompt());
		}
        
		//检查补充数量
		bool allowInteraction = true;
		// CheckCategoryRemainingCount reports through the callback whether the category may be
		// used; on false the flag is cleared and nothing starts. Otherwise mSwitchingCategory
		// stays set until StartInteraction finishes, so SceneAllowInteract refuses drags for the
		// whole interaction.
		yield return StartCoroutine(CheckCategoryRemainingCount(pCategory, GameStoreProductId.Dresses, 
		(bool pResult) =>
		{
			allowInteraction = pResult;
		}));
		
		if (allowInteraction == false)
		{
			mSwitchingCategory = false;
			yield break;
		}
		
		//开始点击交互
        yield return StartCoroutine(StartInteraction(pInteractType, pCategory, pFromDrag));
		
		//切换结束
		mSwitchingCategory = false;
	}
	
	//开始播放交互
	private IEnumerator StartInteraction(FeedInteractType pInteractType, GameFeedCategory pCategory, bool pFromDrag)
	{
		//更新交互类型与分类
		UpdateInteractionType(pInteractType);
		
		//等待走到结束
		while (mWalkController.IsWalkingStatus == true)
		{
			// Waits frame by frame for any walk still in progress to end.
			yield return new WaitForEndOfFrame();
		}
		
		// Gift keeps the category panel on screen; every other category hides it.
		if (pCategory != GameFeedCategory.Gift)
		{
			//隐藏食物选择面板
			HideFeedCategoryPanel();
		}
		
		switch (pInteractType)
		{
		case FeedInteractType.OpenGift:
			yield return StartCoroutine(StartGiftInteraction());
			break;
		case FeedInteractType.EatFood:
			yield return StartCoroutine(StartFoodInteraction(pCategory, pFromDrag));
			break;
		case FeedInteractType.Sleep:
			yield return StartCoroutine(StartSleepInteraction());
			break;
		case FeedInteractType.EnterScene:
			yield return StartCoroutine(StartEnterSceneInteraction(pCategory));
			break;
		case FeedInteractType.Stroke:
			yield return StartCoroutine(StartStrokeInteraction());
			break;
		}
		
		// Returning to Idle reopens walking, prompt clicks and the Idle-only full-power effects.
		UpdateInteractionType(FeedInteractType.Idle);
	}

	//播放睡觉交互
	private IEnumerator StartSleepInteraction()
	{
		//分类
		mCurrentInteractCategory = GameFeedCategory.Sleep;
		//隐藏睡觉提示
		if (mSleepTipsController != null)
		{
			mSleepTipsController.OnSleepStart();
		}
		//睡觉不需要引导
		mStrengthController.InteractSleepFirstTime = false;
		
		// The scene needs an object named SleepOrigin. The character walks to it and turns to its
		// rotation over 0.5 s before lying down.
		GameObject sleepAnimOriginObject = GameObject.Find("SleepOrigin");
		Vector3 targetPosition = sleepAnimOriginObject.transform.position;
		yield return StartCoroutine(mWalkController.WaitForMoveToTarget(targetPosition));
		
		//旋转到指定角度
		Quaternion targetRotation = sleepAnimOriginObject.transform.rotation;
		iTween.RotateTo(mCharacterRootTrans.gameObject, targetRotation.eulerAngles, 0.5f);
		yield return new WaitForSeconds(0.5f);
		
		//播放趴床动画
		Animation bedAnim = mIndoorBedObject.GetComponent<Animation>();
		bedAnim.Play("take 001_01");
		// The total wait after starting the clip equals its length: 0.5 s before the go-to-bed
		// sound, then animDuration - 0.5 s after it. For example, a 2.0 s clip gives waits of 0.5
		// s and 1.5 s.
		float animDuration = CalcAnimationClipLength(mData.animCharacterInteractionIdleToSleep);
		StartCoroutine(PlayInteractionAnimationOnce(mData.animCharacterInteractionIdleToSleep));
		yield return new WaitForSeconds(0.5f);
		
		//gotobed 音效
		PlayCharacterAudio(mData.animGotoBedAudioData);
		
		yield return new WaitForSeconds(animDuration - 0.5f);
		
		//睡觉期间场景变黑，耗时1秒
		Dictionary<MeshRenderer, Color> sceneRendererColors = new Dictionary<MeshRenderer, Color>();
		// Each MeshRenderer under HomePrefab has its _Color saved, then is tweened over 1 s to 60%
		// of its RGB with alpha kept. For example, (1, 0.5, 0.2, 1) becomes (0.6, 0.3, 0.12, 1).
		// The saved colours are tweened back after the sleep loop.
		Transform homeParentTrans = mFeedSceneRootTrans.FindChild("HomePrefab");
		if (homeParentTrans != null)
		{
			MeshRenderer[] meshRenderers = homeParentTrans.GetComponentsInChildren<MeshRenderer>();
			foreach (MeshRenderer meshRenderer in meshRenderers)
			{
				Color color = meshRenderer.material.GetColor("_Color");
				sceneRendererColors.Add(meshRenderer, color);
				float colorA = color.a;
				color *= 0.6f;
				color.a = colorA;
				iTween.ColorTo(meshRenderer.gameObject, color, 1.0f);
			}
		}
		
		//增加睡眠粒子
		AddSleepParticleSystem();
		//持续播放睡眠动画
		PlayInteractionAnimationLoop(mData.animCharacterInteractionSleep);
		//床趴起来保持状态
		bedAnim.Play("take 001_02");
		// Sleep lasts 6 s with the looping animation and particles; the 1 s darkening tween runs
		// within that time.
		yield return new WaitForSeconds(6);
		
		//场景恢复正常色，耗时1秒
		foreach (KeyValuePair<MeshRenderer, Color> kvp in sceneRendererColors)
		{
			MeshRenderer meshRenderer = kvp.Key;
			Color color = kvp.Value;
			// Renderers destroyed while the character slept are skipped.
			if (meshRenderer != null)
			{
				iTween.ColorTo(meshRenderer.gameObject, color, 1.0f);
			}
		}
		
		//停止打呼噜声
		StopCharacterAudio(mData.animCharacterInteractionSleep.AnimAudioData.AudioResourceName);
        
		//停止睡眠粒子
		DestroySleepParticleSystem();
        
		//增加睡眠体力
		StartCoroutine(DelayAddSleepStrength());
		
		//播放起床动画
		bedAnim.Play("take 001_03");
		// Same split as going to bed: 1.0 s until the bed sound, then the rest of the clip length.
		float animSleepToEndDuration = CalcAnimationClipLength(mData.animCharacterInteractionSleepToEnd);
		StartCoroutine(PlayInteractionAnimationOnce(mData.animCharacterInteractionSleepToEnd, 1.0f, true));
		yield return new WaitForSeconds(1.0f);
		
		//起床拍床
		PlayObjectAudio(mIndoorBedObject);
		
		yield return new WaitForSeconds(animSleepToEndDuration - 1.0f);
		
		//旋转后走回原点
		targetRotation.eulerAngles += new Vector3(0.0f, 150.0f, 0.0f);
		mCharacterRootTrans.eulerAngles = targetRotation.eulerAngles;
		yield return StartCoroutine(mWalkController.WaitForMoveToTarget(Vector3.zero));
        
		//显示睡觉提示
		if (mSleepTipsController != null)
		{
			mSleepTipsController.OnSleepEnd();
		}
		// Reset to Non only after the walk back completes.
		mCurrentInteractCategory = GameFeedCategory.Non;
	}
	
	//启动场景
	private IEnumerator StartEnterSceneInteraction(GameFeedCategory pCategory)
	{
		// Any category other than the three WantTo values leaves Non, which is passed to
		// EnterGameScene as it is.
		GameSceneId enterSceneId = GameSceneId.Non;
		switch (pCategory)
		{
		case GameFeedCategory.WantToRace:
			enterSceneId = GameSceneId.Race;
			break;
	    case GameFeedCategory.WantToHospital:
			enterSceneId = GameSceneId.Hospital;
			break;
	    case GameFeedCategory.WantToShower:
			enterSceneId = GameSceneId.Shower;
			break;
		}
		
		EnterGameScene(enterSceneId);
		
		// Yields one frame so StartInteraction has a coroutine to wait on.
		yield return null;
	}

	//播放吃饭交互
	private IEnumerator StartFoodInteraction(GameFeedCategory pCategory, bool pFromDrag)
	{
		//分类
		mCurrentInteractCategory = pCategory;
		
		// For a drag, this waits until the drag button stops dragging. If DragIsBreaked was never
		// set, meaning the item was never brought near the character, the interaction is dropped
		// and no item is used. A tapped item skips the wait at once.
		Transform dragingButtonTrans = GetDragButtonTrans(pCategory);
		GameFeedDragFrameButton dragingButton = dragingButtonTrans.GetComponent<GameFeedDragFrameButton>();
		while (dragingButton.IsDragingItem)
		{
			yield return new WaitForEndOfFrame();
		}
		
		//检查拖拽是否中断
		if ((pFromDrag == true) && (dragingButton.DragIsBreaked == false))
		{
			mCurrentInteractCategory = GameFeedCategory.Non;
			yield break;
		}
		
		//剩余数量-1，显示
		mData.AddFeedRemainingCount(pCategory, -1);
		// One item of the category is used only after the drag check passes, then every count
		// label is refreshed.
		UpdateAllCategorysRemainingCount();
        
		//小猫是否正在与食物互动
		mCharacterIsInteractAnimation = true;
        
		//生成食物
		GameObject foodObject = mFoodController.GenerateInteractionObject(mFeedSceneRootTrans.gameObject, pCategory);
		// Retagged with its collider turned off, so the raycast in ProcessSceneTapAfterBase passes
		// through the spawned food.
		foodObject.tag = "FeedIndoor_Food";
		BoxCollider foodCollider = foodObject.GetComponent<BoxCollider>();
		if (foodCollider != null)
		{
			foodCollider.enabled = false;
		}
        
		//拖动位置X坐标-1 ~ 1
		mDragPosition.x = Mathf.Clamp(mCharacterRootTrans.position.x, -1.0f, 1.0f);
        
		mDragPosition.y = Mathf.Max(0.0f, mDragPosition.y);
        
		// The x here comes from the character's position clamped to -1..1, not from the drag. A
		// dragged item moves from the drag point down to the floor (y 0) at that x and the drag z.
		// A tapped item flies in over 1 s from an offset of (3.7, 5, 3.7); for example, target (0,
		// 0, 1) gives a start of (3.7, 5, 4.7).
		Vector3 foodTargetPosition = pFromDrag ? new Vector3(mDragPosition.x, 0.0f, mDragPosition.z) : mFoodTargetPosition;
        
		//食物起点位置
		Vector3 foodCurrentPosition = pFromDrag ? mDragPosition : (foodTargetPosition + new Vector3(3.7f, 5.0f, 3.7f));
		foodObject.transform.position = foodCurrentPosition;
		iTween.MoveTo(foodObject, iTween.Hash("position", foodTargetPosition, "time", 1.0f));
		yield return new WaitForSeconds(1.0f);
        
		//食物归位
		foodObject.transform.position = foodTargetPosition;
        
		//朝向食物走
		Vector3 walkTargetPosition = foodObject.transform.position;
		// The walk goal is 0.6 less than the food on z.
		walkTargetPosition.z -= 0.6f;
		mWalkController.MoveToTarget(walkTargetPosition);
		
		//等待走到食物
		while (mWalkController.IsWalkingStatus == true)
		{
			yield return new WaitForEndOfFrame();
		}
		
		//看着食物
		CharacterLookAtTarget(foodObject.transform.position, true);
        
		//捡食物动画
		TallenorRoleIdleAnimPlayerData characterEatFoodAnimPlayerData = mData.GetCharacterEatFoodAnimPlayerData(pCategory);
		TallenorRoleIdleAnimData foodIsEatedAnim = mData.GetFoodIsEatedAnimData(pCategory);
		if (foodIsEatedAnim != null)
		{
			// These foods turn over 1 s to the rotation that looks along the character-to-food
			// direction while the food's own eaten clip plays.
			if (FoodNeedRotateToCharacter(pCategory))
			{
				Vector3 towardFoodDirection = foodObject.transform.position - mCharacterRootTrans.position;
				Quaternion foodTargetRotation = Quaternion.LookRotation(towardFoodDirection);
				iTween.RotateTo(foodObject, foodTargetRotation.eulerAngles, 1.0f);
			}
            
			foodObject.GetComponent<Animation>().Play(foodIsEatedAnim.AnimName);
		}
        
		// Strength for the category is added over the eat clip's length. The two add flags stay
		// set for as long as the animation plays.
		float animDuration = CalcAnimationClipLength(characterEatFoodAnimPlayerData.BasicAnimData);
        
		//播放动画
		mBeginInteractAddStrength = true;
		mInteractingAddStrength = true;
		AddCategoryStrength(pCategory, animDuration);
        
		yield return StartCoroutine(PlayInteractionAnimationOnce(characterEatFoodAnimPlayerData.BasicAnimData, 1.0f, true));
		
		mInteractingAddStrength = false;
		mBeginInteractAddStrength = false;
		
		//食物移开
		if (FoodNeedMoveOutScreen(pCategory))
		{
			iTween.MoveTo(foodObject, iTween.Hash(
			"position", foodObject.transform.position + new Vector3(-4.8f, 5.0f, 0.0f),
			"time", 1.0f, 
			"easetype", iTween.EaseType.linear));
			yield return new WaitForSeconds(1.0f);
		}
		
		//销毁食物
		mFoodController.DestroyInteractionObject(pCategory);
		
		//分类归零
		mCurrentInteractCategory = GameFeedCategory.Non;
		
		//小猫无交互
		mCharacterIsInteractAnimation = false;
	}
	
	//礼物交互
	private IEnumerator StartGiftInteraction()
	{
		//当前是礼物分类
		mCurrentInteractCategory = GameFeedCategory.Gift;
		
		//小猫正在交互
		mCharacterIsInteractAnimation = true;
		
		// With no gift left, only the category and flag are set and cleared, so the step ends at
		// once.
		if (mData.FeedHasRemainingCount(GameFeedCategory.Gift) == true)
		{
			//有剩余数量
			//目标位置
			Vector3 giftTargetPosition = mFoodTargetPosition;
			
			//小猫离目标位置太近时，向左（右）移动0.6f
			if (Vector3.Distance(giftTargetPosition, mCharacterRootTrans.position) < 0.6f)
			{
				// Pushes the landing point 0.6 further from the character on x. For example,
				// target (0, 0, 1) and character (0.2, 0, 0.8) are about 0.28 apart, so the target
				// x becomes -0.6.
				if (giftTargetPosition.x < mCharacterRootTrans.position.x)
				{
					giftTargetPosition.x -= 0.6f;
				}
				else
				{
					giftTargetPosition.x += 0.6f;
				}
			}
			
			//生成礼物
			GameObject giftObject = mFoodController.GenerateInteractionObject(mFeedSceneRootTrans.gameObject,
			                                                                  GameFeedCategory.Gift);
			giftObject.tag = "FeedIndoor_Gift";
			
			//礼物飞入动画
			giftObject.transform.position = giftTargetPosition + new Vector3(3.7f, 5.0f, 3.7f);
			iTween.MoveTo(giftObject, iTween.Hash("position", giftTargetPosition, "time", 1.0f));
			yield return new WaitForSeconds(1.0f);
			
			//礼物归位
			giftObject.transform.position = giftTargetPosition;
			
			//朝向礼物走
			Vector3 walkTargetPosition = giftObject.transform.position;
			walkTargetPosition.z -= 0.6f;
			mWalkController.MoveToTarget(walkTargetPosition);
			
			//等待走到礼物
			while (mWalkController.IsWalkingStatus == true)
			{
				yield return new WaitForEndOfFrame();
			}
			
			//看着礼物
			CharacterLookAtTarget(giftObject.transform.position, true);
			
			TallenorRoleIdleAnimPlayerData characterEatFoodAnimPlayerData = mData.GetCharacterEatFoodAnimPlayerData(GameFeedCategory.Gift);
			// The pickup clip runs on its own coroutine; after 0.9 s ShowGiftEffect takes over
			// while the clip may still be playing.
			StartCoroutine(PlayInteractionAnimationOnce(characterEatFoodAnimPlayerData.BasicAnimData, 1.0f, true));
            
			//开始动画
			yield return new WaitForSeconds(0.9f);
			
			//礼物打开特效
			yield return StartCoroutine(ShowGiftEffect(giftObject));
			
			//礼物移开
			if (FoodNeedMoveOutScreen(GameFeedCategory.Gift))
			{
				iTween.MoveTo(giftObject, iTween.Hash(
				"position", giftObject.transform.position + new Vector3(-4.8f, 5.0f, 0.0f),
				"time", 1.0f, 
				"easetype", iTween.EaseType.linear));
				yield return new WaitForSeconds(1.0f);
			}
			
			mFoodController.DestroyInteractionObject(GameFeedCategory.Gift);
		}
		
		//分类归零
		mCurrentInteractCategory = GameFeedCategory.Non;
		
		//小猫无交互
		mCharacterIsInteractAnimation = false;
	}
	
	//当前场景是否允许交互
	private bool SceneAllowInteract
	{
		// Interactions are refused only while mSwitchingCategory is set, from the start of
		// CheckAndStartInteraction until its interaction ends.
		get
		{
			//正在切换分类
			if (mSwitchingCategory == true)
			{
				return false;
			}
			
			return true;
		}
	}
	
	//开始拖拽
	protected override void OnDragItemStart(GameObject go)
	{	
		if(mAllowDragButton == false) //已经在拖拽中
			return;
		
		// Cleared before the interact check, so even a refused drag blocks new starts until
		// OnDragItemEnd.
		mAllowDragButton = false;
		
		GameFeedDragFrameButton button = go.GetComponent<GameFeedDragFrameButton>();
		// Update and End return early for a button whose AllowDragItem is false. When the scene
		// refuses interaction, this method returns with the flag still false and without calling
		// the base start handler.
		button.AllowDragItem = false;
		if (SceneAllowInteract == false)
		{
			return;
		}
		
		GameFeedDragFrameButtonData feedButtonData = (GameFeedDragFrameButtonData)button.ItemData;
		// The food interaction starts at drag start with pFromDrag true. StartFoodInteraction then
		// waits for the drag to finish before deciding whether to serve.
		StartFeedInteraction(feedButtonData.Category, true);
		
		base.OnDragItemStart(go);
	}

	//拖拽中
	protected override void OnDragItemUpdate(GameObject go, Vector2 delta)
	{
		GameFeedDragFrameButton button = go.GetComponent<GameFeedDragFrameButton>();
		if (button.AllowDragItem == false)
		{
			return;
		}
		
		if (button.IsDragingItem == false)
		{
			return;
		}
		
		// Projects the touch to world space, passing the food target's z, and checks nearness to
		// the character before x is clamped to -1..1. StartFoodInteraction later reads the stored
		// mDragPosition.
		Vector3 touchPos = UICamera.currentTouch.pos;
		mDragPosition = mMainCamera.GetWorldPos(touchPos, mFoodTargetPosition.z);
		
		//检查拖拽中断
		if (IsDragNearCharacter())
		{
			//拖拽食物靠近小猫时中断拖拽，播放声音
			PlaySceneAudio(new TallenorRoleIdleAnimAudioData("1.06", false));
			// Once set, DragIsBreaked is what lets StartFoodInteraction go on to serve the food.
			button.DragIsBreaked = true;
		}
		
		mDragPosition.x = Mathf.Clamp(mDragPosition.x, -1.0f, 1.0f);
        
		base.OnDragItemUpdate(go, delta);
	}
	
	//拖拽结束
	protected override void OnDragItemEnd(GameObject go)
	{
		// Re-enables drag starts before anything else, so even an ignored button releases the
		// guard.
		mAllowDragButton = true;
		
		GameFeedDragFrameButton button = go.GetComponent<GameFeedDragFrameButton>();
		if (button.AllowDragItem == false)
		{
			return;
		}
		
		base.OnDragItemEnd(go);
	}
	
	//走到地面位置
	private void InteractWalk(Vector3 pTargetPosition)
	{
		// Walking goes through AllowExecutiveAction, so a tap on the floor does nothing during an
		// interaction.
		if (AllowExecutiveAction(FeedInteractType.Walk) == false)
		{
			return;
		}
		
		StartCoroutine(StartWalkInteraction(pTargetPosition));
	}

	//与睡眠物件交互
	private void InteractSleep(GameObject pObject, bool pPlayBedAnim)
	{
		if (pPlayBedAnim == true)
		{
			PlayBedAnimation();
		}
		PlayObjectAudio(pObject);
		StartFeedInteraction(GameFeedCategory.Sleep);
	}
	
	/// <summary>
	/// Allows any action type exactly when the current interaction is Idle; pType is not looked at.
	/// </summary>
	protected override bool AllowExecutiveAction(FeedInteractType pType)
	{
		if (CurrentIsInteractionType(FeedInteractType.Idle) == false)
		{
			return false;
		}
		return true;
	}
	
	//点击场景物件
	private void OnTapSceneTrinket(GameObject pObject, GameIndoorSceneItemData pItemDta)
	{
		Animation anim = pObject.GetComponent<Animation>();
		if (anim != null)
		{
			string animName = pItemDta.animOpenName;
			// Plays the close clip when the item is open and has one, otherwise the open clip,
			// then flips IsOpening. An item without a close clip replays its open clip on each tap
			// while the flag still alternates. Audio plays even when the object has no Animation.
			if ((pItemDta.IsOpening == true) && (string.IsNullOrEmpty(pItemDta.animCloseName) == false))
			{
				animName = pItemDta.animCloseName;
			}
			anim.Play(animName);
			pItemDta.IsOpening = !pItemDta.IsOpening;
		}
		
		PlayObjectAudio(pObject);
	}

	//播放床的动画
	private void PlayBedAnimation()
	{
		if (mIndoorBedObject == null)
		{
			return;
		}
		
		Animation anim = mIndoorBedObject.GetComponent<Animation>();
		anim.Play("take 001_04");
	}

	//增加睡眠体力
	private IEnumerator DelayAddSleepStrength()
	{
		yield return new WaitForSeconds(1.5f);
		
		mBeginInteractAddStrength = true;
		mInteractingAddStrength = true;
		// Adds sleep strength with 2 as the duration argument. The add flags are kept set for 2 s
		// if SleepShouldAddPower is true, or 1 s otherwise, so they clear 3.5 s or 2.5 s after
		// this coroutine starts.
		AddCategoryStrength(GameFeedCategory.Sleep, 2);
        
        //动态增加睡眠体力
		bool sleepCanAddPower = mStrengthController.SleepShouldAddPower;
		if (sleepCanAddPower == true)
		{
			yield return new WaitForSeconds(2.0f);
		}
		else
		{
			yield return new WaitForSeconds(1.0f);
		}
        
        
		mInteractingAddStrength = false;
		mBeginInteractAddStrength = false;
	}

	//第一次进入显示礼物
	private IEnumerator CheckShowGift()
	{
		// With no gift waiting, the sleep prompt is allowed at once. Otherwise it waits for the
		// scene transition, starts the gift interaction and allows the sleep prompt 1 s later.
		if (mData.FeedHasRemainingCount(GameFeedCategory.Gift) == false)
		{
			mCanShowSleepPrompt = true;
			yield break;
		}
		
		while (mGameMainController.SceneSwitchTransitionFinished == false)
		{
			yield return new WaitForEndOfFrame();
		}
		
		StartFeedInteraction(GameFeedCategory.Gift);
		
		yield return new WaitForSeconds(1.0f);
		
		mCanShowSleepPrompt = true;
	}

	//是否是食物
	private bool CategoryIsFood(GameFeedCategory pCategory)
	{
		// Lists the same seven foods that StartFeedInteraction maps to EatFood.
		if ((pCategory == GameFeedCategory.Carrot)
		    || (pCategory == GameFeedCategory.Grape)
		    || (pCategory == GameFeedCategory.Icecream)
		    || (pCategory == GameFeedCategory.Lemon)
		    || (pCategory == GameFeedCategory.Lolly)
		    || (pCategory == GameFeedCategory.Grass)
		    || (pCategory == GameFeedCategory.Water))
		{
			return true;
		}
		return false;
	}
	
	private bool FoodNeedRotateToCharacter(GameFeedCategory pCategory)
	{
		// Every food except grass and water turns while being eaten.
		if ((pCategory == GameFeedCategory.Carrot)
		    || (pCategory == GameFeedCategory.Grape)
		    || (pCategory == GameFeedCategory.Icecream)
		    || (pCategory == GameFeedCategory.Lemon)
		    || (pCategory == GameFeedCategory.Lolly))
		{
			return true;
		}
		return false;
	}
	
	//食物是否朝向屏幕后退出
	private bool FoodNeedMoveOutScreen(GameFeedCategory pCategory)
	{
		if ((pCategory == GameFeedCategory.Grass)
		    || (pCategory == GameFeedCategory.Water)
		    || (pCategory == GameFeedCategory.Gift))
		{
			return true;
		}
		return false;
	}

	//新建睡眠粒子效果
	private void AddSleepParticleSystem()
	{
		// Only one sleep particle system is kept. A second call logs an error and leaves the first
		// running, and a missing prefab skips the effect without a message.
		if (mSleepParticleSystem != null)
		{
			Debug.LogError("Sleep ParticleSystem is existed.");
			return;
		}
		
		if (sleepParticleSystemPrefab == null)
		{
			return;
		}
		
		GameObject particleSystemObject = mCharacterRootTrans.gameObject.AddChild(null, sleepParticleSystemPrefab);
		// Spawned as a child of the character root at local (0, 1.5, 2.5), so it follows the
		// character.
		particleSystemObject.transform.localPosition = new Vector3(0.0f, 1.5f, 2.5f);
		mSleepParticleSystem = particleSystemObject.GetComponent<ParticleSystem>();
		mSleepParticleSystem.Play();
	}

	//销毁睡眠粒子效果
	private void DestroySleepParticleSystem()
	{
		// Does nothing when there is none, so both the end of sleep and CleanContent can call it.
		if (mSleepParticleSystem != null)
		{
			mSleepParticleSystem.Stop();
			Object.Destroy(mSleepParticleSystem.gameObject);
			mSleepParticleSystem = null;
		}
	}

	//拖拽位置是否靠近小猫
	private bool IsDragNearCharacter()
	{
		// Near means within 0.3 on x only; y and z are ignored. A drag past x 1 also counts as
		// near when the character stands past x 1. For example, character 1.5 and drag 1.1 differ
		// by 0.4 but still return true.
		if (Mathf.Abs(mDragPosition.x - mCharacterRootTrans.position.x) < 0.3f)
		{
			return true;
		}
		
		if (mCharacterRootTrans.position.x > 1.0f)
		{
			if (mDragPosition.x > 1.0f)
			{
				return true;
			}
		}
		
		return false;
	}

	//首次打开礼物时显示提示
	private IEnumerator ShowGiftEffect(GameObject pGiftObject)
	{
		// The fly tips is shown above the gift only once ever, tracked by the OpenGiftTipsShowed
		// PlayerPrefs key. The gift is mapped to screen space, then into the tips camera's world,
		// then raised 90 local units.
		int tipsShowedFlag = PlayerPrefs.GetInt("OpenGiftTipsShowed", 0);
		if ((mFlyTipsObject != null) && (tipsShowedFlag == 0))
		{
			PlayerPrefs.SetInt("OpenGiftTipsShowed", 1);
			
			//提示显示在礼物上方
			Vector3 giftScreenPos = mMainCamera.WorldToScreenPoint(pGiftObject.transform.position);
			giftScreenPos.z = 0.0f;
			Camera tipsCamera = NGUITools.FindCameraForLayer(mFlyTipsObject.layer);
			mFlyTipsObject.transform.position = tipsCamera.ScreenToWorldPoint(giftScreenPos);
			mFlyTipsObject.transform.localPosition += new Vector3(0.0f, 90.0f, 0.0f);
			mFlyTipsObject.SetActive(true);
		}
		
		//播放箱子idle
		pGiftObject.GetComponent<Animation>().Play("indoor_box_003_01");
		
		//点击监听
		mTapedGiftObject = false;
		
		float animTime = 0.0f;  //idle动画播放时间计数
		float passedTime = 0.0f; //进入可点击后过去了多久
		bool hasExpandedCollider = false;
		// Waits for a tap on the gift. The idle clip restarts every 4 s, the collider grows once
		// after 3 s, and after 10 s the flag is set here so the gift opens by itself.
		while (true)
		{
			if (mTapedGiftObject == true)
			{
				break;
			}
			
			yield return new WaitForEndOfFrame();
			
			animTime += Time.deltaTime;
			if (animTime > 4.0f)
			{
				animTime = 0.0f;
				pGiftObject.GetComponent<Animation>().Play("indoor_box_003_01");
			}
			
			passedTime += Time.deltaTime;
			
			//原礼物箱子一般特别小，太难点击，3秒后扩大之
			if ((passedTime > 3.0f) && (hasExpandedCollider == false))
			{
				hasExpandedCollider = true;
				BoxCollider boxCollider = pGiftObject.GetComponent<BoxCollider>();
				if (boxCollider != null)
				{
					Vector3 colliderSize = boxCollider.size;
					// x and y are scaled by 20 and z by 3; for example, a 0.1 cube becomes 2 × 2 ×
					// 0.3.
					colliderSize.x *= 20;
					colliderSize.y *= 20;
					colliderSize.z *= 3;
					boxCollider.size = colliderSize;
				}
			}
			
			//超过10秒自动打开
			if (passedTime > 10.0f)
			{
				mTapedGiftObject = true;
			}
		}
		
		mTapedGiftObject = false;
		
		//隐藏提示
		if (mFlyTipsObject != null)
		{
			mFlyTipsObject.SetActive(false);
		}
		
		//打开礼物的特效
		GameObject parentObject = GameObject.Find("Anchor (Bottom)");
		Transform openGiftEffectTrans = AddDynamicChildObject<Transform>(parentObject, openGiftEffectPrefab);
		// The gift count drops by one only when the gift opens, not when it flies in.
		mData.AddFeedRemainingCount(GameFeedCategory.Gift, -1);
		UpdateCategroyRemainingCount(GameFeedCategory.Gift);
		
		pGiftObject.GetComponent<Animation>().Play("indoor_box_003_02");
		// Waits the full length of the opening clip before showing the reward.
		yield return new WaitForSeconds(pGiftObject.GetComponent<Animation>().GetClip("indoor_box_003_02").length);
		
		// From here until the reward is added, scene taps are ignored.
		mIsUiGiftEffectShow = true;
		
		List<GameFeedCategory> randomCategorys = new List<GameFeedCategory>();
		randomCategorys.Add(GameFeedCategory.Carrot);
		randomCategorys.Add(GameFeedCategory.Grape);
		randomCategorys.Add(GameFeedCategory.Icecream);
		randomCategorys.Add(GameFeedCategory.Lemon);
		randomCategorys.Add(GameFeedCategory.Lolly);
		// Removes the previous gift's category from the list passed to GenerateRandomCategory.
		randomCategorys.Remove(mLastGiftCategory);
		
		GameFeedCategory giftCategory = mStrengthController.GenerateRandomCategory(randomCategorys);
		mLastGiftCategory = giftCategory;
		
		Transform uiWillAddCategoryTrans = GetDragButtonTrans(giftCategory);
		
		Debug.Log("[Feed] RandomGift : " + giftCategory);
		
		// The reward effect starts at an offset of (0.05, 0.15, 0.32) from the gift, mapped
		// through screen space into the prompt panel's camera.
		Vector3 startPos = pGiftObject.transform.position + new Vector3(0.05f, 0.15f, 0.32f);
		Vector3 screenPos = mMainCamera.WorldToScreenPoint(startPos);
		screenPos.z = 0;
		Camera uiCamera = NGUITools.FindCameraForLayer(mUiPromptPanel.gameObject.layer);
		Vector3 uiStartPos = uiCamera.ScreenToWorldPoint(screenPos);
		//生成礼物特效
		GameObject giftEffectObj = mUiPromptPanel.gameObject.AddChild(null, uiGiftEffectPrefab);
		giftEffectObj.transform.position = uiStartPos;
		
		// Integer Random.Range excludes the upper bound, so 1 or 2 items are added.
		int willAddFoodCount = Random.Range(1, 3);
		GameFeedGiftEffect giftEffect = giftEffectObj.GetComponent<GameFeedGiftEffect>();
		giftEffect.GiftCategory = giftCategory;
		giftEffect.UiCategoryButtonTrans = uiWillAddCategoryTrans;
		giftEffect.WillAddFoodCount = willAddFoodCount;
		giftEffect.autoDisappear = true;
		giftEffect.showGrayBackground = false;
		giftEffect.playAudioEffect = false;
		
		GameDragViewArrowButton arrowUpButton = null;
		GameDragViewArrowButton arrowDownButton = null;
		// Arrow buttons are told apart by whether their lowercased names contain up or down. The
		// up arrow is moved when the reward's button is in page 1's grid, the down arrow when it
		// is in page 2's.
		GameDragViewArrowButton[] arrowButtons = mUiCategoryPanel.GetComponentsInChildren<GameDragViewArrowButton>();
		foreach (GameDragViewArrowButton button in arrowButtons)
		{
			string buttonName = button.name.ToLower();
			if (buttonName.Contains("up") == true)
			{
				arrowUpButton = button;
			}
			else if (buttonName.Contains("down") == true)
			{
				arrowDownButton = button;
			}
		}
		
		if (NGUITools.IsChild(mPage1Grid.transform, uiWillAddCategoryTrans) == true)
		{
			arrowUpButton.Move();
		}
		else if (NGUITools.IsChild(mPage2Grid.transform, uiWillAddCategoryTrans) == true)
		{	
			arrowDownButton.Move();
		}
		
		// Waits until the effect reports it is hidden, then shows the strength stars at the button
		// before adding the items to mData and refreshing that label.
		while (giftEffect.IsGiftEffectHide == false)
		{
			yield return new WaitForEndOfFrame();
		}
		
		yield return StartCoroutine(ShowAddStrengthStar(uiWillAddCategoryTrans,
			giftEffect.WillAddFoodCount,
			Vector3.zero));
		mData.AddFeedRemainingCount(giftCategory, willAddFoodCount);
		UpdateCategroyRemainingCount(giftCategory);
		
		RemoveDynamicChildObject(openGiftEffectTrans.gameObject);
		
		Object.Destroy(giftEffectObj);
		giftEffectObj = null;
		mIsUiGiftEffectShow = false;
	}
	
	protected override void UpdateCategroyRemainingCount(GameFeedCategory pCategory)
	{
		// The gift count goes to its own button label; every other category uses the base.
		if (pCategory == GameFeedCategory.Gift)
		{
			UpdateGiftRemainingCount();
		}
		else 
		{
			base.UpdateCategroyRemainingCount(pCategory);
		}
	}
	
	private void UpdateGiftRemainingCount()
	{
		if (mGiftCountLabel != null)
		{
			int count = mData.FeedRemainingCount(GameFeedCategory.Gift);
			
			//根据设计决定显示为99+
			string text = count == int.MaxValue || count > 99 ? "99+" : count.ToString();
			mGiftCountLabel.text = text;
			
			//有礼物时礼物按钮需要呼吸效果
			bool hasGift = count > 0;
			// The button's tween plays while at least one gift is left and is disabled at zero.
			UITweener tweenner = mGiftButtonObject.GetComponent<UITweener>();
			if (hasGift)
			{
				tweenner.enabled = true;
				tweenner.PlayForward();
			}
			else
			{
				tweenner.enabled = false;
			}
		}
	}
	
	protected override void UpdateAllCategorysRemainingCount()
	{
		// The base refresh does not cover the gift label, so it is refreshed here as well.
		base.UpdateAllCategorysRemainingCount();
		UpdateCategroyRemainingCount(GameFeedCategory.Gift);
	}

	//体力变化，增加亮条效果
	protected override void OnCharacterPowerChanged()
	{
		base.OnCharacterPowerChanged();
		
		// At full power the slider light turns on. The particle effect, tip and happy jump start
		// only in Idle, and each only once: the effect while mfullStrengthEffectTrans exists, the
		// tip once since mPowerFullTipShow is never cleared here, and the jump until power drops
		// below full.
		if (mStrengthController.IsCharacterPowerFull == true)
		{
			ActiveStrengthSliderLightEffect(mPowerSliderLightEffect, true);
			
			if (CurrentIsInteractionType(FeedInteractType.Idle) == true)
			{
				//播放满体力粒子效果
				if (mfullStrengthEffectTrans == null)
				{
					mfullStrengthEffectTrans = AddDynamicChildObject<Transform>(mCharacterRootTrans.gameObject, fullStrengthEffectPrefab);
				}
				
				if (mPowerFullTipShow == false)
				{
					StartCoroutine(ShowPowerFullTip());
				}
                
				//播放满体力动画
				if (mPlayingPowerFullAnim == false)
				{
					PlaySceneAudio(mData.animFullStrengthAudioData);
					mPlayingPowerFullAnim = true;
					//停下走动
					mWalkController.StopMove(true);
					//播放动画
					StartCoroutine(PlayInteractionAnimationOnce(mData.animCharacterHappyJump));
					//开启动画播放器功能
					if (mCharacterIsInteractAnimation == false)
					{
						// The animation player is turned back on only when no food or gift
						// interaction is using the character.
						mCharacterAnimationPlayer.enabled = true;
						mCharacterAnimationPlayer.SwitchAnimation(true);
					}
				}
			}
		}
		else
		{
			ActiveStrengthSliderLightEffect(mPowerSliderLightEffect, false);
			
			if (mfullStrengthEffectTrans != null)
			{
				StartCoroutine(DestroyFullStrengthParticleSystemObject());
			}
			
			mPlayingPowerFullAnim = false;
		}
		
		// Below 20 power the sleep prompt shows once. mCanShowSleepPrompt is cleared when the
		// prompt shows and set again only at 20 or more, or by CheckShowGift, so the prompt does
		// not repeat while power stays low.
		if (mStrengthController.CurrentPowerValue < 20.0f) //体力低时显示睡眠提示
		{
			//角色正在走动、不允许显示提示、提示正在显示时，都不显示
			if (mCanShowSleepPrompt == true && (mWalkController.IsWalkingStatus == false) 
				&& (AllowShowPrompt == true) && (IsFeedPromptVisible() == false))
			{
				mCanShowSleepPrompt = false;
				
				//显示睡眠提示
				StartCoroutine(ShowFeedPrompt(GameFeedCategory.Sleep));
			}
		}
		else
		{
			//可以显示
			mCanShowSleepPrompt = true;
		}
	}
    
	//显示精力满足动画
	private IEnumerator ShowPowerFullTip()
	{
		// After 2 s, shows the power tip aimed at this scene and waits until it closes. If the
		// controller then says to go to a new scene, it enters Race.
		mPowerFullTipShow = true;
		yield return new WaitForSeconds(2.0f);
		
		//指定目的场景
		mGameMainController.PowerLessTipTargetId = GameSceneId.FeedIndoor;
		yield return StartCoroutine(mGameMainController.ShowOrHidePowerLessTip(true, true, null));
		
		while (mGameMainController.IsPowerLessTipShow == true)
		{
			yield return new WaitForEndOfFrame();
		}
		
		if (mGameMainController.ShouldGoNewScene == true)
		{
			EnterGameScene(GameSceneId.Race);
		}
	}

	//显示面板
	protected override void ShowFeedCategoryPanel()
	{
		base.ShowFeedCategoryPanel();
	}
	//隐藏面板
	protected virtual void HideFeedCategoryPanel()
	{
		base.HideFeedCategoryPanel();
	}

	protected override void OnFeedPromptWillShow(GameFeedCategory pCategory)
	{
		// Lets the sleep tips object show while the sleep prompt is up; OnFeedPromptWillHide turns
		// that off again.
		base.OnFeedPromptWillShow(pCategory);
		
		//屋内睡眠的情况，显示睡眠提示
		if (pCategory == GameFeedCategory.Sleep)
		{
			if (mSleepTipsController != null)
			{
				mSleepTipsController.AllowShowTips = true;
			}
		}
	}
	
	protected override void OnFeedPromptWillHide(GameFeedCategory pCategory)
	{
		base.OnFeedPromptWillHide(pCategory);
		
		//屋内睡眠的情况，隐藏睡眠提示
		if (pCategory == GameFeedCategory.Sleep)
		{
			if (mSleepTipsController != null)
			{
				mSleepTipsController.AllowShowTips = false;
			}
		}
	}

	#endregion
}
