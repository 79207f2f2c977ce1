/*
 * Runs a feeding scene on top of the base scene manager. Init loads the level named in
 * sceneLevelName. InitUI connects NGUI sprites, the category drag buttons, the power and feeling
 * sliders, and the screen slots that pops fly to. InitContent prepares the character, camera
 * viewer, walk controller and a CharacterController, and the Clean overrides undo this work. Two
 * shared fields, mPlayStatus and mCurrentInteractType, control touch, the drag-to-stroke gesture,
 * prompt bubbles and idle animation switching. Strength gains travel as pop objects into a slider;
 * each arriving pop reaches OnAddStrength, which shows a number star and adds the value to the
 * strength controller.
 */
using TallenorCommon.DressOrganization;
using TallenorCommon.GlobalCommon;
using TallenorCommon.SceneManagement;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// 喂食场景管理类
/// </summary>
[AddComponentMenu("Game/Global/Scene Manager - Feed")]
public abstract class GameFeedSceneManagerBase : GameSceneManagerBase
{
	/// <summary>
	/// 喂食基础游戏状态类型
	/// </summary>
	protected enum PlayStatus
	{
		// 开始加载
		None,
		// 游戏中
		Play,
		// 飞行中
		Fly,
		// 喷嘴中
		Nozzle,

	}

	/// <summary>
	/// Modes stored in mCurrentInteractType. Idle is the resting mode: only in Idle can a drag on
	/// the character start stroking and can a prompt bubble appear, and switching to Idle shows the
	/// category panel again.
	/// </summary>
	public enum FeedInteractType : int
	{
		None = 0,
		Walk = 1,
		Idle = 2,
		Stroke = 3,
		Kiss = 4,
		Heart = 5,
		Whistle = 6,
		Balloon = 7,
		Nozzle = 8,
		Toyball = 9,
		Fly = 10,
		Radio = 11,
		OpenGift = 12,
		EatFood = 13,
		Sleep = 14,
		LeaveScene = 15,
		EnterScene = 16,
	}

	/// <summary>
	/// Each member has an explicit int value, so casting to or from int keeps the numbers fixed
	/// even if members are reordered.
	/// </summary>
	public enum FeedTouchObject : int
	{
		None = 0,
		Ground = 1,
		StrengthPop = 2,
		GroundTrinket = 3,
		Balloon = 4,
		Nozzle = 5,
		Character = 6,
	}

	//家园部分====================================================
	// 喂食部分游戏控制器
	protected GameFoodController mFoodController = null;

	/// <summary>
	/// 游戏数据对象
	/// </summary>
	protected GameData mData = null;

	// 喂食条状态
	protected GameStrengthController mStrengthController = null;

	// 喂食角色移动状态
	protected GameWalkController mWalkController = null;

	// UI界面对应的Camera
	protected Camera mUICamera = null;

	// 喂食状态变量
	/// <summary>
	/// 可变变量 喂食状态值
	/// </summary>
	protected PlayStatus mPlayStatus = PlayStatus.None;

	// 喂食UI的挂点
	protected UIPanel mUiCategoryPanel;

	// 小马角色动画播放脚本
	protected TallenorRoleIdleAnimationPlayer mCharacterAnimationPlayer = null;

	// 喂食镜头控制器
	protected GameFeedCameraViewer mFeedCameraViewer = null;

	// 喂食场景资源名称
	public string sceneLevelName = "";

	// 整组喂食游戏的大类型定义
	public GameFeedMainCategory feedMainCategory = GameFeedMainCategory.Fish;

	/// <summary>
	/// Prefab for the rising number star made by ShowAddStrengthStar. When it is null no star is
	/// shown, but OnAddStrength still adds the value to the strength controller.
	/// </summary>
	public GameObject addingStrengthStarPrefab = null;

	// 升温增加温度值效果的数据
	public GameFeedPopData feedPopData = null;

	// 喂食弹出物的类型
	public FeedPopEffectType popType = FeedPopEffectType.None;

	// 喂食弹出物的预制体对象
	public GameObject uiStrengthPopPrefab = null;

	// 喂食弹出物的纹理
	public Texture uiPopEffectTexture = null;

	// 喂食摸摸交互使用的小爱心粒子效果预制体
	public GameObject strokeHeartParticleSystemPrefab = null;

	// 喂食摸摸交互使用的小手粒子效果预制体
	public GameObject strokeFingerParticleSystemprefab = null;

	// 小马角色替换控制器（处理换装）
	private TallenorDressController mDressController = null;

	// 小马角色专属阴影
	private TallenorSceneObjectShadow mRoleShadow = null;

	// 角色自动转向
	private WindowAutoYaw mCharacterAutoYaw = null;

	// UI界面中喂食按钮的预制体对象
	public GameObject uiCategoryButtonObjectPrefab = null;

	// 当前选中的喂食按钮对象
	protected GameUIDressCategoryFrameSpriteButton mCurrSelectedCategoryButton = null;

	// 喂食角色提示泡泡的预制体对象
	public GameObject feedBubblePromptPrefab = null;

	// 喂食提示物体（泡泡）当前的控制脚本
	protected GameFeedPrompt mGameFeedPrompt = null;

	// 能量值满时的粒子效果预制体对象
	public GameObject fullStrengthEffectPrefab = null;

	// 能量槽满时生成的粒子效果挂点
	protected Transform mfullStrengthEffectTrans = null;

	// 解锁效果对象的预设
	public GameObject unlockEffectObjectPrefab = null;

	// 喂食场景中共用的NGUI的图集
	private UIAtlas mNeedMatchedUIAtlas = null;

	// 资源制作中，图集的资源名称（在不同的上方会有不同的图集制作，如使用分辨率1280的图集做出1136的，图片会变模糊，需要一张1136的图集）
	private string mNeedMatchedUIAtlasResourceName = "uiatlas_pony_feed";

	// 当前喂食场景的操作类型
	private FeedInteractType mCurrentInteractType = FeedInteractType.None;

	// 原始相机的位置
	private Vector3 mMainCameraOriginPos = Vector3.zero;

	// 原始相机的朝向
	private Quaternion mMainCameraOriginRotation = Quaternion.identity;

	// 小马鼓励温度值弹出物的数量
	public int strengthPopTargetCount = 5;

	// 观看广告后增加的喂食次数
	protected int mAdAddFeedCount = 1;

	/// <summary>
	/// 小马鼓励温度值弹出物的轨迹状态信息
	/// </summary>
	private Dictionary<int, StrengthPopTargetData> mStrengthPopTargetDatas = null;
	/// <summary>
	/// 下一个小马鼓励温度值弹出物应出现的位置
	/// </summary>
	private int mNextPopTargetIndex = 0;

	// 喂食中的能量值滑块UI
	private UIProgressBar mPowerProgress = null;
	// 喂食中的心情值滑块UI
	private UIProgressBar mFeelingProgress = null;

	/// <summary>
	/// Labels inside each slider that show the current value as "n/100". They are found with
	/// GetComponentInChildren, so the first UILabel under the slider is used.
	/// </summary>
	private UILabel mPowerValue = null;
	private UILabel mFeelingValue = null;
	//滑块动效
	protected Transform mPowerSliderLightEffect = null;
	/// <summary>
	/// Child named LightEffect under each slider. It is switched on and off through
	/// ActiveStrengthSliderLightEffect and stays null if the slider or the child is missing.
	/// </summary>
	protected Transform mFeelingSliderLightEffect = null;

	// 该时间内是否开始交互加值
	protected bool mBeginInteractAddStrength = false;

	// 该时间内是否正在交互加值
	protected bool mInteractingAddStrength = false;

	// 能量值滑块UI 的轨迹对象
	protected Transform mUIPowerSliderTrans = null;

	// 心情值滑块UI 的轨迹对象
	protected Transform mUIFeelingSliderTrans = null;

	// 小马对话提示泡泡的挂点对象
	protected GameObject mUiPromptPanel = null;

	// 角色的碰撞组件对象
	protected CapsuleCollider mCharacterCollider = null;

	// 喂食场景的根节点对象
	protected Transform mFeedSceneRootTrans = null;

	// 角色的碰撞器
	protected CharacterController mCharacterController = null;

	// 喂食界面的飞行标签提示
	protected GameObject mFlyTipsObject = null;

	// 摸头喂食交互的控制脚本
	protected GameFeedStrokeController mStrokeController = null;

	// 场景内可以摸头的区域对象
	protected GameObject mStrokeArea = null;

	// 喂食类型按钮界面第一页挂点
	protected UIGrid mPage1Grid = null;

	// 喂食类型按钮界面第二页挂点
	protected UIGrid mPage2Grid = null;

	// UI界面喂食按钮动画控制脚本
	private TallenorUITransitionPlayer mUiFeedCategoryTransition = null;

	// 地面提示物体的预制体对象
	public GameObject hitGroundTipsPrefab = null;

	// 点地移动指示的的提示物体
	private GameObject mHitGroundTips = null;

	// 拖动交互的提示物体
	protected GameObject mDragTriggerTips = null;

	// 拖动交互提示结束显示的标记
	private bool mShouldStopDragTriggerTips = false;

	//小马在场景内停留时间,在该时间内用于判断是否进行提示喂食操作
	private float mCharacterIdleTime = 0f;

	/// <summary>
	/// 根据种类判断是否可以进行交互
	/// </summary>
	/// <returns></returns>
	protected abstract bool AllowExecutiveAction(FeedInteractType pType);

	/// <summary>
	/// 开始执行交互
	/// </summary>
	/// <param name="pCategory"></param>
	protected abstract void StartFeedInteraction(GameFeedCategory pCategory, bool pFromDrag = false);

	/// <summary>
	/// Only the setter is overridden. After the base stores the controller, the idle animation
	/// player is read from mCharacterTrans. The animation methods below call
	/// mCharacterAnimationPlayer directly, so this setter must have run with a non-null
	/// mGameMainController before any of them.
	/// </summary>
	public override ITallenorSceneManagerController MainController
	{
		set
		{
			base.MainController = value;

			// 如果主控制脚本存在
			if (mGameMainController != null)
			{
				// 获取场景中角色的动画播放器，用于小马静态动画的切换
				mCharacterAnimationPlayer = mCharacterTrans.GetComponent<TallenorRoleIdleAnimationPlayer>();
			}
		}
	}

