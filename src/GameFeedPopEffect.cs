/*
 * Shows a collectible pop that arcs to a drop point and, when collected, flies to a UI target and
 * reports its value. The spawner must fill the hidden fields (popData, dropTargetPos,
 * uiPopTargetTrans, popType, popValue) before Start runs, because Start reads them. Collection
 * comes from a press on the texture, OnSceneTapObject, StartDisappear or a 10 to 15 second timer.
 * Each entry point checks mPopBeginDisappear, and BeginDisappear sets it at once, so the fly-away
 * runs only once.
 */
using UnityEngine;
using System.Collections;
using System;

/// <summary>
/// Game feed pop effect.
/// </summary>
public class GameFeedPopEffect : MonoBehaviour 
{
	[HideInInspector]
	public 	int 								popValue;
	[HideInInspector]
	public 	Transform 						uiPopTargetTrans;
	[HideInInspector]
	public  GameFeedPopData		popData;
	[HideInInspector]
	public   FeedPopEffectType			popType;
	[HideInInspector]
	public 	Vector3							dropTargetPos;
	public 	GameObject 						uiPopPrefab;
	public 	ParticleSystem 					shineParticle;
	public 	ParticleSystem 					disappearParticle;

	// dlevent
	public event Action<int,int>				OnAddStrengthEvent;

	private	Vector3[] 						mMovePaths;
	/// <summary>
	/// Guard shared by all collection paths; once true, further taps and the timer do nothing.
	/// </summary>
	private bool 							mPopBeginDisappear 			= false;

	
	// game info
	private UITexture 						mUiPopTexture;
	private Camera 							mUICamera;
	
	void Start () 
	{
		transform.localScale = Vector3.one * popData.scale;
		mUICamera = NGUITools.FindCameraForLayer(gameObject.layer);
		mUiPopTexture = GetComponentInChildren<UITexture>();
		
		Vector3 currPopPosition = transform.position;
		Vector3 tgtPosition = dropTargetPos;
		// Control point example: from (0,0,0) to (2,0,0) the midpoint is (1,0,0), and its y is
		// then replaced by a random height, e.g. (1,0.7,0).
		Vector3 controlPosition = (currPopPosition + tgtPosition) / 2f;
		
		controlPosition.y = UnityEngine.Random.Range(popData.dropHeightMin, popData.dropHeightMax);
		
		mMovePaths = new Vector3[3];
		mMovePaths[0] = currPopPosition;
		mMovePaths[1] = controlPosition;
		mMovePaths[2] = tgtPosition;
		
		// The three points form a one-second iTween path through the raised control point.
		iTween.MoveTo(this.gameObject, iTween.Hash("path", mMovePaths, "time", 1.0f, "easetype", iTween.EaseType.easeOutQuart));
		
		UIEventListener.Get(mUiPopTexture.gameObject).onPress += OnPressItem;
		
		StartCoroutine(CheckPopAutoDisappear());
	}
	
	void Update () 
	{

	}
	
	void OnDrawGizmos()
	{
		iTween.DrawLine(mMovePaths, Color.blue);
		iTween.DrawPath(mMovePaths, Color.red);
	}
	
	public void OnSceneTapObject()
	{
		if (mPopBeginDisappear) {
			return;
		}
		
		if (GameMainController.SharedController.MusicIsOn && GetComponent<AudioSource>() != null) {
			GetComponent<AudioSource>().Play();
		}
		
		StartCoroutine(BeginDisappear());
	}

	/// <summary>
	/// Starts the disappear.
	/// </summary>
	public void StartDisappear () {
		if (mPopBeginDisappear) {
			return;
		}
		StartCoroutine(BeginDisappear());
	}
	
	private void OnPressItem(GameObject go, bool isPressed)
	{
		if (isPressed) {
			if (mPopBeginDisappear) {
				return;
			}
			
			if (GameMainController.SharedController.MusicIsOn && GetComponent<AudioSource>() != null) {
				GetComponent<AudioSource>().Play();
			}
			
			StartCoroutine(BeginDisappear());
		}
	}
	
	private IEnumerator CheckPopAutoDisappear()
	{
		// The auto-collect delay is random between 10 and 15 seconds, and it is skipped if the pop
		// was already collected.
		float waitTime = UnityEngine.Random.Range(10.0f, 15.0f);
		yield return new WaitForSeconds(waitTime);
		
		if (mPopBeginDisappear) {
			yield break;
		}
		
		StartCoroutine(BeginDisappear());
	}
	
	private IEnumerator BeginDisappear()
	{
		mPopBeginDisappear = true;

		shineParticle.Play();
		
		Camera uiCamera = NGUITools.FindCameraForLayer(gameObject.layer);
		Vector3 screenPos = uiCamera.WorldToScreenPoint(transform.position);
		screenPos.z = 0.0f;
		
		Vector3 startPos = transform.position;
		Vector3 endPos = uiPopTargetTrans.position;
		Vector3 middlePos = (startPos + endPos) / 2.0f;
		middlePos.x = endPos.x - 0.3f;

		iTween.MoveTo(gameObject, iTween.Hash("position", endPos, "time", 0.5f, "easetype", iTween.EaseType.linear));
		
		yield return new WaitForSeconds(0.5f);

		// The strength event passes (power, feeling): power pops send (popValue,0) and feeling
		// pops send (0,popValue); other types send nothing.
		if(popType == FeedPopEffectType.FeelingEffect) {
			if(OnAddStrengthEvent != null) {
				OnAddStrengthEvent(0,popValue);
			}
		} else if(popType == FeedPopEffectType.PowerEffect) {
			if(OnAddStrengthEvent != null) {
				OnAddStrengthEvent(popValue,0);
			}
		}
		
		if (mUiPopTexture != null) {
			mUiPopTexture.gameObject.SetActive(false);
		}

		disappearParticle.Play();
		// The object is destroyed 0.4 seconds after the disappear particles start.
		yield return new WaitForSeconds(0.4f);

		Destroy(gameObject);
	}
}

#region - pojo -
[Serializable]
public class GameFeedPopData
{
	/// <summary>
	/// Scale factor applied uniformly in Start; dropHeightMin and dropHeightMax bound the arc's
	/// peak height.
	/// </summary>
	public float dropFactorMinX = 0.2f;
	public float dropFactorMaxX = 0.8f;
	public float dropHeightMin = 0.5f;
	public float dropHeightMax = 1.0f;
	public float scale		= 1;
}
#endregion
