/*
 * Drives a draggable plaster tool. Dragging it onto a wound opens a selection plate and places the
 * next plaster data object on that wound. Choice buttons report back through
 * GetWoundplastSelectMessage. Each data object reports completion, and the third completion
 * finishes the mission. Update follows the touch position from OnDragItemUpdate once the pointer
 * has moved at least 1 pixel, and linecasts through the tool to find a wound. Several coroutines
 * wait on each other's flags (mIsDragEnd, mIsShowPlate, mIsCanMove). Many end steps restore the
 * collider, depth and shield only when the drag has ended.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// 游戏医院创口贴控制器
/// </summary>
public class GameHospitalWoundplastController : MonoBehaviour
{
	//医院控制器类
	private GameHospitalSceneManager mHospitalController;
	//UI拖动方向
	private UIDragDirection mUIDragDirection;

	//触摸状态下的缩放
	public Vector3 onNormalScale;
	//按住状态下缩放
	public Vector3 onDragedScale;

	/// <summary>
	/// 触摸状态下的角度
	/// </summary>
	public Vector3 onNormalEular;
	/// <summary>
	/// 按住状态下角度
	/// </summary>
	public Vector3 onDragedEular;

	/// <summary>
	/// 自身的类型
	/// </summary>
	public GameHospitalMessionType selfMessionType;

	//创口贴记录位置
	private Vector3 recordPos;

	//自身UI层级更改
	private GameHospitalChangeUIDepth selfChangeUIDepth;
	//自身的提示数据组
	private GameHospitalTipData selfTipData;
	//自身的UI动效播放组件
	private UIPlayTween selfUIPlayTween;
	
	//主摄像机
	private Camera mMainCamera;
	//当前UI摄像机
	private Camera mUICamera;

	/// <summary>
	/// 目标特效精灵
	/// </summary>
	public UISprite targetEffectUISprite;

	/// <summary>
	/// 目标创口贴物件
	/// </summary>
	public GameObject targetWoundplastsParentObj;
	
	/// <summary>
	/// 目标创口贴数据组
	/// </summary>
	public GameHospitalWoundplastData[] targetWoundplastDatas;

	//水平拖动角度
	public float mDragHorAngle = 60f;

	//当前创可贴索引
	private int mCurWoundplastDataIndex;
	//当前创可贴数据
	private GameHospitalWoundplastData mCurWoundplastData;

	//是否工具完成
	private bool mIsToolComplete;

	//鼠标按下时屏幕位置
	private Vector3 mCurScreenPos;

	//拖动停止鼠标按下
	private bool mIsDragEnd = true;

	/// <summary>
	/// 是否可以移动
	/// </summary>
	private bool mIsCanMove = true;

	/// <summary>
	/// World position the tool follows while dragging. It is set to the current position at drag
	/// start, so the tool does not jump, and is then updated on each drag event.
	/// </summary>
	private Vector3 mTargetPos = Vector3.zero;

	//偏移值
	public Vector3 mOffSetPos = Vector3.zero;

	/// <summary>
	/// 自身状态索引
	/// </summary>
	/// <value>The m self status index.</value>
	public int mSelfStatusIndex{get; set;}

	/// <summary>
	/// 是否应该显示提示
	/// </summary>
	/// <value><c>true</c> if m is should show tip; otherwise, <c>false</c>.</value>
	private bool mIsShouldShowTip{get; set;}
	
	/// <summary>
	/// 是否已经显示面板
	/// </summary>
	/// <value><c>true</c> if is show plate; otherwise, <c>false</c>.</value>
	public bool mIsShowPlate{get;set;}

	/// <summary>
	/// 是否可以点击
	/// </summary>
	/// <value><c>true</c> if m is can click; otherwise, <c>false</c>.</value>
	public bool mIsCanClick{get; set;}


	// Use this for initialization
	void Start () 
	{
		//判断医院控制器
		if (GameHospitalSceneManager.SharedHospitalController != null) {
			// Later code calls mHospitalController without a null check, so a shared controller
			// must exist before Start.
			mHospitalController = GameHospitalSceneManager.SharedHospitalController;
		}
		//UI层级更改
		selfChangeUIDepth = transform.GetComponent<GameHospitalChangeUIDepth>();
		//自身的提示数据组
		selfTipData = transform.GetComponent<GameHospitalTipData>();
		//自身的UI动效播放组件
		selfUIPlayTween = transform.GetComponentInChildren<UIPlayTween>();

		// Local home position that the tool returns to after each drag.
		recordPos = transform.localPosition;
		mSelfStatusIndex = 0;
		mIsShouldShowTip = false;
		mMainCamera = Camera.main;
		//获取当前的摄像机
		mUICamera = GetComponentInParent<Camera>();

		// Drag start and drag end both go through OnPressItem, as press down and press up.
		UIEventListener.Get(this.gameObject).onDragStart = OnDragStartItem;
		UIEventListener.Get(this.gameObject).onDragEnd = OnDragEndItem;
		UIEventListener.Get(this.gameObject).onDrag = OnDragItemUpdate;
	}

	// Update is called once per frame
	void Update () 
	{
		//是否可以运动
		if (!mIsCanMove) return;
		//拖动过程中
		if (!mIsDragEnd) {
			// The direction stays None until the pointer has moved; the drag then locks to
			// Horizontal.
			switch (mUIDragDirection) {
			case UIDragDirection.None:
				//计算鼠标移动了多少距离  
				Vector3 dis = Input.mousePosition - mCurScreenPos;
				//计算移动的距离方向  
				float dragSqrDistance = Vector3.SqrMagnitude(dis);
				// Squared distance below 1 means less than 1 pixel of movement. For example, a
				// move of (0.6, 0.6) gives 0.72, so the tool waits.
				if (dragSqrDistance < 1f) {
					return;
				}
				//处理拖动方向  
				mUIDragDirection = UIDragDirection.Horizontal;
				break;	
			case UIDragDirection.Horizontal:
				//根据偏移值设置位置
				transform.position = mTargetPos;
				// mOffSetPos is in the tool's local space. It is applied after the position is
				// set, so the offset follows the drag rotation and scale.
				transform.position = transform.TransformPoint(mOffSetPos);
				//判断自身状态以及Ray碰撞检测
				if (mSelfStatusIndex == 0) {
					// Starts the blinking tip only once per drag.
					if (!mIsShouldShowTip) {
						StartCoroutine(selfTipData.StartTipEffect());
						mIsShouldShowTip = true;
					}
					//射线碰撞检测
					Vector3 wantedStart = transform.TransformPoint(Vector3.back);
					Vector3 wantedEnd = transform.TransformPoint(Vector3.forward);
					RaycastHit hit;
					if (Physics.Linecast(wantedStart, wantedEnd, out hit)) {
						GameHospitalSickDatas pTempData = hit.transform.GetComponent<GameHospitalSickDatas>();
						if (pTempData != null && pTempData.mSickType == GameHospitalSickType.Wound) {
							// Status 2 stops further linecasts, so the collision coroutine starts
							// only once per wound.
							mSelfStatusIndex = 2;
							StartCoroutine(MedicalToolsCollideMessage(pTempData));
						}
					}
				}
				break;
			}
		}
	}

	// OnDragStartItem
	void OnDragStartItem (GameObject pObj)
	{
		//设置触摸状态
		OnPressItem(pObj, true);
	}
	
	// OnOnDragEndItem
	void OnDragEndItem (GameObject pObj)
	{
		//设置离开状态
		OnPressItem(pObj, false);
	}

	// OnPressTray
	void OnPressItem(GameObject pObj, bool pIsDown)
	{
		// Press down starts a drag: the collider stays off until one of the end paths turns it
		// back on.
		if (pIsDown) {
			//播放点击音效
			mHospitalController.PlayEffectAudio(GameAudioClipType.Hospital_TapToolAudio, false, true, 1.0f);

			//拖动开始
			mIsDragEnd = false;
			//关闭碰撞体
			GetComponent<Collider>().enabled = false;
			//设置当前医院任务类型
			mHospitalController.SetCurMessionStep(selfMessionType);
			//记录鼠标按下位置
			mCurScreenPos = Input.mousePosition;
			//记录位置
			mTargetPos = transform.position;
			//改变UI层级
			selfChangeUIDepth.ChangeUIDepth(true);
			//生成保护罩
			mHospitalController.SetHospitalShieldActive(true);
			
			//设置拖动方向
			mUIDragDirection = UIDragDirection.None;
			//设置缩放
			transform.localScale = onDragedScale;
			transform.localEulerAngles = onDragedEular;
		} else {
			//判断自身状态
			switch (mSelfStatusIndex) {
			// Only an idle tool (status 0) tweens home. After a wound hit,
			// MedicalToolsCollideMessage resets the position itself.
			case 0:
				transform.localScale = onNormalScale;
				transform.localEulerAngles = onNormalEular;
				StartCoroutine(ResumeTargetSpriteName());
				break;
			}
			//拖动结束
			mIsDragEnd = true;
			// Once the mission is done, releasing the tool resets its state here instead of in a
			// waiting coroutine.
			if (mIsToolComplete) {
				mIsShouldShowTip = false;
				GetComponent<Collider>().enabled = true;
				mHospitalController.SetHospitalShieldActive(false);
				mSelfStatusIndex = 0;
				mIsCanMove = true;
			}
		}
	}

	//OnDragItemUpdate
	void OnDragItemUpdate(GameObject pObj, Vector2 pDelta)
	{
		//获取点击位置
		Vector3 touchScreenPos = new Vector3(UICamera.currentTouch.pos.x, UICamera.currentTouch.pos.y, 0f);
		// Ignores the drag delta and uses NGUI's absolute touch position, mapped through the UI
		// camera with z = 0.
		mTargetPos = GetScreenToUIWorldPos(touchScreenPos);
	}

	//ResumeTargetSpriteName
	IEnumerator ResumeTargetSpriteName()
	{
		// Stops the blink started in Update, if one ran this drag.
		if (mIsShouldShowTip) {
			selfTipData.StopTipEffect();
			mIsShouldShowTip = false;
		}
		iTween.MoveTo(gameObject, iTween.Hash(
			"position", recordPos,
			"islocal", true,
			"time", 0.3f
		));
		// Waits for the 0.3 s move tween to finish.
		yield return new WaitForSeconds(0.3f);
		// If a new drag began during the tween, collider, depth and shield are left to that drag.
		if (mIsDragEnd) {
			GetComponent<Collider>().enabled = true;
			selfChangeUIDepth.ChangeUIDepth(false);
			mHospitalController.SetHospitalShieldActive(false);
			mUIDragDirection = UIDragDirection.None;
		}
	}

	//HideWoundplastPlate
	public IEnumerator HideWoundplastPlate()
	{
		// Shrinks the plate to 0.01 over 0.3 s and then deactivates it.
		iTween.ScaleTo(targetWoundplastsParentObj, iTween.Hash(
			"scale", Vector3.one * 0.01f,
			"time", 0.3f,
			"easetype", iTween.EaseType.easeInBack
			));
		yield return new WaitForSeconds(0.3f);
		targetWoundplastsParentObj.SetActive(false);
		// Clearing this releases the waits in MedicalToolsCollideMessage and in the data objects'
		// CoverWoundplastProgress.
		mIsShowPlate = false;
		if (mIsDragEnd) {
			GetComponent<Collider>().enabled = true;
			selfChangeUIDepth.ChangeUIDepth(false);
			mHospitalController.SetHospitalShieldActive(false);
			mUIDragDirection = UIDragDirection.None;
			mIsShouldShowTip = false;
		}
	}

	//ShowWoundplastPlate
	IEnumerator ShowWoundplastPlate()
	{
		// mIsCanMove false makes Update return, so the tool stays still while the plate is open.
		mIsShowPlate = true;
		mIsCanMove = false;

		targetWoundplastsParentObj.SetActive(true);
		targetWoundplastsParentObj.transform.localPosition = Vector3.zero;
		// Grows from 0.01 to 1.5 scale over 0.3 s.
		targetWoundplastsParentObj.transform.localScale = Vector3.one * 0.01f;
		iTween.ScaleTo(targetWoundplastsParentObj, iTween.Hash(
			"scale", Vector3.one * 1.5f,
			"time", 0.3f,
			"easetype", iTween.EaseType.easeOutBack
			));
		yield return new WaitForSeconds(0.3f);
		// Choice buttons only accept presses after the opening animation ends.
		mIsCanClick = true;
	}

	//ResumeWoundplastController
	public void ResumeWoundplastController()
	{
		// Snaps home without a tween, then closes the plate.
		transform.localPosition = recordPos;
		transform.localScale = onNormalScale;
		transform.localEulerAngles = onNormalEular;
		targetEffectUISprite.alpha = 1f;
		if (mIsDragEnd) {
			GetComponent<Collider>().enabled = true;
			selfChangeUIDepth.ChangeUIDepth(false);
			mHospitalController.SetHospitalShieldActive(false);
			mUIDragDirection = UIDragDirection.None;
			mIsShouldShowTip = false;
			mSelfStatusIndex = 0;
		}
		StartCoroutine(HideWoundplastPlate());
	}

	//MedicalToolsCollideMessage
	IEnumerator MedicalToolsCollideMessage(GameHospitalSickDatas pTempData)
	{
		// Defers the work to the end of the frame in which Update found the wound.
		yield return new WaitForEndOfFrame();
		//显示贴片
		StartCoroutine(ShowWoundplastPlate());
		//设置目标
		GameObject pTargetObj = targetWoundplastDatas[mCurWoundplastDataIndex].gameObject;
		pTargetObj.SetActive(true);
		pTargetObj.transform.localPosition = pTempData.transform.localPosition;
		pTargetObj.transform.localScale = Vector3.one * 0.5f;
		// Rotates about z by mThornIndex × 105 degrees. For example, mThornIndex 2 gives 210°.
		pTargetObj.transform.localEulerAngles = pTempData.mThornIndex * Vector3.forward * 105f;
		mCurWoundplastData = targetWoundplastDatas[mCurWoundplastDataIndex];
		//删除伤口图标
		pTempData.gameObject.SetActive(false);
		//重置位置
		transform.localPosition = recordPos;
		transform.localScale = onNormalScale;
		//创建特效
		iTween.ScaleFrom(targetEffectUISprite.gameObject, iTween.Hash(
			"scale", Vector3.one * 0.01f,
			"time", 0.3f,
			"easetype", iTween.EaseType.easeOutBack
			));
		// Waits until a choice closes the plate.
		while (mIsShowPlate) {
			yield return new WaitForEndOfFrame();
		}
		// Started by name on the data component, so the coroutine runs on that object.
		targetWoundplastDatas[mCurWoundplastDataIndex].StartCoroutine("CoverWoundplastProgress");
		//数据改变
		mCurWoundplastDataIndex ++;
		// Waits for the finger to lift before re-enabling input.
		while (!mIsDragEnd) {
			yield return new WaitForEndOfFrame();
		}
		mIsCanMove = true;
		mIsShouldShowTip = false;
		GetComponent<Collider>().enabled = true;
		mHospitalController.SetHospitalShieldActive(false);
		mSelfStatusIndex = 0;
		mIsCanMove = true;
	}

	//创口贴碰撞伤口处理
	IEnumerator WoundplastCollideMessage(GameHospitalWoundplastData pTempData)
	{
		// Shows the plate for an already placed plaster data object and sends the tool home,
		// restoring input after 0.3 s.
		mIsShouldShowTip = false;
		yield return new WaitForEndOfFrame();
		//碰撞判断
		GetComponent<Collider>().enabled = false;
		mHospitalController.PlayEffectAudio(GameAudioClipType.Hospital_WoundplastWorkAudio, false, true, 1.0f);
		mCurWoundplastData = pTempData;
		//显示贴片界面
		StartCoroutine(ShowWoundplastPlate());
		//重置位置
		transform.localPosition = recordPos;
		transform.localScale = onNormalScale;
		//创建特效
		iTween.ScaleFrom(targetEffectUISprite.gameObject, iTween.Hash(
			"scale", Vector3.one * 0.01f,
			"time", 0.3f,
			"easetype", iTween.EaseType.easeOutBack
			));
		yield return new WaitForSeconds(0.3f);
		GetComponent<Collider>().enabled = true;
		selfChangeUIDepth.ChangeUIDepth(false);
		mHospitalController.SetHospitalShieldActive(false);
		mSelfStatusIndex = 0;
	}

	//WoundplastMessionCompleteProgress
	IEnumerator WoundplastMessionCompleteProgress()
	{
		// Freezes Update while the tool tweens to the local origin.
		mIsCanMove = false;
		transform.localScale = onNormalScale;
		transform.localEulerAngles = onNormalEular;
		iTween.MoveTo(gameObject, iTween.Hash(
			"position", Vector3.zero,
			"islocal", true,
			"time", 0.3f,
			"easetype", iTween.EaseType.easeOutQuad
			));
		yield return new WaitForSeconds(0.3f);
		selfChangeUIDepth.ChangeUIDepth(false);
		mHospitalController.PlayTaskCompleteParticleEffect(transform.position, false);
		mHospitalController.PlayEffectAudio(GameAudioClipType.Hospital_MessionCompleteAudio, false, true, 1.0f);
		selfUIPlayTween.Play(true);
		// If the finger is still down, the release path resets the tool, because mIsToolComplete
		// is set below.
		if (mIsDragEnd) {
			GetComponent<Collider>().enabled = true;
			mSelfStatusIndex = 0;
			mIsCanMove = true;
			mIsShouldShowTip = false;
			// The shield is only lowered when this tool's mission is still the current one.
			if (mHospitalController.CurrentMessionType == selfMessionType) {
				mHospitalController.SetHospitalShieldActive(false);
			}
		}
		mIsToolComplete = true;
		mHospitalController.firstPageMessionFinishedNum ++;
		mHospitalController.SetCurMessionStep(GameHospitalMessionType.None);
		mHospitalController.GetMessionCompleteMessage(GameHospitalMessionType.WoundplastMession);
	}

	//处理创口贴完成
	public void GetWoundplastItemCompleteMessage()
	{
		mHospitalController.woundplastCompleteNum ++;
		// The counter lives in the scene manager. Only the exact value 3 starts completion: counts
		// 1 and 2 do nothing, and counts above 3 do not start it again.
		if (mHospitalController.woundplastCompleteNum == 3) {
			StartCoroutine(WoundplastMessionCompleteProgress());
		}
	}

	//选择了默认贴片
	public void GetWoundplastSelectMessage(string pTempName)
	{
		//判断是否默认选择
		if (pTempName == string.Empty) {
			// An empty name, sent by the background or close button, selects this fixed sprite
			// name.
			pTempName = "Hospital_woundplast_3";
		}
		// mCurWoundplastData must have been set by a collision coroutine before a choice arrives.
		mHospitalController.PlayTaskCompleteParticleEffect(mCurWoundplastData.transform.position, true);
		mHospitalController.PlayEffectAudio(GameAudioClipType.Hospital_SingleCompleteAudio, false, true, 1.0f);
		mCurWoundplastData.ChangeTargetSpriteName(pTempName);
		StartCoroutine(HideWoundplastPlate());
	}

	//Do Stuff Function
	
	//获取UIScreen屏幕坐标  
	Vector3 GetUIToScreenPos(Camera pCamera, Vector3 pPos)  
	{  
		// Projects a world point to screen coordinates through the given camera.
		return pCamera.WorldToScreenPoint(pPos);  
	}  
	
	//ScreenCastScene
	GameObject GetMainCameraScreenRay(Vector3 pScreenPos)
	{
		// Casts from the main camera through a screen point and returns the first object hit, or
		// null when nothing is hit.
		Ray ray = mMainCamera.ScreenPointToRay(pScreenPos);
		RaycastHit hit;
		if (Physics.Raycast(ray, out hit, float.PositiveInfinity)) {
			return hit.transform.gameObject;
		}
		return null;
	}
	
	//GetScreenWorldPos
	Vector3 GetScreenToUIWorldPos(Vector3 pPos)
	{
		// With z = 0 from OnDragItemUpdate, the point lies at the UI camera's own plane.
		return mUICamera.ScreenToWorldPoint(pPos);
	}

}
