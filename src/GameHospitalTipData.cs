/*
 * Flashes a set of tip objects on and off, and can place them over a point in the scene. To do
 * that it maps the point through the main camera to screen space and then into the world space of
 * the UI camera above this object. Start can put every tip at targetInitPos, and
 * ResetXrayTipTranPosition moves them all over a scene object found by name. StartTipEffect is a
 * coroutine that the caller starts. StopTipEffect only raises a flag that the coroutine reads
 * between blink cycles, and mIsHaveComplete makes the coroutine return at once.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// 游戏医院提示信息
/// </summary>
public class GameHospitalTipData : MonoBehaviour
{
	/// <summary>
	/// 目标提示物
	/// </summary>
	public GameObject[] targetTipObjs;

	/// <summary>
	/// 是否需要重置位置
	/// </summary>
	public bool isNeedResetPos;

	/// <summary>
	/// 目标初始位置
	/// </summary>
	public Vector3 targetInitPos;

	/// <summary>
	/// 是否需要停止提示动效
	/// </summary>
	/// <value><c>true</c> if m is need stop tip effect; otherwise, <c>false</c>.</value>
	public bool mIsNeedStopTipEffect {get; set;}

	/// <summary>
	/// 是否已经有完成效果
	/// </summary>
	/// <value><c>true</c> if m is have complete; otherwise, <c>false</c>.</value>
	public bool mIsHaveComplete {get; set;}

	//initialization
	void Start() 
	{
		// Runs once at startup. With the flag off, the tips keep their editor positions.
		if (isNeedResetPos) {
			for (int i = 0; i < targetTipObjs.Length; i++) {
				ResetTransPosition(targetTipObjs[i].transform);
			}
		}
	}

	//resetTrans
	void ResetTransPosition(Transform pTrans)
	{
		///把世界坐标转化为屏幕坐标  
		Vector3 screenPos = Camera.main.WorldToScreenPoint(targetInitPos);
		// Drops the depth taken from the main camera, so the UI camera maps the point at a
		// distance of 0 from itself instead of at a depth measured from another camera.
		screenPos = new Vector3(screenPos.x, screenPos.y, 0f);
		///把屏幕坐标转化为UICamra世界坐标, 未转换之前的UICamra世界坐标会出现偏差  
		///*-*获取和自身同级的Camera  
		Camera uiCamera = GetComponentInParent<Camera>(); 
		// GetComponentInParent searches this object and its ancestors, so this component must sit
		// under a Camera.
		screenPos = uiCamera.ScreenToWorldPoint(screenPos);
		// Flattens the result to world z = 0 before assigning it.
		screenPos = new Vector3(screenPos.x, screenPos.y, 0f);
		pTrans.position = screenPos;
	}

	//resetXRayTipTranPosition
	public void ResetXrayTipTranPosition(int pIndex)
	{
		// For example, pIndex 2 gives "XRayCollider2". GameObject.Find only returns active
		// objects, and a null result fails on .transform.
		string targetXrayName = "XRayCollider" + pIndex.ToString();
		Transform targetTrans = GameObject.Find(targetXrayName).transform;
		///把世界坐标转化为屏幕坐标  
		Vector3 screenPos = Camera.main.WorldToScreenPoint(targetTrans.position);
		screenPos = new Vector3(screenPos.x, screenPos.y, 0f);
		///把屏幕坐标转化为UICamra世界坐标, 未转换之前的UICamra世界坐标会出现偏差  
		///*-*获取和自身同级的Camera  
		Camera uiCamera = GetComponentInParent<Camera>(); 
		screenPos = uiCamera.ScreenToWorldPoint(screenPos);
		screenPos = new Vector3(screenPos.x, screenPos.y, 0f);
		// Every tip goes to the same converted point.
		for (int i = 0; i < targetTipObjs.Length; i++) {
			targetTipObjs[i].transform.position = screenPos;
		}
	}

	//StartTipEffect
	public IEnumerator StartTipEffect()
	{
		// When the effect is already complete, the coroutine exits without touching the tips.
		if (mIsHaveComplete) yield break;
		// Clears any earlier stop request so that a new run is not cancelled at once.
		mIsNeedStopTipEffect = false;
		int pFlashNum = 0;
		// At most 3 cycles of 0.25 s shown and 0.25 s hidden, so 1.5 s in total. The stop flag is
		// only checked between cycles, so a stop finishes the current cycle first.
		while(!mIsNeedStopTipEffect && pFlashNum < 3)
		{
			for (int i = 0; i < targetTipObjs.Length; i++) {
				targetTipObjs[i].SetActive(true);
			}
			yield return new WaitForSeconds(0.25f);
			for (int i = 0; i < targetTipObjs.Length; i++) {
				targetTipObjs[i].SetActive(false);
			}
			yield return new WaitForSeconds(0.25f);
			pFlashNum ++;
		}
		// Leaves the tips hidden on exit, whether the loop ran out or was stopped.
		for (int i = 0; i < targetTipObjs.Length; i++) {
			targetTipObjs[i].SetActive(false);
		}
	}

	//StopTipEffect
	public void StopTipEffect()
	{
		mIsNeedStopTipEffect = true;
	}
}
