/*
 * Runs the store scene. During UI setup it picks a map or a back button from the scene the store
 * was entered from, applies the store atlas, wires the buttons and builds one product button per
 * store product. mPlayStatus gates input: only StorePlay accepts UI touch and product taps, while
 * a purchase preview or a restore holds another status until it finishes. Each purchase or restore
 * runs through an instantiated GameStoreProductPurchase whose coroutine this manager starts. Its
 * finish callback clears the reference, refreshes price labels and returns the status to
 * StorePlay.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using TallenorCommon.GlobalCommon;

/// <summary>
/// Game store scene manager.
/// </summary>
[AddComponentMenu("Game/Global/Scene Manager - Store")]
public class GameStoreSceneManager : GameSceneManagerBase
{
	#region Data Defifintion

	/// <summary>
	/// StorePlay is the only state that accepts UI touch and product taps; StorePreview and
	/// StoreRestore mark a purchase or restore in progress, and None is set when play ends.
	/// </summary>
	protected enum PlayStatus 
	{
		None,
		StorePlay,
		StorePreview,
		StoreRestore,
	}
	#endregion

	#region Game object editor properties

	/// <summary>
	/// Written by PlayStart, PlayEnd, the purchase and restore launches and the finish handler;
	/// read by AllowUITouch, the back event and the product button handlers.
	/// </summary>
	private PlayStatus mPlayStatus;

	// Atlas resource name for dress scene
	public string uiDressStoreUIAtlasResourceName;
	
	// UI Atlas for DressStore
	private UIAtlas mDressStoreUIAtlas;
	
	// The store product items object prefab
	public GameObject uiDressStoreProductBigItemObjectPrefab;
	public GameObject uiDressStoreProductMediumItemObjectPrefab;
	public GameObject uiDressStoreProductSmallItemObjectPrefab;

	// UI Elements
	private List<GameUIStoreProductSpriteButton> mProductButtons;

	// The store product purchase object prefab
	public GameObject storeProductPurchaseObjectPrefab;
	
	// the store product purchase object instance during purchase process
	private GameStoreProductPurchase mGameStoreProductPurchase;

	// Store debug mode
	private bool mStoreDebugMode = false;

	#endregion

	#region SceneManagerBase implementation

	/// <summary>
	/// The bitwise OR adds UI and Background while keeping any element types the base class already
	/// set.
	/// </summary>
	protected override void InitSceneElementTypes()
	{
		base.InitSceneElementTypes();
		
		// Init the scene element types
		mOwnedSceneElementTypes |= SceneElementType.UI | SceneElementType.Background;
	}
	
	protected override void InitUI()
	{
		base.InitUI();

		// The entry scene is read once and then reset to Non, so a later visit does not reuse it;
		// only entry from Main shows the map button, and any other source shows Back instead.
		GameSceneId enterFromScene = GameMainController.SharedController.EnterStoreFromScene;
		bool showMapButton = enterFromScene == GameSceneId.Main;

		// Reset the Enter store from scene
		GameMainController.SharedController.EnterStoreFromScene = GameSceneId.Non;

		// Load and set atlas
		mDressStoreUIAtlas = TallenorPlatformSpecialSettings.LoadResourceMatchDevice<UIAtlas>(uiDressStoreUIAtlasResourceName);
		
		// Only sprites left without an atlas in the layout receive the store atlas; sprites that
		// already have one keep it.
		UISprite[] spriteWidgets = mUiRootTrans.GetComponentsInChildren<UISprite>();
		foreach (UISprite sprite in spriteWidgets) 
		{
			if(sprite.atlas == null)
			{
				sprite.atlas = mDressStoreUIAtlas;
			}
		}

		GameUISpriteIDButton[] buttons = mUiRootTrans.GetComponentsInChildren<GameUISpriteIDButton>();
		foreach (GameUISpriteIDButton button in buttons) 
		{
			if(button.buttonId == GameButtonId.Store_Restore)
			{
				// When restore is unavailable, the button is hidden and skipped before its
				// handlers are attached, so it never raises click events.
				if(!GamePluginManager.ShareManager.StoreKitCanRestore)
				{
					button.gameObject.SetActive(false);
					continue;
				}
			}
			else if(button.buttonId == GameButtonId.Common_Map)
			{
				// Back to main when enter from store upon alert request
				button.gameObject.SetActive(showMapButton);
			}
			else if(button.buttonId == GameButtonId.Common_Back)
			{
				// Back to main when enter from store upon alert request
				button.gameObject.SetActive(!showMapButton);
			}
			else if(button.buttonId == GameButtonId.Store_GodMode)
			{
				// The god-mode button is visible only while mStoreDebugMode is true.
				button.gameObject.SetActive(mStoreDebugMode);
			}
			// Every button that is not skipped gets this handler pair, and CleanUI detaches the
			// same pair.
			button.onWidgetClicked += OnSpriteButtonClicked;
			button.onWidgetPressed += OnSpriteButtonPressed;
		}
		
		// This call comes after the atlas is loaded because every product button is given
		// mDressStoreUIAtlas.
		InitStoreProductItems();
	}
	
	protected override void CleanUI()
	{
		// Handlers are detached before the base cleanup runs, and only when a UI root exists.
		if(mUiRootTrans != null)
		{
			GameUISpriteIDButton[] buttons = mUiRootTrans.GetComponentsInChildren<GameUISpriteIDButton>();
			foreach (GameUISpriteIDButton button in buttons) 
			{
				button.onWidgetClicked -= OnSpriteButtonClicked;
				button.onWidgetPressed -= OnSpriteButtonPressed;
			}
		}
		base.CleanUI();
	}
	
	protected override void PlayStart()
	{
		base.PlayStart();

		// Entering StorePlay here is what first enables UI touch and product taps.
		mPlayStatus = PlayStatus.StorePlay;

		// Play background music
		GameMainController.SharedController.PlayBgMusic(GameData.SharedData.BgMusicResourceName(GameBgMusicType.Store), true);
	}

	protected override void PlayEnd()
	{
		mPlayStatus = PlayStatus.None;

		base.PlayEnd();
	}
	
	public override bool ProcessBackEvent()
	{
		// This method returns true in every case, so the back event always stops here. In
		// StorePlay it leaves the scene, in StorePreview it passes the event to the purchase
		// object, and in StoreRestore or None it does nothing more.
		if(base.ProcessBackEvent())
		{
			return true;
		}

		switch(mPlayStatus)
		{
		case PlayStatus.StorePlay:
			GameMainController.SharedController.WillReturnPrevScene();
			PlayEnd();

			break;
		case PlayStatus.StorePreview:
			if(mGameStoreProductPurchase != null)
			{
				mGameStoreProductPurchase.ProcessBackEvent();
			}
			break;
		}

		return true;
	}

	protected override bool AllowUITouch
	{
		get
		{
			// All UI touch is blocked outside StorePlay, for example while a preview or restore
			// runs; otherwise the base rule decides.
			if(mPlayStatus != PlayStatus.StorePlay)
			{
				return false;
			}

			return base.AllowUITouch;
		}
	}
	
	protected override bool ProcessButtonClick(IGameUIButtonIdentifier pButton)
	{
		bool handled = true;
		
		switch(pButton.ButtonId)
		{
		case GameButtonId.Common_Back:
			GameMainController.SharedController.WillReturnPrevScene();
			PlayEnd();

			break;
		case GameButtonId.Store_Restore:
			// The click is ignored while a purchase object exists, so only one purchase or restore
			// runs at a time; the finish handler clears the field.
			if(mGameStoreProductPurchase != null)
			{
				break;
			}

			GameObject purchaseObject = GameObject.Instantiate(storeProductPurchaseObjectPrefab);		
			if(purchaseObject != null)
			{
				mGameStoreProductPurchase = purchaseObject.GetComponent<GameStoreProductPurchase>();

				mGameStoreProductPurchase.onProcessFinished += OnStoreProductProductProcessFinished;

				mPlayStatus = PlayStatus.StoreRestore;

				// The restore coroutine is started on this manager, not on the purchase object.
				StartCoroutine(mGameStoreProductPurchase.ProcessRestore());
			}

			break;
		case GameButtonId.Store_GodMode:
			// The unlock-all product is recorded straight into game data with no purchase flow,
			// then the finish handler runs at once, which sets the status back to StorePlay and
			// refreshes prices.
			mPlayStatus = PlayStatus.StorePreview;

			string bundleId = GamePluginManager.ShareManager.StoreProductBundleIdentifier(GameStoreProductId.Unlock_All);
			GameData.SharedData.PurchaseStoreProduct(bundleId);
			OnStoreProductProductProcessFinished();

			break;
		default:
			handled = false;
			break;
		}

		// Button ids not matched above fall through to the base handler.
		if(!handled)
		{
			handled = base.ProcessButtonClick(pButton);
		}
		return handled;
	}

	#endregion

	#region Private methods

	/// <summary>
	/// Each store product entry is placed by bundle id. Remove-ads reuses a button already in the
	/// layout; unlock-all gets the big prefab in the grid named "smallmiddle"; feed and dresses get
	/// the medium prefab in "smallup"; hospital, photo and shower get the small prefab in
	/// "smalldown".
	/// </summary>
	private void InitStoreProductItems()
	{				
		GameObject removeAdsPos = null;
		GameUIStoreProductSpriteButton[] existingBtns = mUiRootTrans.GetComponentsInChildren<GameUIStoreProductSpriteButton>();
		foreach (GameUIStoreProductSpriteButton btn in existingBtns) 
		{
			// Names are lower-cased so the match ignores case, and the first button whose name
			// contains "removeads" wins.
			string name = btn.name.ToLower();
			if(name.Contains("removeads"))
			{
				removeAdsPos = btn.gameObject;
				break;
			}
		}

		// get grid
		UIGrid bigMiddleGrid = null;
		UIGrid smallUpGrid = null;
		UIGrid smallDownGrid = null;

		UIGrid[] grids = mUiRootTrans.GetComponentsInChildren<UIGrid>();
		foreach (UIGrid grid in grids) 
		{
			string gridname = grid.name.ToLower();
			// A later grid whose name holds the same key replaces an earlier one.
			if(gridname.Contains("smallmiddle"))
			{
				bigMiddleGrid = grid;
			}
			else if(gridname.Contains("smallup"))
			{
				smallUpGrid = grid;
			}
			else if(gridname.Contains("smalldown"))
			{
				smallDownGrid = grid;
			}
		}

		mProductButtons = new List<GameUIStoreProductSpriteButton>();
		
		List<TallenorStoreProductItemData> productDatas = GameData.SharedData.StoreProductDatas;
		string unlockAllBundleId = GamePluginManager.ShareManager.StoreProductBundleIdentifier(GameStoreProductId.Unlock_All);
		string removeAdsBundleId = GamePluginManager.ShareManager.StoreProductBundleIdentifier(GameStoreProductId.RemoveAds);
		string levelLimitationBundleIdFeed = GamePluginManager.ShareManager.StoreProductBundleIdentifier(GameStoreProductId.SceneLimitation_Feed);
		string levelLimitationBundleIdHospital = GamePluginManager.ShareManager.StoreProductBundleIdentifier(GameStoreProductId.SceneLimitation_Hospital);
		string levelLimitationBundleIdPhoto = GamePluginManager.ShareManager.StoreProductBundleIdentifier(GameStoreProductId.SceneLimitation_Photo);
		string levelLimitationBundleIdShower = GamePluginManager.ShareManager.StoreProductBundleIdentifier(GameStoreProductId.SceneLimitation_Shower);
		string dressesBundleId = GamePluginManager.ShareManager.StoreProductBundleIdentifier(GameStoreProductId.Dresses);
		
		for (int i = 0; i < productDatas.Count; i++) 
		{			
			GameObject prefab = null;	
			string curBundleId = productDatas[i].BundleId;
			
			if(curBundleId == removeAdsBundleId)
			{				
				prefab = removeAdsPos;
			}
			else if(curBundleId == unlockAllBundleId)
			{
				if(bigMiddleGrid != null)
				{
					prefab = TallenorGlobalDefs.AddChild(bigMiddleGrid.gameObject, uiDressStoreProductBigItemObjectPrefab);
				}
			}
			else if(curBundleId == levelLimitationBundleIdFeed ||
			        curBundleId == dressesBundleId)
			{
				if(smallUpGrid != null)
				{
					prefab = TallenorGlobalDefs.AddChild(smallUpGrid.gameObject, uiDressStoreProductMediumItemObjectPrefab);
				}
			}
			else if(curBundleId == levelLimitationBundleIdHospital ||
			        curBundleId == levelLimitationBundleIdPhoto ||
			        curBundleId == levelLimitationBundleIdShower)
			{
				if(smallDownGrid != null)
				{
					prefab = TallenorGlobalDefs.AddChild(smallDownGrid.gameObject, uiDressStoreProductSmallItemObjectPrefab);
				}
			}
			
			// A product gets no button when its bundle id matches none of the ids above, or when
			// its grid or the remove-ads button was not found.
			if(prefab == null)
			{
				continue;
			}

			// When debug mode is off and restore is unavailable (its button was hidden in InitUI),
			// the remove-ads button is centred on x; for example, (-120, 40, 0) becomes (0, 40,
			// 0).
			if(curBundleId == removeAdsBundleId && !mStoreDebugMode && !GamePluginManager.ShareManager.StoreKitCanRestore)
			{
				Vector3 targetPos = prefab.transform.localPosition;
				prefab.transform.localPosition = new Vector3(0, targetPos.y, targetPos.z);
			}
			
			GameUIStoreProductSpriteButton storeProductBtn = prefab.GetComponent<GameUIStoreProductSpriteButton>();
			storeProductBtn.onWidgetClicked += OnStoreProductButtonClicked;
			storeProductBtn.onWidgetPressed += OnStoreProductButtonPressed;
			storeProductBtn.UiAtlas = mDressStoreUIAtlas;

			UISprite[] spriteWidgets = storeProductBtn.gameObject.GetComponentsInChildren<UISprite>();
			foreach (UISprite sprite in spriteWidgets) 
			{
				if(sprite.atlas == null)
				{
					sprite.atlas = mDressStoreUIAtlas;
				}
			}
			
			storeProductBtn.StoreProductData = productDatas[i];			
			// Depth starts at 100 and rises with the list index. The name gets a three-digit index
			// prefix, so index 7 with bundle id X gives "007 StoreProduct - X".
			storeProductBtn.Depth = 100 + i;
			storeProductBtn.name = string.Format("{0:D3}", i) + " StoreProduct - " + productDatas[i].BundleId;
			
			mProductButtons.Add(storeProductBtn);
		}
		
		bigMiddleGrid.repositionNow = true;
		smallUpGrid.repositionNow = true;
		smallDownGrid.repositionNow = true;
	}
	
	private void OnStoreProductButtonClicked(TallenorUIWidget<TallenorUISpriteButtonData> pButton)
	{
		// Taps count only in StorePlay. An already obtained product only shows an info alert, and
		// only when the plugin asks for a prompt; otherwise one purchase object is created, the
		// status becomes StorePreview and its preview coroutine runs on this manager.
		if(mPlayStatus != PlayStatus.StorePlay)
		{
			return;
		}

		Debug.LogWarning("XXXXXXXXXXXXX");
		
		GameUIStoreProductSpriteButton productButton = (GameUIStoreProductSpriteButton)pButton;
		if(productButton.StoreProductData.IsContentsObtained)
		{
			if(GamePluginManager.ShareManager.StoreKitShouldShowPrompt)
			{
				StartCoroutine(GamePluginManager.ShareManager.AlertViewShow(Localization.Get("txt_prompt_title_info"),
				                                                            Localization.Get("txt_prompt_info_store_unlocked"),
				                                                            Localization.Get("txt_prompt_button_ok"),
				                                                            null,
				                                                            null));
			}

			return;
		}

		if(mGameStoreProductPurchase != null)
		{
			return;
		}

		GameObject purchaseObject = GameObject.Instantiate(storeProductPurchaseObjectPrefab);		
		if(purchaseObject != null)
		{
			mGameStoreProductPurchase = purchaseObject.GetComponent<GameStoreProductPurchase>();

			mGameStoreProductPurchase.onProcessFinished += OnStoreProductProductProcessFinished;

			mPlayStatus = PlayStatus.StorePreview;

			StartCoroutine(mGameStoreProductPurchase.ProcessPreviewPurchase(productButton.StoreProductData));
		}
	}
	
	private void OnStoreProductButtonPressed(TallenorUIWidget<TallenorUISpriteButtonData> pButton, bool pIsDown)
	{
		if(mPlayStatus != PlayStatus.StorePlay)
		{
			return;
		}

		// The press state is mirrored on the button. For the unlock-all product, its TweenScale
		// stops while the button is held and resumes on release.
		pButton.Pressed = pIsDown;

		string unlockAllBundleId = GamePluginManager.ShareManager.StoreProductBundleIdentifier(GameStoreProductId.Unlock_All);

		GameUIStoreProductSpriteButton productButton = (GameUIStoreProductSpriteButton)pButton;
		if(productButton.StoreProductData.BundleId == unlockAllBundleId)
		{
			TweenScale tweenDown = pButton.GetComponent<TweenScale>();
			if(tweenDown != null)
			{
				tweenDown.enabled = !pIsDown;
			}
		}
	}

	/// <summary>
	/// Purchase, restore and god mode all finish here: the reference is cleared so a new purchase
	/// can start, asset cleanup is requested, every price label is refreshed and the status returns
	/// to StorePlay.
	/// </summary>
	private void OnStoreProductProductProcessFinished()
	{
		mGameStoreProductPurchase = null;

		GameMainController.SharedController.RequestCleanAssets();

		UpdateStoreProductItemPriceLabels();

		mPlayStatus = PlayStatus.StorePlay;
	}

	public void UpdateStoreProductItemPriceLabels()
	{
		// The method returns early if InitStoreProductItems has not yet created the list.
		if(mProductButtons == null)
		{
			return;
		}

		foreach (GameUIStoreProductSpriteButton button in mProductButtons) 
		{
			button.UpdatePriceLabel();
		}
	}
	#endregion
}
