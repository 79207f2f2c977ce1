/*
 * Drives one draggable tool button in a hospital mini-game. NGUI drag events, hooked up in Start,
 * go through OnPressItem and OnDragItemUpdate to start and stop a drag and to record where the
 * finger is. Each frame during a drag, Update moves the button there and probes the scene under a
 * fixed local point for a GameHospitalSickDatas of the type its mission expects. A hit goes to
 * MedicalToolsCollideMessage, which updates sprites, alpha values, animations and counters kept on
 * the shared scene manager. Once the mission is done it starts CompleteSelfMessionProgress, which
 * waits for ResetButtons and then reports completion to the manager. mSelfStatusIndex, mIsDragEnd,
 * mIsCanMove and mIsToolComplete are shared by Update, the press handler and the coroutines, and
 * gate what each of them may do.
 */
using System.Collections;
using UnityEngine;

public class GameHospitalButtonController : MonoBehaviour 
{
	private GameHospitalSceneManager mHospitalController;
	private UIDragDirection mUIDragDirection;
	
	public float mDragHorAngle = 60.0f;
	
	/// <summary>
	/// The scale and angle pairs are swapped in on press and restored when the button returns to
	/// its slot or the mission resets it.
	/// </summary>
	public Vector3 onNormalScale;
	public Vector3 onDragedScale;
	public Vector3 onNormalEular;
	public Vector3 onDragedEular;

	public GameHospitalMessionType selfMessionType;
	
	private GameHospitalChangeUIDepth selfChangeUIDepth;
	private GameHospitalTipData selfTipData;
	private UISlider selfUISlider;
	private UIPlayTween selfUIPlayTween;
	private ParticleSystem selfParticel;

	public UISprite targetChangeUISprite;
	
	private Camera mMainCamera;
	private Camera mUICamera;
	
	/// <summary>
	/// True while no drag is running, and Update does nothing then. The coroutines check it after
	/// their waits so they skip restoring the collider and shield if a new drag began in the
	/// meantime.
	/// </summary>
	private bool mIsDragEnd = true;
	
	/// <summary>
	/// Progress within a drag. In state 0 Update probes for the first target. State 1 is used only
	/// by the clip mission while a thorn is held. In state 2 Update does no further probing.
	/// </summary>
	public int mSelfStatusIndex { get; set; }
	/// <summary>
	/// Cleared for the whole of CompleteSelfMessionProgress so that Update stops moving and probing
	/// while the completion sequence plays.
	/// </summary>
	private bool mIsCanMove = true;
	
	private GameObject mCurSickObj;
	
	private float mWashAudioDuration;	// 添加洗伤口的 音效延迟计算
	private float mSprayPersonAudioDuration;	// 添加喷药壶人物 音效延迟计算
	/// <summary>
	/// Time.time before which wash and spray hits are not forwarded. Each forwarded hit pushes it
	/// 0.1 s ahead. For example, a hit at 5.00 s means the next one can go through at 5.10 s or
	/// later.
	/// </summary>
	private float mToolWorkDuration;	// 添加针筒 音效延迟计算
	
	/// <summary>
	/// UI-camera world position under the finger. It is set on press and on every drag event, and
	/// Update snaps the button to it each frame.
	/// </summary>
	private Vector3 mTargetPos = Vector3.zero;
	public Vector3 mOffSetPos = Vector3.zero;
	
	/// <summary>
	/// Thermometer target that is hidden on hit and shown again at the end of ResetButtons.
	/// </summary>
	private GameObject targetSickDataObj;
	
	/// <summary>
	/// Set on the first moving frame of a drag so the tip effect starts only once per drag. It is
	/// cleared on release or reset.
	/// </summary>
	private bool mIsShouldShowTip { get; set; }
	/// <summary>
	/// Set at the end of ResetButtons. After that, drags still move the button, but Update returns
	/// before any probing.
	/// </summary>
	private bool mIsToolComplete;
	
	/// <summary>
	/// Mouse position at drag start, compared in Update to detect the first real movement.
	/// </summary>
	private Vector3 mCurScreenPos;
	