	// 初始化场景
	protected override void Init()
	{
		// The shared controllers are cached right after base initialisation. The feed level is
		// loaded last, so sceneLevelName must name a real scene for the tag and name lookups in
		// InitUI and InitContent to succeed.
		base.Init();

		// 游戏总数据对象
		mData = GameData.SharedData;

		// 角色换装控制器
		mDressController = TallenorDressController.SharedController;

		// 能量值状态控制器对象
		mStrengthController = GameStrengthController.SharedController;

		// 食物礼物数量控制器对象
		mFoodController = GameFoodController.SharedController;

		// 加载场景（喂食游戏的场景都一样，只读取一次，退出后会读取空场景，场景结构变化后唱歌重置）
		Application.LoadLevel(sceneLevelName);
	}

	// 清理场景
	protected override void Clean()
	{
		// 加载空场景
		Application.LoadLevel(emptySceneLevelName);
		// The empty level is loaded before the base cleanup runs, so the feed scene objects found
		// by tag and name are dropped as the scene changes.
		base.Clean();
	}

	// 重载SceneElementControll，统一管理场景中有多少由NGUI实现的的UI
	protected override void InitSceneElementTypes()
	{
		// The bitwise OR adds the UI and Content flags and keeps every flag the base already set.
		base.InitSceneElementTypes();
		// 在已存在的场景元素HashTable基础上，添加新的数值
		mOwnedSceneElementTypes |= SceneElementType.UI | SceneElementType.Content;
	}

	// 初始化界面
	protected override void InitUI()
	{
		// The UI camera is taken from the scene UI root. It turns screen positions into NGUI world
		// space, both for the pop target slots built below and for placing pops.
		base.InitUI();

		// 障碍界面对应的Camera
		mUICamera = mMainController.SceneUIRootTrans.GetComponent<Camera>();

		// 获取喂食场景需要匹配的图集
		mNeedMatchedUIAtlas = TallenorPlatformSpecialSettings.LoadResourceMatchDevice<UIAtlas>(mNeedMatchedUIAtlasResourceName);

		// 遍历UIRoot D下的UISprite
		UISprite[] sceneUISprites = mUiRootTrans.GetComponentsInChildren<UISprite>(true);
		// UI界面初始化按钮时的档期父级对象
		if ((sceneUISprites != null) && (sceneUISprites.Length > 0))
		{
			foreach (UISprite sprite in sceneUISprites)
			{
				// Only sprites with no atlas get the device-matched feed atlas; sprites that
				// already have an atlas are left as they are. Inactive sprites are included
				// because GetComponentsInChildren is called with true.
				if (sprite.atlas == null)
				{
					// 设置UISprite的图集
					sprite.atlas = mNeedMatchedUIAtlas;
				}
			}
		}
		// 获取UI界面下所有的按钮
		GameUISpriteIDButton[] uiButtons = mUiRootTrans.GetComponentsInChildren<GameUISpriteIDButton>();
		// Every ID button gets click and press handlers here, and CleanUI removes the same
		// handlers, so buttons added later are not connected.
		foreach (GameUISpriteIDButton uiButton in uiButtons)
		{
			// 添加单击观察者
			uiButton.onWidgetClicked += OnSpriteButtonClicked;
			// 添加按下观察者
			uiButton.onWidgetPressed += OnSpriteButtonPressed;
		}

		// 顶上的飞行标签提示
		mFlyTipsObject = GameObject.Find("FlyTips");
		// GameObject.Find only returns active objects, so FlyTips and DragTriggerTips must be
		// active in the loaded scene. They are hidden straight away and shown only when needed.
		// FlyTips' layer is later used to find the camera for the drag tips.
		mFlyTipsObject.SetActive(false);

		// 拖动按钮使用时，拖动交互的提示（竖线箭头）
		mDragTriggerTips = GameObject.Find("DragTriggerTips");
		mDragTriggerTips.SetActive(false);

		// 喂食场景的根节点
		mFeedSceneRootTrans = GameObject.FindGameObjectWithTag("Feed_Scene_Root").transform;

		// 喂食提示泡泡的挂点
		mUiPromptPanel = GameObject.FindWithTag("UIPanel_FeedPrompt");

		// UI界面喂食按钮UIPanel对象
		GameObject foundPanel = GameObject.FindWithTag("UIPanel_FeedCategory");
		// The category panel is found by tag and must exist. Its UIPanel is used to build buttons
		// here and, later, to search for drag buttons by category.
		mUiCategoryPanel = foundPanel.GetComponent<UIPanel>();
		// 按照游戏世界，获取出喂食按钮
		InitUiCategoryButtons(mUiCategoryPanel);

		// 喂食能量值滑块UI
		GameObject powerSlider = GameObject.FindWithTag("Feed_PowerSlider");
		// The slider is optional. Without it the slider fields stay null and
		// OnCharacterPowerChanged skips the update, but the change listener below is still added
		// so that CleanUI's removal matches it.
		if (powerSlider != null)
		{
			// 滑块轨迹对象
			mUIPowerSliderTrans = powerSlider.transform;
			mPowerProgress = powerSlider.GetComponent<UIProgressBar>();
			mPowerValue = powerSlider.GetComponentInChildren<UILabel>();
			mPowerSliderLightEffect = mUIPowerSliderTrans.FindChild("LightEffect");
		}
		EventDelegate.Add(mStrengthController.onPowerChanged, OnCharacterPowerChanged);

		// 喂食心情值滑块UI
		GameObject feelingSlider = GameObject.FindWithTag("Feed_FeelingSlider");
		if (feelingSlider != null)
		{
			// 滑块轨迹对象
			mUIFeelingSliderTrans = feelingSlider.transform;
			mFeelingProgress = feelingSlider.GetComponent<UIProgressBar>();
			mFeelingValue = feelingSlider.GetComponentInChildren<UILabel>();
			mFeelingSliderLightEffect = mUIFeelingSliderTrans.FindChild("LightEffect");
		}
		EventDelegate.Add(mStrengthController.onFeelingChanged, OnCharacterFeelingChanged);

		// UI界面动画脚本
		mUiFeedCategoryTransition = TallenorGlobalDefs.FindInParents<TallenorUITransitionPlayer>(mUiCategoryPanel.gameObject);
		// The transition player is searched upward from the category panel, and its appear and
		// disappear events feed the virtual hooks. ShowFeedCategoryPanel and HideFeedCategoryPanel
		// drive this player.
		mUiFeedCategoryTransition.onUIAppeared += OnFeedCategoryPanelAppeared;
		mUiFeedCategoryTransition.onUIDisappeared += OnFeedCategoryPanelDisappeared;

		// 初始化用来弹出轨迹图形的位置点
		mStrengthPopTargetDatas = new Dictionary<int, StrengthPopTargetData>();
		// Builds strengthPopTargetCount slots spread across the lower screen. With the default of
		// 5 and a 1280-pixel-wide screen, t runs from 1/6 to 5/6 and x lerps from 192 to 1024,
		// giving about 330.7, 469.3, 608, 746.7 and 885.3 at 10% of the screen height. Each
		// position is turned into UI world space, and the slot key matches its index.
		for (int i = 0; i < strengthPopTargetCount; i++)
		{
			Debug.LogWarning((float)(i + 1) / (strengthPopTargetCount + 1));
			float screenX = Mathf.Lerp(Screen.width * 0.15f, Screen.width * 0.8f, (float)(i + 1) / (strengthPopTargetCount + 1));
			Vector3 screenPos = new Vector3(screenX, Screen.height * 0.1f, 0);
			Vector3 worldPos = mUICamera.ScreenToWorldPoint(screenPos);
			StrengthPopTargetData targetData = new StrengthPopTargetData(i, worldPos, null);
			mStrengthPopTargetDatas.Add(i, targetData);
		}

		//call category ui
		ShowFeedCategoryPanel();
	}

	// 清理UI
	protected override void CleanUI()
	{
		// The null check lets cleanup run even if the UI root was never found. The slider
		// listeners are removed unconditionally and need mStrengthController from Init.
		if (mUiRootTrans != null)
		{
			// 获取UI界面下所有的按钮
			GameUISpriteIDButton[] uiButtons = mUiRootTrans.GetComponentsInChildren<GameUISpriteIDButton>();
			foreach (GameUISpriteIDButton uiButton in uiButtons)
			{
				// 移除单击观察者
				uiButton.onWidgetClicked -= OnSpriteButtonClicked;
				// 移除按下观察者
				uiButton.onWidgetPressed -= OnSpriteButtonPressed;
			}
		}

		// 移除滑块数值变化观察者
		EventDelegate.Remove(mStrengthController.onPowerChanged, OnCharacterPowerChanged);
		EventDelegate.Remove(mStrengthController.onFeelingChanged, OnCharacterFeelingChanged);

		base.CleanUI();
	}

