/*
 * Controls a building's name icon on the map. Start records the icon's scale and shrinks it to
 * 0.01. StartChangeColor then colours it locked or unlocked and grows it back to the recorded
 * scale with a 1 s elastic tween. For the FeedOutdoor icon, Update keeps checking after that call
 * and switches to the unlocked colour once an invitation is held or the scene can be entered;
 * other icons keep the colour set once.
 */
using UnityEngine;

/************************************************************
 * 地图中建筑名称icon处理
 * 
 * 文件说明：地图中的icon,根据场景解锁状态改变颜色及逐渐放大处理.
 ***********************************************************/


public class GameMapBuildingNameController : MonoBehaviour {
	
	//--记录摄像头
	private Camera mUICamera;
	
	//++定义自己的id值
	public GameSceneId targetSceneId;
	
	//++定义图片的颜色
	public Color targetUnLockedColor;
	public Color targetLockedColor;
	
	//++记录自己的背景框
	private UITexture selfUITexture;
	//++记录自己最后变成的颜色
	private Color mSelfToColor;
	//++记录自己的缩放
	private Vector3 mSelfScaleRecord;

	//++记录是否需要变化color
	private bool mIsNeedChange;

	// Use this for initialization
	void Start () 
	{
		//--记录缩放
		mSelfScaleRecord = transform.localScale;
		//--获取自己的对象
		selfUITexture = gameObject.GetComponent<UITexture>();
		//--改变Scale 0.01
		transform.localScale = Vector3.one * 0.01f;
	}

	// Update is called once per frame
	void Update () 
	{
		// Only the FeedOutdoor icon is re-checked each frame; every other icon keeps the colour
		// StartChangeColor gave it.
		if(targetSceneId != GameSceneId.FeedOutdoor)
		{
			return;
		}
		
		//-- 等待场景可进入后改变颜色
		if(!mIsNeedChange)
		{
			return;
		}
		
		if( (GameData.SharedData.InvitationRemainingTimes > 0) ||
		    (GameData.SharedData.IsSceneAllowEnter(targetSceneId)) )
		{
			//-- 已解锁的情况下
			selfUITexture.color = targetUnLockedColor;
			mSelfToColor = targetUnLockedColor;
			// Cleared after unlocking, so this check stops and nothing here turns the icon back to
			// locked.
			mIsNeedChange = false;
		}
	}
	
	//------------------------------------ 行动
	//-- 检测当前场景是否已经被解锁
	/// <summary>
	/// 改变Icon颜色.
	/// </summary>
	private void CheckLockColor()
	{
		//是否特殊场景，有特殊的解锁方式
		if(targetSceneId == GameSceneId.FeedOutdoor)
		{
			//-- 拥有邀请卡或者已经开启这个场景的
			if( (GameData.SharedData.InvitationRemainingTimes > 0) ||
			    (GameData.SharedData.IsSceneAllowEnter(targetSceneId)) )
			{
				//-- 已解锁的情况下
				selfUITexture.color = targetUnLockedColor;
				mSelfToColor = targetUnLockedColor;
			}
			else
			{
				selfUITexture.color = targetLockedColor;
				mSelfToColor = targetLockedColor;
			}
		}
		else
		{
			// Other scenes count as unlocked only through IsSceneAllowEnter; invitations do not
			// affect them.
			if(GameData.SharedData.IsSceneAllowEnter(targetSceneId))
			{
				//-- 已解锁的情况下
				selfUITexture.color = targetUnLockedColor;
				mSelfToColor = targetUnLockedColor;
			}
			else
			{
				//-- 未解锁
				selfUITexture.color = targetLockedColor;
				mSelfToColor = targetLockedColor;
			}
		}
	}
	
	/// <summary>
	/// ICON按压缩放
	/// </summary>
	private void OnItemPress(GameObject pObj , bool pIsDown)
	{
		// A pressed icon jumps to 1.3 times unit scale and returns to unit scale, not to the
		// recorded scale.
		if(pIsDown)
		{
			//-- 按下的时候
			transform.localScale = Vector3.one * 1.3f;
		}
		else
		{
			//-- 抬起的时候
			transform.localScale = Vector3.one;
		}
	}
	
	//------------------------------------ 对外接口
	/// <summary>
	/// 开始颜色变化
	/// </summary>
	public void StartChangeColor()
	{
		// Start must have run first, since this uses the recorded scale and the UITexture it
		// found.
		mIsNeedChange = true;
		//--修改color值
		CheckLockColor();
		
		//--修改scale Tween
		iTween.ScaleTo(gameObject, iTween.Hash("scale", mSelfScaleRecord, "time", 1f, "easetype",
		                                                                 iTween.EaseType.easeOutElastic));
	}
	
	/// <summary>
	/// 渐变透明值
	/// </summary>
	private void ChangeColorAlpha(float pValue)
	{
		// Only alpha changes; the colour's red, green and blue are kept.
		Color hTempColor = selfUITexture.color;
		hTempColor.a = pValue;
		
		selfUITexture.color = hTempColor;
	}
}