	/// <summary>
	/// mHospitalController stays null if the manager's shared instance is not set when Start runs.
	/// Every handler below calls through it.
	/// </summary>
	void Start()
	{
		if (GameHospitalSceneManager.SharedHospitalController != null)
		{
			mHospitalController = GameHospitalSceneManager.SharedHospitalController;
		}

		selfChangeUIDepth = transform.GetComponent<GameHospitalChangeUIDepth>();
		selfTipData = transform.GetComponent<GameHospitalTipData>();
		selfUISlider = transform.GetComponentInChildren<UISlider>();
		selfUIPlayTween = transform.GetComponentInChildren<UIPlayTween>();
		selfParticel = transform.GetComponentInChildren<ParticleSystem>();
		
		mSelfStatusIndex = 0;

		mMainCamera = Camera.main;
		// The UI camera is taken from a parent, so this button must sit under the NGUI camera's
		// hierarchy.
		mUICamera = transform.GetComponentInParent<Camera>();

		// These are assignments, not +=, so they replace any handlers already on this object's
		// listener.
		UIEventListener.Get(gameObject).onDragStart 	= OnDragStartItem;
		UIEventListener.Get(gameObject).onDragEnd 		= OnDragEndItem;
		UIEventListener.Get(gameObject).onDrag 			= OnDragItemUpdate;
	}

