/*
 * Lets the player drag the medicine tool onto the patient, using the same press, drag and Update
 * flow as the echometer tool. Here the hit test is made from the tool-local point (-25,-25,0), and
 * the sick type it accepts is ThermometerCheck. A hit starts MedicineCompleteProgress, which plays
 * the medicine animation queue, increments the scene manager's shared medicineCompleteNum, and
 * fades FaceRedMaterial's alpha from 1 to 0. It reports MedicineMession only when that counter
 * reads exactly 1. There is no sprite swap; a release with no hit tweens the tool back to its
 * recorded position.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Game hospital medicine controller.
/// </summary>
public class GameHospitalMedicineController : MonoBehaviour {
	private GameHospitalSceneManager mHospitalController;
	private UIDragDirection mUIDragDirection;
	public Vector3 onNormalScale;
	public Vector3 onDragedScale;
	public Vector3 onNormalEular;
	public Vector3 onDragedEular;
	public GameHospitalMessionType selfMessionType;
	private Vector3 recordPos;
	private GameHospitalChangeUIDepth selfChangeUIDepth;
	private GameHospitalTipData selfTipData;
	private UIPlayTween selfUIPlayTween;
	private Camera mMainCamera;
	private Camera mUICamera;
	public UISprite targetEffectUISprite;
	public int mSelfStatusIndex
	{
		get;
		set;
	}
	private bool mIsShouldShowTip
	{
		get;
		set;
	}

	public float mDragHorAngle = 60.0f;
	/// <summary>
	/// Set at the end of MedicineCompleteProgress and read only in OnPressItem's release branch.
	/// </summary>
	private bool mIsToolComplete = false;
	private Vector3 mCurScreenPos;
	/// <summary>
	/// True while no drag is in progress; ResumeTargetSpriteName and MedicineCompleteProgress check
	/// it after their waits.
	/// </summary>
	private bool mIsDragEnd = true;
	/// <summary>
	/// Cleared for the whole completion sequence so that Update stops moving the tool.
	/// </summary>
	private bool mIsCanMove = true;
	private Vector3 mTargetPos = Vector3.zero;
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
		// Same threshold as the echometer: the squared pointer offset must reach 1, for example a
		// move of (1,0) pixels, before the tool follows.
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
			transform.position = mTargetPos;
			transform.position = transform.TransformPoint(mOffSetPos);
			if (mSelfStatusIndex == 0)
			{
				if (mIsShouldShowTip == false)
				{
					// Starts the tip effect once per drag; ResumeTargetSpriteName stops it on a
					// release with no hit.
					StartCoroutine(selfTipData.StartTipEffect());
					mIsShouldShowTip = true;
				}
				// The contact point is the tool-local point (-25,-25,0) mapped through the tool's
				// current position, rotation and scale, not the tool's center.
				Vector3 screenItemTargetPos = transform.TransformPoint(new Vector3(-25, -25, 0));
				Vector3 screenPos = GetUIToScreenPos(mUICamera, screenItemTargetPos);
				GameObject hitObj = GetMainCameraScreenRay(screenPos);
				if (hitObj != null)
				{
					GameHospitalSickDatas sickDatas = hitObj.transform.GetComponent<GameHospitalSickDatas>();
					if (sickDatas != null)
					{
						if (sickDatas.mSickType == GameHospitalSickType.ThermometerCheck)
						{
							// Status 2 stops later frames from hit testing again, so only one
							// completion coroutine starts per hit.
							mSelfStatusIndex = 2;
							StartCoroutine(MedicineCompleteProgress());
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
			GetComponent<Collider>().enabled = false;
			mHospitalController.SetCurMessionStep(selfMessionType);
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
			// mSelfStatusIndex is never set back to 0 in this class. After a hit, every release
			// takes the default branch and ResumeTargetSpriteName is not started, so the collider
			// switched off at press is not re-enabled here.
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
			// After completion, release only drops the shield.
			if (mIsToolComplete)
			{
				mHospitalController.SetHospitalShieldActive(false);
			}
		}
	}
	
	/// <summary>
	/// Raises the drag item update event.
	/// </summary>
	private void OnDragItemUpdate (GameObject pObj, Vector2 pDelta)
	{
		// Absolute touch position from NGUI's current touch, converted to UI world space for
		// Update to apply.
		Vector3 touchScreenPos = new Vector3(UICamera.currentTouch.pos.x, UICamera.currentTouch.pos.y, 0f);
		mTargetPos = GetScreenToUIWorldPos(touchScreenPos);
	}

	/// <summary>
	/// Resumes the target sprite name.
	/// </summary>
	private IEnumerator ResumeTargetSpriteName ()
	{
		if (mIsShouldShowTip)
		{
			selfTipData.StopTipEffect();
			mIsShouldShowTip = false;
		}
		// Tweens back to the recorded local position over 0.3 s. The wait that follows matches it
		// before the collider, depth and shield are restored, and only if no new drag has started.
		iTween.MoveTo(gameObject, iTween.Hash("position", recordPos, "islocal", true, "time", 0.3f));
		yield return new WaitForSeconds(0.3f);
		if (mIsDragEnd)
		{
			GetComponent<Collider>().enabled = true;
			selfChangeUIDepth.ChangeUIDepth(false);
			mHospitalController.SetHospitalShieldActive(false);
			mUIDragDirection = UIDragDirection.None;
		}
	}

	private IEnumerator MedicineCompleteProgress ()
	{
		mIsCanMove = false;
		// Hides the effect sprite when the medicine sequence begins.
		targetEffectUISprite.alpha = 0f;
		mHospitalController.PlayCurAnimationQueue(GameCharacterAnimType.Hospital_Medicine, GameCharacterAnimType.Hospital_CureIdle);
		mHospitalController.PlayEffectAudio(GameAudioClipType.Hospital_EatMedcinePersonAudio, false, true, 1f);
		// Waits 2.3 s for the animation and sound, then snaps the tool to its parent's local
		// origin.
		yield return new WaitForSeconds(2.3f);
		transform.localPosition = Vector3.zero;
		mHospitalController.medicineCompleteNum++;
		// iTween calls ItweenFaceColorChange by name with values from 1 down to 0 over 1.5 s; the
		// next wait matches it.
		iTween.ValueTo(gameObject, iTween.Hash("from", 1, "to", 0, "time", 1.5f, "onupdate", "ItweenFaceColorChange"));
		yield return new WaitForSeconds(1.5f);
		if (mIsDragEnd)
		{
			mHospitalController.SetHospitalShieldActive(false);
		}
		mIsToolComplete = true;
		// The counter lives on the shared scene manager. Only the increment that makes it exactly
		// 1 plays the reward, counts the page mission and sends the message; later completions
		// only animate and fade.
		if (mHospitalController.medicineCompleteNum == 1)
		{
			mHospitalController.PlayTaskCompleteParticleEffect(transform.position, false);
			mHospitalController.PlayEffectAudio(GameAudioClipType.Hospital_MessionCompleteAudio, false, true, 1f);
			selfUIPlayTween.Play(true);
			mHospitalController.secondPageMessionFinishedNum++;
			mHospitalController.SetCurMessionStep(GameHospitalMessionType.None);
			mHospitalController.GetMessionCompleteMessage(GameHospitalMessionType.MedicineMession);
		}
	}
	
	/// <summary>
	/// Itweens the face color change.
	/// </summary>
	private void ItweenFaceColorChange (float pValue)
	{
		// Color is a struct, so it is copied, its alpha is changed, and it is written back to the
		// material.
		Color pColor = mHospitalController.FaceRedMaterial.color;
		pColor.a = pValue;
		mHospitalController.FaceRedMaterial.color = pColor;
	}

	#region normal methods

	private Vector3 GetUIToScreenPos (Camera pCamera, Vector3 pPos)
	{
		return pCamera.WorldToScreenPoint(pPos);
	}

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

	private Vector3 GetScreenToUIWorldPos (Vector3 pPos)
	{
		return mUICamera.ScreenToWorldPoint(pPos);
	}

	#endregion
}
