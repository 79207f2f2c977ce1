/// <summary>
/// 洗澡小游戏. 工具控制.
/// </summary>
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Attached to each draggable shower tool. A drag start enlarges and rotates the tool. While it is
/// dragged, Update makes it follow the pointer in UI space. For each tool type, Update then
/// projects a tool-specific local point through the main camera into the 3D scene and looks for a
/// GameShowerColliderData. Hits drive animations, sounds and progress on the shared scene manager.
/// When the manager's progress reaches this tool's target, a completion coroutine resets the tool
/// and may move the tool page or start the end flow.
/// </summary>
public class GameShowerToolController : MonoBehaviour
{
	/// <summary>
	/// Assigned in Start only if the shared instance already exists. Every handler later calls it
	/// without a check, so the scene manager's shared instance has to be set before this
	/// component's Start runs.
	/// </summary>
	private GameShowerSceneManager mShowerController;	// 主控制器.
	/// <summary>
	/// Reset to None at each drag start. It becomes Horizontal once the pointer has moved far
	/// enough, and only then does Update move the tool and run the per-tool raycasts.
	/// </summary>
	private UIDragDirection mUIDragDirection;			// 拖拽方向.

	#region - 工具类型参数设置 -

	// 工具类型. 立即为内定.
	public ShowerToolType selfToolType;

	// 拖拽偏移值. 只在拖拽状态下计算.
	public float mDragHorAngle = 60f;
	
	// 鼠标按键是否结束状态.
	private bool mIsDragEnd = true;

	// 鼠标控制限制. 在动画播放中或者是完成步骤的时候暂时关闭.
	private bool mIsCanMove = true;

	// 移动控制目标位置.
	private Vector3 mTargetPos = Vector3.zero;

	// 根据相机设置的坐标偏移. 用X轴旋转.
	// 工具箱旋转角度
	public Vector3 onNormalScale;
	/// <summary>
	/// Applied at drag start. onNormalScale is restored on release and in ResetButtons.
	/// </summary>
	public Vector3 onDragedScale;
	/// <summary>
	/// Start overwrites this with the child sprite's current name, so any value set in the
	/// inspector is replaced. The captured name is restored on release and on completion, unless it
	/// is empty.
	/// </summary>
	public string onNormalSpriteName;
	/// <summary>
	/// An empty value leaves the sprite unchanged. Only the Nozzle start block switches to this
	/// sprite.
	/// </summary>
	public string onDragedSpriteName;
	/// <summary>
	/// Restored on release and in ResetButtons. onDragedEular is applied at drag start, and the
	/// Blower start block applies it again.
	/// </summary>
	public Vector3 onNormalEular;
	public Vector3 onDragedEular;
	/// <summary>
	/// Applied after the tool snaps to the pointer. Because it goes through TransformPoint, it is
	/// scaled and rotated by the tool's own transform rather than added in world units. With zero,
	/// the tool stays centred on the pointer.
	/// </summary>
	public Vector3 mOffSetPos = Vector3.zero;

	//主场景摄像机
	private Camera mMainCamera;

	//UI摄像机
	private Camera mUICamera;
	
	//记录原始坐标
	private Vector3 recordPos;

	//设置需要改变的UIDepth
	private GameHospitalChangeUIDepth selfChangeUIDepth;

	//拖动组件
	private UIDragScrollView selfDragScrollView;

	//目标子对象的图片
	public UISprite targetChildSprite;

	//直接子对象的粒子效果
	private ParticleSystem selfChildParticle;

	//任务完成后的UIPlaytween
	private UIPlayTween selfUIPlayTween;

	// 用于设置动画播放标记.
	private float mAnimDuration;

	// 控制特效音效.
	private float mEffectDuration;

	// 完成任务状态.
	private bool mIsToolComplete = false;

	// 当前触碰位置.
	private Vector3 mCurScreenPos;
	#endregion
	
	/// <summary>
	/// Caches sibling, child and parent components, records the rest position and wires the NGUI
	/// drag callbacks. targetChildSprite has to be assigned, because its name is read here.
	/// </summary>
	private void Start ()
	{
		if (GameShowerSceneManager.SharedShowerController != null) {
			mShowerController = GameShowerSceneManager.SharedShowerController;
		}

		// Local rest position that the release branch tweens back to. It is local because that
		// iTween call passes islocal true.
		recordPos = transform.localPosition;

		selfChangeUIDepth = transform.GetComponent<GameHospitalChangeUIDepth> ();

		selfDragScrollView = transform.GetComponent<UIDragScrollView>();

		selfChildParticle = transform.GetComponentInChildren<ParticleSystem> ();

		selfUIPlayTween = transform.GetComponentInChildren<UIPlayTween> ();

		// Status 0 is the idle state. The per-tool logic in Update and the release branch both key
		// on it.
		mSelfStatusIndex = 0;

		onNormalSpriteName = targetChildSprite.spriteName;

		mMainCamera = Camera.main;

		// The first Camera on this object or its ancestors. It is used for both directions of
		// conversion, UI-to-screen in Update and screen-to-UI in OnDragItemUpdate, so the tool has
		// to sit under a camera.
		mUICamera = transform.GetComponentInParent<Camera> ();
		
		#region - 事件监听 -

		// These are plain assignments rather than +=, so they replace any drag delegates already
		// set on this object's listener.
		UIEventListener.Get (gameObject).onDragStart = OnDragStartItem;
		UIEventListener.Get (gameObject).onDragEnd = OnDragEndItem;
		UIEventListener.Get (gameObject).onDrag = OnDragItemUpdate;

		#endregion		
	}