	// 初始化交互内容
	protected override void InitContent()
	{
		// Setting the type to None does not open the category panel, because only Idle does that.
		// Idle has to be set elsewhere before prompts or the stroke gesture work.
		base.InitContent();

		// 默认状态下干手
		UpdateInteractionType(FeedInteractType.None);

		// 获取相机的脚本对象
		mFeedCameraViewer = mMainCamera.gameObject.GetComponent<GameFeedCameraViewer>();
		// 如果获取失败，添加该组件
		if (mFeedCameraViewer == null)
		{
			// Only a newly added viewer gets its focus and a 0.8-unit upward offset. A viewer
			// already on the camera keeps its own settings, and CleanContent destroys it either
			// way.
			mFeedCameraViewer = mMainCamera.gameObject.AddComponent<GameFeedCameraViewer>();
			mFeedCameraViewer.focusTrans = mCharacterRootTrans;
			mFeedCameraViewer.offset = new Vector3(0, 0.8f, 0);
		}


		// 小马角色父级对象，激活
		mCharacterRootTrans.gameObject.SetActive(true);
		// 场景中的小马角色对象激活
		mCharacterTrans.gameObject.SetActive(true);
		// Resets the character root to the origin, turned 40 degrees around Y, at unit scale.
		if (mCharacterRootTrans != null)
		{
			// 小马角色初始化位置
			mCharacterRootTrans.localPosition = Vector3.zero;
			// 角色父级对象初始化旋转值
			mCharacterRootTrans.localEulerAngles = new Vector3(0, 40f, 0);
			// 角色初始缩放值
			mCharacterRootTrans.localScale = Vector3.one;
		}

		// 初始化小马角色装饰物体
		// 换装脚本控制角色装配以上装饰品
		mDressController.UpdateStyleItems(true, true, true);

		// 暂时停止角色背景闪烁动画
		mDressController.StopCharacterIdleAnimation(false);

		// 角色开始自动转向场景的移动
		mCharacterAutoYaw = mCharacterRootTrans.GetComponent<WindowAutoYaw>();
		// Auto-yaw is turned off during feeding so it cannot fight the iTween rotations used here.
		// CleanContent turns it back on.
		if (mCharacterAutoYaw != null)
		{
			// 停用该脚本
			mCharacterAutoYaw.enabled = false;
		}

		// 能量值开始自动衰减
		mStrengthController.AllowAutoReducePower = true;

		// 场景中摸头交互的区域对象
		mStrokeArea = GameObject.Find("StrokeArea");
		// StrokeArea must be active in the scene for Find to return it. It stays hidden until the
		// stroke controller receives it as strokeArea.
		mStrokeArea.SetActive(false);

		// 隐藏小马阴影
		mRoleShadow = GameObject.FindObjectOfType(typeof(TallenorSceneObjectShadow)) as TallenorSceneObjectShadow;
		if (mRoleShadow != null)
		{
			mRoleShadow.gameObject.SetActive(false);
		}

		// 小马的移动控制脚本
		mWalkController = mCharacterRootTrans.GetComponent<GameWalkController>();
		// The walk controller is added only when missing, and only a new one gets the walk and run
		// clips from GameData. CleanContent destroys whichever controller is in the field.
		if (mWalkController == null)
		{
			// 添加该脚本
			mWalkController = mCharacterRootTrans.gameObject.AddComponent<GameWalkController>();
			// 添加移动动画包
			mWalkController.animData = new GameCharacterWalkAnimData(mData.animCharacterWalk, mData.animCharacterRun);

		}

		// 小马角色拥有的碰撞组件对象
		mCharacterCollider = mCharacterRootTrans.GetComponent<CapsuleCollider>();
		// 暂时禁用碰撞身纹
		if (mCharacterCollider != null)
		{
			// The capsule collider is turned off and a CharacterController is added, which is
			// itself a collider. That makes the drag raycast hit the root object, which starts
			// stroking. Its capsule is centred 1 unit up, 1.8 tall and 0.4 wide, with no step
			// offset.
			mCharacterCollider.enabled = false;
		}

		// 添加角色碰撞器
		mCharacterController = mCharacterRootTrans.gameObject.AddComponent<CharacterController>();
		mCharacterController.center = new Vector3(0, 1.0f, 0);
		mCharacterController.height = 1.8f;
		mCharacterController.stepOffset = 0;
		mCharacterController.radius = 0.4f;

		// Turns the idle player on with the feed pose data from GameData.
		UpdateIdleAnimation();
	}

	// 清理交互内容
	protected override void CleanContent()
	{
		// 销毁角色碰撞器
		if (mCharacterController != null)
		{
			// Undoes InitContent. The added CharacterController, walk controller and camera viewer
			// are destroyed and their fields set to null, so a later InitContent adds fresh ones.
			Destroy(mCharacterController);
			mCharacterController = null;
		}

		// 恢复小马碰撞体碰撞
		if (mCharacterCollider != null)
		{
			mCharacterCollider.enabled = true;
		}

		// 角色移动控制脚本，销毁
		if (mWalkController != null)
		{
			Destroy(mWalkController);
			mWalkController = null;
		}

		// 镜头控制脚本，销毁
		if (mFeedCameraViewer != null)
		{
			Destroy(mFeedCameraViewer);
			mFeedCameraViewer = null;
		}

		// 显示角色专属阴影
		if (mRoleShadow != null)
		{
			mRoleShadow.gameObject.SetActive(true);
		}

		// 能量值停止自动衰减
		mStrengthController.AllowAutoReducePower = false;

		// 角色背景闪烁动画开启
		mDressController.StopCharacterIdleAnimation(true);

		// 角色父级对象禁用
		if (mCharacterRootTrans != null)
		{
			mCharacterRootTrans.gameObject.SetActive(false);
		}

		// 场景中角色对象禁用
		if (mCharacterTrans != null)
		{
			mCharacterTrans.gameObject.SetActive(false);
		}

		// 角色开始自动转向场景的移动
		if (mCharacterAutoYaw != null)
		{
			// 启用该脚本
			mCharacterAutoYaw.enabled = true;
		}

		// 关闭行走提示
		HideHitGroundTips();

		// Resets to None without showing the category panel, and only then hands cleanup to the
		// base.
		UpdateInteractionType(FeedInteractType.None);

		base.CleanContent();
	}

	// 记录当前场景相关信息
	protected override void RecordInitSceneInfos()
	{
		// 首先调用父级记录方法，记录旋转，位置，缩放，层深
		base.RecordInitSceneInfos();
		// 当前相机的原始位置与旋转角度
		mMainCameraOriginPos = mMainCamera.transform.localPosition;
		// Stores the camera's local pose so ResumeInitSceneInfos can undo the iTween moves made
		// for stroking.
		mMainCameraOriginRotation = mMainCamera.transform.localRotation;
	}

	// 重置当前场景信息
	protected override void ResumeInitSceneInfos()
	{
		// 场景中相机对象的初始化位置
		if (mMainCamera != null)
		{
			// The camera pose is restored before the base resets the rest of the scene.
			mMainCamera.transform.localPosition = mMainCameraOriginPos;
			mMainCamera.transform.localRotation = mMainCameraOriginRotation;
			mMainCamera.transform.localScale = Vector3.one;
		}

		// 在调用父级方法，重置旋转，位置，层深重置
		base.ResumeInitSceneInfos();
	}

	/// <summary>
	/// 切换场景音效开关
	/// </summary>
	/// <param name="pEnabled"></param>
	public override void SwitchSceneSound(bool pEnabled)
	{
		// 广播场景中的声音开关
		base.SwitchSceneSound(pEnabled);
	}

	// 游戏开始时调用
	protected override void PlayStart()
	{
		// Play state allows UI touch and back-event passthrough, and the prompt watcher loop runs
		// until PlayEnd.
		base.PlayStart();

		// 更新游戏场景状态
		mPlayStatus = PlayStatus.Play;
		StartCoroutine(CheckShowFeedPrompt());
	}

	// 游戏结束
	protected override void PlayEnd()
	{
		// Stops every coroutine started on this component, including the prompt watcher, pop
		// spawning and any stroke run, and halts camera tweens before state returns to None.
		StopAllCoroutines();
		iTween.Stop(mMainCamera.gameObject);
		mPlayStatus = PlayStatus.None;

		base.PlayEnd();
	}

	// 每帧调用播放游戏
	protected override void PlayUpdate()
	{
		// 父类每帧操作
		base.PlayUpdate();

		// 关联小马体温获取
		if (Input.GetKeyDown(KeyCode.Q))
		{
			// Each Q press adds 10 to both power and feeling; each W press takes 10 from both.
			mStrengthController.AddStrengthValue(10f, 10f);
		}
		else if (Input.GetKeyDown(KeyCode.W))
		{
			mStrengthController.AddStrengthValue(-10f, -10f);
		}
	}

	// 处理回退事件
	public override bool ProcessBackEvent()
	{
		// Returns true, meaning the back event is consumed, when the base handled it or when play
		// is not running. It returns false only during Play when the base did not handle it.
		if (base.ProcessBackEvent())
		{
			return true;
		}
		// 如果不在游戏中
		if (mPlayStatus != PlayStatus.Play)
		{
			return true;
		}
		// 都不符合，返回false
		return false;
	}

	// 判断场景状态是否准备好了
	protected override bool IsSceneReadyForInitialization
	{
		get
		{
			// 小马角色的衣服等
			if (!mDressController.AllBasicDressPrepareIsReady)
			{
				// The scene is not ready until every basic dress item for the character is
				// prepared. After that the base readiness checks decide.
				return false;
			}

			// 调用父级声音等
			return base.IsSceneReadyForInitialization;
		}
	}

	#region 基础事件处理

	protected override bool ProcessButtonClick(IGameUIButtonIdentifier pButton)
	{
		// Scene_Race switches to the race scene. Every other button id falls through to the base
		// handler, whose result is returned.
		bool flag = true;

		// 根据Tag标签判断单击的按钮
		switch (pButton.ButtonId)
		{
			case GameButtonId.Scene_Race:
				EnterGameScene(GameSceneId.Race);
				break;
			default:
				flag = false;
				break;
		}

		if (!flag)
		{
			flag = base.ProcessButtonClick(pButton);
		}

		// 返回函数处理的值
		return flag;
	}

	#endregion

	#region 喂食部分重载
	// 手势识别器
	protected override bool AllowUITouch
	{
		get
		{
			// 喂食游戏中尚未开始状态
			if (mPlayStatus == PlayStatus.None)
			{
				// Blocks UI touch until PlayStart has set the Play state.
				return false;
			}
			return base.AllowUITouch;
		}
	}

