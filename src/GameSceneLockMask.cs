/*
 * Shows a modal lock mask over the screen for a locked scene and keeps it open until the map
 * button, the mini store, a back event or the midnight countdown ends it. Start launches
 * ShowLockMask. That coroutine waits until no other screen popup is showing, claims the
 * controller's popup flag, builds the mask and hooks up its buttons. It then dims the screen and
 * opens the mini store flow by itself after half a second. mSceneLockMaskIsProcessing keeps the
 * mask open: whichever path clears it also sets mClickedButtonId. ShowLockMask then undoes its
 * screen changes, reports that id through onSceneLockMaskProcessFinished and destroys this object.
 * While mMiniStoreIsProcessing is set, button clicks are ignored and back events go to the store.
 */
using UnityEngine;
using System;
using System.Collections;

using TallenorCommon.GlobalCommon;

public class GameSceneLockMask : MonoBehaviour
{
    #region Delegations

    /// <summary>
    /// Receives the id recorded as the reason the mask closed, for example Common_Map, Common_Store
    /// or Store_Mini_BuySucceed.
    /// </summary>
    public delegate void OnSceneLockMaskProcessFinished(GameButtonId pButtonId);

    #endregion

    #region Member Variables

    /// <summary>
    /// Resources path of the store prefab, instantiated only when the store limit check passes.
    /// </summary>
    public string miniStoreObjectPrefabName = "common_mini_store";

    /// <summary>
    /// Invoked once near the end of ShowLockMask, just before this object is destroyed.
    /// </summary>
    public OnSceneLockMaskProcessFinished onSceneLockMaskProcessFinished;

    /// <summary>
    /// Instantiated under the controller's screen root; its GameUISpriteIDButton children are the
    /// buttons that get the click and press handlers.
    /// </summary>
    public GameObject lockMaskObjectPrefab;
    
    // Control flags
    private bool mSceneLockMaskIsProcessing;
    
    // Informaion shared
    private GameMainController mMainController;

    // Result
    private GameButtonId mClickedButtonId;
    
    // Local resources
    private GameObject mLockMasktObj;

    #region Mini Store

    /// <summary>
    /// Manager of the most recently created mini store; it stays null until a store has been
    /// instantiated.
    /// </summary>
    private GameMiniStoreManager mMiniStoreManager;
    
    /// <summary>
    /// Set just before the automatic store opening and again by UpdateProductInfosAndEnterStore. It
    /// is cleared by OnMiniStoreFinished, or when the limit check fails.
    /// </summary>
    private bool mMiniStoreIsProcessing;

    #endregion

    #endregion

	#region Unity Inherited Methods
    
    // Use this for initialization
    void Start()
    {
        // The shared controller supplies the popup flag, screen root, main screen mask, fade and
        // music setting used by ShowLockMask.
        mMainController = GameMainController.SharedController;

        mClickedButtonId = GameButtonId.None;
        
        mSceneLockMaskIsProcessing = false;
        mMiniStoreIsProcessing = false;

        StartCoroutine(ShowLockMask());
    }

    // Update is called once per frame
    void Update()
    { }

	#endregion
	
	#region Private Methods

