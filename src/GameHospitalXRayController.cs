/*
 * Drives the hospital X-ray tool. While the player drags the tool, the X-ray machine object
 * follows it and the bone panel's clip offset moves with it, so the clipped bone view appears
 * under the tool. NGUI drag callbacks registered in Start set mIsDragEnd and mTargetPos. Update
 * moves the tool and each frame casts a ray from the main camera through the tool's screen point;
 * a hit on a GameHospitalSickDatas of type XRayCheck sets status 2 and starts
 * XRayCompleteProgress. That coroutine flashes the tip light, starts the splice-bone flow and
 * waits for the release before handing the tool back. ResumeXRayController and
 * XRayMessionCompleteProgress reset the tool from outside, and the latter marks it complete.
 */
using UnityEngine;
using System.Collections;

/************************************************************
 * 医院,X光机
 * 
 * 文件说明：医院,X光机脚本
 ***********************************************************/


public class GameHospitalXRayController : MonoBehaviour
{
	//++游戏主控制器
	private GameHospitalSceneManager mHospitalController;
	//++拖动的方向
	private UIDragDirection mUIDragDirection;
	//++同时检测x与y轴误差范围
	public float mDragHorAngle = 60.0f;
	
	//++物体处于拖动状态中.
	private bool mIsDragEnd = true;
	//++是否可以进行拖动
	private bool mIsCanMove = true;
	//++当前屏幕距离
	private Vector3 mCurScreenPos;
	//++目标位置
	private Vector3 mTargetPos = Vector3.zero;
	//++停止拖动之后,龙骨偏移到的偏移位置
	public Vector3 mOffSetPos = Vector3.zero;
	//++正常状态的缩放
	public Vector3 onNormalScale;
	//++拖动时的缩放
	public Vector3 onDragedScale;
	//++正常状态的旋转
	public Vector3 onNormalEular;
	//++拖动时的旋转
	public Vector3 onDragedEular;
	//++定义自己的类型
	public GameHospitalMessionType selfMessionType;
	
	//++单位记录状态
	private Vector3 recordPos;
	//++播放动画的UIPlayTween
	private UIPlayTween selfUIPlayTween;
	//++UI depth管理器
	private GameHospitalChangeUIDepth selfChangeUIDepth;
	//++3D主摄像机
	private Camera mMainCamera;
	//++UI摄像机
	private Camera mUICamera;
	//++检测shader时,需要特效的目标位置
	public UISprite targetEffectUISprite;
	//++x光机的碰撞体
	public GameObject targetXRayMachineObj;
	//++x光机的Panel
	public UIPanel targetXRayBonePanel;
	//++目标物体提示使用Texture
	public GameObject targetTipLightObj;
	//++X光机上升的声音持续时间
	private float mXRayAudioDuration = 0f;
	//++X光机开始旋转
	private bool mIsXRayMachineWork = false;
	//++判断工具是否已经完成,已经完成了工具就不能再拿起了.
	private bool mIsToolComplete = false;
	//++判断是否需要回复复位
	private bool mIsNeedResume = false;

	// Use this for initialization
	void Start () 
	{
		//++获取main复写的静态
		if(GameHospitalSceneManager.SharedHospitalController != null)
		{
			mHospitalController = GameHospitalSceneManager.SharedHospitalController;
		}
		//++获取自己下边的播放gameObject
		selfUIPlayTween = transform.GetComponentInChildren<UIPlayTween>();
		//++获取改变层级的
		selfChangeUIDepth = transform.GetComponent<GameHospitalChangeUIDepth>();
		
		//++获取复原的坐标
		recordPos = transform.localPosition;
		
		// Status 0 means no bone found yet and Update sets 2 on a successful hit. Only case 0
		// restores the pose when the tool is released.
		mSelfStatusIndex = 0;
		// Tracks whether the machine has been shown during the current drag; false lets the first
		// Horizontal frame show it.
		mIsShouldShowTip = false;
		//++获取主摄像机
		mMainCamera = Camera.main;
		//++获取uiCamera
		mUICamera = transform.GetComponentInParent<Camera>();
		
		//-- 开始拖动时调用
		UIEventListener.Get(gameObject).onDragStart = OnDragStartItem;
        //-- 拖动结束时调用
		UIEventListener.Get(gameObject).onDragEnd = OnDragEndItem;
		//-- 拖曳过程
		UIEventListener.Get(gameObject).onDrag = OnDragItemUpdate;
	}

