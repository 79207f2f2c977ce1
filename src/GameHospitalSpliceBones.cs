/*
 * Runs one draggable bone piece in the X-ray splicing step. This class never moves the piece
 * during a drag itself; it handles press, hit detection and completion, and stops the
 * ExampleDragDropItem on the same object when a hit occurs. Pressing lifts the piece, turns on a
 * shield collider and disables the close buttons. Each drag update linecasts through the piece,
 * and a hit on targetColliderTrans snaps it onto the target. Each completion increments the shared
 * spliceBoneCompleteNum, and the third starts XRayMessionCompleteProgress on the X-ray controller
 * found under the UI camera.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Game hospital splice bones.
/// </summary>
public class GameHospitalSpliceBones : MonoBehaviour {
	private ExampleDragDropItem mSlefDragDropItem;
	private GameHospitalSceneManager mHospitalController;
	private Camera mUICamera;
	private Camera mMainCamera;
	private Vector3 mRecordPosVec;
	/// <summary>
	/// Once true it is never cleared here, so later drag updates and drag ends do nothing.
	/// </summary>
	private bool mIsComplete = false;
	public Transform targetColliderTrans;
	public Vector3 recordScaleVec;
	private UISprite selfSprite;
	public Collider targetBoneShieldCollider;
	private GameHospitalChangeUIDepth selfChangeUIDepth;
	private GameHospitalXRayController targetXRayController;
	public GameObject mCloseSpriteObj;
	public GameObject mCLoseSpriteGrayObj;
	
	private void Start ()
	{
		mRecordPosVec = transform.localPosition;
		transform.localScale = recordScaleVec;
		mSlefDragDropItem = transform.GetComponent<ExampleDragDropItem>();
		// The shield starts off and is on only while a piece is held or settling.
		if (targetBoneShieldCollider.enabled)
		{
			targetBoneShieldCollider.enabled = false;
		}
		selfChangeUIDepth = transform.GetComponent<GameHospitalChangeUIDepth>();
		if (GameHospitalSceneManager.SharedHospitalController != null)
		{
			mHospitalController = GameHospitalSceneManager.SharedHospitalController;
		}
		mUICamera = transform.GetComponentInParent<Camera>();
		mMainCamera = Camera.main;
		selfSprite = transform.GetComponent<UISprite>();
		// Searches below the UI camera found among this object's parents, so that camera must
		// exist when Start runs.
		targetXRayController = mUICamera.GetComponentInChildren<GameHospitalXRayController>();
		UIEventListener.Get(gameObject).onPress = OnPressBone;
		UIEventListener.Get(gameObject).onDrag = OnDragUpdate;
		UIEventListener.Get(gameObject).onDragEnd = OnDragItemEnd;
		// add close button listener
		UIEventListener.Get(mCloseSpriteObj).onPress = OnPressItem;
	}

	/// <summary>
	/// Close-button handler: release clears the current mission step, and press only logs the
	/// object's name.
	/// </summary>
	private void OnPressItem (GameObject pObj, bool pIsDown)
	{
		if (!pIsDown)
		{
			mHospitalController.SetCurMessionStep(GameHospitalMessionType.None);
		}
		else
		{
			Debug.LogWarning("press name == " + pObj.name);
		}
	}

	private void ActiveCloseButtons (bool pIsActive)
	{
		mCloseSpriteObj.GetComponent<Collider>().enabled = pIsActive;
		mCLoseSpriteGrayObj.GetComponent<Collider>().enabled = pIsActive;
	}

	private void OnPressBone (GameObject pObj, bool pIsDown)
	{
		if (pIsDown)
		{
			// Scale goes to one before the lift, so the 40-unit offset below is measured in
			// unscaled local units along the piece's own up axis.
			transform.localScale = Vector3.one;
			GetComponent<Collider>().enabled = false;
			targetBoneShieldCollider.enabled = true;
			selfChangeUIDepth.ChangeUIDepth(true);
			ActiveCloseButtons(false);
			transform.position = transform.TransformPoint(Vector3.up * 40);
		}
		else if (!GetComponent<Collider>().enabled)
		{
			// A release while the collider is still off is handled as a drag end, so a press with
			// no drag still returns the piece. OnDragItemEnd ignores it once the piece is
			// complete.
			OnDragItemEnd(pObj);
		}
	}
	
	/// <summary>
	/// Raises the drag update event.
	/// </summary>
	private void OnDragUpdate (GameObject pObj, Vector2 pDragPos)
	{
		if (mIsComplete == false)
		{
			// The segment runs from local z -2 to +2 through the piece's center. Only a first hit
			// that is exactly targetColliderTrans counts; any other collider in between blocks it.
			Vector3 star = transform.TransformPoint(new Vector3(0, 0, -2));
			Vector3 end = transform.TransformPoint(new Vector3(0, 0, 2));
			RaycastHit pHit;
			if (Physics.Linecast(star, end, out pHit))
			{
				if (pHit.transform == targetColliderTrans)
				{
					mIsComplete = true;
					mSlefDragDropItem.StopDragging(gameObject);
					GetComponent<Collider>().enabled = false;
					StartCoroutine(CompleteProgress(pHit.transform));
				}
			}
		}
	}

	/// <summary>
	/// Raises the drag item end event.
	/// </summary>
	private void OnDragItemEnd (GameObject pObj)
	{
		if (mIsComplete == false)
		{
			// Restores the resting scale and collider at once; the position tweens back in
			// ResumeButtons.
			transform.localScale = recordScaleVec;
			transform.GetComponent<Collider>().enabled = true;
			StartCoroutine(ResumeButtons());
		}
	}
	
	/// <summary>
	/// Resumes the buttons.
	/// </summary>
	private IEnumerator ResumeButtons ()
	{
		// The 0.3 s move and the matching wait run before depth, shield and close buttons are
		// restored, so the piece is not grabbable mid-return only by shield and buttons.
		iTween.MoveTo(gameObject, iTween.Hash("position", mRecordPosVec, "islocal", true, "time", 0.3f));
		yield return new WaitForSeconds(0.3f);
		selfChangeUIDepth.ChangeUIDepth(false);
		targetBoneShieldCollider.enabled = false;
		ActiveCloseButtons(true);
	}

	/// <summary>
	/// Completes the progress.
	/// </summary>
	private IEnumerator CompleteProgress (Transform pTrans)
	{
		// Moves to the target's world position over 0.1 s and tints the sprite white; the collider
		// stays off for good.
		iTween.MoveTo(gameObject, iTween.Hash("position", pTrans.position, "time", 0.1f));
		selfSprite.color = Color.white;
		mHospitalController.PlayEffectAudio(GameAudioClipType.Hospital_SpliceBoneAudio, false, true, 1f);
		yield return new WaitForSeconds(0.1f);
		selfChangeUIDepth.ChangeUIDepth(false);
		targetBoneShieldCollider.enabled = false;
		ActiveCloseButtons(true);
		mHospitalController.PlaySpliceBoneCompleteParticle(transform.position);
		mHospitalController.PlayEffectAudio(GameAudioClipType.Hospital_SingleCompleteAudio, false, true, 1f);
		mHospitalController.spliceBoneCompleteNum++;
		// Only the completion that makes the counter exactly 3 starts the X-ray mission's end
		// sequence.
		if (mHospitalController.spliceBoneCompleteNum == 3)
		{
			StartCoroutine(targetXRayController.XRayMessionCompleteProgress());
		}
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

	#endregion
}
