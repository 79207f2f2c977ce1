/*
 * Handles one choice button of a plaster-choosing panel, plus the panel's background and close
 * button. Pressing the item enlarges its sprite, and releasing it sends the sprite name read in
 * Start to the controller. Background and close send an empty string instead. The controller's
 * mIsCanClick works as a shared lock: the first press takes it, and mIsWork makes sure only the
 * press that took it sends a message on release. targetShieldObj is shown during the press and
 * hidden 0.3 s after release.
 */
using UnityEngine;

/// <summary>
/// 游戏医院创口贴选择数据
/// </summary>
public class GameHospitalWoundplaseSelectData : MonoBehaviour
{
	/// <summary>
	/// 触摸状态下的缩放
	/// </summary>
	public Vector3 onNormalScale;
	
	/// <summary>
	/// 按住状态下缩放
	/// </summary>
	public Vector3 onPressedScale;

	/// <summary>
	/// 目标贴片精灵
	/// </summary>
	public Transform targetSpriteTrans;

	/// <summary>
	/// Read once in Start, so a later change to the sprite is not what gets sent.
	/// </summary>
	private string targetSpriteName;

	/// <summary>
	/// 目标贴片控制器
	/// </summary>
	public GameHospitalWoundplastController targetWoundplastController;

	/// <summary>
	/// True from a press that took the controller's lock until its release.
	/// </summary>
	private bool mIsWork;

	/// <summary>
	/// 目标屏障物件
	/// </summary>
	public GameObject targetShieldObj;

	/// <summary>
	/// 目标背景物件
	/// </summary>
	public GameObject targetBgObj;

	/// <summary>
	/// 目标关闭物件
	/// </summary>
	public GameObject targetCloseObj;


	// Use this for initialization
	void Start () 
	{
		UISprite targetSprite = targetSpriteTrans.GetComponent<UISprite>();
		targetSpriteName = targetSprite.spriteName;
		UIEventListener.Get(this.gameObject).onPress = OnItemPressed;
		// Background and close button share one handler, and only the close button gets the press
		// scaling.
		UIEventListener.Get(targetBgObj).onPress = OnClosePressed;
		UIEventListener.Get(targetCloseObj).onPress = OnClosePressed;
	}

	// OnItemPressed
	void OnItemPressed(GameObject pObj, bool pIsDown)
	{
		if (pIsDown) {
			// Another press holds the lock, so this one is ignored. mIsWork stays false, so the
			// release only restores the scale.
			if (!targetWoundplastController.mIsCanClick) return;
			targetSpriteTrans.localScale = onPressedScale;
			// Takes the lock. It is reopened when the controller shows the plate again.
			targetWoundplastController.mIsCanClick = false;
			mIsWork = true;
			targetShieldObj.SetActive(true);
		} else {
			// The scale is restored even for an ignored press.
			targetSpriteTrans.localScale = onNormalScale;
			if (!mIsWork) return;
			targetWoundplastController.GetWoundplastSelectMessage(targetSpriteName);
			mIsWork = false;
			// Invoke calls HideShield by name after 0.3 s.
			Invoke("HideShield", 0.3f);
		}
	}

	//关闭按钮按下事件
	void OnClosePressed(GameObject pObj, bool pIsDown)
	{
		if (pIsDown) {
			if (!targetWoundplastController.mIsCanClick) return;
			// The background object gets no scale change.
			if (pObj == targetCloseObj) {targetCloseObj.transform.localScale = onPressedScale;}
			targetWoundplastController.mIsCanClick = false;
			mIsWork = true;
			targetShieldObj.SetActive(true);
			
		} else {
			if (pObj == targetCloseObj) {targetCloseObj.transform.localScale = onNormalScale;}
			if (!mIsWork) return;
			// The controller swaps an empty name for its default sprite name.
			targetWoundplastController.GetWoundplastSelectMessage(string.Empty);
			mIsWork = false;
			Invoke("HideShield", 0.3f);
		}
	}

	void HideShield()
	{
		targetShieldObj.SetActive(false);
	}
}