	// Update is called once per frame
	void Update () 
	{
		// Runs before the drag checks, so the machine keeps tracking the tool even in frames that
		// return early below.
		if(mIsXRayMachineWork)
		{
			SetXRayMachine();
		}
		
		//++判断是否可以进行拖动
		if(mIsCanMove == false)
		{
			// XRayCompleteProgress clears mIsCanMove, so the tool stops following the pointer
			// while the find animation plays.
			return;
		}
		
		//++判断是否物体拖动结束
		if(mIsDragEnd == true)
		{
			return;
		}

		//++根据拖动的方向，进行物体跟随鼠标拖动
		switch(mUIDragDirection)
		{
		//++无
		case UIDragDirection.None:
			//++判断移动的距离,如果移动的距离小于阀值_则小于阀值的不会触发物体的移动.
			Vector3 hDragOffset = Input.mousePosition - mCurScreenPos;
			// Squared distance avoids a square root. A value below 1 means the pointer has moved
			// less than one pixel from where the press began.
			float hSqrDragDistance = Vector3.SqrMagnitude(hDragOffset);
			
			if(hSqrDragDistance < 1)
			{
				//++阀值小于1不处理
				return;
			}
			else
			{
				// Any movement past the threshold switches to Horizontal, and the next frame
				// starts moving the tool.
				mUIDragDirection = UIDragDirection.Horizontal;
			}
			break;
			
		//++水平
		case UIDragDirection.Horizontal:
			//++设置目标坐标
			transform.position = mTargetPos;
			//++设置偏移的坐标
			transform.position = transform.TransformPoint(mOffSetPos);
			
			//++判断X光机的状态
			if(mSelfStatusIndex == 0)
			{
				//++开始显示X光机
				if(mIsShouldShowTip == false)
				{
					//++隐藏提示特效
					targetEffectUISprite.alpha = 0;
					// The tip effect is hidden and the machine activated in the same frame, so the
					// scanner replaces the hint at once.
					targetXRayMachineObj.SetActive(true);
					
					SetXRayMachine();
					// From now on Update calls SetXRayMachine every frame until the release or a
					// successful scan clears this flag.
					mIsXRayMachineWork = true;
					
					// Set so that showing the machine and starting the looping move sound happen
					// once per drag.
					mIsShouldShowTip = true;
					
					//++播放移动的声音
					mHospitalController.PlayEffectAudio(GameAudioClipType.Hospital_XRayMachineMoveAudio, true, false, 1f);
				}

				//++判断工具是否已经工作完毕
				if(mIsToolComplete)
				{
					// A completed tool can still be dragged with the machine shown, but no raycast
					// is made, so the scan cannot succeed twice.
					return;
				}
				
				//++将xrayMachine转换为ScreenPos
				Vector3 htempObjPos = GetUIToScreenPos(mUICamera , transform.position);
				//++进行arRay3d线碰撞
				GameObject hARectTarget = GetMainCameraScreenRay(htempObjPos);
					
				//++碰撞检测成功
				if(hARectTarget != null)
				{
					//++获取3dObj信息
					GameHospitalSickDatas hGameHospitalSickInfo = hARectTarget.transform.GetComponent<GameHospitalSickDatas>();
					//++判断是否成功
					if(hGameHospitalSickInfo != null && hGameHospitalSickInfo.mSickType == GameHospitalSickType.XRayCheck)
					{
						//++状态改变为碰撞检测成功
						mSelfStatusIndex = 2;
	
						//++停止X光机声音
						mHospitalController.StopEffectAudio();
						//++启动处理自动播放完成动画
						StartCoroutine(XRayCompleteProgress());
					}
				}
			}
			break;
		}
	}


	//------------------------------------- 私有方法-------------------------------------------
	/// <summary>
	/// 开始拖动的方法
	/// </summary>
	/// <param name="pObj">P object.</param>
	private void OnDragStartItem(GameObject pObj)
	{
		// Drag start and drag end both funnel into OnPressItem, so press and release logic sits in
		// one place.
		OnPressItem(pObj,true);
	}

	/// <summary>
	/// 结束拖动的方法
	/// </summary>
	/// <param name="pObj">P object.</param>
	private void OnDragEndItem(GameObject pObj)
	{
		OnPressItem(pObj,false);
	}