	void Update()
	{
		if (!mIsCanMove)			return;
		if (mIsDragEnd)		return;

		// The first movement of at least 1 pixel (squared distance ≥ 1) in any direction locks the
		// drag to Horizontal. The frame that locks the direction does not move the button yet.
		if (mUIDragDirection == UIDragDirection.None)
		{
			// 检查当前拖拽方向。根据方向锁定拖拽方向
			Vector3 offSetPos = Input.mousePosition - mCurScreenPos;
			float offSetPosMagnitude = offSetPos.sqrMagnitude;
			
			if (offSetPosMagnitude < 1.0f)
			{
				// 如果 屏幕拖动距离平方小于1 。就舍弃
				return;
			}
			else
			{
				mUIDragDirection = UIDragDirection.Horizontal;
				return;
			}
			
		}
		else if (mUIDragDirection == UIDragDirection.Horizontal)
		{
			// 横向拖动
			transform.position = mTargetPos;
			// The offset is applied in the button's own local space, so it is scaled and rotated
			// with the button. With mOffSetPos at zero, the pivot sits exactly under the finger.
			transform.position = transform.TransformPoint(mOffSetPos);
			
			switch (selfMessionType)
			{
				case GameHospitalMessionType.ClipMession:

					// The clip works in two stages within one drag: in state 0 it looks for a
					// Thorn, and in state 1 it carries that thorn to the Tray.
					if (mSelfStatusIndex == 0)
					{
						if (!mIsShouldShowTip)
						{
							mIsShouldShowTip = true;
							if (!mIsToolComplete)
							{
								StartCoroutine(selfTipData.StartTipEffect());
							}
						}
						
						// 静态 检查状态
						if (mIsToolComplete) return;
						
						// Builds a short segment through local point (-30,-33) spanning z -1 to 1,
						// converted to world space. Linecast only hits 3D colliders.
						Vector3 checkStartPos 	= transform.TransformPoint(new Vector3(-30.0f, -33.0f, -1.0f));
						Vector3 checkEndPos 	= transform.TransformPoint(new Vector3(-30.0f, -33.0f, 1.0f));
						
						Debug.DrawLine(checkStartPos, checkEndPos, Color.red);
						
						RaycastHit cRaycastHit;
							
						if (Physics.Linecast(checkStartPos, checkEndPos, out cRaycastHit))
						{
							GameHospitalSickDatas cData = cRaycastHit.transform.GetComponent<GameHospitalSickDatas>();
							if (cData != null)
							{
								if (cData.mSickType == GameHospitalSickType.Thorn)
								{
									// Switching to state 1 before the handler runs means the next
									// frame searches for the tray instead.
									mSelfStatusIndex = 1;
									mCurSickObj = cRaycastHit.transform.gameObject;
									MedicalToolsCollideMessage(cData);
								}
							}
						}
					}
					else if ( mSelfStatusIndex == 1)
					{
						Vector3 checkStartPos 	= transform.TransformPoint(new Vector3(-30.0f, -33.0f, -1.0f));
						Vector3 checkEndPos 	= transform.TransformPoint(new Vector3(-30.0f, -33.0f, 1.0f));
						RaycastHit cRaycastHit;
							
						if (Physics.Linecast(checkStartPos, checkEndPos, out cRaycastHit))
						{
							GameHospitalSickDatas cData = cRaycastHit.transform.GetComponent<GameHospitalSickDatas>();
							
							if (cData != null)
							{
								// The Tray handler sets the state back to 0, so another thorn can
								// be picked up in the same drag.
								if (cData.mSickType == GameHospitalSickType.Tray)
								{
									mSelfStatusIndex = 2;
									MedicalToolsCollideMessage(cData);
								}
							}
								
						}
					}
					
                    break;
				
				case GameHospitalMessionType.WashMession:
					if (mSelfStatusIndex == 0)
					{
						if (!mIsShouldShowTip)
						{
							if (!mIsToolComplete)
							{
								StartCoroutine(selfTipData.StartTipEffect());
							}
							mIsShouldShowTip = true;
						}
						
						// 静态 检查状态
						if (mIsToolComplete) return;
						
						// For the wash tool, the segment runs from local +z to -z through the
						// button's pivot.
						Vector3 checkStartPos 	= transform.TransformPoint(Vector3.forward);
						Vector3 checkEndPos 	= transform.TransformPoint(Vector3.back);
						
						RaycastHit cRaycastHit;
							
						if (Physics.Linecast(checkStartPos, checkEndPos, out cRaycastHit))
						{
							GameHospitalSickDatas cData = cRaycastHit.transform.GetComponent<GameHospitalSickDatas>();
							if (cData != null)
							{
								if (cData.mSickType == GameHospitalSickType.Blot)
								{
									// 添加洗伤口的 音效延迟计算
									if (mWashAudioDuration < Time.time) 
									{
										mWashAudioDuration = Time.time + mHospitalController.GetEffectAudioLength(GameAudioClipType.Hospital_WashAudion);
										mHospitalController.PlayEffectAudio(GameAudioClipType.Hospital_WashAudion, false, true);
									}

									if (mToolWorkDuration < Time.time)
									{
										// 添加针筒 音效延迟计算，按照0.1秒计算就有一次碰撞事件
										MedicalToolsCollideMessage(cData);
										mToolWorkDuration = Time.time + 0.1f;	
									}	
								}
							}
						}
					}
					break;
				
				case GameHospitalMessionType.InjectionMession:
					if (mSelfStatusIndex == 0)
					{
						if (!mIsShouldShowTip)
						{
							if (!mIsToolComplete)
							{
								StartCoroutine(selfTipData.StartTipEffect());
							}
							mIsShouldShowTip = true;
						}
						
						// 静态 检查状态
						if (mIsToolComplete) return;
						
						// Injection and thermometer targets are found differently. The local point
						// is projected to screen pixels with the UI camera, then a ray is cast
						// from the main camera into the 3D scene.
						Vector3 checkPos 	= transform.TransformPoint(new Vector3(-46.0f, -49.0f, 0.0f));
						Vector3 checkScreenPos = GetUIToScreenPos(mUICamera, checkPos);
						GameObject checkObj = GetMainCameraScreenRay( checkScreenPos);
						
						if (checkObj != null)
						{
							GameHospitalSickDatas cData = checkObj.transform.GetComponent<GameHospitalSickDatas>();
							if ( cData != null)
							{
								if (cData.mSickType == GameHospitalSickType.Injection)
								{
									// State 2 stops any further probing for the rest of this drag.
									mSelfStatusIndex = 2;
									MedicalToolsCollideMessage(cData);
								}
							}
						}
					}
					break;
				
				case GameHospitalMessionType.ThermometerMession:
					if (mSelfStatusIndex == 0)
					{
						if (!mIsShouldShowTip)
						{
							mIsShouldShowTip = true;

							if (!mIsToolComplete)
							{
								StartCoroutine(selfTipData.StartTipEffect());
								// The slider starts at 0 when a thermometer drag begins. Releasing
								// the button before it finishes sets the slider to 0.4 in
								// ResumeTargetItem.
								selfUISlider.value = 0;
							}

						}
						
						// 静态 检查状态
						if (mIsToolComplete) return;
						
						Vector3 checkPos 	= transform.TransformPoint(new Vector3(35.0f, 55.0f, 0.0f));
						Vector3 checkScreenPos = GetUIToScreenPos(mUICamera, checkPos);
						GameObject checkObj = GetMainCameraScreenRay( checkScreenPos);
						
						if (checkObj != null)
						{
							GameHospitalSickDatas cData = checkObj.transform.GetComponent<GameHospitalSickDatas>();
							if ( cData != null)
							{
								if (cData.mSickType == GameHospitalSickType.ThermometerCheck)
								{
									targetSickDataObj = cData.gameObject;
									mSelfStatusIndex = 2;
									MedicalToolsCollideMessage(cData);
								}
							}
						}
					}
					break;
				
				case GameHospitalMessionType.SprayMession:

					if (mSelfStatusIndex == 0)
					{
						if (!mIsShouldShowTip)
						{
							if (!mIsToolComplete)
							{
								StartCoroutine(selfTipData.StartTipEffect());
							}
							mIsShouldShowTip = true;
							// The spray tool starts its particles, tilt and looping sound on the
							// first moving frame rather than on press. OnPressItem skips the tilt
							// for this tool.
							selfParticel.Play();
							transform.localEulerAngles = onDragedEular;
							mHospitalController.PlayEffectAudio(GameAudioClipType.Hospital_SprayAudio, true, false);
						}
						
						// 静态 检查状态
						if (mIsToolComplete) return;
						
						Vector3 checkStartPos 	= transform.TransformPoint(new Vector3(-35.0f, 56.0f, -10.0f));
						Vector3 checkEndPos 	= transform.TransformPoint(new Vector3(-35.0f, 56.0f, 10.0f));
						RaycastHit cRaycastHit;
						if (Physics.Linecast(checkStartPos, checkEndPos, out cRaycastHit))
						{
							GameHospitalSickDatas cData = cRaycastHit.transform.GetComponent<GameHospitalSickDatas>();
							
							if (cData != null)
							{
								if (cData.mSickType == GameHospitalSickType.Scar)
								{
									// 添加喷药壶人物 音效延迟计算
									if (mSprayPersonAudioDuration < Time.time) 
									{
										mHospitalController.PlayEffectAudio(GameAudioClipType.Hospital_SprayPersonAudio, false, true);
										// The person sound is replayed at most once every 1.227 s
										// while the spray stays on a scar.
										mSprayPersonAudioDuration = Time.time + 1.227f;
									}


									if (mToolWorkDuration < Time.time)
									{
										MedicalToolsCollideMessage(cData);
										mToolWorkDuration = Time.time + 0.1f;
									}

								}
							}
						}
					}
	
					break;	
			}
		}
	}
	
// 拖拽方法 ---------------------------------------------------
	void OnDragStartItem(GameObject pObj)
	{
		OnPressItem(pObj, true);
	}
	
