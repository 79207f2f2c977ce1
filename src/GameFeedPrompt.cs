/*
 * Shows a UI bubble for a feed category that follows a world object on screen. FeedPromptCategory
 * and FollowObjectTrans must be set before Start, because Init reads the category's sprite data
 * and the followed object's layer to find the world camera. Init fills the sprite, hooks the child
 * buttons and places the bubble, and Update then keeps it positioned each frame. A click on a
 * button whose id is Feed_Prompt raises onFeedPromptClicked with the category.
 */
using UnityEngine;

public class GameFeedPrompt : MonoBehaviour
{
	public delegate void OnFeedPromptClicked(GameFeedCategory pCategory);

	public	OnFeedPromptClicked									onFeedPromptClicked;
	public 	UIAtlas												categoryIconUiAtlas;
	public UISprite			categorySprite;
	public 	Vector3								promptOffset;
	public 	AudioClip											appearAudioClip;
	public 	Transform											bubbleTrans;
	private Transform											mFollowObjectTrans;
	private GameFeedCategory								mFeedPromptCategory;
	/// <summary>
	/// Original local position of the category sprite, kept so mirroring in UpdatePromptPosition
	/// always starts from the unflipped spot.
	/// </summary>
	private Vector3											mCategorySpritePosition;
	
	private Camera												mUICamera;
	private Camera												mWorldCamera;

	void Start() {
		Init();
	}
	
	void Update() {
		if (mFollowObjectTrans == null) {
			return;
		}
		
		UpdatePromptPosition();
	}
	
	private void Init()
	{
		categorySprite.atlas = categoryIconUiAtlas;
		GameFeedDragFrameButtonData categoryData = GameData.SharedData.FeedUICategoryData(mFeedPromptCategory);

		if(categoryData != null)
		{
			GameUIDragButtonStyleData styleData = categoryData.UIStyleData;
			
			if(styleData != null)
			{
				categorySprite.spriteName = styleData.itemSpriteName;
				categorySprite.MakePixelPerfect();
				categorySprite.transform.localScale = Vector3.one * 0.7f;
			}
		}
		
		GameUISpriteIDButton[] clickedButtons = GetComponentsInChildren<GameUISpriteIDButton>();
		foreach (GameUISpriteIDButton clickedButton in clickedButtons) {
			clickedButton.onWidgetClicked += OnSpriteButtonClicked;
			clickedButton.onWidgetPressed += OnSpriteButtonPressed;
			
			UIPlaySound uiPlaySound = clickedButton.GetComponent<UIPlaySound>();
			
			if (uiPlaySound != null) {
				// Button click sounds are enabled only when music is on, as read at Init time.
				uiPlaySound.enabled = GameMainController.SharedController.MusicIsOn;
			}
		}
		
		mUICamera = NGUITools.FindCameraForLayer(gameObject.layer);
		mWorldCamera = NGUITools.FindCameraForLayer(mFollowObjectTrans.gameObject.layer);
		
		mCategorySpritePosition = categorySprite.transform.localPosition;
		
		UpdatePromptPosition();
	}
	
	private void OnSpriteButtonClicked(TallenorCommon.GlobalCommon.TallenorUIWidget<TallenorCommon.GlobalCommon.TallenorUISpriteButtonData> pItem)
	{
		GameUISpriteIDButton spriteButton = ((GameUISpriteIDButton) pItem);
		
		GameButtonId buttonId = spriteButton.buttonId;
		switch(buttonId)
		{
		case GameButtonId.Feed_Prompt: {
			if (onFeedPromptClicked != null) {
				onFeedPromptClicked(mFeedPromptCategory);
			}
		} break;
		}
	}
	
	private void OnSpriteButtonPressed(TallenorCommon.GlobalCommon.TallenorUIWidget<TallenorCommon.GlobalCommon.TallenorUISpriteButtonData> pItem, bool pIsDown)
	{
		// Mirrors the press state onto the widget so its pressed look follows the touch.
		pItem.Pressed = pIsDown;
	}
	
	public GameFeedCategory FeedPromptCategory
	{
		get{return mFeedPromptCategory;}
		set{mFeedPromptCategory = value;}
	}
	
	public Transform FollowObjectTrans
	{
		set{mFollowObjectTrans = value;}
	}
	
	private void UpdatePromptPosition()
	{
		Vector3 offset = promptOffset;
		Vector3 bubbleEulerAngles = Vector3.zero;
		Vector3 categorySpritePosition = mCategorySpritePosition;
		
		// Past x -0.9 the bubble flips to the other side: an offset x of 0.4 becomes -1.2, the
		// bubble turns 180 degrees, and a sprite at x 0.3 in a bubble at x 0.1 moves to -0.1.
		if (mFollowObjectTrans.position.x < -0.9f) {
			offset.x = -offset.x * 3;
			bubbleEulerAngles = new Vector3(0.0f, 180.0f, 0.0f);
			categorySpritePosition.x = bubbleTrans.localPosition.x - (mCategorySpritePosition.x - bubbleTrans.localPosition.x);
		}
		
		// The world point is mapped to screen by the world camera and back to world space by the
		// UI camera, with z zeroed for the UI plane.
		Vector3 screenPos = mWorldCamera.WorldToScreenPoint(mFollowObjectTrans.position + offset);
		screenPos.z = 0.0f;
		transform.position = mUICamera.ScreenToWorldPoint(screenPos);
		
		bubbleTrans.localEulerAngles = bubbleEulerAngles;
		
		categorySprite.transform.localPosition = categorySpritePosition;
	}
}