	/// <summary>
	/// 执行提示项按钮的拖动
	/// </summary>
	/// <param name="pObj">P object.</param>
	/// <param name="pIsDown">If set to <c>true</c> p is down.</param>
	private void OnPressItem(GameObject pObj , bool pIsDown)
	{
		if(pIsDown)
		{
			mHospitalController.PlayEffectAudio(GameAudioClipType.Hospital_TapToolAudio, false, true, 1f);
			
			//++物体处于拖动状态中
			mIsDragEnd = false;
			// The collider stays off for the whole drag. ResumeTargetSpriteName,
			// XRayCompleteProgress or the reset branches switch it back on after the release.
			GetComponent<Collider>().enabled = false;
			//++记录步骤
			if(!mIsToolComplete)
			{
				// Only an unfinished tool registers itself as the current mission step with the
				// scene manager.
				mHospitalController.SetCurMessionStep(selfMessionType);
			}
			
			//++记录当前坐标
			mCurScreenPos = Input.mousePosition;
			//++记录目标坐标
			mTargetPos = transform.position;
			//++进行uidepth的显示
			selfChangeUIDepth.ChangeUIDepth(true);
			//++显示屏蔽按钮显示
			mHospitalController.SetHospitalShieldActive(true);
			//++设置拖动状态
			mUIDragDirection = UIDragDirection.None;
			//++拖动时候放大缩小.
			transform.localScale = onDragedScale;
			//++旋转缩小
			transform.localEulerAngles = onDragedEular;
		}
		else
		{
			//--恢复坐标
			switch(mSelfStatusIndex)
			{
			// In status 2 this case is skipped, and the wait loop in XRayCompleteProgress finishes
			// the reset once mIsDragEnd becomes true.
			case 0:
				transform.localScale = onNormalScale;
				//-- 放大缩小
				transform.localEulerAngles = onNormalEular;
				
				//++停止X光机声音
				mHospitalController.StopEffectAudio();
				// Hides the machine and returns the tool to recordPos. It restores the collider
				// and depth only if no new drag has begun meanwhile.
				StartCoroutine(ResumeTargetSpriteName());
				break;
			}

			//++物体处于拖动结束状态中
			mIsDragEnd = true;
			//++判断是否完成任务
			if(mIsToolComplete || mIsNeedResume)
			{
				// After completion, or after ResumeXRayController ran mid-drag, the release fully
				// resets the tool and consumes mIsNeedResume.
				mIsShouldShowTip = false;
				GetComponent<Collider>().enabled = true;
				//++取消目标器械
				mHospitalController.SetHospitalShieldActive(false);
				mSelfStatusIndex = 0;
				mIsCanMove = true;
				mIsNeedResume = false;
			}
		}
	}

	/// <summary>
	/// 执行拖动项按钮的移动
	/// </summary>
	private void OnDragItemUpdate(GameObject pObj , Vector2 pDelta)
	{
		//--记录拖动位置
		Vector3 htempCurrentPos = new Vector3(UICamera.currentTouch.pos.x,UICamera.currentTouch.pos.y,0);
		//++获取目标Ui坐标
		mTargetPos = GetScreenToUIWorldPos(htempCurrentPos);
	}

	/// <summary>
	/// 复原目标精灵图片的名字
	/// </summary>
	private IEnumerator ResumeTargetSpriteName()
	{
		//++恢复提示
		if(mIsShouldShowTip)
		{
			mIsShouldShowTip = false;
		}
		
		//++判断X光机是否正在活动
		if(mIsXRayMachineWork)
		{
			// Only when the machine was shown: hide it, set the bone panel's clip offset to
			// (0,500), move the tool home and pop the tip effect back in over 0.3 s.
			mIsXRayMachineWork = false;
			//++隐藏X光机
			targetXRayMachineObj.SetActive(false);
			targetXRayBonePanel.clipOffset = new Vector2(0,500);
			transform.localPosition = recordPos;
			//++显示提示特效
			targetEffectUISprite.alpha = 1;
			iTween.ScaleFrom(targetEffectUISprite.gameObject, iTween.Hash("scale", (Vector3.one * 0.01f), "time", 0.3f, "easetype",
																			  iTween.EaseType.easeOutBack));
			// Waits for the 0.3 s pop tween to end before input is restored.
			yield return new WaitForSeconds(0.3f);
		}
		
		// If a new press arrives during this wait, mIsDragEnd becomes false and the restore below
		// is skipped.
		yield return new WaitForEndOfFrame();
		
		//++恢复碰撞体
		if(mIsDragEnd)
		{
			GetComponent<Collider>().enabled = true;
			//++进行uidepth的恢复还原
			selfChangeUIDepth.ChangeUIDepth(false);
			//++取消目标器械
			mHospitalController.SetHospitalShieldActive(false);
			//++设置拖动状态
			mUIDragDirection = UIDragDirection.None;
		}
	}