	void OnDragEndItem(GameObject pObj)
	{
		OnPressItem(pObj, false);
	}
	
	/// <summary>
	/// On press, the collider is turned off until one of the resume coroutines or a completed reset
	/// turns it back on. mTargetPos starts at the current position so the first frame does not
	/// jump.
	/// </summary>
	void OnPressItem(GameObject pObj, bool pIsDown)
	{
		if (pIsDown)
		{
			mHospitalController.PlayEffectAudio(GameAudioClipType.Hospital_TapToolAudio, false, true);
			mIsDragEnd = false;
			GetComponent<Collider>().enabled = false;
			mHospitalController.SetCurMessionStep(selfMessionType);
			mCurScreenPos = Input.mousePosition;
			mTargetPos = transform.position;
			selfChangeUIDepth.ChangeUIDepth(true);
			mHospitalController.SetHospitalShieldActive(true);
			mUIDragDirection = UIDragDirection.None;
			transform.localScale = onDragedScale;
			
			if (selfMessionType != GameHospitalMessionType.SprayMession && !mIsToolComplete)
			{
				transform.localEulerAngles = onDragedEular;
			}
			
		}
		else
		{
			// On release, state 0 sends the button home. State 1 (a clip holding a thorn) puts the
			// thorn back through ResumeClipTool. State 2 does nothing here because the completion
			// coroutine handles the reset.
			switch (mSelfStatusIndex)
			{
 				case 0:
					transform.localScale = onNormalScale;
					transform.localEulerAngles = onNormalEular;
					StartCoroutine(ResumeTargetItem());
					break;
				
				case 1:
					if (selfMessionType == GameHospitalMessionType.ClipMession)
					{
						StartCoroutine(ResumeClipTool());
					}
					break;

			}
			
			mIsDragEnd = true;
			// If the tool finished while the finger was still down, ResetButtons skipped its
			// cleanup, so the same flags are reset here.
			if (mIsToolComplete)
			{
				mIsShouldShowTip = false;
				GetComponent<Collider>().enabled = true;
				mHospitalController.SetHospitalShieldActive(false);
				mSelfStatusIndex = 0;
				mIsCanMove = true;
			}
		}
	}
	