	/// <summary>
	/// Runs only while the tool is movable and being dragged. It first waits for real pointer
	/// movement, then each frame moves the tool and runs the block for selfToolType.
	/// </summary>
	private void Update ()
	{
		if (mIsCanMove == false) {return;}

		// 防止鼠标松开后. 工具依然跟随
		if (mIsDragEnd == true) {return;}		

		switch (mUIDragDirection) {
		case UIDragDirection.None:
			// The reference point is the pointer position recorded at drag start.
			Vector3 tMoveV3 = Input.mousePosition - mCurScreenPos;
			float sm = Vector3.SqrMagnitude (tMoveV3);

			// 如果距离没有大于误差值.
			if (sm < 1.0f) {
				return;
			}
			// The switch happens once per drag and lasts until the next drag start sets None
			// again.
			mUIDragDirection = UIDragDirection.Horizontal;

            //判断条件，是不是任务工具，不是则播放提示
            if(selfToolType != ShowerToolType.Shower_MessionComb && selfToolType != ShowerToolType.Shower_MessionBrush){
					// Every tool type except Comb and Brush starts the tools tip coroutine here.
					// Those two start their own arrow tip in their start blocks below.
					StartCoroutine(mShowerController.ShowerToolsTipData.StartTipEffect());

			}

			break;
		case UIDragDirection.Horizontal:

			#region - 移动逻辑 -

			// The tool is first placed exactly at the pointer's UI world position. The next line
			// then shifts it by mOffSetPos in its own local space.
			transform.position = mTargetPos;
			transform.position = transform.TransformPoint(mOffSetPos);
				
			#endregion
			
			// Every case below does its work only while the status is 0. After AllToolMessage sets
			// status 2, the tool still follows the pointer but no longer hits, animates or adds
			// progress.
			switch (selfToolType) {
				case ShowerToolType.Shower_MessionComb:
					if (mSelfStatusIndex == 0)
					{
					
						// 起播开头动画
						if(mIsShouldShowTip == false){
						
								StartCoroutine(mShowerController.ShowerTipArrawEffect(false));

							// mIsShouldShowTip marks that the start effects for this drag have
							// already run. The release branch clears it and undoes them, so the
							// next drag plays them again.
							mIsShouldShowTip = true;
							mShowerController.PlayCurAnimation(GameCharacterAnimType.Shower_StartSecond,WrapMode.Once);
							mShowerController.SetCurMessionStep(selfToolType);
					
						}
						
						// 改成世界向量转屏幕坐标.
						Vector3 worldV3 = transform.TransformPoint (new Vector3 (-30, -19, 0f));
						// The local point is the tool's working tip. It is turned into a UI world
						// position, then into screen pixels by the UI camera, so the main camera
						// can cast a ray from the same pixel into the 3D scene.
						Vector3 v3 = GetUIToScreenPos (mUICamera, worldV3);
						
						Ray ray = mMainCamera.ScreenPointToRay (v3);
						RaycastHit hit;
						
						// The layer mask argument limits which colliders this ray can report.
						if (Physics.Raycast (ray, out hit,float.PositiveInfinity,1)) {
						
							GameShowerColliderData cData = hit.transform.GetComponent<GameShowerColliderData>();

							if(cData != null){

								if(cData.selfShowerColliderType == ShowerColliderType.LeafType){
									
										
										// Cooldown: the animation restarts at most once every
										// 0.967 s while leaves keep being hit.
										if(mAnimDuration < Time.time)
										{
											mAnimDuration = Time.time + 0.967f;
											
											mShowerController.PlayCurAnimation(GameCharacterAnimType.Shower_UpdateSecond, WrapMode.Once);
										}
										
										// In practice this plays once per leaf. GetHitDataMessage
										// below changes the collider's type to None, so the same
										// leaf no longer matches LeafType on the next frame.
										mShowerController.PlayEffectAudio(GameAudioClipType.Shower_BrushDropAudio, false, true, 0.8f);
									
									GetHitDataMessage(cData, hit.normal, hit.point);

								}else if(cData.selfShowerColliderType == ShowerColliderType.Body){

									// The move sound is held off until the previous clip's length
									// has passed, so it does not restart every frame. For this
									// tool, Body hits only play sound and add no progress.
									if(mEffectDuration < Time.time)
									{
										mEffectDuration = Time.time + mShowerController.GetEffectAudioLength(GameAudioClipType.Shower_BrushMoveAudio);
									
										mShowerController.PlayEffectAudio(GameAudioClipType.Shower_BrushMoveAudio, false, true);
									}
								
								}
							
							}
							
							
							

							
						}
						
					
					}					
					break;				
				// Unlike the other tools, this raycast passes no layer mask.
				case ShowerToolType.Shower_MessionShampoo:		
					if (mSelfStatusIndex == 0)
					{
					
						// 起播开头动画
						if(mIsShouldShowTip == false){
						
							mIsShouldShowTip = true;
							// playLoopAnimIndex is chosen at random (0 or 1) at drag start. It
							// picks the First or Second animation set for the whole drag.
							if(mShowerController.playLoopAnimIndex == 0){
								mShowerController.PlayCurAnimation(GameCharacterAnimType.Shower_StartFirst, WrapMode.Once);
							}else{
								mShowerController.PlayCurAnimation(GameCharacterAnimType.Shower_StartSecond, WrapMode.Once);
							}
						
							mShowerController.SetCurMessionStep(selfToolType);
					
						}

						// 改成世界坐标转屏幕坐标.
						Vector3 worldV3 = transform.TransformPoint(Vector3.zero);
						Vector3 v3 = GetUIToScreenPos (mUICamera, worldV3);
						
						Ray ray = mMainCamera.ScreenPointToRay (v3);
						RaycastHit hit;
						
						if (Physics.Raycast (ray, out hit)) {
						
							GameShowerColliderData cData = hit.transform.GetComponent<GameShowerColliderData>();
						
							if(cData != null){
								
								if(cData.selfShowerColliderType == ShowerColliderType.Body){
									
									if(mShowerController.playLoopAnimIndex == 0){
										
										if(mAnimDuration < Time.time)
										{
											mAnimDuration = Time.time + 0.933f;
											
											mShowerController.PlayCurAnimation(GameCharacterAnimType.Shower_UpdateFirst,WrapMode.Once);
										}
										
									}else{
										
										if(mAnimDuration < Time.time)
										{
											mAnimDuration = Time.time + 0.967f;
											
											mShowerController.PlayCurAnimation(GameCharacterAnimType.Shower_UpdateSecond, WrapMode.Once);
										}
										
									}
									
									if(mEffectDuration < Time.time)
									{
										mEffectDuration = Time.time + mShowerController.GetEffectAudioLength(GameAudioClipType.Shower_ShampooMoveAudio);
									
										mShowerController.PlayEffectAudio(GameAudioClipType.Shower_ShampooMoveAudio, false, true);
									}
									
									// Only Body hits reach here, so GetHitDataMessage takes its
									// Body case and reports the hit normal and point.
									GetHitDataMessage(cData, hit.normal, hit.point);
								}
							}

						}
						
					}					
					break;
				// The nozzle works through a sphere cast and uses GetCollideMessage, which sends
				// no hit point.
				case ShowerToolType.Shower_MessionNozzle:				
					if (mSelfStatusIndex == 0)
					{
					
						// 起播开头动画
						if(mIsShouldShowTip == false){
							
							// The dragged sprite is swapped in only if a name is configured.
							// MakePixelPerfect resizes the sprite to match the new image.
							if(onDragedSpriteName != string.Empty){
								targetChildSprite.spriteName = onDragedSpriteName;
								targetChildSprite.MakePixelPerfect();
							}
												
							mIsShouldShowTip = true;
							
							// The Nozzle needs a child ParticleSystem here, because this call has
							// no null check.
							selfChildParticle.Play();
						
							if(mShowerController.playLoopAnimIndex == 0){
								mShowerController.PlayCurAnimation(GameCharacterAnimType.Shower_StartFirst, WrapMode.Once);
							}else{
								mShowerController.PlayCurAnimation(GameCharacterAnimType.Shower_StartSecond, WrapMode.Once);
							}
							
							mShowerController.SetCurMessionStep(selfToolType);
							
							mShowerController.PlayEffectAudio(GameAudioClipType.Shower_NozzleWorkAudio,true);
							
						}

						// Clamps local y to [-400, 340] after the follow step. For example, a
						// pointer position giving y = 500 leaves the tool pinned at 340.
						Vector3 v3 = transform.localPosition;
						v3.y = Mathf.Clamp(v3.y,-400f,340f);
						transform.localPosition = v3;

						Vector3 worldV3 = transform.TransformPoint (new Vector3 (-135f, -140f, 0f));
						Vector3 screenV3 = GetUIToScreenPos (mUICamera, worldV3);

						Ray ray = mMainCamera.ScreenPointToRay (screenV3);
						RaycastHit hit;
					
						// A 0.1-radius sphere cast lets the spray register near a collider edge
						// where a thin ray could miss.
						if (Physics.SphereCast (ray,0.1f, out hit,float.PositiveInfinity,-8193)) {
						
							GameShowerColliderData cData = hit.transform.GetComponent<GameShowerColliderData>();
							
							if(cData != null){
								
								if(cData.selfShowerColliderType == ShowerColliderType.Body){
									
									if(mEffectDuration < Time.time)
									{
										// The shake effect repeats at most once every 2.033 s
										// while the body is being hit.
										mEffectDuration = Time.time + 2.033f;
										
										mShowerController.PlayShakeWaterEffect();
									}
									
									if(mShowerController.playLoopAnimIndex == 0){
										
										if(mAnimDuration < Time.time)
										{
											mAnimDuration = Time.time + 0.933f;
											
											mShowerController.PlayCurAnimation(GameCharacterAnimType.Shower_UpdateFirst,WrapMode.Once);
										}
										
									}else{
										
										if(mAnimDuration < Time.time)
										{
											mAnimDuration = Time.time + 0.967f;
											
											mShowerController.PlayCurAnimation(GameCharacterAnimType.Shower_UpdateSecond, WrapMode.Once);
										}
										
									}
									
									// Each frame with a Body hit reports once, so progress can
									// advance every frame the spray stays on the body.
									GetCollideMessage(cData);
								}
																
							}
							
						}
						
					}					
					break;
				case ShowerToolType.Shower_MessionTowel:						 
					if (mSelfStatusIndex == 0)
					{
					
						// 起播开头动画
						if(mIsShouldShowTip == false){
						
							mIsShouldShowTip = true;
							if(mShowerController.playLoopAnimIndex == 0){
								mShowerController.PlayCurAnimation(GameCharacterAnimType.Shower_StartFirst, WrapMode.Once);
							}else{
								mShowerController.PlayCurAnimation(GameCharacterAnimType.Shower_StartSecond, WrapMode.Once);
							}
							mShowerController.SetCurMessionStep(selfToolType);
					
						}

						// 改成世界坐标转屏幕坐标.
						Vector3 worldV3 = transform.TransformPoint(Vector3.zero);
						Vector3 v3 = GetUIToScreenPos (mUICamera, worldV3);

						Ray ray = mMainCamera.ScreenPointToRay (v3);
						RaycastHit hit;

						if (Physics.Raycast (ray, out hit,float.PositiveInfinity,-8193)) {
						
							GameShowerColliderData cData = hit.transform.GetComponent<GameShowerColliderData>();
							
							if(cData != null){
										
								if(cData.selfShowerColliderType == ShowerColliderType.Body){									
									
									if(mShowerController.playLoopAnimIndex == 0){
										
										if(mAnimDuration < Time.time)
										{
											mAnimDuration = Time.time + 0.933f;
											
											mShowerController.PlayCurAnimation(GameCharacterAnimType.Shower_UpdateFirst,WrapMode.Once);
										}

									}else{
										
										if(mAnimDuration < Time.time)
										{
											mAnimDuration = Time.time + 0.967f;
											
											mShowerController.PlayCurAnimation(GameCharacterAnimType.Shower_UpdateSecond, WrapMode.Once);
										}
										
									}
									if(mEffectDuration < Time.time)
									{
										mEffectDuration = Time.time + mShowerController.GetEffectAudioLength(GameAudioClipType.Shower_TowelWorkAudio);
									
										mShowerController.PlayEffectAudio(GameAudioClipType.Shower_TowelWorkAudio, false, true);
									}
									
									GetCollideMessage(cData);
								}
																
							}
							
						}
						
					}					
					break;
				// The Blower skips the start and update animation variants. It only sets the
				// dragged rotation, starts its particle and plays its work sound.
				case ShowerToolType.Shower_MessionBlower:					
					if (mSelfStatusIndex == 0)
					{
					
						// 起播开头动画
						if(mIsShouldShowTip == false){
	
							// This repeats the rotation already applied by the drag-start branch
							// of OnPressItem.
							transform.localEulerAngles = onDragedEular;

							mIsShouldShowTip = true;
						
							selfChildParticle.Play();
							
							mShowerController.SetCurMessionStep(selfToolType);
							
							mShowerController.PlayEffectAudio(GameAudioClipType.Shower_BlowerWorkAudio,true);
							
						}

						// 改成世界坐标转屏幕坐标.
						Vector3 worldV3 = transform.TransformPoint (new Vector3 (-120f, -18f, 0f));
						Vector3 screenV3 = GetUIToScreenPos (mUICamera, worldV3);
						
						Ray ray = mMainCamera.ScreenPointToRay (screenV3);
						RaycastHit hit;
						
						// The radius of 0.01 is much smaller than the nozzle's 0.1, so hits have
						// to be nearly under the tip point.
						if (Physics.SphereCast (ray,0.01f,out hit,float.PositiveInfinity,-8193)) {
						
							GameShowerColliderData cData = hit.transform.GetComponent<GameShowerColliderData>();
							
							if(cData != null){
								
								if(cData.selfShowerColliderType == ShowerColliderType.Body){
									
									if(mAnimDuration < Time.time)
									{
										// The Blower animation restarts at most every 1.5 s.
										mAnimDuration = Time.time + 1.5f;
										
										mShowerController.PlayCurAnimation(GameCharacterAnimType.Shower_Blower,WrapMode.Once);
									}
																		
									GetCollideMessage(cData);
								}
																
							}
							
						}
						
					}					
					break;
				// The Brush targets Hair colliders. Like the Comb's leaves, each hair is used
				// once, because GetHitDataMessage sets its type to None.
				case ShowerToolType.Shower_MessionBrush:		
					if (mSelfStatusIndex == 0)
					{
					
						// 起播开头动画
						if(mIsShouldShowTip == false){
						
								StartCoroutine(mShowerController.ShowerTipArrawEffect(true));
							
							mIsShouldShowTip = true;
							if(mShowerController.playLoopAnimIndex == 0){
								mShowerController.PlayCurAnimation(GameCharacterAnimType.Shower_StartFirst, WrapMode.Once);
							}else{
								mShowerController.PlayCurAnimation(GameCharacterAnimType.Shower_StartSecond, WrapMode.Once);
							}

							mShowerController.SetCurMessionStep(selfToolType);
					
						}

						// 改成世界坐标转屏幕坐标.
						Vector3 worldV3 = transform.TransformPoint (new Vector3 (-40, 0f, 0f));
						Vector3 v3 = GetUIToScreenPos (mUICamera, worldV3);

						Ray ray = mMainCamera.ScreenPointToRay (v3);
						RaycastHit hit;

						if (Physics.Raycast (ray, out hit,float.PositiveInfinity,1)) {
						
							GameShowerColliderData cData = hit.transform.GetComponent<GameShowerColliderData>();
							
							if(cData != null){
									
								// Only Hair hits animate and report progress. Body hits below only
								// play a throttled move sound.
								if(cData.selfShowerColliderType == ShowerColliderType.Hair){
									
										
										if(mShowerController.playLoopAnimIndex == 0){
											
											if(mAnimDuration < Time.time)
											{
												mAnimDuration = Time.time + 0.933f;
												
												mShowerController.PlayCurAnimation(GameCharacterAnimType.Shower_UpdateFirst,WrapMode.Once);
											}

										}else{
											
											if(mAnimDuration < Time.time)
											{
												mAnimDuration = Time.time + 0.967f;
												
												mShowerController.PlayCurAnimation(GameCharacterAnimType.Shower_UpdateSecond, WrapMode.Once);
											}
											
										}
										
										mShowerController.PlayEffectAudio(GameAudioClipType.Shower_BrushDropAudio, false, true, 0.8f);

									
									GetHitDataMessage(cData, hit.normal, hit.point);

								
								}else if(cData.selfShowerColliderType == ShowerColliderType.Body){
									
									if(mEffectDuration < Time.time)
									{
										mEffectDuration = Time.time + mShowerController.GetEffectAudioLength(GameAudioClipType.Shower_BrushMoveAudio);
									
										mShowerController.PlayEffectAudio(GameAudioClipType.Shower_BrushMoveAudio, false, true);
									}
									
								}

							}

						}					
					}					
					break;
				// The Flour tool uses a child particle burst in place of a looping effect.
				case ShowerToolType.Shower_MessionFlour:										
					if (mSelfStatusIndex == 0)
					{
					
						// 起播开头动画
						if(mIsShouldShowTip == false){
						
							mIsShouldShowTip = true;
							if(mShowerController.playLoopAnimIndex == 0){
								mShowerController.PlayCurAnimation(GameCharacterAnimType.Shower_StartFirst, WrapMode.Once);
							}else{
								mShowerController.PlayCurAnimation(GameCharacterAnimType.Shower_StartSecond, WrapMode.Once);
							}

							mShowerController.SetCurMessionStep(selfToolType);
					
						}

						// 改成世界坐标转屏幕坐标.
						Vector3 worldV3 = transform.TransformPoint (new Vector3 (-25, 0f, 0f));
						Vector3 v3 = GetUIToScreenPos (mUICamera, worldV3);

						Ray ray = mMainCamera.ScreenPointToRay (v3);
						RaycastHit hit;

						if (Physics.Raycast (ray, out hit,float.PositiveInfinity,-8193)) {
						
							GameShowerColliderData cData = hit.transform.GetComponent<GameShowerColliderData>();
							
							if(cData != null){
									
								if(cData.selfShowerColliderType == ShowerColliderType.Body){										
									
									if(mShowerController.playLoopAnimIndex == 0){
										
										if(mAnimDuration < Time.time)
										{
											mAnimDuration = Time.time + 0.933f;
											
											mShowerController.PlayCurAnimation(GameCharacterAnimType.Shower_UpdateFirst,WrapMode.Once);
										}

									}else{
										
										if(mAnimDuration < Time.time)
										{
											mAnimDuration = Time.time + 0.967f;
											
											mShowerController.PlayCurAnimation(GameCharacterAnimType.Shower_UpdateSecond, WrapMode.Once);
										}
										
									}
									
									if(mEffectDuration < Time.time)
									{
										// The next burst and sound wait a random 0.4 to 0.7 s, so
										// bursts stay irregular while the tool stays on the body.
										mEffectDuration = Time.time + Random.Range(0.4f,0.7f);
										
										selfChildParticle.Play();
										
										mShowerController.PlayEffectAudio(GameAudioClipType.Shower_FlourWorkAudio, false, true);
									}
								
									GetHitDataMessage(cData, hit.normal, hit.point);
								}
								
							}

						}					
					}					
					break;
				// Same as the Flour tool, apart from the sampling point, the sound and a 0.5 to
				// 0.8 s burst interval.
				case ShowerToolType.Shower_MessionPerfume:										
					if (mSelfStatusIndex == 0)
					{
						
						// 起播开头动画
						if(mIsShouldShowTip == false){
							
							mIsShouldShowTip = true;
							if(mShowerController.playLoopAnimIndex == 0){
								mShowerController.PlayCurAnimation(GameCharacterAnimType.Shower_StartFirst, WrapMode.Once);
							}else{
								mShowerController.PlayCurAnimation(GameCharacterAnimType.Shower_StartSecond, WrapMode.Once);
							}
							
							mShowerController.SetCurMessionStep(selfToolType);
							
						}

						// 改成世界坐标转屏幕坐标.
						Vector3 worldV3 = transform.TransformPoint (new Vector3 (-30, 51f, 0f));
						Vector3 v3 = GetUIToScreenPos (mUICamera, worldV3);
						
						Ray ray = mMainCamera.ScreenPointToRay (v3);
						RaycastHit hit;
						
						if (Physics.Raycast (ray, out hit,float.PositiveInfinity,-8193)) {
						
						
							GameShowerColliderData cData = hit.transform.GetComponent<GameShowerColliderData>();
							
							if(cData != null){
														
								if(cData.selfShowerColliderType == ShowerColliderType.Body){										
									
									if(mShowerController.playLoopAnimIndex == 0){
										
										if(mAnimDuration < Time.time)
										{
											mAnimDuration = Time.time + 0.933f;
											
											mShowerController.PlayCurAnimation(GameCharacterAnimType.Shower_UpdateFirst,WrapMode.Once);
										}

									}else{
										
										if(mAnimDuration < Time.time)
										{
											mAnimDuration = Time.time + 0.967f;
											
											mShowerController.PlayCurAnimation(GameCharacterAnimType.Shower_UpdateSecond, WrapMode.Once);
										}
										
									}
									
									if(mEffectDuration < Time.time)
									{
										// Random.Range with float arguments can return any value
										// between the two bounds.
										mEffectDuration = Time.time + Random.Range(0.5f,0.8f);
										
										selfChildParticle.Play();
										
										mShowerController.PlayEffectAudio(GameAudioClipType.Shower_PerfumeWorkAudio, false, true);
									}
									
									GetHitDataMessage(cData, hit.normal, hit.point);
								}
																
							}
							
						}						
					}					
					break;
			}
			
			break;
		}
	}

