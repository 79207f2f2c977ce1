/*
 * Manages the top-left invitation card. InitInvitationData loads and instantiates the card prefab
 * and finds the countdown label; it must run before Update does any work, because Update reads
 * mData and the label. Once the main controller allows the daily present check, each frame may add
 * one invitation for a new day, saves the date and record, and decides whether to show the
 * countdown. The countdown shows the time until local midnight, refreshed at most once a second;
 * at 21:15:30 it reads 02:44:30. ShowInvitationObj replays the card's pop-in, and the properties
 * expose the card and the add-card flag.
 */
using UnityEngine;
using System.Collections;

/************************************************************
 * 邀请卡获取,模块方法
 * 文件说明：左上角邀请卡信息控制器管理
 ***********************************************************/

public class GameInvitationController : MonoBehaviour {


	// Use this for initialization
	void Start () {
	}
	
	//游戏数据记录
	private GameData mData;
	//++剩余时长
	private UILabel mRemainingTimeLabel;
	//++invatation父类物体
	private GameObject mInvitationParentObj;

	//++判断是否显示邀请卡的倒计时时间
	//++显示倒计时提示
	private bool mIsShouldShowRemainingTime = false;
	//++判断是否可以增加名片,当前是否正在显示邀请卡
	private bool mIsShouldShowInvatation = false;
	//++当前显示in倒数时间的时长
	private float mNextRefreshTime = 0;
	//++邀请卡prefab名称
	private string mInvitationPrefabResName = "InvatationPrefab";
	//++判断是否需要增加邀请卡
	private bool mIsStartCheck = false;

	// Update is called once per frame
	void Update () 
	{	
		//++判断是否可进行调用每日赠品
		if(!GameMainController.SharedController.ShouldCheckDailyPresent)
		{
			// Nothing below runs until the main controller turns the daily present check on.
			return;
		}
		
		//++判断是否重置
		ResetInvitationDatas();
		
		//++判断是否显示剩余时间
		if(mIsShouldShowRemainingTime)
		{
			//++判断显示剩余时间的时间间隔
			if(mNextRefreshTime < Time.time)
			{
				//++设置剩余时间
				SetRemaingDateTimeData();
				//++设置下次时长
				mNextRefreshTime = Time.time + 1f;
			}
		}
	}

	//------------------------------------------------------------------------------------------
	/// <summary>
	/// 初始化邀请卡数据
	/// </summary>
	public void InitInvitationData()
	{
		mData = GameData.SharedData;
		
		//==== 加载邀请卡prefab ====
		GameObject hInvitationPrefabObj;
		//-- 加载资源
		hInvitationPrefabObj = Resources.Load(mInvitationPrefabResName, typeof(GameObject)) as GameObject;
		if(hInvitationPrefabObj == null)
		{
			Debug.LogWarning("GameInvitationController -> invitation prefab is null !!!");
			// Without the prefab the method returns before the label lookup, so
			// mRemainingTimeLabel stays unset.
			return;
		}
		//-- 实例化到固定位置
		mInvitationParentObj = Instantiate(hInvitationPrefabObj, new Vector3(0f,0.15f,0.175f) , Quaternion.identity) as GameObject;
		
		//--获取倒计时长的Label
		mRemainingTimeLabel = GameObject.Find("Label_Invitation_Time").GetComponent<UILabel>();
		mRemainingTimeLabel.text = string.Empty;
	}
	
	/// <summary>
	/// 显示邀请卡的Object
	/// </summary>
	public IEnumerator ShowInvitationObj(bool pIsSet = false)
	{
		//++如果不需要显示剩余时间
		if(!mIsShouldShowRemainingTime)
		{
			StopRemaingTime();
		}
		
		//++判断邀请卡是否正在被显示中,增加邀请卡的时候将其设置为false.
		if(pIsSet)
		{
			// pIsSet true consumes the add-card flag raised in ResetInvitationDatas.
			mIsShouldShowInvatation = false;
		}
		
		//++设置位置属性
		mInvitationParentObj.transform.position = new Vector3(0f,0.15f,0.175f);
		// Scale is reset to one first, so ScaleFrom always grows the card from 0.01 to full size.
		mInvitationParentObj.transform.localScale = Vector3.one;
		
		//++播放卡片运动
		iTween.ScaleFrom(mInvitationParentObj, iTween.Hash("scale", (Vector3.one * 0.01f), "time", 0.4f, "easetype",
																		  iTween.EaseType.easeOutBack));
		
		// The coroutine ends at once, and the 0.4 s tween runs by itself.
		yield break;
	}

	//------------------------------- 私有方法 --------------------------------------------------
	/// <summary>
	/// 重置邀请卡的数据
	/// </summary>
	private void ResetInvitationDatas()
	{
		//++判断是否在准入场景上
		if(mData.IsSceneReleasedAllowEnter(mData.InvitationAllowSceneId))
		{
			// Returns before any record change when the invitation scene id passes
			// IsSceneReleasedAllowEnter.
			return;
		}
		
		//++判断间隔天数是否为0, 为0表示今天已经领取过了
		if(mData.DailyPresentIntervalDays != 0)
		{	
			//++增加邀请卡	 、	显示卡片
			mData.InvitationAddRemainingTimes(1);
			//++可能在任意一个正确的时间节点被调用此方法，采用一次性做法
			//++增加名片信息
			if(!mIsInvitationShowing)
			{
				// A card is flagged only while none is showing. The flag is read through
				// CheckShouldAddInvatation and cleared by ShowInvitationObj(true).
				mIsShouldShowInvatation = true;
			}
		}
		
		//++记录时间日期
		mData.DailyPresentSaveDate();
		//++保存记录
		mData.SaveRecord();
		
		//++判断是否有剩余邀请卡
		if(mData.InvitationHasRemainingTimes)
		{
			// The countdown appears only when no invitations remain.
			mIsShouldShowRemainingTime = false;
		}
		else
		{
			//--显示剩余时间
			mIsShouldShowRemainingTime = true;
		}
	}
	
	/// <summary>
	/// 设置剩余时长
	/// </summary>
	private void SetRemaingDateTimeData()
	{
		//++获取明天
		System.DateTime hTomorrow = System.DateTime.Today.AddDays(1);
		//-- 获取时间差
		System.TimeSpan hSpanTimeSpan = hTomorrow - System.DateTime.Now;
		//--设置剩余时长
		mRemainingTimeLabel.text = string.Format("{0:D2}:{1:D2}:{2:D2}", hSpanTimeSpan.Hours, hSpanTimeSpan.Minutes , hSpanTimeSpan.Seconds);
		
	}
	
	/// <summary>
	/// 停止记录倒计时长
	/// </summary>
	private void StopRemaingTime()
	{
		mIsShouldShowRemainingTime = false;
		mRemainingTimeLabel.text = string.Empty;
	}
	
	//---------------------------------------------
	/// <summary>
	/// 获取InvitationObj
	/// </summary>
	public GameObject InvitationObj
	{
		get{
			return mInvitationParentObj;
		}
	}
	
	/// <summary>
	/// 判断是否可以增加邀请卡
	/// </summary>
	public bool CheckShouldAddInvatation
	{
		get{
			return mIsShouldShowInvatation;
		}
	}
	
	/// <summary>
	/// 判断invatation卡片是否正在显示中
	/// </summary>
	public bool mIsInvitationShowing
	{
		// Set from outside; while it is true, ResetInvitationDatas will not flag a new card.
		get;set;
	}
}