    void OnDragItemUpdate(GameObject pObj, Vector2 pDelta)
    {
		// currentTouch.pos is in screen pixels. A z of 0 gives ScreenToWorldPoint a point on the
		// UI camera's near side.
		Vector3 mouseTouch = new Vector3(UICamera.currentTouch.pos.x, UICamera.currentTouch.pos.y, 0.0f);
		mTargetPos = GetScreenToUIWorldPos(mouseTouch);
    }
	
	IEnumerator ResumeTargetItem()
	{
		// Moves to local zero, which is the slot under the parent. The 0.3 s wait below matches
		// the tween.
		iTween.MoveTo(gameObject, iTween.Hash("position", Vector3.zero, "islocal", true, "time", 0.3f));
		
		if (mIsShouldShowTip)
		{
			selfTipData.StopTipEffect();
			mIsShouldShowTip = false;

			if (selfMessionType == GameHospitalMessionType.SprayMession)
			{
				selfParticel.Stop();
			}
			
			if (selfMessionType == GameHospitalMessionType.ThermometerMession)
			{
				// 如果体温计工作没完成
				if (!mIsToolComplete)
				{
					selfUISlider.value = 0.4f;
				}
			}

			mHospitalController.StopEffectAudio();
		}
		
		yield return new WaitForSeconds(0.3f);
		// Only restores the collider, depth and shield if no new drag started during the 0.3 s
		// wait.
		if (mIsDragEnd)
		{
			GetComponent<Collider>().enabled = true;
			selfChangeUIDepth.ChangeUIDepth(false);
			mHospitalController.SetHospitalShieldActive(false);
			mUIDragDirection = UIDragDirection.None;
		}
	}
	
	IEnumerator ResumeClipTool()
	{
		// Shows the held thorn again at its original spot, opens the clip sprite and hides the
		// tray.
		mCurSickObj.SetActive(true);
		targetChangeUISprite.spriteName = "Hospital_Clip_Open";
		transform.localScale = onNormalScale;
		transform.localEulerAngles = onNormalEular;
		
		if (mIsShouldShowTip)
		{
			selfTipData.StopTipEffect();
			mIsShouldShowTip = false;
		}
		
		mHospitalController.ShowOrHideTrayObj(false);
		iTween.MoveTo(gameObject, iTween.Hash("position", Vector3.zero, "islocal", true, "time", 0.3f));
		yield return new WaitForSeconds(0.3f);
		// The state is reset only after the return tween, so it stays 1 during the 0.3 s wait.
		mSelfStatusIndex = 0;
		
		if (mIsDragEnd)
		{
			GetComponent<Collider>().enabled = true;
			selfChangeUIDepth.ChangeUIDepth(false);
			mHospitalController.SetHospitalShieldActive(false);
			mUIDragDirection = UIDragDirection.None;
		}
	}
	