	#region - 事件监听逻辑 -
	
	/// <summary>
	/// NGUI drag start is handled as a press.
	/// </summary>
	private void OnDragStartItem (GameObject pObj)
	{		
		// Start and end both go through OnPressItem, so the setup and teardown for one drag stay
		// in one place.
		OnPressItem (pObj, true);	
	}
	
	
	private void OnDragEndItem (GameObject pObj)
	{
		OnPressItem (pObj, false);
	}
	
	
	/// <summary>
	/// The down branch enters the drag state. The up branch, depending on status, tweens the tool
	/// home (0) or schedules a completion reset (2), and clears mIsDragEnd. Any other status value
	/// skips both switch cases.
	/// </summary>
	private void OnPressItem (GameObject pObj, bool pIsDown)
	{
		if (pIsDown) {
			
				//播放按下水泡声
				mShowerController.PlayEffectAudio(GameAudioClipType.Shower_TapBubbleAudio, false, true);

			// 先统一设置开始状态.
			mIsDragEnd = false;
			
			// 关闭工具碰撞器.
			this.GetComponent<Collider> ().enabled = false;
			
			// Reports this tool as the current step at once, before any movement passes the
			// threshold.
			mShowerController.SetCurMessionStep(selfToolType);
			
			// The threshold test in Update measures from this pointer position.
			mCurScreenPos = Input.mousePosition;
			
			mTargetPos = transform.position;
			
			//设置拖动道具的显示层级

		selfChangeUIDepth.ChangeUIDepth(true);
			
			// Turned off again by ResumeButton, by ResetButtons, or by the completed-tool branch
			// of the release.
			mShowerController.SetToolShieldActive(true);
			
			// A new drag has to pass the one-pixel threshold again before it moves or raycasts.
			mUIDragDirection = UIDragDirection.None;

			transform.localScale = onDragedScale;

			transform.localEulerAngles = onDragedEular;

				//随机选取动画

			mShowerController.playLoopAnimIndex = Random.Range(0,2);
			
		} else {

			// Only statuses 0 and 2 have cases here.
			switch (mSelfStatusIndex) {
			case 0:

				transform.localScale = onNormalScale;

				transform.localEulerAngles = onNormalEular;

				// Called even when the drag never passed the threshold. The block below runs only
				// if the start effects actually played.
				mShowerController.ShowerToolsTipData.StopTipEffect();

				// Undoes exactly what the per-tool start block did: sprite, step, particles and
				// audio.
				if(mIsShouldShowTip == true){
					mIsShouldShowTip = false;

					mShowerController.StopShowerTipEffect();

						if(onNormalSpriteName != string.Empty){
						targetChildSprite.spriteName = onNormalSpriteName;
						targetChildSprite.MakePixelPerfect();
					}
					
						// GetToolDragEndMessage runs before the current step is set back to None.
						mShowerController.GetToolDragEndMessage(selfToolType);
					
						mShowerController.SetCurMessionStep(ShowerToolType.None);


					// Unlike the Nozzle and Blower start blocks, this stop checks for a missing
					// particle system.
					if(selfChildParticle != null){
						selfChildParticle.Stop();
					}
						
						mShowerController.StopEffectAudio();
				}

					//拖动状态为结束
					//重置坐标

					iTween.MoveTo(gameObject,iTween.Hash("position", recordPos,"islocal", true,"time",0.3f));

					// Fires when the 0.3 s return tween ends, so the collider and depth come back
					// only once the tool is home.
					Invoke("ResumeButton",0.3f);
					break;
			case 2:

				// ResumeFinishedButton clears the status and the tip flag 0.4 s after a release
				// during completion.
				Invoke("ResumeFinishedButton",0.4f);
				break;
			}
			
			// Set after the switch so ResumeButton, when it fires, sees the drag as ended.
			mIsDragEnd = true;

			// mIsToolComplete is never cleared in this class. Once the tool is complete, every
			// later release re-enables the collider and movement right away, without waiting for
			// the delayed resume.
			if(mIsToolComplete == true){
				
				mIsShouldShowTip = false;

				this.GetComponent<Collider> ().enabled = true;
			
					mShowerController.SetToolShieldActive(false);
						
				mSelfStatusIndex = 0;

				mIsCanMove = true;
			
			}

		}
		
	}
	
	
	/// <summary>
	/// The drag delta argument is not used. The absolute touch position is converted to UI world
	/// space and stored, and Update applies it on its next frame.
	/// </summary>
	private void OnDragItemUpdate (GameObject pObj, Vector2 pPos)
	{
		Vector3 v3 = new Vector3 (UICamera.currentTouch.pos.x, UICamera.currentTouch.pos.y, 0f);
		mTargetPos = GetScreenToUIWorldPos (v3);
	}
	#endregion
	
