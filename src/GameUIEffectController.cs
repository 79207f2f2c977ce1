/*
 * Plays a wobble on a UI element. It fires every UIPlayTween in the list, then moves targetObj
 * along each axis through three chained iTween value tweens: from, to the first limit, to the
 * second limit, then to the end value. Each leg's time is its share of the total distance times
 * durationTime, and each later leg waits for the earlier ones through a delay; an axis with no
 * distance to travel is left alone. If none are set in the Inspector, Start collects the
 * UIPlayTween components on this object. Setting testEffectInUpdate lets the Q key trigger the
 * effect.
 */
using UnityEngine;


public class GameUIEffectController : MonoBehaviour {
	
	public UIPlayTween[] targetPlayTween;
	public GameObject targetObj;
	public float fromX = 0f;
	public float toX = 0f;
	public float leftLimitX = 0f;
	public float rightLimitX;
	public float fromY = 0f;
	public float toY = 0f;
	public float upLimtY;
	public float downLimitY;
	
	public bool testEffectInUpdate = false;
	
	public float durationTime = 1f;

	/// <summary>
	/// Fills the list only when the Inspector left it empty.
	/// </summary>
	void Start (){
		if(targetPlayTween.Length == 0) {
			targetPlayTween = this.gameObject.GetComponents<UIPlayTween>();
		}
	}
	
	void Update() {
		if(!testEffectInUpdate) {
			return;
		}
		
		if(Input.GetKeyDown(KeyCode.Q)) {
			PlayTargetEffect();
		}
	}
	 
	/// <summary>
	/// Called by iTween through the "onupdate" method name string, so renaming it breaks the X
	/// tweens; it changes only local x.
	/// </summary>
	private void SetPosX(float pValue) {
		Vector3 pPos = targetObj.transform.localPosition;
		pPos.x = pValue;
		targetObj.transform.localPosition = pPos;
	}
	
	/// <summary>
	/// The Y counterpart of SetPosX, also called by name from iTween.
	/// </summary>
	private void SetPosY(float pValue) {
		Vector3 pPos = targetObj.transform.localPosition;
		pPos.y = pValue;
		targetObj.transform.localPosition = pPos;
	}
	
	public void PlayTargetEffect() {
		
		if(targetPlayTween.Length > 0) {
			for(int i=0; i<targetPlayTween.Length; i++) {
				targetPlayTween[i].Play(true);	
			}
		}
		//--------------------------------Play Animation Array.
		float pTotalVectorX = Mathf.Abs(fromX-leftLimitX)+Mathf.Abs(leftLimitX-rightLimitX)+Mathf.Abs(rightLimitX-toX);
		if(pTotalVectorX > 0f) {
			float pCurrentDistanceX = Mathf.Abs(fromX-leftLimitX);
			float pTempPosTimeX = pCurrentDistanceX/pTotalVectorX * durationTime;
			iTween.ValueTo(this.gameObject, iTween.Hash("from", fromX, "to", leftLimitX, "time", pTempPosTimeX,
                                   "easetype", iTween.EaseType.easeOutQuad, "onupdate", "SetPosX", "onupdatetarget", this.gameObject));
		
			pCurrentDistanceX = Mathf.Abs(leftLimitX-rightLimitX);
			float pBackPosTimeX = pCurrentDistanceX/pTotalVectorX * durationTime;
			// The delay equals the first leg's time, so this leg starts exactly when that leg ends.
			iTween.ValueTo(this.gameObject, iTween.Hash("from", leftLimitX, "to", rightLimitX, "time", pBackPosTimeX, "delay", pTempPosTimeX,
                                   "easetype", iTween.EaseType.easeInOutQuad, "onupdate", "SetPosX", "onupdatetarget", this.gameObject));	
		
			pCurrentDistanceX= Mathf.Abs(rightLimitX-toX);
			float pCurrentToPosTimeX = pCurrentDistanceX/pTotalVectorX * durationTime;
			iTween.ValueTo(this.gameObject, iTween.Hash("from", rightLimitX, "to", toX, "time", pCurrentToPosTimeX,"delay", pTempPosTimeX+pBackPosTimeX,
                                   "easetype", iTween.EaseType.easeInQuad, "onupdate", "SetPosX", "onupdatetarget", this.gameObject));	
		}
		//-----------------------------------
		
		float pTotalVectorY = Mathf.Abs(fromY-upLimtY)+Mathf.Abs(upLimtY-downLimitY)+Mathf.Abs(toY-downLimitY);
		if(pTotalVectorY > 0f) {
			float pCurrentDistanceY = Mathf.Abs(fromY-upLimtY);
			float pTempPosTimeY = pCurrentDistanceY/pTotalVectorY * durationTime;
			iTween.ValueTo(this.gameObject, iTween.Hash("from", fromY, "to", upLimtY, "time", pTempPosTimeY,
                                   "easetype", iTween.EaseType.easeOutQuad, "onupdate", "SetPosY", "onupdatetarget", this.gameObject));
		
			pCurrentDistanceY = Mathf.Abs(upLimtY-downLimitY);
			float pBackPosTimeY = pCurrentDistanceY/pTotalVectorY * durationTime;
			iTween.ValueTo(this.gameObject, iTween.Hash("from", upLimtY, "to", downLimitY, "time", pBackPosTimeY, "delay", pTempPosTimeY,
                                   "easetype", iTween.EaseType.easeInOutQuad, "onupdate", "SetPosY", "onupdatetarget", this.gameObject));	
		
			pCurrentDistanceY= Mathf.Abs(toY-downLimitY);
			float pCurrentToPosTimeY = pCurrentDistanceY/pTotalVectorY * durationTime;
			iTween.ValueTo(this.gameObject, iTween.Hash("from", downLimitY, "to", toY, "time", pCurrentToPosTimeY,"delay", pTempPosTimeY+pBackPosTimeY,
                                   "easetype", iTween.EaseType.easeInQuad, "onupdate", "SetPosY", "onupdatetarget", this.gameObject));	
		}
	}
	
	
}