	void MedicalToolsCollideMessage(GameHospitalSickDatas pTempData)
	{
		switch (pTempData.mSickType)
		{
			case GameHospitalSickType.Thorn:
				mHospitalController.PlayEffectAudio(GameAudioClipType.Hospital_ClipCollideAudio, false, true);
				mHospitalController.PlayEffectAudio(GameAudioClipType.Hospital_InjectionOrClipPersonAudio, false, true);
				// The closed-clip sprite is picked by thorn index plus one. For example, index 0
				// gives the suffix "_1".
				targetChangeUISprite.spriteName = "Hospital_Clip_Close_" + (pTempData.mThornIndex + 1);
				mHospitalController.PlayCurAnimationQueue(GameCharacterAnimType.Hospital_PainThron, GameCharacterAnimType.Hospital_CureIdle);
				pTempData.gameObject.SetActive(false);
				mHospitalController.ShowOrHideTrayObj(true);
				break;

			case GameHospitalSickType.Tray:
				targetChangeUISprite.spriteName = "Hospital_Clip_Open";
				mHospitalController.PlayEffectAudio(GameAudioClipType.Hospital_InPlateAudio, false, true);
				// Moves the thorn under the tray's parent at the tray's position. Its collider is
				// turned off so it cannot be picked up again.
				mCurSickObj.transform.parent = mHospitalController.TrayObj.transform.parent;
				mCurSickObj.transform.position = mHospitalController.TrayObj.transform.position;
				mCurSickObj.GetComponent<Collider>().enabled = false;
				mCurSickObj.SetActive(true);
				mHospitalController.ShowOrHideTrayObj(false, mCurSickObj);
				
				mHospitalController.thornCompleteNum += 1;
				mSelfStatusIndex = 0;
				// The thorn counter lives on the manager. The clip mission completes only when it
				// reaches exactly 3.
				if (mHospitalController.thornCompleteNum == 3)
				{
					StartCoroutine(CompleteSelfMessionProgress(GameHospitalMessionType.ClipMession));
				}
				break;
				
			case GameHospitalSickType.Blot:
				mHospitalController.PlayCurAnimationQueue(GameCharacterAnimType.Hospital_Wash, GameCharacterAnimType.Hospital_CureIdle);
				
				// Each forwarded wash hit lowers the spot's alpha by 0.2, clamped to 0–1. The spot
				// counts as cleaned once the alpha falls below 0.2.
				float cTempAlpha = pTempData.targetEffectSprite.alpha;
				cTempAlpha -= 0.2f;
				cTempAlpha = Mathf.Clamp(cTempAlpha, 0.0f, 1.0f);
				pTempData.targetEffectSprite.alpha = cTempAlpha;
				
				if (cTempAlpha < 0.2f)
				{
					mHospitalController.PlayTaskCompleteParticleEffect(pTempData.transform.position, true);
					mHospitalController.PlayEffectAudio(GameAudioClipType.Hospital_SingleCompleteAudio, false, true);
					pTempData.gameObject.SetActive(false);
					mHospitalController.washCompleteNum ++;
					if (mHospitalController.washCompleteNum == 3)
					{
						// Three cleaned spots finish washing. State 2 stops probing while the
						// completion runs.
						mSelfStatusIndex = 2;
						StartCoroutine(CompleteSelfMessionProgress(GameHospitalMessionType.WashMession));
					}
				}

				break;
				
			case GameHospitalSickType.Injection:

				mHospitalController.PlayCurAnimationQueue(GameCharacterAnimType.Hospital_PainInjection, GameCharacterAnimType.Hospital_CureIdle);
				pTempData.gameObject.SetActive(false);
				
				// Injection and thermometer finish on a single hit. The hit data is passed on so
				// the thermometer can be placed on the target.
				StartCoroutine(CompleteSelfMessionProgress(GameHospitalMessionType.InjectionMession, pTempData));
				break;
			
			case GameHospitalSickType.ThermometerCheck:
				mHospitalController.PlayCurAnimation(GameCharacterAnimType.Hospital_Thermometer, WrapMode.Once);
				pTempData.gameObject.SetActive(false);
				StartCoroutine(CompleteSelfMessionProgress(GameHospitalMessionType.ThermometerMession, pTempData));
				break;
				
			case GameHospitalSickType.Scar:
			
				mHospitalController.PlayCurAnimationQueue(GameCharacterAnimType.Hospital_PainThron, GameCharacterAnimType.Hospital_CureIdle);
				float cTempAlphaSpray = pTempData.targetEffectSprite.alpha;
				// Spray lowers alpha by 0.15 per hit. Starting from 1, the values run 0.85, 0.7,
				// 0.55, 0.4, 0.25, 0.1, so the sixth hit finishes the scar.
				cTempAlphaSpray -= 0.15f;
				cTempAlphaSpray = Mathf.Clamp(cTempAlphaSpray, 0.0f, 1.0f);
				pTempData.targetEffectSprite.alpha = cTempAlphaSpray;
				
				if (cTempAlphaSpray < 0.2f)
				{
					mHospitalController.PlayTaskCompleteParticleEffect(pTempData.transform.position, true);
					mHospitalController.PlayEffectAudio(GameAudioClipType.Hospital_SingleCompleteAudio, false, true);
					pTempData.gameObject.SetActive(false);
					mHospitalController.sprayCompleteNum ++;
					if (mHospitalController.sprayCompleteNum == 3)
					{
						selfParticel.Stop();
						StartCoroutine(CompleteSelfMessionProgress(GameHospitalMessionType.SprayMession));
					}
				}
				
				break;
				
		}
	}
	