	#region - 点击按键恢复逻辑 -
	
	/// <summary>
	/// Runs 0.3 s after an idle release.
	/// </summary>
	private void ResumeButton ()
	{
		//判断拖动是否为结束状态，并且工具处于未任务完成状态

		if (mIsDragEnd) {

		this.GetComponent<Collider> ().enabled = true;

		//恢复工具的原始显示层级
		selfChangeUIDepth.ChangeUIDepth(false);
					
			mShowerController.SetToolShieldActive(false);
			
			mUIDragDirection = UIDragDirection.None;
				
		}		
	}
	
	/// <summary>
	/// Returns the tool to the idle state after a release during completion. It can run before
	/// ResetButtons has finished.
	/// </summary>
	private void ResumeFinishedButton ()
	{

		mSelfStatusIndex = 0;
		
		mIsShouldShowTip = false;
		
	}
	#endregion
	
	#region - 点击控制逻辑 -		
	
	// 水滴碰撞控制.
	private void GetCollideMessage (GameShowerColliderData pData)
	{
		// Only LeafType gets special handling: it is marked None and dropped. Every call reports
		// progress, whatever the type.
		switch (pData.selfShowerColliderType) {
		case ShowerColliderType.LeafType:
			pData.selfShowerColliderType = ShowerColliderType.None;
			LeafFallEffect (pData.transform);
			break;
		}

		// 直接下移条.
		mShowerController.GetShowerToolMessage (selfToolType, mIsToolComplete);
		// AllToolMessage returns at once once the tool is complete, but the manager message above
		// is still sent with the completion flag.
		AllToolMessage (selfToolType);
	}
	