    private IEnumerator ShowLockMask()
    {
        yield return new WaitForEndOfFrame();
        
        // Polls each frame until the other popup clears ScreenPopupIsShowing. Setting the flag
        // right after makes later popups wait for this mask in turn.
        while (mMainController.ScreenPopupIsShowing)
        {
            yield return new WaitForEndOfFrame();
        }
        
        // Reset control flags
        mMainController.ScreenPopupIsShowing = true;
        mSceneLockMaskIsProcessing = true;
        
        // Instantiate the loaded object
        if (mLockMasktObj != null)
        {
            // Any earlier mask instance is destroyed so that only one exists.
            Destroy(mLockMasktObj);
        }
        mLockMasktObj = TallenorGlobalDefs.AddChild(mMainController.ScreenRootTrans.gameObject, lockMaskObjectPrefab);

        // Update remaing time
        GameUISpriteIDButton reaminingTimeIDButton = null;

        // add listener for sprite buttons
        GameUISpriteIDButton[] buttons = mLockMasktObj.GetComponentsInChildren<GameUISpriteIDButton>();
        foreach (GameUISpriteIDButton button in buttons)
        {
            #region Update Remaining Time
            // The countdown button is remembered here but still gets the click handler, so
            // clicking it opens the store just like the unlock button.
            if (button.buttonId == GameButtonId.SceneLock_LeftTime)
            {
                reaminingTimeIDButton = button;
            }
            #endregion

            button.onWidgetClicked += OnSpriteButtonClicked;
            button.onWidgetPressed += OnSpriteButtonPressed;

            UIPlaySound buttonSound = button.GetComponent<UIPlaySound>();
            if (buttonSound != null)
            {
                // Click sounds follow the controller's music setting at the moment the mask is
                // shown.
                buttonSound.enabled = mMainController.MusicIsOn;
            }
        }

        #region Update Remaining Time [Details]
        
        if (reaminingTimeIDButton != null)
        {
            // The countdown is shown only when the owner scene matches the invitation-allowed
            // scene; otherwise its button is hidden.
            if (OwenerSceneId == GameData.SharedData.InvitationAllowSceneId)
            {
                reaminingTimeIDButton.gameObject.SetActive(true);

                UILabel remainingTimeLabel = reaminingTimeIDButton.GetComponentInChildren<UILabel>();
                // Runs on its own; when it reaches zero it closes the mask as if the map button
                // had been clicked.
                StartCoroutine(UpdateRemainingTimeLabel(remainingTimeLabel));
            }
            else
            {
                reaminingTimeIDButton.gameObject.SetActive(false);
            }
        }

        #endregion
        
        // Enable the main screen mask to clear all actions in current scene
        mMainController.MainScreenMask.ColliderEnabled = true;
        
        // Pull the main screen mask behind the mask root
        Vector3 savedScreenMaskPos = mMainController.MainScreenMask.transform.localPosition;
        // The saved position is restored after the mask closes.
        mMainController.MainScreenMask.transform.localPosition = new Vector3(0.0f, 0.0f, 0.01f);
        
        // Set up screen transitions
        mMainController.ScreenFadeMask(new Color(0.0f, 0.0f, 0.0f, 0.5f), 0.3f);

        // Marking the store flow busy before the delay makes clicks during the half-second fade be
        // ignored.
        mMiniStoreIsProcessing = true;
            
        yield return new WaitForSeconds(0.5f);
        
        // The store opens once by itself. If the limit check fails, the mask stays up with its
        // buttons active.
        StartCoroutine(UpdateProductInfosAndEnterStore());
        
        // Ends only when the map button, OnMiniStoreFinished, ProcessBackEvent or the countdown
        // clears the flag.
        while (mSceneLockMaskIsProcessing)
        {
            yield return new WaitForEndOfFrame();
        }

        // remove listener for sprite buttons
        foreach (GameUISpriteIDButton button in buttons)
        {
            // The handlers are removed before the mask object is destroyed, so the buttons no
            // longer call into this component.
            button.onWidgetClicked -= OnSpriteButtonClicked;
            button.onWidgetPressed -= OnSpriteButtonPressed;
        }

        mMainController.ScreenFadeMask(Color.clear, 0.3f);
        // Releasing the popup flag lets any popup waiting on it proceed.
        mMainController.ScreenPopupIsShowing = false;

        mMainController.MainScreenMask.ColliderEnabled = false;
        // Pull the main screen mask to the front of the mask root
        mMainController.MainScreenMask.transform.localPosition = savedScreenMaskPos;

        Destroy(mLockMasktObj);

        if (onSceneLockMaskProcessFinished != null)
        {
            // Passes the id set by whichever path closed the mask.
            onSceneLockMaskProcessFinished(mClickedButtonId);
        }
        // Unity destroys the object after the current frame, so the reset below still runs.
        Destroy(gameObject);

        // Reset control values
        mClickedButtonId = GameButtonId.None;
    }

