/*
 * Shows a gift popup over a dimmed, input-blocking screen mask and waits until it closes, then
 * undoes the setup and reports completion. Start launches the ShowPopup coroutine, which
 * instantiates the prefab under the screen root, hooks the transition player and child buttons,
 * and plays the appear transition. The coroutine then polls each frame until
 * OnPreviewPopupDisappeared clears mPreviewPopupIsShowing. A sprite button click, a click on the
 * collider area, or BackEventProgress each start the disappear transition. After it finishes, the
 * coroutine unhooks the buttons, destroys the popup and invokes onPopupProcessFinished.
 */
using UnityEngine;
using System.Collections;

public class GameFeedFlyGiftPopupManager : MonoBehaviour
{
	#region Delegate
	public delegate void OnPopupProcessFinished();
	#endregion
	#region Logic member variables.
	private GameMainController mMainController;
	public OnPopupProcessFinished onPopupProcessFinished;
	public GameObject flyGiftUIPopupObjectPrefab;
	private GameObject mFlyGiftUIPopupObject;
	private TallenorCommon.GlobalCommon.TallenorUITransitionPlayer mGiftPopupTransitionPlayer;
	private bool mPreviewPopupIsShowing;
	#endregion
	#region Unity lifecycle.
	void Start()
	{
		mMainController = GameMainController.SharedController;
		// Must be true before the coroutine starts, or the wait loop in ShowPopup would exit at
		// once. Only OnPreviewPopupDisappeared clears it.
		mPreviewPopupIsShowing = true;
		StartCoroutine(ShowPopup());
	}
	void Update()
	{
		
	}
	#endregion
	#region Event processing.
	IEnumerator ShowPopup()
	{
		// Prevents a second popup instance while one already exists.
		if (mFlyGiftUIPopupObject != null) yield break;
		if (flyGiftUIPopupObjectPrefab == null) {
			Debug.LogError("[Feed] Fly Gift UIPopup Prefab is null.");
			yield break;
		}
		mFlyGiftUIPopupObject = TallenorCommon.GlobalCommon.TallenorGlobalDefs.AddChild(mMainController.ScreenRootTrans.gameObject, flyGiftUIPopupObjectPrefab);
		mGiftPopupTransitionPlayer = mFlyGiftUIPopupObject.GetComponent<TallenorCommon.GlobalCommon.TallenorUITransitionPlayer>();
		mGiftPopupTransitionPlayer.onUIAppeared += OnPreviewPopupAppeared;
		mGiftPopupTransitionPlayer.onUIDisappeared += OnPreviewPopupDisappeared;
		// The mask collider keeps input from reaching the screen behind the popup until teardown
		// turns it off.
		mMainController.MainScreenMask.ColliderEnabled = true;
		mMainController.ScreenFadeMask(new Color(0f, 0f, 0f, .5f), 0.3f);
		GameUISpriteIDButton[] buttons = mFlyGiftUIPopupObject.GetComponentsInChildren<GameUISpriteIDButton>();
		foreach (GameUISpriteIDButton button in buttons) {
			button.onWidgetClicked += OnSpriteButtonClicked;
			button.onWidgetPressed += OnSpriteButtonPressed;
			UIPlaySound buttonSound = button.GetComponent<UIPlaySound>();
			if (buttonSound != null) {
				buttonSound.enabled = mMainController.MusicIsOn;
			}
		}
		// Takes the first UIButton found under the popup; clicking it closes the popup just like
		// the sprite buttons.
		UIButton uiColliderArea = mFlyGiftUIPopupObject.GetComponentInChildren<UIButton>();
		UIEventListener.Get(uiColliderArea.gameObject).onClick = OnClickColliderArea;
		mGiftPopupTransitionPlayer.Appear();
		// Polling at end of frame keeps the coroutine suspended until the disappear transition
		// completes.
		while (mPreviewPopupIsShowing) {
			yield return new WaitForEndOfFrame();
		}
		// Teardown reverses setup: mask collider off, fade back to clear, button handlers removed.
		mMainController.ScreenPopupIsShowing = false;
		mMainController.MainScreenMask.ColliderEnabled = false;
		mMainController.ScreenFadeMask(Color.clear, 0.3f);
		foreach (GameUISpriteIDButton button in buttons) {
			button.onWidgetClicked -= OnSpriteButtonClicked;
			button.onWidgetPressed -= OnSpriteButtonPressed;
		}
		Destroy(mFlyGiftUIPopupObject);
		// Clearing the reference lets the guard at the top of ShowPopup pass again.
		mFlyGiftUIPopupObject = null;
		// The listener is notified only after the popup object has been destroyed.
		if (onPopupProcessFinished != null) {
			onPopupProcessFinished();
		}
		yield break;
	}
	void OnPreviewPopupAppeared(TallenorCommon.GlobalCommon.TallenorUITransitionPlayer pPanel)
	{
	}
	void OnPreviewPopupDisappeared(TallenorCommon.GlobalCommon.TallenorUITransitionPlayer pPanel)
	{
		mPreviewPopupIsShowing = false;
	}
	private void OnSpriteButtonClicked(TallenorCommon.GlobalCommon.TallenorUIWidget<TallenorCommon.GlobalCommon.TallenorUISpriteButtonData> pItem)
	{
		// Input is ignored once the disappear transition has completed.
		if (!mPreviewPopupIsShowing) return;
		mGiftPopupTransitionPlayer.Disappear();
		return;
	}
	private void OnSpriteButtonPressed(TallenorCommon.GlobalCommon.TallenorUIWidget<TallenorCommon.GlobalCommon.TallenorUISpriteButtonData> pItem, bool pIsDown)
	{
		if (!mPreviewPopupIsShowing) return;
		pItem.Pressed = pIsDown;
	}
	private void OnClickColliderArea(GameObject go)
	{
		if (!mPreviewPopupIsShowing) return;
		mGiftPopupTransitionPlayer.Disappear();
		return;
	}
	#endregion
	#region Public methods.
	public void BackEventProgress()
	{
		// Uses the same close path as a click, so completion still flows through
		// OnPreviewPopupDisappeared and the coroutine teardown.
		mGiftPopupTransitionPlayer.Disappear();
	}
	#endregion
}