	/// <summary>
	/// 处理屏幕拖动事件
	/// </summary>
	/// <param name="pDragGesture"></param>
	/// <returns></returns>
	protected override bool ProcessSceneDragAfterBase(DragGesture pDragGesture)
	{
		// 如果父类已经处理，直接返回true
		if (base.ProcessSceneDragAfterBase(pDragGesture))
		{
			// Drags the base did not consume are handled here. Returning true marks the gesture as
			// used.
			return true;
		}

		// 用户取消手势识别
		switch (pDragGesture.Phase)
		{
			case ContinuousGesturePhase.Started:
				{

					// A drag that starts in Idle casts a ray from the touch point, up to the far
					// clip plane and against the camera's culling mask. It starts stroking only if
					// the first hit is the character root.
					if (CurrentIsInteractionType(FeedInteractType.Idle))
					{
						Ray touchRay = mMainCamera.ScreenPointToRay(pDragGesture.Position);
						RaycastHit hitInfo;
						if (Physics.Raycast(touchRay, out hitInfo, mMainCamera.farClipPlane, mMainCamera.cullingMask))
						{
							if (hitInfo.collider.gameObject == mCharacterRootTrans.gameObject)
							{
								StartFeedInteraction(GameFeedCategory.Stroke);
								return true;
							}
						}
					}
				}
				break;

			case ContinuousGesturePhase.Updated:
				break;
			case ContinuousGesturePhase.Ended:
				{
					// Ending a drag while stroking sets the stop flag on the stroke controller and
					// consumes the gesture. Otherwise the drag is reported to the main controller
					// as a used gesture.
					if (CurrentIsInteractionType(FeedInteractType.Stroke))
					{
						if (mStrokeController != null)
						{
							mStrokeController.ShouldStopStrokeMode = true;
							return true;
						}
					}
					mGameMainController.GesturePromptGestureUsed(SceneId, TallenorGestureType.Drag);
				}
				break;
		}

		// Any phase that reaches this point while stroking, including Updated, is passed to the
		// stroke controller.
		if (CurrentIsInteractionType(FeedInteractType.Stroke))
		{
			if (mStrokeController != null)
			{
				if (mStrokeController.OnProcessSceneDragStroke(pDragGesture))
				{
					return true;
				}
			}
		}

		// 最后，啥也没发生
		return false;
	}
	#endregion

	#region 动态生成与交互相关
	// 是否允许点击提示气泡
	protected virtual bool AllowClickPrompt
	{
		get
		{
			// Derived classes can override this to refuse prompt clicks; OnFeedPromptClicked
			// checks it first.
			return true;
		}
	}
	// 是否允许显示提示气泡
	protected virtual bool AllowShowPrompt
	{
		// Prompts are allowed only in Idle. Both the watcher loop and ShowFeedPrompt check this.
		get
		{
			// 如果当前不是空手交互
			if (!CurrentIsInteractionType(FeedInteractType.Idle))
			{
				return false;
			}

			return true;
		}
	}

	// 初始化更新喂食类型按钮
	private void InitUiCategoryButtons(UIPanel pUIPanel)
	{
		// Needs exactly two grids. With any other count nothing is built and the page grid fields
		// stay null.
		UIGrid[] uiGrids = pUIPanel.GetComponentsInChildren<UIGrid>();
		if (uiGrids == null || uiGrids.Length != 2)
		{
			return;
		}
		// 清空喂食类别按钮界面的所有内容（因为本期动物类型不同，本处为了方便生成指定类型的按钮，直接清除预制中的按钮）
		foreach (UIGrid grid in uiGrids)
		{
			// Buttons already in the prefab are turned off before Destroy. Destroy only takes
			// effect at the end of the frame, so this keeps them out of sight until then.
			GameUIDressCategoryFrameSpriteButton[] childButtons = grid.GetComponentsInChildren<GameUIDressCategoryFrameSpriteButton>();
			foreach (GameUIDressCategoryFrameSpriteButton childButton in childButtons)
			{
				childButton.gameObject.SetActive(false);
				Destroy(childButton.gameObject);
			}

			// Grids are assigned by case-insensitive name: a name containing "page1" fills page
			// one and one containing "page2" fills page two.
			string gridName = grid.name.ToLower();
			if (gridName.Contains("page1"))
			{
				mPage1Grid = grid;
			}
			else if (gridName.Contains("page2"))
			{
				mPage2Grid = grid;
			}
		}

		// 与当前喂食网格类型匹配的类型，生成按钮并按类型放入相应界面网格中
		// 音效开关记录，用于控制点击音效
		var musicIsOn = mMainController.MusicIsOn;

		// The first four buttons created go to page one and the rest to page two. gridNumber
		// counts only buttons actually added, so six categories give four on page one and two on
		// page two.
		int gridNumber = 0;
		var categoryList = mData.FeedStepOrderCategorys(feedMainCategory);
		foreach (GameFeedCategory category in categoryList)
		{
			var dragFrameButtonData = mData.FeedUICategoryData(category);
			UIGrid activeGrid = (gridNumber < 4) ? mPage1Grid : mPage2Grid;
			GameObject uiCategroyButton = TallenorGlobalDefs.AddChild(activeGrid.gameObject, uiCategoryButtonObjectPrefab);
			if (uiCategroyButton == null)
			{
				continue;
			}
			gridNumber += 1;

			GameFeedDragFrameButton dragFrameButton = uiCategroyButton.GetComponent<GameFeedDragFrameButton>();
			dragFrameButton.ItemUiAtlas = mNeedMatchedUIAtlas;
			dragFrameButton.ItemData = mData.FeedUICategoryData(category);
			// The count badge appears only for HasShowCount categories. The remaining count comes
			// from GameData.
			dragFrameButton.ShowRemainingCount = (dragFrameButtonData.FeedCountShowType == FeedCountStyleType.HasShowCount);
			dragFrameButton.AllowGetFree = dragFrameButtonData.AllowGetfree;
			dragFrameButton.RemainingCount = mData.FeedRemainingCount(category);

			//drag text tips
			UIEventListener.Get(dragFrameButton.gameObject).onPress += OnPressItem;
			// Press and drag events go through the virtual OnPressItem and OnDragItem handlers,
			// which forward to the button and run the drag tips.
			UIEventListener.Get(dragFrameButton.gameObject).onDragStart += OnDragItemStart;
			UIEventListener.Get(dragFrameButton.gameObject).onDrag += OnDragItemUpdate;
			UIEventListener.Get(dragFrameButton.gameObject).onDragEnd = OnDragItemEnd;

			// 根据当前音频开关状态决定是否开启点击音效
			UIPlaySound popSound = dragFrameButton.GetComponent<UIPlaySound>();
			if (popSound != null)
			{
				// The click sound follows the music setting read once before the loop, so later
				// toggles do not reach these buttons.
				popSound.enabled = musicIsOn;
			}

		}

		// Asks both grids to lay out their new children.
		mPage1Grid.repositionNow = true;
		mPage2Grid.repositionNow = true;
	}


	/// <summary>
	/// Looks up the category's power and feeling gains. The power amount depends on the pony status
	/// value: 0 gives 37, 1 gives 29, 2 gives 24, 3 gives the data's addPowerValue, and any other
	/// value gives 0, which makes the coroutine stop at once.
	/// </summary>
	protected void AddCategoryStrength(GameFeedCategory pCategory, float pTotalTime)
	{
		var interactionAddData = mData.GetInteractionAddStrengthData(pCategory);
		if (interactionAddData != null)
		{
			// 播放飘值特效
			if (interactionAddData.addPowerValue > 0 && mUIPowerSliderTrans != null)
			{
				int ponyStatusValue = GameMainController.SharedController.GameGetPonyStatusValue;
				int addTotalValue = 0;
				switch (ponyStatusValue)
				{
					case 0:
						addTotalValue = 37;
						break;
					case 1:
						addTotalValue = 29;
						break;
					case 2:
						addTotalValue = 24;
						break;
					case 3:
						addTotalValue = interactionAddData.addPowerValue;
						break;
				}
				StartCoroutine(AddCategoryStrengthStatus(mUIPowerSliderTrans, pTotalTime, addTotalValue));
			}
			if (interactionAddData.addFeelingValue > 0 && mUIFeelingSliderTrans != null)
			{
				StartCoroutine(AddCategoryStrengthStatus(mUIFeelingSliderTrans, pTotalTime, interactionAddData.addFeelingValue));
			}
		}
	}

	// 升温动画
	IEnumerator AddCategoryStrengthStatus(Transform pDisappearTrans, float pTotalTime, int pTotalValue)
	{
		// No pops are spawned for a zero or negative duration or amount.
		if (pTotalTime <= 0)
		{
			yield break;
		}
		if (pTotalValue <= 0)
		{
			yield break;
		}
		// 固定延迟时间
		float passedTime = pTotalTime * 0.2f;
		yield return new WaitForSeconds(passedTime);
		// 每次等待时间
		int hasPopedValue = 0;
		float waitTimeForPerStrengthPop = (pTotalTime - passedTime) / ((float)pTotalValue / 3);
		//循环显示值飞入能量才

		while (hasPopedValue < pTotalValue)
		{
			// Stops as soon as the interaction ends. While the interaction is paused, the loop
			// waits frame by frame until mInteractingAddStrength turns true again.
			if (!mBeginInteractAddStrength)
			{
				yield break;
			}
			while (!mInteractingAddStrength)
			{
				if (!mBeginInteractAddStrength)
				{
					yield break;
				}
				yield return new WaitForEndOfFrame();
			}

			// 马克需求生成2-5颗彩虹值
			int popValue = Mathf.Min(UnityEngine.Random.Range(2, 6), pTotalValue - hasPopedValue);

			// 小马鼓励温度值弹出物的父级对象
			GameObject uiPopParentPanel = GameObject.FindGameObjectWithTag("UIPanel_FeedStrengthPop");
			// 根据预制生成小马鼓励温度值弹出物
			GameObject popObject = TallenorGlobalDefs.AddChild(uiPopParentPanel, null, uiStrengthPopPrefab);
			// A pop that fails to instantiate still counts toward hasPopedValue, so that share of
			// the amount is never added.
			if (popObject != null)
			{
				// 当前小马鼓励温度值的音效
				AudioSource audioSource = popObject.GetComponent<AudioSource>();
				if (audioSource != null)
				{
					audioSource.enabled = GameMainController.SharedController.MusicIsOn;
				}

				// 小马鼓励温度值的贴图
				UITexture uiPopTexture = popObject.GetComponentInChildren<UITexture>();
				if (uiPopTexture != null)
				{
					uiPopTexture.mainTexture = uiPopEffectTexture;
					// The pop texture is drawn at 1.2 times its native pixel size.
					uiPopTexture.width = (int)(uiPopEffectTexture.width * 1.2f);
					uiPopTexture.height = (int)(uiPopEffectTexture.height * 1.2f);
				}

				// 小马鼓励温度值初始在NGUI界面中的本地坐标
				Vector3 pos = NGUIMath.WorldToLocalPoint(mCharacterRootTrans.position + new Vector3(0f, 1f, 0f), mMainCamera, mUICamera);
				// The pop starts 1 unit above the character root, mapped from the main camera into
				// UI space, with z forced to 0.
				popObject.transform.position = new Vector3(pos.x, pos.y, 0);

				// 获得当前位置索引对应的轨迹目标信息
				StrengthPopTargetData targetData = mStrengthPopTargetDatas[mNextPopTargetIndex];
				// Slots are reused in turn. A pop already in this slot is told to start
				// disappearing before the new pop takes its place, and the struct is written back
				// because it is a copy.
				if (targetData.trans != null)
				{
					// 让原来在这个位置上停留的小马鼓励温度值弹出物开始进行自动消失的动画
					GameFeedPopEffect popEffect = targetData.trans.GetComponent<GameFeedPopEffect>();
					if (popEffect != null)
					{
						popEffect.StartDisappear();
					}
					// 清除该目标点上的原有保留对象
					targetData.trans = null;
				}
				targetData.trans = popObject.transform;
				// The index wraps around the slot count: with 5 slots, index 4 is followed by 0.
				mStrengthPopTargetDatas[mNextPopTargetIndex] = targetData;
				// 下一次弹出对象的目标点索引更新
				mNextPopTargetIndex = (mNextPopTargetIndex + 1) % mStrengthPopTargetDatas.Count;

				// 小马鼓励值弹出物增加数值的监控脚本
				GameFeedPopEffect feedPopEffect = popObject.GetComponent<GameFeedPopEffect>();
				feedPopEffect.popData = feedPopData;
				// The pop's type is chosen by comparing its target slider with the feeling slider,
				// so any other target counts as power.
				feedPopEffect.popType = (pDisappearTrans == mUIFeelingSliderTrans) ? FeedPopEffectType.FeelingEffect : FeedPopEffectType.PowerEffect;
				feedPopEffect.popValue = popValue;
				feedPopEffect.uiPopTargetTrans = pDisappearTrans;
				feedPopEffect.dropTargetPos = targetData.pos;
				// 监听小马鼓励值弹出物达到目标点的事件
				feedPopEffect.OnAddStrengthEvent += OnAddStrength;
			}

			// 已增加的数值
			hasPopedValue += popValue;
			// 是否是最后一次
			if (hasPopedValue >= pTotalValue)
			{
				// Ends right after the last pop instead of waiting once more.
				yield break;
			}
			// 等待到弹出更多数值的时间
			yield return new WaitForSeconds(waitTimeForPerStrengthPop);
		}
	}

