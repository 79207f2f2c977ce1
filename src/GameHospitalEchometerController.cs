/*
 * Lets the player drag the echometer tool from its slot onto the patient. When the tool's
 * position, projected into the main-camera scene, raycasts onto a GameHospitalSickDatas of type
 * EchometerCheck, it plays a three-beat heart effect and reports the mission to the shared scene
 * manager. UIEventListener drag events only set state. OnPressItem starts or ends a drag,
 * OnDragItemUpdate stores the latest touch in UI world space as mTargetPos, and Update moves the
 * tool and runs the hit test each frame. Start must run before any drag, since it caches the
 * components, the cameras, the resting position and the sprite name that are restored later.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Game hospital echometer controller.
/// </summary>
public class GameHospitalEchometerController : MonoBehaviour {
	/// <summary>
	/// Starts as None on each press and becomes Horizontal once the pointer has moved at least one
	/// pixel; Update only handles these two values.
	/// </summary>
	private UIDragDirection mUIDragDirection;
	private GameHospitalSceneManager mHospitalController;

	public Vector3 onNormalScale;
	public Vector3 onDragedScale;
	public Vector3 onNormalEular;
	public Vector3 onDragedEular;
	public GameHospitalMessionType selfMessionType;

	/// <summary>
	/// Local resting position captured in Start; the tool snaps back to it after a drag with no hit
	/// and after completion.
	/// </summary>
	private Vector3 recordPos;
	/// <summary>
	/// Sprite name captured in Start so that the drag sprite swapped in by Update can be undone.
	/// </summary>
	private string recordSpriteName;
	private GameHospitalChangeUIDepth selfChangeUIDepth;
	private GameHospitalTipData selfTipData;
	private UIPlayTween selfUIPlayTween;
	public UISprite targetChangeUISprite;
	private Camera mMainCamera;
	private Camera mUICamera;
	public GameObject targetEffectParentObj;
	public UIPlayTween targetEffectPlayTween;
	public UISprite targetEffectUISprite;
	public GameObject targetLineObj;
	public int mSelfStatusIndex
	{
		get;
		set;
	}
	/// <summary>
	/// True once the drag visuals (tip effect, drag sprite, line object) are on for the current
	/// drag. This stops Update from repeating that setup every frame and tells
	/// ResumeTargetSpriteName whether to undo it.
	/// </summary>
	private bool mIsShouldShowTip
	{
		get;
		set;
	}

	public float mDragHorAngle = 60.0f;
	/// <summary>
	/// Set at the end of EchometerCompleteProgress. After that, drags still move the tool and swap
	/// its sprite, but the tip effect and the hit test are skipped.
	/// </summary>
	private bool mIsToolComplete = false;
	private Vector3 mCurScreenPos;
	/// <summary>
	/// True while no drag is in progress. Coroutines read it after their waits and restore the
	/// collider, depth and shield only if the player has already let go.
	/// </summary>
	private bool mIsDragEnd = true;
	/// <summary>
	/// Cleared while the completion sequence runs so that Update ignores the drag.
	/// </summary>
	private bool mIsCanMove = true;
	private Vector3 mTargetPos = Vector3.zero;
	/// <summary>
	/// Offset in the tool's own local space that is added after moving to the touch point, so it
	/// turns and scales with the tool.
	/// </summary>
	public Vector3 mOffSetPos = Vector3.zero;

	private void Start ()
	{
		if (GameHospitalSceneManager.SharedHospitalController != null)
		{
			mHospitalController = GameHospitalSceneManager.SharedHospitalController;
		}
		selfChangeUIDepth = transform.GetComponent<GameHospitalChangeUIDepth>();
		selfTipData = transform.GetComponent<GameHospitalTipData>();
		selfUIPlayTween = transform.GetComponentInChildren<UIPlayTween>();
		recordPos = transform.localPosition;
		mSelfStatusIndex = 0;
		mIsShouldShowTip = false;
		recordSpriteName = targetChangeUISprite.spriteName;
		mMainCamera = Camera.main;
		mUICamera = transform.GetComponentInParent<Camera>();
		UIEventListener.Get(gameObject).onDragStart = OnDragStartItem;
		UIEventListener.Get(gameObject).onDragEnd = OnDragEndItem;
		UIEventListener.Get(gameObject).onDrag = OnDragItemUpdate;
	}

	private void Update ()
	{
		if (mIsCanMove == false)
		{
			return;
		}
		if (mIsDragEnd)
		{
			return;
		}
		// Example: a press at (100,100) followed by the mouse at (100,100.5) gives a squared
		// offset of 0.25, which is under 1, so the state stays None. The mouse at (101,101) gives
		// 2, so the state becomes Horizontal and the tool starts following from the next frame.
		switch (mUIDragDirection)
		{
		case UIDragDirection.None:
			Vector3 dragOffset = Input.mousePosition - mCurScreenPos;
			float sqrMagnitudeValue = Vector3.SqrMagnitude(dragOffset);
			if (sqrMagnitudeValue < 1f)
			{
				return;
			}
			else
			{
				mUIDragDirection = UIDragDirection.Horizontal;
			}
			break;
		case UIDragDirection.Horizontal:
			// The position is set twice. TransformPoint needs the tool already at the touch point
			// so that mOffSetPos is measured from there.
			transform.position = mTargetPos;
			transform.position = transform.TransformPoint(mOffSetPos);
			if (mSelfStatusIndex == 0)
			{
				// Runs once per drag, on the first frame the tool moves. The tip effect starts
				// only while the tool is not yet complete, but the sprite swap and line happen on
				// every drag.
				if (mIsShouldShowTip == false)
				{
					if (!mIsToolComplete)
					{
						StartCoroutine(selfTipData.StartTipEffect());
					}
					mIsShouldShowTip = true;
					targetChangeUISprite.spriteName = "Hospital_echometer_drag";
					targetChangeUISprite.MakePixelPerfect();
					targetChangeUISprite.transform.localPosition = Vector3.zero;
					targetChangeUISprite.transform.localScale = Vector3.one * 0.8f;
					targetLineObj.SetActive(true);
				}
				if (mIsToolComplete)
				{
					return;
				}
				// The tool lives in UI space, so its world position is turned into a screen point
				// with the UI camera and then cast as a ray from the main camera to reach 3D
				// colliders in the scene.
				Vector3 screenPos = GetUIToScreenPos(mUICamera, transform.position);
				GameObject hitObj = GetMainCameraScreenRay(screenPos);
				if (hitObj != null)
				{
					GameHospitalSickDatas sickDatas = hitObj.transform.GetComponent<GameHospitalSickDatas>();
					if (sickDatas != null)
					{
						if (sickDatas.mSickType == GameHospitalSickType.EchometerCheck)
						{
							// Status 2 makes this block fail on later frames, so the coroutine
							// starts only once. On release, OnPressItem also skips its own reset
							// and leaves it to the coroutine.
							mSelfStatusIndex = 2;
							StartCoroutine(EchometerCompleteProgress());
						}
					}
				}
			}
			break;
		}
	}

	/// <summary>
	/// Raises the drag start item event.
	/// </summary>
	private void OnDragStartItem (GameObject pObj)
	{
		OnPressItem(pObj, true);
	}

	/// <summary>
	/// Raises the drag end item event.
	/// </summary>
	private void OnDragEndItem (GameObject pObj)
	{
		OnPressItem(pObj, false);
	}
	
	/// <summary>
	/// Raises the press item event.
	/// </summary>
	private void OnPressItem (GameObject pObj, bool pIsDown)
	{
		if (pIsDown)
		{
			mHospitalController.PlayEffectAudio(GameAudioClipType.Hospital_TapToolAudio, false, true, 1f);
			mIsDragEnd = false;
			// The collider stays off for the whole drag and is turned back on by
			// ResumeTargetSpriteName, the completion branch on release, or
			// EchometerCompleteProgress.
			GetComponent<Collider>().enabled = false;
			mHospitalController.SetCurMessionStep(selfMessionType);
			// The press point feeds Update's one-pixel threshold. Seeding mTargetPos with the
			// current position keeps the tool in place if Update moves it before the first drag
			// event arrives.
			mCurScreenPos = Input.mousePosition;
			mTargetPos = transform.position;
			selfChangeUIDepth.ChangeUIDepth(true);
			mHospitalController.SetHospitalShieldActive(true);
			mUIDragDirection = UIDragDirection.None;
			transform.localScale = onDragedScale;
			transform.localEulerAngles = onDragedEular;
		}
		else
		{
			// Only status 0 (no hit yet) restores scale and rotation and sends the tool back; in
			// status 2 the completion coroutine does that itself.
			switch (mSelfStatusIndex)
			{
			case 0:
				transform.localScale = onNormalScale;
				transform.localEulerAngles = onNormalEular;
				StartCoroutine(ResumeTargetSpriteName());
				break;
			default:
				break;
			}
			mIsDragEnd = true;
			// After completion, release re-enables the tool at once and clears the status and
			// movement lock. This covers the case where the player was still holding when
			// EchometerCompleteProgress reached its mIsDragEnd check.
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
	
	/// <summary>
	/// Raises the drag item update event.
	/// </summary>
	private void OnDragItemUpdate (GameObject pObj, Vector2 pDelta)
	{
		// Uses NGUI's current touch position rather than pDelta, so mTargetPos is absolute. Update
		// applies it on its next frame.
		Vector3 touchScreenPos = new Vector3(UICamera.currentTouch.pos.x, UICamera.currentTouch.pos.y, 0f);
		mTargetPos = GetScreenToUIWorldPos(touchScreenPos);
	}

	/// <summary>
	/// Resumes the target sprite name.
	/// </summary>
	private IEnumerator ResumeTargetSpriteName ()
	{
		// Snaps back and restores the sprite at once. If the drag visuals were on, it also stops
		// the tip, pops the sprite in from scale 0.01 over 0.3 s, and hides the line.
		transform.localPosition = recordPos;
		targetChangeUISprite.spriteName = recordSpriteName;
		targetChangeUISprite.MakePixelPerfect();
		targetChangeUISprite.transform.localPosition = Vector3.zero;
		targetChangeUISprite.transform.localScale = Vector3.one;
		if (mIsShouldShowTip)
		{
			selfTipData.StopTipEffect();
			mIsShouldShowTip = false;
			iTween.ScaleFrom(targetChangeUISprite.gameObject, iTween.Hash("scale", Vector3.one * 0.01f,
			                                                              "time", 0.3f, "easetype", iTween.EaseType.easeOutBack));
			targetLineObj.SetActive(false);
		}
		yield return new WaitForSeconds(0.3f);
		// The 0.3 s wait matches the pop tween. The check skips the restore if a new drag began
		// during the wait.
		if (mIsDragEnd)
		{
			GetComponent<Collider>().enabled = true;
			selfChangeUIDepth.ChangeUIDepth(false);
			mHospitalController.SetHospitalShieldActive(false);
			mUIDragDirection = UIDragDirection.None;
		}
	}

	private IEnumerator EchometerCompleteProgress ()
	{
		// Locks movement, slides the effect panel to local y -150 over 0.4 s, then loops the cure
		// idle animation while the heartbeats play.
		mIsCanMove = false;
		selfTipData.StopTipEffect();
		iTween.MoveTo(targetEffectParentObj, iTween.Hash("position", Vector3.down * 150f, "islocal", true, "time", 0.4f, "easetype", iTween.EaseType.easeOutBack));
		yield return new WaitForSeconds(0.4f);
		mHospitalController.PlayCurAnimation(GameCharacterAnimType.Hospital_CureIdle, WrapMode.Loop);
		TweenScale pTargetTweenScale = targetEffectPlayTween.tweenTarget.GetComponentInChildren<TweenScale> ();
		// One random duration is chosen once and used for all three beats. Each beat waits that
		// long plus 0.03 s, so 0.8 gives 3 × 0.83 = 2.49 s.
		float pRandomDuration = Random.Range(0.6f, 1.1f);
		int pHeartBeatingNum = 0;
		while (pHeartBeatingNum < 3)
		{
			mHospitalController.PlayEffectAudio(GameAudioClipType.Hospital_HeartWorkAudio, false, true, 1f);
			targetEffectPlayTween.Play(true);
			// iTween calls ChangeTargetFillAmountValue by name with values from 0 to 1, refilling
			// the effect sprite on each beat.
			iTween.ValueTo(gameObject, iTween.Hash("from", 0, "to", 1f, "time", pRandomDuration, "onupdate", "ChangeTargetFillAmountValue"));
			yield return new WaitForSeconds(pRandomDuration + 0.03f);
			pHeartBeatingNum++;
		}
		yield return new WaitForEndOfFrame();
		// Slides the effect panel back to local y 150 and puts the tool, sprite and line back in
		// their resting state.
		iTween.MoveTo(targetEffectParentObj, iTween.Hash("position", Vector3.up * 150f, "islocal", true, "time", 0.4f, "easetype", iTween.EaseType.easeInBack));
		transform.localPosition = recordPos;
		transform.localScale = onNormalScale;
		transform.localEulerAngles = onNormalEular;
		targetLineObj.SetActive(false);
		targetChangeUISprite.spriteName = recordSpriteName;
		targetChangeUISprite.MakePixelPerfect();
		targetChangeUISprite.transform.localPosition = Vector3.zero;
		targetChangeUISprite.transform.localScale = Vector3.one;
		iTween.ScaleFrom(targetChangeUISprite.gameObject, iTween.Hash("scale", Vector3.one * 0.01f,
		                                                              "time", 0.3f, "easetype", iTween.EaseType.easeOutBack));
		yield return new WaitForSeconds(0.3f);
		selfChangeUIDepth.ChangeUIDepth(false);
		mHospitalController.PlayTaskCompleteParticleEffect(transform.position, false);
		mHospitalController.PlayEffectAudio(GameAudioClipType.Hospital_MessionCompleteAudio, false, true, 1f);
		selfUIPlayTween.Play(true);
		// If the player is still holding, these resets happen instead in OnPressItem's completion
		// branch on release.
		if (mIsDragEnd)
		{
			mHospitalController.SetHospitalShieldActive(false);
			GetComponent<Collider>().enabled = true;
			mSelfStatusIndex = 0;
			mIsCanMove = true;
			mIsShouldShowTip = false;
		}
		// The shared counter and mission report run whether or not the drag has ended.
		mIsToolComplete = true;
		mHospitalController.secondPageMessionFinishedNum++;
		mHospitalController.SetCurMessionStep(GameHospitalMessionType.None);
		mHospitalController.GetMessionCompleteMessage(GameHospitalMessionType.EchormeterMession);
	}
	
	/// <summary>
	/// Changes the target fill amount value.
	/// </summary>
	private void ChangeTargetFillAmountValue (float pValue)
	{
		// Driven by the iTween ValueTo in EchometerCompleteProgress; values run from 0 to 1.
		targetEffectUISprite.fillAmount = pValue;
	}

	#region other methods

	private Vector3 GetUIToScreenPos (Camera pCamera, Vector3 pPos)
	{
		// Converts a world position to screen pixels through the given camera.
		return pCamera.WorldToScreenPoint(pPos);
	}

	private Vector3 GetScreenToUIWorldPos (Vector3 pPos)
	{
		return mUICamera.ScreenToWorldPoint(pPos);
	}

	/// <summary>
	/// Returns the object of the nearest collider hit along an unlimited ray from the main camera,
	/// or null when nothing is hit.
	/// </summary>
	private GameObject GetMainCameraScreenRay (Vector3 pScreenPos)
	{
		Ray ray = mMainCamera.ScreenPointToRay(pScreenPos);
		RaycastHit hit;
		if (Physics.Raycast(ray, out hit, Mathf.Infinity))
		{
			return hit.transform.gameObject;
		}

		return null;
	}

	#endregion
}