    #region Update Remaining Time [Details]
    /// <summary>
    /// Counts down to local midnight once a second. For example, at 22:15:30 the label shows
    /// "01:44:30". The span is always under a day, so Hours alone is enough. A null label ends the
    /// countdown without closing the mask.
    /// </summary>
    private IEnumerator UpdateRemainingTimeLabel(UILabel pRemainingTimeLabel)
    {
        yield return new WaitForEndOfFrame();
        
        if (pRemainingTimeLabel == null)
        {
            yield break;
        }
        
        DateTime tomorrowZeroTime = DateTime.Today.AddDays(1);
        TimeSpan remainingTime = tomorrowZeroTime - DateTime.Now;

        while(remainingTime.TotalSeconds > 0)
        {
            string timeText = string.Format("{0:D2}:{1:D2}:{2:D2}", remainingTime.Hours, remainingTime.Minutes, remainingTime.Seconds);

            pRemainingTimeLabel.text = timeText;
            
            yield return new WaitForSeconds(1);
            
            remainingTime = tomorrowZeroTime - DateTime.Now;
        }
        
        // Hide the remaining time
        pRemainingTimeLabel.gameObject.SetActive(false);
        
        // Reaching midnight closes the mask with the same result as the map button.
        mClickedButtonId = GameButtonId.Common_Map;

        mSceneLockMaskIsProcessing = false;
    }
    #endregion
    
    #endregion
	
	#region Callback Methods

    #region Sprite Buttons

    private void OnSpriteButtonClicked(TallenorUIWidget<TallenorUISpriteButtonData> pItem)
    { 
        // Clicks are ignored while a store is open, while the store flow is pending, or after the
        // mask has finished.
        if ((mMiniStoreManager != null) && (mMiniStoreManager.MiniStoreIsProcessing))
        {
            return;
        }
        
        // Current mask's flow is processing
        if (mMiniStoreIsProcessing)
        {
            return;
        }
        
        if (!mSceneLockMaskIsProcessing)
        {
            return;
        }
        
        GameUISpriteIDButton spriteIDButton = (GameUISpriteIDButton)pItem;
        // Unlock and LeftTime both retry the store; any other button id does nothing.
        switch (spriteIDButton.buttonId)
        {
            case GameButtonId.Common_Map:
                mClickedButtonId = GameButtonId.Common_Map;
                mSceneLockMaskIsProcessing = false;
                break;
                
            case GameButtonId.SceneLock_UnLock:
            case GameButtonId.SceneLock_LeftTime:
                StartCoroutine(UpdateProductInfosAndEnterStore());
                break;
        }
    }
    