	/// <summary>
	/// Called when a pop reaches its slider. A star is shown for each positive value, and then both
	/// values go to the strength controller, whose change events refresh the sliders.
	/// </summary>
	private void OnAddStrength(int pPowerValue, int pFeelingValue)
	{
		Debug.Log(string.Format("[Add Strength Value] Power : {0} ; Feeling : {1} ", pPowerValue, pFeelingValue));
		// 动画生成数值结果星星
		Vector3 starOffset = new Vector3(248, 15, 0);
		// Both stars use the same offset from their slider, 248 by 15 in local units.
		if (pPowerValue > 0)
		{
			StartCoroutine(ShowAddStrengthStar(mUIPowerSliderTrans, pPowerValue, starOffset));
		}
		if (pFeelingValue > 0)
		{
			StartCoroutine(ShowAddStrengthStar(mUIFeelingSliderTrans, pFeelingValue, starOffset));
		}
		mStrengthController.AddStrengthValue(pPowerValue, pFeelingValue);
	}

	// 加值显示星星
	protected IEnumerator ShowAddStrengthStar(Transform pParentTrans, int pValue, Vector3 pOffset)
	{
		// Both the prefab and the parent must be set; otherwise nothing is shown and nothing else
		// is affected.
		if (addingStrengthStarPrefab == null)
		{
			yield break;
		}
		if (pParentTrans == null)
		{
			yield break;
		}
		GameObject starObj = TallenorGlobalDefs.AddChild(pParentTrans.gameObject, null, addingStrengthStarPrefab);
		if (starObj != null)
		{
			starObj.transform.localPosition = pOffset;
			AudioSource audioSource = starObj.GetComponent<AudioSource>();
			if (audioSource != null)
			{
				audioSource.enabled = GameMainController.SharedController.MusicIsOn;
			}
			// 图片尺寸
			UISprite numberSprite = starObj.GetComponentInChildren<UISprite>();
			if (numberSprite != null)
			{
				// The value is appended after "0": 3 gives "feed_addstrength_effect_03", and 10
				// gives "feed_addstrength_effect_010".
				string spriteName = string.Format("feed_addstrength_effect_0{0}", pValue);
				numberSprite.spriteName = spriteName;
				numberSprite.MakePixelPerfect();
			}

			float animDuration = 1f;
			// 移动，远离物体
			Vector3 starTargetPostion = starObj.transform.localPosition + new Vector3(0f, 35f, 0f);
			// The star rises 35 local units over 1 second. Meanwhile the first child sprite with
			// "icon" in its name pulses to 1.2 times its scale for 0.05 s, then the star fades
			// over 1 second and is destroyed about 1.05 s after it appeared.
			iTween.MoveTo(starObj, iTween.Hash("position", starTargetPostion, "islocal", true, "time", animDuration));
			// 近大远小
			UISprite[] sprites = pParentTrans.GetComponentsInChildren<UISprite>();
			foreach (UISprite sprite in sprites)
			{
				if (sprite.name.ToLower().Contains("icon"))
				{
					sprite.transform.localScale = Vector3.one * 1.2f;
					yield return new WaitForSeconds(0.05f);
					sprite.transform.localScale = Vector3.one;
					break;
				}
			}

			// 渐隐消失
			TweenAlpha tweenAlpha = starObj.AddComponent<TweenAlpha>();
			tweenAlpha.to = 0f;
			tweenAlpha.duration = animDuration;
			tweenAlpha.Play(true);
			yield return new WaitForSeconds(animDuration);

			// 移除该特效对象
			Destroy(starObj);
		}
	}

	// 角色能量值改变时调用
	protected virtual void OnCharacterPowerChanged()
	{
		// 更新能量值进度条
		if (mPowerProgress != null)
		{
			// Reads the percentage into the progress bar and the ceiling of the raw value into the
			// label, so 42.3 shows as "43/100".
			mPowerProgress.value = mStrengthController.CurrentPowerPercent;
		}
		if (mPowerValue != null)
		{
			mPowerValue.text = string.Format("{0}/100", (int)Mathf.Ceil(mStrengthController.CurrentPowerValue));
		}
	}

	// 角色心情值改变时调用
	protected virtual void OnCharacterFeelingChanged()
	{
		// 更新心情值进度条
		if (mFeelingProgress != null)
		{
			mFeelingProgress.value = mStrengthController.CurrentFeelingPercent;
		}
		if (mFeelingValue != null)
		{
			mFeelingValue.text = string.Format("{0}/100", (int)Mathf.Ceil(mStrengthController.CurrentFeelingValue));
		}
	}

	// 滑块动效显示和关闭
	protected void ActiveStrengthSliderLightEffect(Transform pSliderLightEffect, bool pActive)
	{
		// Tweens restart only when the effect goes from inactive to active. Calling again while it
		// is showing changes nothing.
		if (pActive)
		{
			if (pSliderLightEffect != null && !pSliderLightEffect.gameObject.activeSelf)
			{
				UITweener[] tweeners = pSliderLightEffect.GetComponentsInChildren<UITweener>();
				foreach (UITweener tweener in tweeners)
				{
					tweener.ResetToBeginning();
					tweener.PlayForward();
				}
				pSliderLightEffect.gameObject.SetActive(true);
			}
		}
		else
		{
			if (pSliderLightEffect != null && pSliderLightEffect.gameObject.activeSelf)
			{
				pSliderLightEffect.gameObject.SetActive(false);
			}
		}
	}

	// 销毁粒子效果
	protected IEnumerator DestroyFullStrengthParticleSystemObject()
	{
		// The field is cleared before waiting, so a second call during the 0.5 s fade returns at
		// once and a new effect can be stored meanwhile.
		if (mfullStrengthEffectTrans == null)
		{
			yield break;
		}
		Transform tempFullStrengthTrans = mfullStrengthEffectTrans;
		mfullStrengthEffectTrans = null;
		ParticleSystem[] particleSystems = tempFullStrengthTrans.GetComponentsInChildren<ParticleSystem>();
		foreach (ParticleSystem particleSystem in particleSystems)
		{
			particleSystem.Stop();
		}
		yield return new WaitForSeconds(0.5f);
		RemoveDynamicChildObject(tempFullStrengthTrans.gameObject);
		tempFullStrengthTrans = null;
	}

	// 某一个图标按钮的位置只需要在安装图标钱得到
	protected Transform GetDragButtonTrans(GameFeedCategory pCategory)
	{
		// Returns the first drag button whose data has this category, or null if none matches.
		GameFeedDragFrameButton[] itemButtons = mUiCategoryPanel.GetComponentsInChildren<GameFeedDragFrameButton>();
		foreach (GameFeedDragFrameButton itemButton in itemButtons)
		{
			GameFeedDragFrameButtonData dragFrameButtonData = (GameFeedDragFrameButtonData)itemButton.ItemData;
			if (dragFrameButtonData.Category == pCategory)
			{
				return itemButton.gameObject.transform;
			}
		}
		return null;
	}

	/// <summary>
	/// Does nothing for null. The Animation is searched on the object and its parents, played once,
	/// and the sound plays on the object that holds the Animation.
	/// </summary>
	protected void InteractGroundTrinket(GameObject pTrinketObject)
	{
		// 1. 直接播放动画
		if (pTrinketObject == null)
		{
			return;
		}
		Animation objectAnimation = pTrinketObject.GetComponentInParent<Animation>();
		if (objectAnimation != null)
		{
			objectAnimation.wrapMode = WrapMode.Once;
			objectAnimation.Play();
			// 2. 直接播放音效
			PlayObjectAudio(objectAnimation.gameObject);
		}
	}