	// 笔刷碰撞控制.
	private void GetHitDataMessage (GameShowerColliderData pData, Vector3 pHitNormal, Vector3 pHitPoint)
	{
		// Each case reports the hit to the manager with its normal and point, then checks for
		// completion. Any other collider type does nothing.
		switch (pData.selfShowerColliderType) {
		case ShowerColliderType.Body:
			mShowerController.GetShowerToolHitDataMessage (selfToolType, pHitNormal, pHitPoint, mIsToolComplete);
			AllToolMessage (selfToolType);
			break;
		case ShowerColliderType.LeafType:
			// The type is changed before anything else, so this collider matches no case on later
			// frames and cannot be counted twice.
			pData.selfShowerColliderType = ShowerColliderType.None;
			// The arrow tip on this collider is disabled. The second argument is false for leaves
			// and true for hair, matching the arrow effect each tool started.
			mShowerController.DisableTipArraw (pData.gameObject,false);
			LeafFallEffect (pData.transform);
			mShowerController.GetShowerToolHitDataMessage (selfToolType, pHitNormal, pHitPoint, mIsToolComplete);
			AllToolMessage (selfToolType);
			break;
		case ShowerColliderType.Hair:
			pData.selfShowerColliderType = ShowerColliderType.None;
			mShowerController.DisableTipArraw (pData.gameObject,true);
			LeafFallEffect (pData.transform);
			mShowerController.GetShowerToolHitDataMessage (selfToolType, pHitNormal, pHitPoint, mIsToolComplete);
			AllToolMessage (selfToolType);
			break;
		}
	}
	
