/*
 * Plays a gift reward effect that shows a category icon and a count sprite over two
 * counter-rotating background layers. Over one second it moves to the screen centre and grows from
 * 0.1 to full scale, with an optional gray backdrop and sound. Disappearing starts once, either
 * from a button click or, when autoDisappear is set, two seconds after Init. It hides the
 * backgrounds, optionally flies and shrinks toward the category button, then deactivates the
 * object and sets IsGiftEffectHide. Init runs in Start and reads the category and count, so those
 * must be set before the first frame.
 */
using UnityEngine;
using System.Collections;
using TallenorCommon.GlobalCommon;

public class GameFeedGiftEffect : MonoBehaviour {
	
	public bool showGrayBackground = true;
	public bool playAudioEffect = true;
	public Transform giftIconTrans;
	public Transform background1Trans;
	public Transform background2Trans;
	public Transform giftNumberTrans;
	public bool autoDisappear;
	
	//白色底图 旋转速度
	float speed = 30;
	
	/// <summary>
	/// Set only at the very end of StartGiftDisappear. Callers poll it through IsGiftEffectHide.
	/// </summary>
	private bool mIsGiftEffectHide;
	
	//点击按钮后,隐藏特效,会飞向对应的Feed动物
	
	//记录当前点击的礼物是哪个分类的
	GameFeedCategory mCategory;
	//当前点击的礼物按钮, 特效完成后要飞向它
	Transform mUiCategoryButtonTrans;
	
	//开始disappear, 不再播放自动消除
	private bool mBeginDisappear;
	
	public GameObject mGrayBgObj;//灰色遮罩背景
	
	//将要增加的次数
	int mWillAddFoodCount = 1;
	
	// Use this for initialization
	void Start () {
		Init();
	}
	
	void Update () {
		// The layers turn in opposite directions at 30 degrees per second. At 60 fps that is about
		// 0.5 degrees per frame.
		background1Trans.Rotate(Vector3.forward, speed * Time.deltaTime);
		background2Trans.Rotate(Vector3.forward, -speed * Time.deltaTime);
	}
	
	void Init ()
	{
		GameUISpriteIDButton[] buttons = GetComponentsInChildren<GameUISpriteIDButton>();
		foreach (GameUISpriteIDButton button in buttons) {
			button.onWidgetClicked += OnSpriteButtonClicked;
			button.onWidgetPressed += OnSpriteButtonPressed;
			UIPlaySound buttonSound = button.GetComponent<UIPlaySound>();
			if (buttonSound != null) {
				buttonSound.enabled = GameMainController.SharedController.MusicIsOn;
			}
		}
		
		//设置Icon图片
		string iconSpriteName = GameData.SharedData.GetCategoryGiftSpriteName(mCategory);
		Texture texture = Resources.Load(iconSpriteName, typeof(Texture)) as Texture;
		UITexture iconTexture = giftIconTrans.GetComponent<UITexture>();
		iconTexture.mainTexture = texture;
		
		//设置礼物次数
		Vector3 originScale = giftNumberTrans.localScale;
		UISprite giftNumberSprite = giftNumberTrans.GetComponent<UISprite>();
		giftNumberSprite.spriteName = string.Format("feed_addstrength_effect_0{0}", mWillAddFoodCount);
		giftNumberSprite.MakePixelPerfect();
		// MakePixelPerfect can resize the transform, so the scale captured beforehand is restored.
		giftNumberTrans.localScale = originScale;
		
		//从屏幕中心出现
		Vector3 screenPos = new Vector3(Screen.width/2, Screen.height/2, 0);
		Camera effectCamera = NGUITools.FindCameraForLayer(this.gameObject.layer);
		Vector3 worldStartPos = effectCamera.ScreenToWorldPoint(screenPos);
		// Move and scale tweens both last one second, so the effect grows from 0.1 to 1 while
		// travelling to the centre.
		iTween.MoveTo(this.gameObject, worldStartPos, 1f);
		
		transform.localScale = Vector3.one * 0.1f;
		iTween.ScaleTo(this.gameObject, Vector3.one, 1f);
		
		mGrayBgObj.SetActive(showGrayBackground);
		if (playAudioEffect) {
			GameGlobalDefs.PlayAudioSource(this.gameObject, "4.01", false);
		}
		UIPlaySound audioR = GetComponent<UIPlaySound>();
		if (audioR != null) {
			// Sound plays only when both playAudioEffect and the global music setting are on.
			audioR.enabled = playAudioEffect&&TallenorGlobalDefs.Settings_MusicIsOn;
		}
		if (autoDisappear) {
			StartCoroutine(CheckAutoDisappear());
		}
	}
	