	/// <summary>
	/// Character sounds play on the character object, scene sounds on this manager's object, and
	/// object sounds on the object passed in. The Stop helpers use the same objects.
	/// </summary>
	protected void PlayCharacterAudio(TallenorRoleIdleAnimAudioData pAudioData)
	{
		if (pAudioData == null)
		{
			return;
		}
		GameGlobalDefs.PlayAudioSource(mCharacterTrans.gameObject, pAudioData.AudioResourceName, pAudioData.AudioIsLoop);
	}
	protected void PlaySceneAudio(TallenorRoleIdleAnimAudioData pAudioData)
	{
		if (pAudioData == null)
		{
			return;
		}
		GameGlobalDefs.PlayAudioSource(gameObject, pAudioData.AudioResourceName, pAudioData.AudioIsLoop);
	}
	protected void PlayObjectAudio(GameObject pObject)
	{
		GameGlobalDefs.PlayAudioSource(pObject);
	}
	protected void StopCharacterAudio(string pAudioName)
	{
		GameGlobalDefs.StopAudioSource(mCharacterTrans.gameObject, pAudioName);
	}
	protected void StopSceneAudio(string pAudioName)
	{
		GameGlobalDefs.StopAudioSource(gameObject, pAudioName);
	}
	protected void StopObjectAudio(GameObject pObject)
	{
		GameGlobalDefs.StopAudioSource(pObject);
	}

	// 计算动画播放时长
	protected float CalcAnimationClipLength(TallenorRoleIdleAnimData pAnimData, float pAnimSpeed = 1)
	{
		// Returns the clip length divided by speed, for example a 2 s clip at speed 2 gives 1 s.
		// Null data or a missing clip gives 0, which makes the callers' waits end on the next
		// frame.
		if (pAnimData == null)
		{
			return 0f;
		}
		// 当前动画状态
		AnimationClip animationClip = mCharacterTrans.GetComponent<Animation>().GetClip(pAnimData.AnimName);
		if (animationClip == null)
		{
			return 0f;
		}
		return animationClip.length / pAnimSpeed;
	}

	// 播放角色交互动画, 播放结束之后切换静态动画
	protected IEnumerator PlayInteractionAnimationOnce(TallenorRoleIdleAnimData pAnimData, float pAnimSpeed = 1, bool pSwitchAnim = true, bool pCheckIdle = false, Action pAction = null)
	{
		// 当前动画状态
		if (mCharacterTrans.gameObject.GetComponent<Animation>().IsPlaying(pAnimData.AnimName))
		{
			// Does nothing if this clip is already playing, so repeated calls do not restart it or
			// play its sound twice.
			yield break;
		}
		// 停止拥有的静态动画
		// 播放动画后，自动切换的关联，调用静态动画切换时，无法切换，导致动画没有播放直接退出
		mCharacterAnimationPlayer.StopAnimation();
		// The idle player is stopped and turned off so it cannot replace the clip while it plays.
		// Every path that ends the interaction has to turn it back on.
		mCharacterAnimationPlayer.enabled = false;

		// 播放人物声音
		if (pAnimData.AnimAudioData != null)
		{
			GameGlobalDefs.PlayAudioSource(mCharacterTrans.gameObject, pAnimData.AnimAudioData.AudioResourceName, pAnimData.AnimAudioData.AudioIsLoop);
		}
		// 播放人物动画
		mCharacterTrans.GetComponent<Animation>()[pAnimData.AnimName].speed = pAnimSpeed;
		mCharacterTrans.gameObject.GetComponent<Animation>().Play(pAnimData.AnimName);
		float animDuration = CalcAnimationClipLength(pAnimData, pAnimSpeed);
		// Waits for the speed-adjusted clip length, not for the Animation to report that it
		// finished.
		yield return new WaitForSeconds(animDuration);
		// 切换到静态动画
		if (pSwitchAnim)
		{
			// 动态动画执行前判定他的类型，空手intereaction状态才切换，避免动画播放过快
			if (!pCheckIdle || (CurrentIsInteractionType(FeedInteractType.Idle) && !mWalkController.IsWalkingStatus))
			{
				// With pCheckIdle set, the idle player comes back only if the character is still
				// in Idle and not walking; otherwise it stays off for whatever took over.
				mCharacterAnimationPlayer.enabled = true;
				mCharacterAnimationPlayer.SwitchAnimation(true);
			}
		}

		// The callback runs after the wait whether or not the idle animation was switched back.
		if (pAction != null)
		{
			pAction();
		}
	}

	// 循环播放动画，不切换动画静态
	protected void PlayInteractionAnimationLoop(TallenorRoleIdleAnimData pAnimData, float pAnimSpeed = 1)
	{
		// Does nothing if this clip is already playing.
		if (mCharacterTrans.gameObject.GetComponent<Animation>().IsPlaying(pAnimData.AnimName))
		{
			return;
		}
		// 停止拥有的静态动画
		// 播放动画后，自动切换的关联，调用静态动画切换时，无法切换，导致动画没有播放直接退出
		mCharacterAnimationPlayer.StopAnimation();
		mCharacterAnimationPlayer.enabled = false;

		// 播放人物声音
		if (pAnimData.AnimAudioData != null)
		{
			GameGlobalDefs.PlayAudioSource(mCharacterTrans.gameObject, pAnimData.AnimAudioData.AudioResourceName, pAnimData.AnimAudioData.AudioIsLoop);
		}
		// 播放人物动画
		AnimationClip animClip = mCharacterTrans.GetComponent<Animation>().GetClip(pAnimData.AnimName);
		// Sets Loop on the clip itself and cross-fades to it. The idle player stays off until a
		// caller turns it back on, for example with UpdateIdleAnimation.
		animClip.wrapMode = WrapMode.Loop;
		mCharacterTrans.GetComponent<Animation>()[pAnimData.AnimName].speed = pAnimSpeed;
		mCharacterTrans.GetComponent<Animation>().CrossFade(pAnimData.AnimName);
	}

	// 更新idle动画
	protected void UpdateIdleAnimation()
	{
		// Turns the idle player on and reloads the feed pose data, which also ends any looped
		// interaction clip.
		mCharacterAnimationPlayer.enabled = true;
		mCharacterAnimationPlayer.UpdateAnimationDatas(mData.CharacterFeedPoseAnimPlayerData, true, true);
	}

	// 由用户手势控制的交互（重载方法，处理无法完成的任务）
	protected virtual void UpdateInteractionType(FeedInteractType pType)
	{
		// Switching to Idle also shows the category panel; every other type only records the
		// value.
		mCurrentInteractType = pType;

		// 回到空手状态时，显示喂食按钮界面
		if (pType == FeedInteractType.Idle)
		{
			ShowFeedCategoryPanel();
		}
	}

	protected bool CurrentIsInteractionType(FeedInteractType pType)
	{
		return mCurrentInteractType == pType;
	}

	protected FeedInteractType GetCurrentInteractionType()
	{
		return mCurrentInteractType;
	}

	// 小马朝向目标点移动
	protected void CharacterLookAtTarget(Vector3 pTargetPosition, bool pKeepY = true)
	{
		// The direction is flattened to the ground by default. A squared distance under 0.001
		// (about 0.03 units) is ignored, so no turn toward the character's own position is
		// attempted.
		Vector3 direction = pTargetPosition - mCharacterTrans.position;
		if (pKeepY)
		{
			direction.y = 0;
		}
		if (direction.sqrMagnitude < 0.001f)
		{
			return;
		}
		direction.Normalize();

		// 切换角色的朝向
		Quaternion towardRotation = Quaternion.LookRotation(direction);

		// Running tweens on the root are stopped first so a new turn does not stack with an
		// unfinished one.
		iTween.Stop(mCharacterRootTrans.gameObject);
		iTween.RotateTo(mCharacterRootTrans.gameObject, iTween.Hash("rotation", towardRotation.eulerAngles, "speed", 90f));
	}

	private void ShowHitGroundTips(Vector3 pPosition)
	{
		// Any previous marker is removed, so at most one exists. The new one sits 0.02 above the
		// ground at the target's x and z, at half scale.
		HideHitGroundTips();
		mHitGroundTips = TallenorGlobalDefs.AddChild(mFeedSceneRootTrans.gameObject, null, hitGroundTipsPrefab);
		mHitGroundTips.transform.position = new Vector3(pPosition.x, 0.02f, pPosition.z);
		mHitGroundTips.transform.localScale = Vector3.one * 0.5f;
	}

	private void HideHitGroundTips()
	{
		if (mHitGroundTips != null)
		{
			Destroy(mHitGroundTips);
			mHitGroundTips = null;
		}

	}

	// 开始走路交互
	protected IEnumerator StartWalkInteraction(Vector3 pTargetPosition)
	{
		// Plays the tap sound, places the marker and starts the walk. The marker is removed once
		// the walk controller reports it is no longer walking.
		PlaySceneAudio(mData.animHitGroundAudioData);
		ShowHitGroundTips(pTargetPosition);
		mWalkController.MoveToTarget(pTargetPosition);

		while (mWalkController.IsWalkingStatus)
		{
			yield return new WaitForEndOfFrame();
		}

		HideHitGroundTips();
	}