	// 最后进度处理.
	private void AllToolMessage (ShowerToolType pTargetToolType)
	{
		// 如果已经完成. 不再进行任何的进度累加.
		if (mIsToolComplete) {
			return;
		}

		bool tIsFinished = false;
		
		#region - 计算进度 -
		
		// Comb finishes at exactly 7 leaves and Brush at exactly 5 hairs. Every other tool
		// finishes when its progress value equals 1f exactly, so 0.999f does not count.
		switch (pTargetToolType) {
		case ShowerToolType.Shower_MessionComb:
			if (mShowerController.leafMessionCompleteNum == 7) {
				tIsFinished = true;
				// Comb, Shampoo, Nozzle and Towel count toward the first page. Blower, Brush,
				// Flour and Perfume count toward the second.
				mShowerController.showerToolsFirstPageFinishedNum += 1;
			}
			break;
		case ShowerToolType.Shower_MessionShampoo:
			if (mShowerController.shampooProgressValue == 1f) {
			
				tIsFinished = true;
				mShowerController.showerToolsFirstPageFinishedNum += 1;
			
			}
			break;
		case ShowerToolType.Shower_MessionNozzle:
			if (mShowerController.nozzleProgressValue == 1f) {
			
				tIsFinished = true;
				mShowerController.showerToolsFirstPageFinishedNum += 1;
			
			}
			break;
		case ShowerToolType.Shower_MessionTowel:
			if (mShowerController.towelProgressValue == 1f) {
			
				tIsFinished = true;
				mShowerController.showerToolsFirstPageFinishedNum += 1;
			
			}
			break;
		case ShowerToolType.Shower_MessionBlower:
			if (mShowerController.blowerProgressValue == 1f) {
			
				tIsFinished = true;
				mShowerController.showerToolsSecondPageFinishedNum += 1;
			
			}
			break;
		case ShowerToolType.Shower_MessionBrush:
			
			if (mShowerController.hairMessionCompleteNum == 5) {
				tIsFinished = true;
				mShowerController.showerToolsSecondPageFinishedNum += 1;
			}
			break;
		case ShowerToolType.Shower_MessionFlour:
			if (mShowerController.flourProgressValue == 1f) {
			
				tIsFinished = true;
				mShowerController.showerToolsSecondPageFinishedNum += 1;
			
			}
			break;
		case ShowerToolType.Shower_MessionPerfume:
			if (mShowerController.perfumeProgressValue == 1f) {
			
				tIsFinished = true;
				mShowerController.showerToolsSecondPageFinishedNum += 1;
			
			}
			break;	
		}
		#endregion
		
		#region - 进度完成 -
		if (tIsFinished == true) {
			// Status 2 stops Update's per-tool blocks, so this method is not called again during
			// the 0.3 s or more before mIsToolComplete is set. That prevents double-counting the
			// page totals.
			mSelfStatusIndex = 2;
			StartCoroutine (MessionCompleteProgress (pTargetToolType));
		}		
		#endregion
	}
	