	/// <summary>
	/// Freezes Update, then runs per-mission work, which for injection and thermometer includes
	/// timed slider tweens. It waits for ResetButtons and only then tells the manager the step is
	/// over and the mission is complete. Spray and clip keep their current sound playing.
	/// </summary>
	IEnumerator CompleteSelfMessionProgress(GameHospitalMessionType pSelfType, GameHospitalSickDatas pTargetData = null)
	{
		mIsCanMove = false;
		selfTipData.StopTipEffect();
		
		if (pSelfType != GameHospitalMessionType.SprayMession && pSelfType != GameHospitalMessionType.ClipMession)
		{
			mHospitalController.StopEffectAudio();
		}

		switch (pSelfType)	// 根据不同工具做特殊处理
		{
			case GameHospitalMessionType.InjectionMession:
				mHospitalController.secondPageMessionFinishedNum ++;
				
				mHospitalController.PlayEffectAudio(GameAudioClipType.Hospital_InjectionOrClipPersonAudio, false, true);
				mHospitalController.PlayEffectAudio(GameAudioClipType.Hospital_InjectionWorkAudio, false, true);
				
				float pValue 			= selfUISlider.value;
				// iTween calls ChangeThermometerSliderValue by name on this GameObject each tween
				// step, filling the slider to 0.32 over 2 s.
				iTween.ValueTo(gameObject, iTween.Hash("from", pValue, "to", 0.32f, "time", 2.0f, "onupdate", "ChangeThermometerSliderValue"));
				yield return new WaitForSeconds(2.0f);
				break;
				
			case GameHospitalMessionType.ThermometerMession:
				
				Vector3 pStartPos = transform.position;
				// Briefly moves the button onto the target's UI-space position so that
				// TransformPoint gives the end point offset (-40,-50) in the button's frame, then
				// puts it back within the same frame.
				transform.position = GetWorldToUIWorldPos(pTargetData.transform.position);
				Vector3 pEndPos = transform.TransformPoint(new Vector3(-40.0f, -50.0f, 0.0f));
				transform.position = pStartPos;
				
				iTween.MoveTo(gameObject, iTween.Hash("position", pEndPos, "time", 0.2f));
				yield return new WaitForSeconds(0.2f);
				// The random final reading between 0.6 and 0.95 fills over 3.03 s, and the wait
				// matches that duration.
				float pRandomToValue = Random.Range(0.6f, 0.95f);
				iTween.ValueTo(gameObject, iTween.Hash("from", 0f, "to", pRandomToValue, "time", 3.03f, "onupdate", "ChangeThermometerSliderValue"));
				yield return new WaitForSeconds(3.03f);
				mHospitalController.PlayCurAnimation(GameCharacterAnimType.Hospital_CureIdle, WrapMode.Loop);	// 播放正常待机动作
				
				break;
				
			case GameHospitalMessionType.ClipMession:
				mHospitalController.firstPageMessionFinishedNum += 1;
				break;
				
			case GameHospitalMessionType.SprayMession:
				mHospitalController.firstPageMessionFinishedNum += 1;
				break;
				
			case GameHospitalMessionType.WashMession:
				mHospitalController.firstPageMessionFinishedNum ++;
				mHospitalController.PlayCurAnimation(GameCharacterAnimType.Hospital_CureIdle, WrapMode.Loop);	// 播放虚弱动作
				break;
				
		}
		
		yield return StartCoroutine(ResetButtons());
		mHospitalController.SetCurMessionStep(GameHospitalMessionType.None);
		mHospitalController.GetMessionCompleteMessage(pSelfType);
		
	}
	