	// 开始摸头干预”摸摸“类型的交互
	public IEnumerator StartStrokeInteraction()
	{
		// 相机移动
		Vector3 cameraSavedPosition = mMainCamera.transform.position;
		// The camera glides over 1 s to a fixed offset from the character. The character turns
		// toward that spot plus 45 degrees around Y, and the starting camera position is kept to
		// return to afterwards.
		Vector3 cameraTargetPosition = mCharacterRootTrans.position + new Vector3(0.58f, 1.14f, 2.6f);
		iTween.MoveTo(mMainCamera.gameObject, cameraTargetPosition, 1f);

		// 角色朝向也需要变化
		Vector3 towardDirection = cameraTargetPosition - mCharacterRootTrans.position;
		towardDirection.y = 0;
		Quaternion targetRotation = Quaternion.LookRotation(towardDirection);
		targetRotation.eulerAngles += new Vector3(0f, 45f, 0f);
		iTween.RotateTo(mCharacterRootTrans.gameObject, targetRotation.eulerAngles, 1f);

		// The begin flag is raised before AddCategoryStrength. After a 1 s delay (20% of 5 s),
		// pops spawn only while stroke events hold mInteractingAddStrength true.
		mBeginInteractAddStrength = true;
		// 添加增值
		AddCategoryStrength(GameFeedCategory.Stroke, 5f);
		// The stroke controller is added on this object, receives the particle prefabs and the
		// stroke area, and reports through OnFeedStrokeEvent. This coroutine waits until its
		// ProcessStroke finishes.
		mStrokeController = gameObject.AddComponent<GameFeedStrokeController>();

		//点击场景释放遮挡
		if (mStrokeController != null)
		{
			mStrokeController.strokeHeartParticleSystemPrefab = strokeHeartParticleSystemPrefab;
			mStrokeController.strokeFingerParticleSystemprefab = strokeFingerParticleSystemprefab;
			mStrokeController.strokeArea = mStrokeArea;

			// 添加摸摸交互反馈内容监控
			mStrokeController.onFeedStrokeEvent += OnFeedStrokeEvent;
		}

		yield return StartCoroutine(mStrokeController.ProcessStroke());

		// The controller is destroyed and the field cleared, which turns the drag handler's stroke
		// branch back off.
		Destroy(mStrokeController);
		mStrokeController = null;

		// 属性加值的监测
		mBeginInteractAddStrength = false;
		mInteractingAddStrength = false;
		// 角色左右摇摆
		if (!mCharacterAnimationPlayer.enabled)
		{
			// Turns the idle player back on only if an interaction animation had turned it off.
			mCharacterAnimationPlayer.enabled = true;
			mCharacterAnimationPlayer.SwitchAnimation(true);
		}
		// 相机回到初始位置
		iTween.MoveTo(mMainCamera.gameObject, cameraSavedPosition, 1f);
		// Gives the 1 s camera return time to finish before the coroutine completes.
		yield return new WaitForSeconds(1.0f);
	}

	// 摸头的过程中的反馈内容
	private void OnFeedStrokeEvent(FeedEventType pEventType)
	{
		// Drag tips hide and restore the category panel. Stroking start and end turn pop spawning
		// on and off through mInteractingAddStrength.
		switch (pEventType)
		{
			case FeedEventType.StartDragStrokeTips:
				HideFeedCategoryPanel();
				break;
			case FeedEventType.EndDragStrokeTips:
				ShowFeedCategoryPanel();
				break;
			// 增加属性值
			case FeedEventType.StartStroking:
				mInteractingAddStrength = true;
				break;
			case FeedEventType.EndStroking:
				mInteractingAddStrength = false;
				break;
		}
	}

	/// <summary>
	/// Stops walking first. If the shake-head clip is already playing, nothing else happens, but
	/// the walk has still been stopped.
	/// </summary>
	protected IEnumerator CharacterShakeHeadRefuse()
	{
		// 停止行走
		mWalkController.StopMove(true);

		if (mCharacterTrans.gameObject.GetComponent<Animation>().IsPlaying(mData.animCharacterInteractionShakeHead.AnimName))
		{
			yield break;
		}
		// 停止拥有的静态动画
		// 播放动画后，自动切换的关联，调用静态动画切换时，无法切换，导致动画没有播放直接退出
		mCharacterAnimationPlayer.StopAnimation();
		mCharacterAnimationPlayer.enabled = false;

		// 播放人物动画
		PlayCharacterAudio(mData.animCharacterInteractionShakeHead.AnimAudioData);
		mCharacterTrans.gameObject.GetComponent<Animation>().Play(mData.animCharacterInteractionShakeHead.AnimName);
		float animDuration = CalcAnimationClipLength(mData.animCharacterInteractionShakeHead);
		yield return new WaitForSeconds(animDuration);
		// 切换到静态动画
		if (CurrentIsInteractionType(FeedInteractType.Idle))
		{
			// The idle animation resumes only if the character is still in Idle when the clip
			// ends.
			mCharacterAnimationPlayer.enabled = true;
			mCharacterAnimationPlayer.SwitchAnimation(true);
		}
	}
	// 开启关闭镜头管理脚本
	protected void EnableCameraViewer(bool pEnable)
	{
		// Does nothing when no viewer exists, for example after CleanContent.
		if (mFeedCameraViewer != null)
		{
			mFeedCameraViewer.enabled = pEnable;
		}
	}

	// 小马停留超过8秒没有进行移动时，显示气泡提示玩家进行操作
	private IEnumerator CheckShowFeedPrompt()
	{
		// Adds frame time to the idle timer, and resets it whenever the character walks or prompts
		// are not allowed. After more than 8 s, a prompt is shown if a suitable category exists
		// and hidden 8 s later if it is still up. An existing prompt is instead removed after 8 s.
		while (true)
		{
			yield return new WaitForEndOfFrame();
			// 小马停留在某个位置的计时
			mCharacterIdleTime += Time.deltaTime;

			//角色正在行走或者角色不再允许进行提示交互
			if (mWalkController.IsWalkingStatus || !AllowShowPrompt)
			{
				mCharacterIdleTime = 0f;
			}
			// 8秒
			if (mCharacterIdleTime > 8f)
			{

				mCharacterIdleTime = 0f;
				//角色不再等待玩家操作
				if (!IsFeedPromptVisible())
				{
					// 获取提示类型
					GameFeedCategory promptCategory = mStrengthController.GetFeedPromptCategory(feedMainCategory);

					// 没有适合提示的内容，不进行显示
					if (promptCategory == GameFeedCategory.Non)
					{
						// The timer was already reset above, so with no category the next check
						// comes another 8 s later.
						continue;
					}

					if (!mWalkController.IsWalkingStatus)
					{
						StartCoroutine(ShowFeedPrompt(promptCategory));

						// The timer does not advance during this 8 s wait, so a new prompt needs a
						// fresh 8 s of idling afterwards.
						yield return new WaitForSeconds(8f);

						// 还在显示状态
						if (IsFeedPromptVisible())
						{
							StartCoroutine(HideFeedPrompt());
						}
					}
				}
				else
				{
					yield return new WaitForSeconds(8f);
					StartCoroutine(HideFeedPrompt());
				}
			}
		}
	}

	// 显示喂食提示
	protected IEnumerator ShowFeedPrompt(GameFeedCategory pCategory)
	{
		// Gives up unless in Idle. The bubble is created once from the prefab under the prompt
		// panel, and its sound follows the music setting.
		if (!AllowShowPrompt)
		{
			yield break;
		}

		if (mGameFeedPrompt == null)
		{
			GameObject promptObj = TallenorGlobalDefs.AddChild(mUiPromptPanel, null, feedBubblePromptPrefab);
			mGameFeedPrompt = promptObj.GetComponent<GameFeedPrompt>();

			// 气泡音效根据游戏音频开关决定是否可直接开启
			AudioSource audioSource = promptObj.GetComponent<AudioSource>();
			if (audioSource != null)
			{
				audioSource.enabled = GameMainController.SharedController.MusicIsOn;
			}
		}
		// The hook runs before the character stops and the bubble gets its category, target and
		// click handler.
		OnFeedPromptWillShow(pCategory);

		// 小马角色停止移动
		mWalkController.StopMove(false);
		if (mGameFeedPrompt != null)
		{
			// 地图类型
			mGameFeedPrompt.FeedPromptCategory = pCategory;
			// 世界世家的跟踪对象是小马角色
			mGameFeedPrompt.FollowObjectTrans = mCharacterRootTrans;
			// 事件监控
			mGameFeedPrompt.onFeedPromptClicked += OnFeedPromptClicked;
		}

		// 播放一次欲言又止动画
		yield return StartCoroutine(PlayInteractionAnimationOnce(mData.animCharacterInteractionThinkPrompt, 1f, false, false, null));

		// 切换回每日一讲的静态动画
		bool switchToIdleAnim = false;

		// Idle resumes when the character is in Idle and not walking, or when it is not in Idle
		// but a category item is being dragged.
		if (CurrentIsInteractionType(FeedInteractType.Idle))
		{
			if (!mWalkController.IsWalkingStatus)
			{
				switchToIdleAnim = true;
			}
		}
		else
		{
			GameFeedDragFrameButton[] items = mUiCategoryPanel.GetComponentsInChildren<GameFeedDragFrameButton>();
			foreach (GameFeedDragFrameButton item in items)
			{
				if (item.IsDragingItem)
				{
					switchToIdleAnim = true;
					break;
				}
			}
		}

		if (switchToIdleAnim)
		{
			mCharacterAnimationPlayer.enabled = true;
			mCharacterAnimationPlayer.SwitchAnimation(true);
		}
	}

	// 隐藏喂食提示
	protected IEnumerator HideFeedPrompt()
	{
		// Waits until the end of the frame. A bubble already removed is skipped; otherwise the
		// hook gets its category before it is destroyed.
		yield return new WaitForEndOfFrame();
		if (mGameFeedPrompt == null)
		{
			yield break;
		}
		OnFeedPromptWillHide(mGameFeedPrompt.FeedPromptCategory);
		Destroy(mGameFeedPrompt.gameObject);
		mGameFeedPrompt = null;
	}

	protected bool IsFeedPromptVisible()
	{
		return mGameFeedPrompt != null;
	}

	// 喂食气球点击事件
	private void OnFeedPromptClicked(GameFeedCategory pCategory)
	{

		// 是否允许用户点击
		if (!AllowClickPrompt)
		{
			return;
		}

		// 关闭提示
		StartCoroutine(HideFeedPrompt());
		// 开始喂食交互内容
		StartFeedInteraction(pCategory, false);
	}

	// 喂食气球将要显示
	protected virtual void OnFeedPromptWillShow(GameFeedCategory pCategory)
	{
	}

	// 喂食气球将要关闭
	protected virtual void OnFeedPromptWillHide(GameFeedCategory pCategory)
	{
	}
	// 显示喂食按钮Panel
	protected virtual void ShowFeedCategoryPanel()
	{
		// Both panel methods do nothing until InitUI has found the transition player.
		if (mUiFeedCategoryTransition != null)
		{
			mUiFeedCategoryTransition.Appear();
		}
	}

	// 关闭喂食按钮Panel
	protected virtual void HideFeedCategoryPanel()
	{
		if (mUiFeedCategoryTransition != null)
		{
			mUiFeedCategoryTransition.Disappear();
		}
	}

	// Panel 出现完成
	protected virtual void OnFeedCategoryPanelAppeared(TallenorUITransitionPlayer pPanel)
	{
	}

	// Panel 消失完成
	protected virtual void OnFeedCategoryPanelDisappeared(TallenorUITransitionPlayer pPanel)
	{
	}