    #region Product Infos
    /// <summary>
    /// Waits for CheckStoreLimit, and only a true result opens the store. The product is chosen by
    /// owner scene; an unknown scene logs a warning and leaves the manager's product id as it was.
    /// On failure the busy flag is cleared and pFailureAction runs; no caller in this class passes
    /// one.
    /// </summary>
    protected IEnumerator UpdateProductInfosAndEnterStore(Action pFailureAction = null)
    {
        // Update shop flags according to local settings.
        mMiniStoreIsProcessing = true;
        
        bool canEntered = false;
        yield return StartCoroutine(GameGlobalDefs.CheckStoreLimit(
            (bool pResult) =>
            {
                if (pResult)
                {
                    canEntered = true;
                }
            })
        );
        
        // Create a mini store and add a listener to handle the mini store
        if (canEntered)
        {
            GameObject miniStoreObject = Instantiate(Resources.Load(miniStoreObjectPrefabName)) as GameObject;
            if (miniStoreObject != null)
            {
                mMiniStoreManager = miniStoreObject.GetComponent<GameMiniStoreManager>();
                
                #region Determine the product Id
                switch (OwenerSceneId)
                {
                    case GameSceneId.FeedOutdoor:
                        mMiniStoreManager.singleStoreProductId = GameStoreProductId.SceneLimitation_Feed;
                        break;
                        
                    case GameSceneId.Photo:
                        mMiniStoreManager.singleStoreProductId = GameStoreProductId.SceneLimitation_Photo;
                        break;
                    
                    case GameSceneId.Hospital:
                        mMiniStoreManager.singleStoreProductId = GameStoreProductId.SceneLimitation_Hospital;
                        break;
                    
                    case GameSceneId.Shower:
                        mMiniStoreManager.singleStoreProductId = GameStoreProductId.SceneLimitation_Shower;
                        break;
                        
                    default:
                        Debug.LogWarning("[SceneLock - MiniStore] Invalid Scene Id.");
                        break;
                }
                #endregion

                // The store reports back through OnMiniStoreFinished, which also decides whether
                // the mask is shown again.
                mMiniStoreManager.onMiniStoreFinished += OnMiniStoreFinished;
                
                // The mask is hidden while the store is on screen.
                mLockMasktObj.SetActive(false);
            }
        }
        else
        {
            mMiniStoreIsProcessing = false;
            
            if (pFailureAction != null)
            {
                pFailureAction();
            }
        }
    }
    #endregion
    
    #endregion

    #region UI Elements
    
    // Shared for all mask object!
    private void OnSpriteButtonPressed(TallenorUIWidget<TallenorUISpriteButtonData> pItem, bool pIsDown)
    {
        // The pressed state is updated only while the mask is still open.
        if (!mSceneLockMaskIsProcessing)
        {
            return;
        }
        
        // Update the state value of current widget
        pItem.Pressed = pIsDown;
    }

    #endregion

    #region Provide/Process Common Events for Main Controller
    /// <summary>
    /// Lets outside code check whether the mask is still open.
    /// </summary>
    public bool SceneLockMaskIsProcessing
    {
        get
        {
            return mSceneLockMaskIsProcessing;
        }
    }

    /// <summary>
    /// Write-only from outside. It picks the store product and whether the countdown shows, and it
    /// is first read after ShowLockMask has waited at least one frame.
    /// </summary>
    public GameSceneId OwenerSceneId
    { private get; set; }

    /// <summary>
    /// EnterStore and BuySuccessful close the mask with a store-related id and keep it hidden.
    /// Closed and BuyFailed show the mask again and leave it open. In every case the store flow is
    /// marked finished.
    /// </summary>
    public void OnMiniStoreFinished(GameMiniStoreManager.FinishedState pState)
    {
        bool showMask = true;
        
        switch (pState)
        {
            case GameMiniStoreManager.FinishedState.EnterStore:
                mClickedButtonId = GameButtonId.Common_Store;
                mSceneLockMaskIsProcessing = false;
                showMask = false;
                break;
                
            case GameMiniStoreManager.FinishedState.BuySuccessful:
                mClickedButtonId = GameButtonId.Store_Mini_BuySucceed;
                mSceneLockMaskIsProcessing = false;
                showMask = false;
                break;
                
            case GameMiniStoreManager.FinishedState.Closed:
            case GameMiniStoreManager.FinishedState.BuyFailed:
                break;
        }
        
        mLockMasktObj.SetActive(showMask);
        
        mMiniStoreIsProcessing = false;
    }
    
    /// <summary>
    /// While the store flow is busy, a back event goes to the store if one exists; before the store
    /// is created it does nothing. Otherwise back closes the mask with the map id.
    /// </summary>
    public void ProcessBackEvent()
    {
        if (mMiniStoreIsProcessing)
        {
            if (mMiniStoreManager != null)
            {
                mMiniStoreManager.ProcessBackEvent();
            }
        }
        else
        {
            mClickedButtonId = GameButtonId.Common_Map;
            
            mSceneLockMaskIsProcessing = false;
        }
    }
    #endregion
	#endregion
}