	/// <summary>
	/// 开始X光机的运行
	/// </summary>
	private void SetXRayMachine(bool pIsShow = true)
	{
		// With pIsShow false only the clip offset changes, to (1000,1000), and the machine is not
		// moved. XRayCompleteProgress uses this after hiding the machine.
		if(!pIsShow)
		{
			targetXRayBonePanel.clipOffset = Vector2.one * 1000;
			return;
		}
		
		//--设置x光机位置
		targetXRayMachineObj.transform.position = transform.position;
		//--改变x光机位置
		Vector2 htempClipOffset = new Vector2(targetXRayMachineObj.transform.localPosition.x,
		                                      targetXRayMachineObj.transform.localPosition.y);
		// The machine is first placed at the tool's world position, and its local x and y then
		// become the clip offset. For example, a machine at local (120,-40) gives clip offset
		// (120,-40).
		targetXRayBonePanel.clipOffset = htempClipOffset;
	}
	
	/// <summary>
	/// 恢复X光机物体到正常
	/// </summary>
	public void ResumeXRayController()
	{
		// Aborts the X-ray step from outside. It stops the splice-bone flow, then puts the tool
		// and machine back in their start state.
		mHospitalController.StartSpliceBoneProgress(false);
		
		//++隐藏X光机
		mIsXRayMachineWork = false;
		targetXRayMachineObj.SetActive(false);
		targetXRayBonePanel.clipOffset = new Vector2(0,500);

		//--恢复原位
		transform.localPosition = recordPos;
		transform.localScale = onNormalScale;
		//-- 放大缩小
		transform.localEulerAngles = onNormalEular;
		//++显示提示特效
		targetEffectUISprite.alpha = 1;
		// The pop-in tween plays only when a scan had already succeeded, which means status is not
		// 0.
		if(mSelfStatusIndex != 0)
		{
			iTween.ScaleFrom(targetEffectUISprite.gameObject, iTween.Hash("scale", (Vector3.one * 0.01f), "time", 0.3f, "easetype",
		                                                                  iTween.EaseType.easeOutBack));
		}
		
		// If the tool is still held, this flag makes the next release in OnPressItem complete the
		// reset.
		mIsNeedResume = true;
		
		//++恢复碰撞体
		if(mIsDragEnd)
		{
			GetComponent<Collider>().enabled = true;
			//++进行uidepth的恢复还原
			selfChangeUIDepth.ChangeUIDepth(false);
			//++取消目标器械
			if(mIsToolComplete == false)
			{
				// A completed tool leaves the shield as it is.
				mHospitalController.SetHospitalShieldActive(false);
			}
			//++设置拖动状态
			mUIDragDirection = UIDragDirection.None;
			
			//++恢复提示
			mIsShouldShowTip = false;
			mSelfStatusIndex = 0;
		}
	}
	
	/// <summary>
	/// X光机任务完成
	/// </summary>
	private IEnumerator XRayCompleteProgress()
	{
		//++禁止拖动
		mIsCanMove = false;
		//++设置X光机停止
		mIsXRayMachineWork = false;
		
		// mIsCanMove is already false, so the tool is frozen in place before the cure animation
		// starts.
		yield return new WaitForEndOfFrame();

		mHospitalController.PlayCurAnimation(GameCharacterAnimType.Hospital_CureIdle , WrapMode.Loop);
		
		//++播放发现的声音
		//++播放UI动画_小灯光
		//++闪烁物体
		int hFlashNum = 0;
		// Four on/off cycles of 0.1 s each, so the light flashes for about 0.8 s and the find
		// sound replays on every flash.
		while(hFlashNum < 4)
		{
			//++播放发现的声音
			mHospitalController.PlayEffectAudio(GameAudioClipType.Hospital_XRayFindAudio, false, true, 1f);
			targetTipLightObj.SetActive(true);
			yield return new WaitForSeconds(0.1f);
			targetTipLightObj.SetActive(false);
			yield return new WaitForSeconds(0.1f);
			hFlashNum ++;
		}
		
		yield return new WaitForEndOfFrame();
		
		//++开始接骨流程
		mHospitalController.StartSpliceBoneProgress(true);
		
		yield return new WaitForEndOfFrame();
		
		targetXRayMachineObj.SetActive(false);
		// The machine is hidden and the clip offset moved away only after the splice-bone flow has
		// started.
		SetXRayMachine(false);
		
		//++等待拖动结束
		while(!mIsDragEnd)
		{
			// Polls once per frame until the player lets go; only then are dragging and the
			// collider restored.
			yield return new WaitForEndOfFrame();
		}
		
		//++物体归位之后开启拖动
		mIsCanMove = true;
		
		//++恢复碰撞体
		mIsShouldShowTip = false;
		GetComponent<Collider>().enabled = true;
		//++取消目标器械
		mHospitalController.SetHospitalShieldActive(false);
		mSelfStatusIndex = 0;
		mIsCanMove = true;
	}