	/// <summary>
	/// Freezes the tool, plays a type-specific reward, waits for ResetButtons to finish, then
	/// clears the current step.
	/// </summary>
	private IEnumerator MessionCompleteProgress (ShowerToolType pTempType)
	{
		// Update stops moving the tool, even if the pointer is still held.
		mIsCanMove = false;
		
		mShowerController.StopEffectAudio();

		switch (pTempType) {
		case ShowerToolType.Shower_MessionComb:
			
			// 单独触发完成动画.
			mShowerController.PlayCurAnimationQueue(GameCharacterAnimType.Shower_SingelCompleteOnce,GameCharacterAnimType.Common_Idle, false);
			
			// 播放桃心.
			mShowerController.PlayShowerCompleteEffect ();

			break;
		case ShowerToolType.Shower_MessionFlour:
			// 播放脸红状态.
			mShowerController.StartCoroutine("FaceRedMaterialChange");
			break;
		}
		
		// Waits one frame end before the reset begins.
		yield return new WaitForEndOfFrame ();
				
		// Waiting on the nested coroutine means the step is cleared only after ResetButtons,
		// including any page switch or end-flow wait, has returned.
		yield return StartCoroutine("ResetButtons");

		

		mShowerController.SetCurMessionStep(ShowerToolType.None);
	}
	
