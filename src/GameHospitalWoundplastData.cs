/*
 * One plaster placed on a wound. The controller starts CoverWoundplastProgress, which sets status
 * 1, waits mCanChangeRemainingTime and then until the plate closes, makes the plaster draggable
 * (status 0) and starts a blink. Dragging lifts it under targetDragParentTrans, turns off the
 * sibling colliders and shows the tray. A linecast onto a Tray object sets status 2, parks the
 * plaster and reports to the controller. Releasing it anywhere else returns it to recordPosVec and
 * restarts the blink. The drag handlers act only at status 0.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// 游戏医院创口贴数据
/// </summary>
public class GameHospitalWoundplastData : MonoBehaviour
{
	/// <summary>
	/// 自然状态下的缩放
	/// </summary>
	public Vector3 onNormalScale;

	/// <summary>
	/// 拖动状态下的缩放
	/// </summary>
	public Vector3 onDragScale;

	/// <summary>
	/// 完成状态下的缩放
	/// </summary>
	public Vector3 onCompleteScale;

	//医院控制器
	private GameHospitalSceneManager mHospitalController;

	//记录位置
	private Vector3 recordPosVec;

	//创口贴脚本
	private ExampleDragDropItem mDragDropItem;
	//克隆物
	private GameObject targetCloneObj;
	private GameObject targetWoundObj;
	//摄像机
	private Camera mUICamera;

	//自身所在的层级修改组件
	private GameHospitalChangeUIDepth selfChangeUIDepth;

	//目标动画
	public TweenAlpha targetTweenAlphaEffect;
	//目标变化精灵
	public UISprite targetChangeUISprite;
	//目标创口贴控制器
	private GameHospitalWoundplastController targetWoundplastController;
	//自身按钮缩放组件
	private UIButtonScale selfButtonScale;
	//兄弟创口贴Trans
	public Transform[] brotherWoundplastTrans;
	//自身类型
	public GameHospitalSickType selfSickType;

	/// <summary>
	/// 目标拖动的父物件
	/// </summary>
	public Transform targetDragParentTrans;
	//记录拖动之前的父物件
	private Transform recordParentTrans;
	//目标提示动效组件
	public TweenAlpha targetTipTweenAlpha;

	/// <summary>
	/// 是否已经覆盖
	/// </summary>
	/// <value><c>true</c> if m is un cover wound; otherwise, <c>false</c>.</value>
	private bool mIsUnCoverWound {get; set;}
	
	/// <summary>
	/// 可以停止
	/// </summary>
	/// <value><c>true</c> if m can not change; otherwise, <c>false</c>.</value>
	public bool mCanNotChange {get; set;}

	/// <summary>
	/// 界面索引
	/// </summary>
	/// <value>The m self status index.</value>
	private int mSelfStatusIndex{get; set;}

	/// <summary>
	/// 当前状态下改变的时间
	/// </summary>
	private float mCanChangeRemainingTime = 10f;


	// Use this for initialization
	void Start () 
	{
		//判断医院控制器
		if (GameHospitalSceneManager.SharedHospitalController != null) {
			mHospitalController = GameHospitalSceneManager.SharedHospitalController;
		}
		// Parent restored when a drag is released without reaching the tray.
		recordParentTrans = transform.parent;

		mDragDropItem = transform.GetComponent<ExampleDragDropItem>();
		// Dragging stays off until CoverWoundplastProgress finishes.
		mDragDropItem.enabled = false;

		selfChangeUIDepth = transform.GetComponent<GameHospitalChangeUIDepth>();

		selfButtonScale = transform.GetComponent<UIButtonScale>();
		selfButtonScale.enabled = false;

		mUICamera = GetComponentInParent<Camera>();

		targetTweenAlphaEffect.enabled = false;
		targetTipTweenAlpha.enabled = false;

		// The controller is looked up among the UI camera's children.
		targetWoundplastController = mUICamera.GetComponentInChildren<GameHospitalWoundplastController>();

		UIEventListener.Get(this.gameObject).onDragStart = OnDragItemStart;
		UIEventListener.Get(this.gameObject).onDrag = OnDragItemUpdate;
		UIEventListener.Get(this.gameObject).onDragEnd = OnDragItemEnd;

	}

	void OnDragItemStart(GameObject pObj)
	{
		switch (mSelfStatusIndex) {
		case 0:
			selfButtonScale.enabled = false;
			TweenScale pTween = transform.GetComponent<TweenScale>();
			// Destroying the TweenScale stops it from changing the scale during the drag.
			Destroy(pTween);

			// Shifts the plaster 40 units along its local up before reparenting.
			transform.position = transform.TransformPoint(Vector3.up * 40);
			transform.parent = targetDragParentTrans;
			//增大
			transform.localScale = onDragScale;
			GetComponent<Collider>().enabled = false;
			selfChangeUIDepth.ChangeUIDepth(true);
			mHospitalController.SetCheckListButtonActive(false);
			//关闭兄弟
			for (int i = 0; i < brotherWoundplastTrans.Length; i++) {
				brotherWoundplastTrans[i].GetComponent<Collider>().enabled = false;
			}
			// Setting this ends the wait loop in WoundplastCoverEffect, which hides the blink.
			mIsUnCoverWound = true;
			mHospitalController.ShowOrHideTrayObj(true);
			//播放音效
			mHospitalController.PlayEffectAudio(GameAudioClipType.Hospital_WoundplastWorkAudio, false, true, 1.0f);
			break;
		}
	}

	void OnDragItemUpdate(GameObject pObj, Vector2 pDragPos)
	{
		switch (mSelfStatusIndex) {
		case 0:
			//射线碰撞检测
			Vector3 wantedStart = transform.TransformPoint(Vector3.back);
			Vector3 wantedEnd = transform.TransformPoint(Vector3.forward);
			RaycastHit hit;
			if (Physics.Linecast(wantedStart, wantedEnd, out hit)) {
				GameHospitalSickDatas pTempData = hit.transform.GetComponent<GameHospitalSickDatas>();
				// Only a Tray target completes the plaster.
				if (pTempData != null && pTempData.mSickType == GameHospitalSickType.Tray) {
					// Status 2 stops further linecasts and makes the drag-end branch skip.
					mSelfStatusIndex = 2;
					StartCoroutine(SelfWoundplastCompleteProgress(pTempData));
				}
			}
			break;
		}
	}

	void OnDragItemEnd(GameObject pObj)
	{
		switch (mSelfStatusIndex) {
		case 0:
			// Release away from the tray: reparents and tweens back to the recorded spot.
			transform.parent = recordParentTrans;
			//记录失败
			transform.localScale = onCompleteScale;
			mIsUnCoverWound = false;
			// recordPosVec is recorded in CoverWoundplastProgress, in the original parent's local
			// space.
			iTween.MoveTo(gameObject, iTween.Hash(
				"position", recordPosVec,
				"islocal", true,
				"time", 0.3f
				));
			mHospitalController.SetCheckListButtonActive(true);
			mHospitalController.ShowOrHideTrayObj(false);
			// After the 0.3 s tween, this restores input and restarts the blink.
			StartCoroutine(ResumeWoundplastData());
			break;
		}
	}

	//resumeWoundplastData
	IEnumerator ResumeWoundplastData()
	{
		yield return new WaitForSeconds(0.3f);
		selfButtonScale.enabled = true;
		GetComponent<Collider>().enabled = true;
		selfChangeUIDepth.ChangeUIDepth(false);
		for (int i = 0; i < brotherWoundplastTrans.Length; i++) {
			brotherWoundplastTrans[i].GetComponent<Collider>().enabled = true;
		}
		StartCoroutine(WoundplastCoverEffect());
	}

	//coverWoundPlastProgress
	IEnumerator CoverWoundplastProgress()
	{
		// Status 1 makes all drag handlers do nothing while the plaster covers the wound.
		mSelfStatusIndex = 1;
		//改变层级
		selfChangeUIDepth.ChangeUIDepth(false);
		mHospitalController.PlayEffectAudio(GameAudioClipType.Hospital_WoundplastWorkAudio, false, true, 1.0f);
		recordPosVec = transform.localPosition;
		// 10 s by default before the plaster can be moved.
		yield return new WaitForSeconds(mCanChangeRemainingTime);
		while (targetWoundplastController.mIsShowPlate) {
			yield return new WaitForEndOfFrame();
		}
		//数值清空
		selfButtonScale.enabled = true;
		// Removes a Rigidbody on this object, if there is one.
		Destroy(GetComponent<Rigidbody>());
		mSelfStatusIndex = 0;
		//可拖动状态
		mDragDropItem.enabled = true;
		mHospitalController.PlayTaskCompleteParticleEffect(transform.position, true);
		mHospitalController.PlayEffectAudio(GameAudioClipType.Hospital_SingleCompleteAudio, false, true, 1.0f);
		//覆盖效果
		StartCoroutine(WoundplastCoverEffect());

	}

	//ChangeTargetSpriteName
	public void ChangeTargetSpriteName(string pTempName)
	{
		targetChangeUISprite.spriteName = pTempName;
	}

	//WoundplastCoverEffect
	IEnumerator WoundplastCoverEffect()
	{
		// Places the tip over the plaster and starts both alpha tweens.
		targetTipTweenAlpha.transform.position = transform.position;
		targetTipTweenAlpha.enabled = true;
		targetTweenAlphaEffect.enabled = true;
		// Keeps blinking until a drag starts.
		while (!mIsUnCoverWound) {
			yield return new WaitForEndOfFrame();
		}
		//播放效果完成
		targetTipTweenAlpha.enabled = false;
		targetTipTweenAlpha.GetComponent<UIWidget>().alpha = 0;
		targetTweenAlphaEffect.enabled = false;
		targetTweenAlphaEffect.GetComponent<UISprite>().alpha = 0;
	}

	//SelfWoundplastCompleteProgress
	IEnumerator SelfWoundplastCompleteProgress(GameHospitalSickDatas pTargetData)
	{
		// Ends the drag and removes the drag script, so the plaster cannot be picked up again.
		mDragDropItem.StopDragging(this.gameObject);
		Destroy(mDragDropItem);
		// Takes the tray's parent and its local position.
		transform.parent = pTargetData.transform.parent;
		transform.localPosition = pTargetData.transform.localPosition;
		transform.localScale = onCompleteScale;
		mHospitalController.PlayEffectAudio(GameAudioClipType.Hospital_InPlateAudio, false, true, 1.0f);
		mHospitalController.ShowOrHideTrayObj(false, this.gameObject);
		mHospitalController.SetCheckListButtonActive(true);
		yield return new WaitForSeconds(0.5f);
		for (int i = 0; i < brotherWoundplastTrans.Length; i++) {
			brotherWoundplastTrans[i].GetComponent<Collider>().enabled = true;
		}
		// Parks the plaster 1000 units down in local space instead of deactivating it.
		transform.localPosition = Vector3.down * 1000;
		// Each completed plaster adds one to the controller's count, and the third finishes the
		// mission.
		targetWoundplastController.GetWoundplastItemCompleteMessage();
	}

}