	/// <summary>
	/// Tweens the button home over 0.4 s, then restores depth and plays the completion effects.
	/// Flags are reset only if the finger is already up; otherwise OnPressItem resets them on
	/// release. mIsToolComplete is set either way.
	/// </summary>
	IEnumerator ResetButtons()
	{
		transform.localScale = onNormalScale;
		transform.localEulerAngles = onNormalEular;
		
		iTween.MoveTo(gameObject, iTween.Hash("position", Vector3.zero, "islocal", true, "time", 0.4f, "easetype", iTween.EaseType.easeOutQuad));
		
		yield return new WaitForSeconds(0.4f);
		selfChangeUIDepth.ChangeUIDepth(false);
		mHospitalController.PlayTaskCompleteParticleEffect(transform.position, false);
		mHospitalController.PlayEffectAudio(GameAudioClipType.Hospital_MessionCompleteAudio, false, true);
		
		selfUIPlayTween.Play(true);
		
		if (mIsDragEnd)
		{
			mHospitalController.SetHospitalShieldActive(false);
			GetComponent<Collider>().enabled = true;
			mSelfStatusIndex = 0;
			mIsCanMove = true;
			mIsShouldShowTip = false;
		}
		
		mIsToolComplete = true;

		if (selfMessionType == GameHospitalMessionType.ThermometerMession)
		{
			targetSickDataObj.SetActive(true);
		}

	}
	
	/// <summary>
	/// This is the onupdate target of the iTween value tweens, which look it up by name with a
	/// single float argument.
	/// </summary>
	void ChangeThermometerSliderValue(float pValue)
	{
		selfUISlider.value = pValue;
	}
	
// 获取坐标相关系统 ---------------------------------------------------

	private Vector3 GetUIToScreenPos(Camera pCamera, Vector3 pPos)
	{
		return pCamera.WorldToScreenPoint(pPos);
	}
	
	/// <summary>
	/// Returns the object of the first collider hit along the main-camera ray at any distance, or
	/// null if nothing is hit.
	/// </summary>
	private GameObject GetMainCameraScreenRay(Vector3 pScreenPos)
	{
		Ray worldPosRay = mMainCamera.ScreenPointToRay(pScreenPos);
		RaycastHit hit;
		if (Physics.Raycast(worldPosRay , out hit , Mathf.Infinity))
		{
			return hit.transform.gameObject;
		}
		return null;
	}
	
	private Vector3 GetWorldToUIWorldPos(Vector3 pPos)
	{
		// The screen z is the distance from the main camera. It is reused as the depth for the UI
		// camera, so the result lands at the same pixel.
		Vector3 worldScreenPos = mMainCamera.WorldToScreenPoint(pPos);
		return mUICamera.ScreenToWorldPoint(worldScreenPos);
	}
	
	private Vector3 GetScreenToUIWorldPos(Vector3 pPos)
	{
		return mUICamera.ScreenToWorldPoint(pPos);
	}
}