	/// <summary>
	/// The press goes to the button first. Pressing starts the flashing drag tips, and releasing
	/// sets the flag that ends them.
	/// </summary>
	protected virtual void OnPressItem(GameObject go, bool isPressed)
	{
		GameFeedDragFrameButton button = go.GetComponent<GameFeedDragFrameButton>();
		// 点击交互
		button.OnPressItem(go, isPressed);

		if (isPressed)
		{
			mShouldStopDragTriggerTips = false;
			StartCoroutine(ShowDragTriggerTips());
		}
		else
		{
			mShouldStopDragTriggerTips = true;
		}
	}

	protected virtual void OnDragItemStart(GameObject go)
	{
		GameFeedDragFrameButton button = go.GetComponent<GameFeedDragFrameButton>();
		// 不允许拖动，直接返回
		if (!button.AllowDragItem)
		{
			return;
		}
		button.OnDragItemStart(go);
	}

	// 在子类中进行了重载，主要是因为动物类型的多样性，小鸡小鸟与动物小鱼塘等等，在家的没有该功能
	protected virtual void OnDragItemUpdate(GameObject go, Vector2 delta)
	{
		GameFeedDragFrameButton button = go.GetComponent<GameFeedDragFrameButton>();
		// A broken drag stops the tips even when dragging is not allowed.
		if (button.DragIsBreaked)
		{
			mShouldStopDragTriggerTips = true;
		}
		// 不允许拖动交互
		if (!button.AllowDragItem)
		{
			return;
		}
		button.OnDragItemUpdate(go, delta);
	}

	protected virtual void OnDragItemEnd(GameObject go)
	{
		// The tips are stopped before the permission check, so a refused drag still clears them.
		mShouldStopDragTriggerTips = true;
		GameFeedDragFrameButton button = go.GetComponent<GameFeedDragFrameButton>();
		// 不允许拖动交互
		if (!button.AllowDragItem)
		{
			return;
		}
		button.OnDragItemEnd(go);
	}

	#endregion
	#region mini-store

	// 监测带有余量限定的挂件控制器中剩余次数是否够用，如果不够用，弹出商店的Ads窗口显示
	protected IEnumerator CheckCategoryRemainingCount(GameFeedCategory pCategory, GameStoreProductId pStoreProductId, Action<bool> pAction)
	{
		// A category of Non, or one without a drag button, is always allowed. The callback
		// receives the result after any ad or store flow has finished.
		bool allowInteraction = true;
		if (pCategory != GameFeedCategory.Non)
		{
			Transform dragingButtonTrans = GetDragButtonTrans(pCategory);
			if (dragingButtonTrans != null)
			{
				GameFeedDragFrameButton dragingButton = dragingButtonTrans.GetComponent<GameFeedDragFrameButton>();
				GameFeedDragFrameButtonData itemData = (GameFeedDragFrameButtonData)dragingButton.ItemData;
				// A counted category with zero uses left is refused this time. If it allows free
				// uses, the player sees either a rewarded ad or the mini store, and the counts are
				// refreshed afterwards.
				if ((itemData.FeedCountShowType != FeedCountStyleType.NoCountLimit) && (mData.FeedRemainingCount(pCategory) == 0))
				{
					// 显示Ads窗口，通过Ads提示用户获得免费 或者直接调用小店界面
					if (dragingButton.AllowGetFree)
					{
						if (dragingButton.IsGetFreeShowing)
						{
							GameUnlockItemController unlockController = dragingButton.GetComponent<GameUnlockItemController>();
							yield return StartCoroutine(unlockController.ShowRewardAdsUnlockItem(delegate(bool pResult)
							{
								// 如果有回调，处理，增加次数
								if (pResult)
								{
									// A completed ad adds mAdAddFeedCount uses (1 by default) and
									// refreshes every badge.
									mData.AddFeedRemainingCount(pCategory, mAdAddFeedCount);
									// 刷新界面上的表现
									UpdateAllCategorysRemainingCount();
								}
							}));
						}
						else
						{
							// 弹出小店
							yield return StartCoroutine(UpdateProductInfosAndShowMiniStore(pStoreProductId, null));
							// 刷新界面上的表现
							UpdateAllCategorysRemainingCount();
						}
					}
					allowInteraction = false;
				}
				// 更新拖动区域点击状态
				dragingButton.AllowDragItem = allowInteraction;
			}
		}

		// The button's drag permission is set to the same result passed to the callback.
		if (pAction != null)
		{
			pAction(allowInteraction);
		}
	}

	/// <summary>
	/// 监听小店的返回状态
	/// </summary>
	/// <param name="pState"></param>
	public override void OnMiniStoreFinished(GameMiniStoreManager.FinishedState pState)
	{
		// Only a successful purchase refreshes the badges, because a purchase may have raised the
		// feed counts.
		base.OnMiniStoreFinished(pState);

		switch (pState)
		{
			case GameMiniStoreManager.FinishedState.BuySuccessful:
				// 喂食场景中，商店引起的喂食数量增加，需要更新UI上的挂件上的次数显示
				UpdateAllCategorysRemainingCount();
				break;
			default:
				break;
		}
	}

	// 更新喂食界面上的次数挂件
	protected virtual void UpdateAllCategorysRemainingCount()
	{
		// Reads each button's count again from GameData. The single-category version below updates
		// only buttons whose data matches.
		GameFeedDragFrameButton[] itemButtons = mUiCategoryPanel.GetComponentsInChildren<GameFeedDragFrameButton>();
		foreach (GameFeedDragFrameButton itemButton in itemButtons)
		{
			GameFeedDragFrameButtonData itemData = (GameFeedDragFrameButtonData)itemButton.ItemData;
			itemButton.RemainingCount = mData.FeedRemainingCount(itemData.Category);
		}
	}

	protected virtual void UpdateCategroyRemainingCount(GameFeedCategory pCategory)
	{
		GameFeedDragFrameButton[] itemButtons = mUiCategoryPanel.GetComponentsInChildren<GameFeedDragFrameButton>();
		foreach (GameFeedDragFrameButton itemButton in itemButtons)
		{
			GameFeedDragFrameButtonData itemData = (GameFeedDragFrameButtonData)itemButton.ItemData;
			if (itemData.Category == pCategory)
			{
				itemButton.RemainingCount = mData.FeedRemainingCount(pCategory);
			}
		}
	}
	#endregion
	#region ///解锁特效处理
	/// <summary>
	/// Both the prefab and the icon must exist. An old particle effect under the icon is stopped,
	/// silenced and destroyed before a new one is created at the icon's origin.
	/// </summary>
	private IEnumerator DressShowUnlockEffect(Transform pIconItem, float pDuration)
	{
		if (unlockEffectObjectPrefab == null)
		{
			Debug.LogWarning("GameUnlockStyleItemController->DressShowUnlockEffect: dress unlock effect prefab is null, will not show any effect.");
			yield break;
		}

		if (pIconItem == null)
		{
			yield break;
		}
		// 如果是重新解锁，需要移除原有粒子效果
		ParticleSystem oldEffects = pIconItem.GetComponentInChildren<ParticleSystem>();
		if (oldEffects != null)
		{
			oldEffects.Stop();
			if (oldEffects.GetComponent<AudioSource>() != null)
			{
				oldEffects.GetComponent<AudioSource>().Stop();
			}
			Destroy(oldEffects.gameObject);
		}

		// 判断音效
		GameObject effectObj = (GameObject)Instantiate(unlockEffectObjectPrefab);
		if (effectObj != null)
		{
			effectObj.transform.parent = pIconItem.transform;
			effectObj.transform.localPosition = Vector3.zero;
			effectObj.transform.localRotation = Quaternion.identity;
			effectObj.transform.localScale = Vector3.one;
		}
		ParticleSystem unlockEffect = pIconItem.GetComponentInChildren<ParticleSystem>();
		if (unlockEffect == null)
		{
			Debug.LogWarning("GameUnlockStyleItemController->DressShowUnlockEffect: unlock effect object not be set, will not show any effect.");
			yield break;
		}
		// The unlock sound plays only when music is on. The effect runs for pDuration, then its
		// particles and sound stop and its object is destroyed.
		if (GameMainController.SharedController.MusicIsOn)
		{
			if (unlockEffect.GetComponent<AudioSource>() != null)
			{
				unlockEffect.GetComponent<AudioSource>().Play();
			}
		}
		unlockEffect.Play();
		yield return new WaitForSeconds(pDuration);

		unlockEffect.Stop();
		if (unlockEffect.GetComponent<AudioSource>() != null)
		{
			unlockEffect.GetComponent<AudioSource>().Stop();
		}
		Destroy(unlockEffect.gameObject);
	}
	#endregion

	// flash 3.
	private IEnumerator ShowDragTriggerTips()
	{
		// Places the tip at the screen projection of a point 0.6 to the character's left and 0.5
		// up, turned into world space by the camera that renders FlyTips' layer and rotated -90
		// degrees.
		if (mDragTriggerTips == null)
		{
			yield break;
		}
		// 小马在NGUI坐标系中投射的位置
		Vector3 screenPos = mMainCamera.WorldToScreenPoint(mCharacterRootTrans.position + new Vector3(-0.6f, 0.5f, 0f));
		screenPos.z = 0;

		// 转换为NGUI坐标系中的世界坐标
		Camera tipsCamera = NGUITools.FindCameraForLayer(mFlyTipsObject.layer);
		mDragTriggerTips.transform.position = tipsCamera.ScreenToWorldPoint(screenPos);
		mDragTriggerTips.transform.localEulerAngles = new Vector3(0f, 0f, -90f);
		// 初始消失
		mDragTriggerTips.SetActive(false);

		int showedTimes = 0;
		// Flashes 0.25 s on and 0.25 s off, at most three times (1.5 s), ending early once the
		// stop flag is set. The tip is always left hidden.
		while (showedTimes < 3 && !mShouldStopDragTriggerTips)
		{
			// 显示
			mDragTriggerTips.SetActive(true);
			yield return new WaitForSeconds(0.25f);
			// 关闭
			mDragTriggerTips.SetActive(false);
			yield return new WaitForSeconds(0.25f);
			showedTimes++;
		}
		mDragTriggerTips.SetActive(false);
	}
}