	/// <summary>
	/// Restores the tool's idle look, tweens it home and plays completion effects. It then updates
	/// the overall counters and decides whether to switch the page or end the game.
	/// </summary>
	private IEnumerator ResetButtons ()
	{
		transform.localScale = onNormalScale;

		transform.localEulerAngles = onNormalEular;
		
		if(onNormalSpriteName != string.Empty){
			targetChildSprite.spriteName = onNormalSpriteName;
			targetChildSprite.MakePixelPerfect();
		}

		if(selfChildParticle != null){
			selfChildParticle.Stop();
		}

		mShowerController.GetToolDragEndMessage(selfToolType);

		// This tween targets local (0,0,0) over 0.3 s, not recordPos, with an ease-out curve.
		iTween.MoveTo(gameObject,iTween.Hash("position",Vector3.zero,"islocal",true,"time",0.3f,"easetype",iTween.EaseType.easeOutQuad));

		// Waits as long as the tween, so the effect below plays at the final position.
		yield return new WaitForSeconds(0.3f);

		//恢复工具的原始显示层级

		selfChangeUIDepth.ChangeUIDepth(false);

		//播放完成特效
		
		mShowerController.PlayTaskCompleteParticleEffect(transform.position,false);

		//播放完成音效
		
		mShowerController.PlayEffectAudio(GameAudioClipType.Hospital_MessionCompleteAudio,false,true);

		//播放工具缩小的UIPlaytween
		
		selfUIPlayTween.Play(true);

		// If the pointer is still held, the release branch of OnPressItem does this restoring
		// instead, because mIsToolComplete will be true by then.
		if(mIsDragEnd == true){

		mShowerController.SetToolShieldActive(false);
			
		this.GetComponent<Collider>().enabled = true;
			
		mSelfStatusIndex = 0;
			
		mIsCanMove = true;

		mIsShouldShowTip = false;
			
		}

		mIsToolComplete = true;

		// Counts completed tools across both pages.
		mShowerController.showerAllMessionCompleteNum ++;
		
		mShowerController.GetMessionCompleteMessage(selfToolType);
		
		// Eight tool types count toward the total, so the eighth completion starts the end flow
		// after a 1.66 s pause and skips the page checks.
		if (mShowerController.showerAllMessionCompleteNum == 8) {
			
			yield return new WaitForSeconds(1.66f);
			
			mShowerController.StartCoroutine("SwitchToEndFlowMode");
			yield break;
		}
		
		// Once the first page has 4, every later completion that does not end the game lands here,
		// because this check comes first. The second-page branch below is reached only if the
		// second page finishes while the first page is below 4.
		if (mShowerController.showerToolsFirstPageFinishedNum == 4) {
			// 切换一个掉落的操作.
			mShowerController.MoveToolPage(Vector3.down * 770f);
			yield break;
		}
		
		if (mShowerController.showerToolsSecondPageFinishedNum == 4) {
			// 切换一个掉落的操作.
			mShowerController.MoveToolPage(Vector3.zero);
			yield break;
		}
	}
	
	/// <summary>
	/// Sets the manager's progress field for the given tool back to 0. Comb has no case, because it
	/// counts leaves rather than a progress value.
	/// </summary>
	private void ResetCurToolTypeProgressValue (ShowerToolType pToolType)
	{
		switch (pToolType) {
		case ShowerToolType.Shower_MessionShampoo:
				mShowerController.shampooProgressValue = 0;
			break;
		case ShowerToolType.Shower_MessionNozzle:
				mShowerController.nozzleProgressValue = 0;
			break;
		case ShowerToolType.Shower_MessionTowel:
				mShowerController.towelProgressValue = 0;
			break;
		case ShowerToolType.Shower_MessionBlower:
				mShowerController.blowerProgressValue = 0;
			break;
		case ShowerToolType.Shower_MessionBrush:
			mShowerController.brushProgressValue = 0;
			break;
		case ShowerToolType.Shower_MessionFlour:
				mShowerController.flourProgressValue = 0;
			break;
		case ShowerToolType.Shower_MessionPerfume:
				mShowerController.perfumeProgressValue = 0;
			break;
			
		}
	}
	
	#region - 特效封装 -
	
	private bool selfCompleteStatus{
		get;set;
	}
	
	// 水滴物理掉下来.
	private void LeafFallEffect (Transform pLeafTrans)
	{
		// Detached from its parent so it falls in world space and is no longer moved by the
		// character.
		pLeafTrans.parent = null;
		// A newly added Rigidbody uses gravity by default, so the collider falls after the small
		// forward push below.
		Rigidbody rb = pLeafTrans.gameObject.AddComponent<Rigidbody> ();
		rb.AddForce (pLeafTrans.forward * 0.8f, ForceMode.Impulse);
		
		// Destroyed after 1 s whether or not it has left the screen.
		Destroy (pLeafTrans.gameObject, 1f);
	}
	#endregion

	// 世界转屏幕.
	private Vector3 GetUIToScreenPos (Camera pCamera, Vector3 pPos)
	{
		// Converts a world position seen by the given camera into screen pixels. Update uses it
		// with the UI camera to find the pixel under the tool tip.
		return pCamera.WorldToScreenPoint (pPos);
	}
	
	// 屏幕 -> 世界.
	private GameObject GetMainCameraScreenRay (Vector3 pScreenPos)
	{
		// Casts with no layer mask or distance limit. It returns the first hit object, or null if
		// nothing is hit.
		Ray ray = mMainCamera.ScreenPointToRay (pScreenPos);
		RaycastHit hit;
		if (Physics.Raycast (ray, out hit)) {
			return hit.transform.gameObject;
		}
		return null;
	}
	
	private Vector3 GetScreenToUIWorldPos (Vector3 pPos)
	{
		// Turns touch pixels into UI world space for the follow position. The z of 0 passed in
		// OnDragItemUpdate becomes the distance from the UI camera.
		return mUICamera.ScreenToWorldPoint (pPos);
	}
	#endregion
	
	// 记录当前状态. 0: 待选. 1: 拖拽状态. 2: 完成.
	public int mSelfStatusIndex{
		// Per the comment above, 0 is idle, 1 dragging and 2 complete. In this class only 0 and 2
		// are assigned: 2 by AllToolMessage, and 0 by Start and the various resets.
		get;set;
	}

	private bool mIsShouldShowTip{
		// Set by each per-tool start block on the first Horizontal frame of a drag. It is cleared
		// on release and after completion, so the start effects run once per drag.
		get;set;
	}

	private bool mIsPlayAnim{
		get;set;
	}

}