	//出现2s后, 消除特效
	IEnumerator CheckAutoDisappear ()
	{
		yield return new WaitForSeconds(2);
		// mBeginDisappear is shared with the click handler, so at most one StartGiftDisappear
		// runs, whichever trigger comes first.
		if (!mBeginDisappear) {
			mBeginDisappear = true;
			StartCoroutine(StartGiftDisappear());
		}
	}
	
	#region get set
	
	/// <summary>
	/// Write-only. Must be assigned before Start, because Init uses it to pick the icon.
	/// </summary>
	public GameFeedCategory GiftCategory
	{
		set{ mCategory = value;}
	}
	
	/// <summary>
	/// Read when disappearing starts. If it is null, the fly-to animation and its one-second wait
	/// are skipped.
	/// </summary>
	public Transform UiCategoryButtonTrans
	{
		set{ mUiCategoryButtonTrans = value;}
	}
	
	public bool IsGiftEffectHide
	{
		get{ return mIsGiftEffectHide;}
	}
	
	/// <summary>
	/// Used to build the count sprite name, for example 3 gives "feed_addstrength_effect_03". It
	/// must be set before Start to take effect.
	/// </summary>
	public int WillAddFoodCount
	{
		get{return mWillAddFoodCount;} 
		set{mWillAddFoodCount = value;}
	}
	
	#endregion
	
	#region Process ui event
	
	private void OnSpriteButtonClicked(TallenorCommon.GlobalCommon.TallenorUIWidget<TallenorCommon.GlobalCommon.TallenorUISpriteButtonData> pButton)
	{
		if (mBeginDisappear) {
			return;
		}
		mBeginDisappear = true;
		StartCoroutine(StartGiftDisappear());
	}
	
	private void OnSpriteButtonPressed(TallenorCommon.GlobalCommon.TallenorUIWidget<TallenorCommon.GlobalCommon.TallenorUISpriteButtonData> pButton, bool pIsDown)
	{
		// Pressed visuals follow the pointer even after disappearing has begun.
		pButton.Pressed = pIsDown;
	}
	#endregion
	#region Private functions.
	
	//开始消失
	private IEnumerator StartGiftDisappear()
	{
		//数字已点击掉, 停止旋转背景
		background1Trans.gameObject.SetActive(false);
		background2Trans.gameObject.SetActive(false);
		//关闭灰色底图
		mGrayBgObj.SetActive(false);
		//飞向动物按钮
		if (mUiCategoryButtonTrans != null) {
			Vector3 targetPos = mUiCategoryButtonTrans.position;
			iTween.MoveTo(this.gameObject, iTween.Hash("position", targetPos, "time", 1f, "easetype", iTween.EaseType.easeInQuint));
			iTween.ScaleTo(this.gameObject, iTween.Hash("scale", Vector3.one * 0.1f, "time", 1f, "easetype", iTween.EaseType.easeInQuint));
			// The wait matches the one-second tweens, so the object hides only when it reaches the
			// button.
			yield return new WaitForSeconds(1f);
		} 
		//隐藏自己
		this.gameObject.SetActive(false);
		// Set right after hiding, so pollers see true only once the object is inactive.
		mIsGiftEffectHide = true;
	}
	#endregion
}
