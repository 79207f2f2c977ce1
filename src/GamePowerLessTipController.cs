/*
 * Runs the low-energy tip panel. SetTargetDataBySceneId fills in the picture, tip text and button
 * label for a scene. The home button, the close button and ProgressBackEvent each hide the panel
 * through the main controller's ShowOrHidePowerLessTip coroutine. All three share mIsWork, so only
 * the first to fire acts and later presses are ignored for the life of the component. When music
 * is off, Start also silences the UIPlaySound components under the parent.
 */
using UnityEngine;

public class GamePowerLessTipController : MonoBehaviour {
	
	//++记录游戏数据
	private GameMainController mMainController;
	//++tip任务游戏物体
	public GameObject targetParentObj;
	//++close按钮的兄弟按钮
	public GameObject targetBrotherBotton;
	//++tip图片
	public UITexture targetTipTexture;
	//++tip描述
	public UILabel targetTipLabel;
	//++安抚按钮的文字
	public UILabel targetButtonLabel;
	
	//--避免重复点击
	private bool mIsWork = false;
	
	private void Start () 
	{
		//--获取mainController
		if(GameMainController.SharedController != null)
		{
			mMainController = GameMainController.SharedController;
		}
		//--监听点击回发
		UIEventListener.Get(gameObject).onPress = OnHomeButtonClick;
		// The close button is a sibling object, so its listener is attached from this script.
		UIEventListener.Get(targetBrotherBotton).onPress = OnCloseButtonClick;
		
		//--判断是否关闭声音
		if(mMainController.MusicIsOn)
		{
			return ;
		}
		
		// Searching from the parent also covers the sibling close button's sounds.
		UIPlaySound[] htempUIPlaySoundArray = transform.parent.GetComponentsInChildren<UIPlaySound>();
		for(int i=0 ; i<htempUIPlaySoundArray.Length ; i++)
		{
			htempUIPlaySoundArray[i].enabled = false;
		}
	}
	
	/// <summary>
	/// 回到首页按钮
	/// </summary>
	/// <param name="pObj">P object.</param>
	private void OnHomeButtonClick(GameObject pObj , bool pIsDown)
	{
		// Reacts only on release, not on press.
		if(!pIsDown)
		{
			//++避免重复调用
			if(mIsWork)
				return ;
			
			mIsWork = true;
			// The second argument is true only for the home button; the close and back paths pass
			// false.
			StartCoroutine(mMainController.ShowOrHidePowerLessTip(false , true , targetParentObj));
			// Disabling the collider stops this button from taking more presses while the panel
			// hides.
			GetComponent<Collider>().enabled = false;
		}
	}
	
	/// <summary>
	/// 关闭按钮
	/// </summary>
	/// <param name="pObj">P object.</param>
	private void OnCloseButtonClick(GameObject pObj , bool pIsDown)
	{
		if(!pIsDown)
		{
			//++避免重复调用
			if(mIsWork)
				return;
			
			mIsWork = true;
			StartCoroutine(mMainController.ShowOrHidePowerLessTip(false , false , targetParentObj));
			GetComponent<Collider>().enabled = false;
		}
	}
	
	/// <summary>
	/// 模拟返回按钮触发
	/// </summary>
	public void ProgressBackEvent()
	{
		//++避免重复调用
		if(mIsWork)
			return;
		
		mIsWork = true;
		// Same effect as the close button, for other scripts to call.
		StartCoroutine(mMainController.ShowOrHidePowerLessTip(false , false , targetParentObj));
		GetComponent<Collider>().enabled = false;
	}
	
	/// <summary>
	/// 根据场景Id进行读取文件
	/// </summary>
	/// <param name="pTargetId">P target identifier.</param>
	public void SetTargetDataBySceneId(GameSceneId pTargetId)
	{
		//--声明文件路径
		string hPicPath = string.Empty;
		string hTipText = string.Empty;
		string hButtonText = string.Empty;
		
		//--声明提示文字大小
		int hPictureFontSize = 30;
		//--声明按钮文字大小
		int hBtnFontSize = 30;
		
		// Scenes not listed leave the path and text empty, so the check below returns without
		// changing the panel.
		switch(pTargetId)
		{
		case GameSceneId.Hospital:
			hPictureFontSize = 30;
			hBtnFontSize = 30;
			
			hPicPath = "powerless/pony_powerless_sick";
			hTipText = Localization.Get("txt_powerless_hospital_tip");
			hButtonText = Localization.Get("txt_powerless_button_ok");
			
			break;
			
		case GameSceneId.Shower:
			hPictureFontSize = 30;
			hBtnFontSize = 30;
			
			hPicPath = "powerless/pony_powerless_dirty";
			hTipText = Localization.Get("txt_powerless_spa_tip");
			hButtonText = Localization.Get("txt_powerless_button_ok");
			break;
			
		case GameSceneId.Race:
			hPictureFontSize = 30;
			hBtnFontSize = 30;
			
			hPicPath = "powerless/pony_powerless_tired";
			hTipText = Localization.Get("txt_powerless_race_tip");
			hButtonText = Localization.Get("txt_powerless_button_ok");
			break;
			
		case GameSceneId.FeedIndoor:
			hPictureFontSize = 30;
			hBtnFontSize = 30;
			
			hPicPath = "powerless/pony_powerless_good";
			hTipText = Localization.Get("txt_powerless_feed_tip");
			hButtonText = Localization.Get("txt_powerless_button_ok");
			break;
			
		case GameSceneId.FeedOutdoor:
			// The tip font is 25 for FeedOutdoor and 22 for Dressup, against 30 for the other
			// scenes; the button font is always 30.
			hPictureFontSize = 25;
			hBtnFontSize = 30;
			
			hPicPath = "powerless/pony_powerless_good";
			hTipText = Localization.Get("txt_powerless_play_tip");
			hButtonText = Localization.Get("txt_powerless_button_ok");
			break;
			
		case GameSceneId.Dressup:
			hPictureFontSize = 22;
			hBtnFontSize = 30;
			
			hPicPath = "powerless/pony_powerless_good";
			hTipText = Localization.Get("txt_powerless_play_dress");
			hButtonText = Localization.Get("txt_powerless_button_ok");
			break;
			
		}
		
		if(hPicPath == string.Empty || hTipText == string.Empty)
		{
			return;
		}
		
		// The texture is loaded from Resources. If it is missing, the panel stays unchanged,
		// because every setter comes after this check.
		Texture2D hTexture2D = Resources.Load(hPicPath , typeof(Texture)) as Texture2D;
		if(hTexture2D == null)
		{
			return ;
		}
		
		//--设置texture
		targetTipTexture.mainTexture = hTexture2D;
		//--设置大小,位置
		targetTipTexture.MakePixelPerfect();
		
		targetTipLabel.fontSize = hPictureFontSize ;
		targetTipLabel.text = hTipText ;
		
		targetButtonLabel.fontSize = hBtnFontSize;
		targetButtonLabel.text = hButtonText;
		
	}
}