	/// <summary>
	/// 该任务被关闭了
	/// </summary>
	public IEnumerator XRayMessionCompleteProgress()
	{
		// Runs when the X-ray mission ends. It does the same reset as ResumeXRayController, then
		// plays the completion particle effect, the sound and the bone tween.
		mHospitalController.StartSpliceBoneProgress(false);
		
		//++隐藏X光机
		targetXRayMachineObj.SetActive(false);
		targetXRayBonePanel.clipOffset = new Vector2(0,500);
		
		//--恢复原位
		transform.localPosition = recordPos;
		transform.localScale = onNormalScale;
		//-- 放大缩小
		transform.localEulerAngles = onNormalEular;
		
		//++显示提示特效
		targetEffectUISprite.alpha = 1;
		iTween.ScaleFrom(targetEffectUISprite.gameObject, iTween.Hash("scale", (Vector3.one * 0.01f), "time", 0.3f, "easetype",
																	  iTween.EaseType.easeOutBack));
		
		yield return new WaitForSeconds(0.3f);

		//++进行uidepth的恢复还原
		selfChangeUIDepth.ChangeUIDepth(false);
		
		//++播放任务完成特效
		mHospitalController.PlayTaskCompleteParticleEffect(transform.position, false);
		//++播放任务完成声音
		mHospitalController.PlayEffectAudio(GameAudioClipType.Hospital_MessionCompleteAudio, false, true, 1f);
		//++播放骨头残骸动画
		selfUIPlayTween.Play(true);
		
		//++恢复和隐藏碰撞体
		if(mIsDragEnd)
		{
			// Restored here only if the tool is not being held. Otherwise the release in
			// OnPressItem restores them, because mIsToolComplete is set below.
			GetComponent<Collider>().enabled = true;
			mSelfStatusIndex = 0;
			mIsCanMove = true;
			mIsShouldShowTip = false;
		}

		//++锁定当前状态,记录完成
		mIsToolComplete = true;

		//++记录次级任务完成次数+1
		mHospitalController.secondPageMessionFinishedNum ++;
		//++记录当前任务步骤
		mHospitalController.SetCurMessionStep(GameHospitalMessionType.None);
		
		//--设置获得游戏信息
		mHospitalController.GetMessionCompleteMessage(GameHospitalMessionType.XRayMession);
	}
	
	/// <summary>
	/// 当前状态索引
	/// </summary>
	public int mSelfStatusIndex {get;set;}
	/// <summary>
	/// 是否已显示X光机
	/// </summary>
	private bool mIsShouldShowTip {get;set;}

	// 将UI坐标转换成屏幕坐标
	private Vector3 GetUIToScreenPos(Camera pCamera , Vector3 pPos)
	{	
		//--将UI坐标转换为屏幕坐标
		return pCamera.WorldToScreenPoint(pPos);
	}
	
	/// <summary>
	/// 获取主摄像头进行ARay射线的路线,进行碰撞检测
	/// </summary>
	/// <param name="pScreenPos">P screen position.</param>
	private GameObject GetMainCameraScreenRay(Vector3 pScreenPos)
	{
		//---获取射线
		Ray hARay = mMainCamera.ScreenPointToRay(pScreenPos);
		//++定义碰撞物体数据
		RaycastHit hRaycaseHit;
		
		
		// Casts with unlimited range and returns the first collider hit, or null; Update then
		// checks that object for GameHospitalSickDatas.
		if(Physics.Raycast(hARay , out hRaycaseHit, Mathf.Infinity))
		{
			return hRaycaseHit.transform.gameObject;
		}
		else
		{
			return null;
		}
	}

    /// <summary>
    ///  将屏幕坐标转化为uicamera坐标系下的世界坐标
    /// </summary>
    /// <param name="pPos">P position.</param>
    private Vector3 GetScreenToUIWorldPos(Vector3 pPos)
    {
		//--将屏幕坐标转换为UI坐标
        // Update assigns this result straight to the tool's world position, so the tool sits under
        // the touch point in the UI camera's space.
        return mUICamera.ScreenToWorldPoint(pPos);
    }

}
