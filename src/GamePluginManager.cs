/*
 * Keeps one persistent game object between the game and the native plugins: it picks the interface
 * language, runs in-app purchases through Unibill, and drives alerts, toasts, album save and pick,
 * and a loading overlay through Prime31 Etcetera. ShareManager creates the object on first use and
 * fills in store links, product identifiers and camera names; Init must then be called once to set
 * the language and start the biller. Purchases, album picks and alerts are coroutines that start a
 * native action, subscribe to its callbacks and poll each frame until a callback writes the shared
 * result fields, then unsubscribe and report. Off device, most of these coroutines wait a second
 * and fake an outcome, so the flow can be run in the editor.
 */
using System;
using System.IO;
using System.Text.RegularExpressions;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Prime31;
using Unibill;
using TallenorCommon.GlobalCommon;
using TallenorCommon.DressOrganization;

/// <summary>
/// Only one instance is meant to live: ShareManager creates it, Awake destroys any later copy, and
/// it survives scene loads so coroutines started on it keep running across scenes.
/// </summary>
public class GamePluginManager : MonoBehaviour {
    /// <summary>
    /// Set by InitLanguage; it stays at its default value until Init runs.
    /// </summary>
    GameLanguage mLanguage;

    string mAppBundleIdentifier;
    string mAppLinkUrl;
    string mAppMoreGamesLinkUrl;
    string mAppLikeFacebookAppUrl;
    string mAppLikeFacebookWebUrl;
    /// <summary>
    /// StoreProductBundleIdentifier indexes this by the integer value of GameStoreProductId, so the
    /// order of entries built in InitAppSettings must match that enum.
    /// </summary>
    string[] mAppStoreProductBundleIdentifiers;
    string mFlurryApiKey;
    string mAppsFlyerApiKey;
    /// <summary>
    /// Becomes true only when the biller reports success in onBillerReady; StoreKitIsSupported
    /// exposes it.
    /// </summary>
    bool mIsIAPSupported;
    bool mIsAmazonAppStore;
    /// <summary>
    /// Rolling counter for album pick file names, cycling through 0 to 19 in PhotoAlbumPickImage.
    /// </summary>
    int mLastAlbumImageId;

    /// <summary>
    /// Assigned only by ShareManager; Awake compares against it to drop duplicate instances.
    /// </summary>
    static GamePluginManager mSharedManager;
    /// <summary>
    /// Static, so Init runs its setup once per process even if several scenes call it.
    /// </summary>
    static bool mInitialized;

    /// <summary>
    /// Outcome slot for the purchase, price-update, album and save coroutines; None means still
    /// waiting, and the polling loops spin until a callback moves it off None.
    /// </summary>
    enum ProcessResult {
        None,
        ProcessSucceed,
        ProcessFailed,
        ProcessCancelled,
    }

    /// <summary>
    /// Each of those coroutines resets this shared field, so only one should run at a time or the
    /// others would read its value.
    /// </summary>
    ProcessResult mProcessResult;
    string mProcessResultInfo;

    //PhotoAlbumPicked
    string mPickedImagePath;
    //--

    //AlertView
    bool mAlertViewIsShowing;
    /// <summary>
    /// Title of the button the user tapped, or null after a cancel; AlertViewShow reads it once the
    /// dialog closes.
    /// </summary>
    string mAlertViewClickedButtonTitle;
    //--

    List<PurchasableItem> mUnibillStoreKitPurchaseItems;
    /// <summary>
    /// Item of the purchase in progress; the purchase callbacks ignore any event while it is null,
    /// and StoreKitPurchaseProduct clears it when it finishes.
    /// </summary>
    PurchasableItem mCurrentPurchaseItem;
    
    bool mIndicatorIsShowing;
    /// <summary>
    /// Full-screen rectangle for the dimming overlay, sized in Start.
    /// </summary>
    Rect mIndicatorMaskArea = new Rect(0, 0, 0, 0);
    public Texture2D indicatorMaskTexture;
    public string indicatorText = string.Empty;
    /// <summary>
    /// Start recomputes this from the screen height; 16 is only the value before Start runs.
    /// </summary>
    int mIndicatorTextSize = 16;
    Rect mIndicatorTextArea = new Rect(0, 0, 0, 0);
    GUIStyle mIndicatorTextGuiStyle;

    /// <summary>
    /// Names of the first front-facing and first back-facing cameras found in InitAppSettings; null
    /// when the device has no such camera.
    /// </summary>
    string mForeWebCamDeviceName;
    string mBackWebCamDeviceName;

    static string mAppPublicKey = "YOUR_GOOGLE_PLAY_LICENSE_PUBLIC_KEY";

    /// <summary>
    /// Awake runs inside AddComponent before ShareManager assigns the static, so the first instance
    /// sees null and stays; any later instance, such as one placed in a scene, destroys its own
    /// game object.
    /// </summary>
    void Awake() {
        if (mSharedManager != null) {
            Destroy(gameObject);
            return;
        }
        DontDestroyOnLoad(this);
        Debug.Log("Application.streamingAssetsPath: " + Application.streamingAssetsPath);
    }

    void Start() {
        // White texture that OnGUI tints at draw time to dim the screen.
        indicatorMaskTexture = Resources.Load(TallenorGlobalDefs.ResourceName_TextureWhite, typeof(Texture2D)) as Texture2D;
        mIndicatorMaskArea.Set(0, 0, Screen.width, Screen.height);
        // Text size grows in whole steps of 16 pixels per 640 pixels of screen height and never
        // drops below 16: a 1280-high screen gives 1280 / 640 = 2, so 32; a 480-high screen gives
        // 0, clamped to 1, so 16.
        mIndicatorTextSize = Screen.height / 640;
        if (mIndicatorTextSize < 1) {
            mIndicatorTextSize = 1;
        }
        mIndicatorTextSize *= 16;
        // Places the label just below the middle of the screen: on a 1280-high screen with size 32
        // it starts at y = 640 + 32 = 672 and is 64 high.
        mIndicatorTextArea.Set(0, Screen.height / 2 + mIndicatorTextSize, Screen.width, mIndicatorTextSize * 2);

        Debug.LogWarning("SystemInfo.operatingSystem is:" + SystemInfo.operatingSystem);
        int os_version = 0;
        // Strips the prefix and takes the number before the first dot or space as the major
        // version, so "Android OS 4.4.2 / API-19" gives 4 and "Android OS 10 / API-29" gives 10; if
        // parsing fails, os_version stays 0 and the text-to-speech and dialog theme setup is skipped.
        string os_info = SystemInfo.operatingSystem.Replace("Android OS ", string.Empty);
        int.TryParse(os_info.Split('.', ' ')[0], out os_version);
        if (os_version >= 4) {
            EtceteraAndroid.initTTS();
            EtceteraAndroid.setAlertDialogTheme(2);
        }
    }

    void OnApplicationPause(bool paused) {
    }

    /// <summary>
    /// Draws the overlay only while StartActivityIndicator has set mIndicatorIsShowing; the native
    /// spinner shows alongside it.
    /// </summary>
    void OnGUI() {
        if (mIndicatorIsShowing) {
            if (indicatorMaskTexture != null) {
                // Tints the white texture to half-transparent black, then resets the color so
                // later OnGUI drawing is not dimmed.
                GUI.color = new Color(0, 0, 0, 0.5f);
                GUI.DrawTexture(mIndicatorMaskArea, indicatorMaskTexture);
                GUI.color = Color.white;
            }

            if (!string.IsNullOrEmpty(indicatorText)) {
                // The style is rebuilt on every call because GUI.skin can only be read inside
                // OnGUI.
                mIndicatorTextGuiStyle = new GUIStyle(GUI.skin.label);
                mIndicatorTextGuiStyle.alignment = TextAnchor.MiddleCenter;
                mIndicatorTextGuiStyle.fontSize = mIndicatorTextSize;
                GUI.Label(mIndicatorTextArea, indicatorText, mIndicatorTextGuiStyle);
            }
        }
    }

    /// <summary>
    /// Creates the manager on first access and runs InitAppSettings, so links, product identifiers
    /// and camera names are ready at once; language and billing still wait for Init.
    /// </summary>
    public static GamePluginManager ShareManager {
        get {
            if (mSharedManager == null) {
                GameObject tGameObject = new GameObject("Main Plugin Manager");
                mSharedManager = tGameObject.AddComponent<GamePluginManager>();
                mSharedManager.InitAppSettings();
            }
            return mSharedManager;
        }
    }

    public GameLanguage Language {
        get {
            return mLanguage;
        }
    }

    public bool IsParentalGateEnabled {
        get {
            return false;
        }
    }

    public bool IsMoreGameEnabled {
        get {
            return !string.IsNullOrEmpty(mAppMoreGamesLinkUrl);
        }
    }

    public bool IsPromotionEnabled {
        get {
            return true;
        }
    }

    /// <summary>
    /// Follows the store flag set in InitAppSettings, which fixes it to false.
    /// </summary>
    public bool IsAppStoreUrlLinkForceOutSide {
        get {
            return mIsAmazonAppStore;
        }
    }

    public bool IsGFWCustomized {
        get {
            return false;
        }
    }

    public bool IsSocialAvailable {
        get {
            return true;
        }
    }

    /// <summary>
    /// True only in the frame when Escape, which Unity maps to the Android back button, is
    /// released, so callers must poll it every frame.
    /// </summary>
    public bool BackKeyIsTouched {
        get {
            return Input.GetKeyUp(KeyCode.Escape);
        }
    }

    public bool FrontFacingCameraIsReversed {
        get {
            // False only when the model contains the first checked string and not "KFJW"; every
            // other device, including every model without that string, counts as reversed.
            return !(SystemInfo.deviceModel.Contains("Amazon KF") && !SystemInfo.deviceModel.Contains("KFJW"));
        }
    }

    public bool BackFacingCameraIsReversed {
        get {
            // True only for models that contain either checked string; all other devices count as
            // not reversed.
            return SystemInfo.deviceModel.Contains("Amazon KF") || SystemInfo.deviceModel.Contains("Nexus 5X");
        }
    }

    public bool ShouldCleanAssetsAfterSceneExited {
        get {
            return true;
        }
    }

    public float ScreenshotScaleRatio {
        get {
            // Halves screenshots on high-resolution devices and on low-end devices that are not
            // also low resolution; a low-end, low-resolution device keeps the full 1.0 scale.
            if (TallenorPlatformSpecialSettings.IsHighResolutionDevice) {
                return 0.5f;
            } else if (TallenorPlatformSpecialSettings.IsLowEndDevice && !TallenorPlatformSpecialSettings.IsLowResolutionDevice) {
                return 0.5f;
            } else {
                return 1.0f;
            }
        }
    }

    /// <summary>
    /// Uses the enum value as a position in the identifier array; a value outside 0 to Length - 1
    /// returns null instead of throwing.
    /// </summary>
    public string StoreProductBundleIdentifier(GameStoreProductId pProductId) {
        int tIndex = (int)pProductId;
        if (tIndex >= 0 && tIndex < mAppStoreProductBundleIdentifiers.Length) {
            return mAppStoreProductBundleIdentifiers[tIndex];
        } else {
            return null;
        }
    }

    public string AppLink {
        get {
            // Joins the localized display name to the store URL for use in share text.
            return Localization.Get("txt_app_display_name") + " : " + mAppLinkUrl;
        }
    }

    public string AppHyperlink {
        get {
            return "<a href=\"" + mAppLinkUrl + "\">(" + Localization.Get("txt_app_display_name") + ")</a>";
        }
    }

    public string appLinkUrl {
        get {
            return mAppLinkUrl;
        }
    }

    public static string AppPublicKey {
        get {
            return mAppPublicKey;
        }
    }


    public string ForeWebCamDeviceName {
        get {
            return mForeWebCamDeviceName;
        }
    }

    public string BackWebCamDeviceName {
        get {
            return mBackWebCamDeviceName;
        }
    }

    /// <summary>
    /// Must be called once after the manager exists, and the static guard turns later calls into
    /// no-ops. The language is set before billing starts, and the update flag is reset so prices
    /// count as not yet loaded.
    /// </summary>
    public void Init() {
        if (mInitialized) {
            return;
        }
        mInitialized = true;

        InitPluginInstances();
        InitLanguage();

        InitUnibillData();

        StoreProductInfoIsUpdated = false;
    }

    public void Clean() {
        if (mIsAmazonAppStore) {
        } else {
        }
    }

    bool mIsRestoreSucceed = false;
    public bool IsRestoreSucceed
    {
        get { return mIsRestoreSucceed; }
    }


    private void InitUnibillData()
    {
        // Without the inventory resource the whole object is deactivated, which also stops its
        // OnGUI overlay and any coroutines started on it.
        if (Resources.Load("unibillInventory.json") == null)
        {
            Debug.LogError("You must define your purchasable inventory within the inventory editor!");
            gameObject.SetActive(false);
            return;
        }

        //init code
        Unibiller.onBillerReady += onBillerReady;
        Unibiller.onTransactionsRestored += onTransactionsRestored;
        Unibiller.onPurchaseFailed += onFailed;
        Unibiller.onPurchaseCompleteEvent += onPurchased;
        Unibiller.onPurchaseDeferred += onDeferred;
        Unibiller.Initialise();

    }

    /// <summary>
    /// Any state other than success leaves mIsIAPSupported false, so purchases and restores stay
    /// off.
    /// </summary>
    private void onBillerReady(UnibillState state)
    {
        if (state == UnibillState.SUCCESS)
        {
            mIsIAPSupported = true;
        }

        // On Android, owned items are restored right away at start-up, which leads to
        // onTransactionsRestored and then AndroidAutoRestore.
        if (mIsIAPSupported && Application.platform == RuntimePlatform.Android)
        {
            Unibiller.restoreTransactions();
        }

    }

    /// <summary>
    /// A failed restore leaves IsRestoreSucceed false and grants nothing.
    /// </summary>
    private void onTransactionsRestored(bool success)
    {
        Debug.Log("Transactions restored.");
        if (success)
        {
            mIsRestoreSucceed = true;
            StartCoroutine(AndroidAutoRestore());

        }
        else
        {
        }
    }

    /// <summary>
    /// Ignored while no purchase is in progress, so only the item that StoreKitPurchaseProduct
    /// asked for can release its wait loop.
    /// </summary>
    private void onPurchased(PurchaseEvent e)
    {
        Debug.Log("Receipt received.");
        Debug.Log(string.Format("{0} has now been purchased {1} times.", e.PurchasedItem.name, Unibiller.GetPurchaseCount(e.PurchasedItem)));
        string item_price = e.PurchasedItem.localizedPriceString;
        if (mCurrentPurchaseItem == null)
        {
            Debug.LogWarning("GamePluginManager -> mCurrentPurchaseItem null !");
            return;
        }

        if (Application.platform == RuntimePlatform.IPhonePlayer ||
            Application.platform == RuntimePlatform.Android)
        {
            // A receipt for a different item leaves mProcessResult at None, and the purchase keeps
            // waiting.
            if (mCurrentPurchaseItem.LocalId == e.PurchasedItem.LocalId)
            {
                Debug.LogWarning("GamePluginManager -> unibill onPurchased complete !");
                mProcessResult = ProcessResult.ProcessSucceed;

                if (TallenorAdRewardController.SharedController.AppFlyerService != null)
                {
                    // Pulls the numeric part out of the localized price for analytics: "$2.99"
                    // yields "2.99", "2,99 €" yields "2.99" and "¥5" yields "5"; the currency comes
                    // from the item's ISO code, not from this string.
                    Match mPriceMatch = Regex.Match(e.PurchasedItem.localizedPriceString, @"[0-9]+([.,][0-9]+)?");  
                    string item_value = mPriceMatch.Value.Replace(',', '.');
                    Debug.Log("unibill - appFlyer - " + item_value + " " + mCurrentPurchaseItem.isoCurrencySymbol);
                    TallenorAdRewardController.SharedController.AnalyticsService.ReportPurchase(item_value, mCurrentPurchaseItem.isoCurrencySymbol, mCurrentPurchaseItem.Id);
                }
            }
        }
    }

    private void onCancelled(PurchasableItem item)
    {
        if (mCurrentPurchaseItem == null)
        {
            Debug.LogWarning("GamePluginManager -> unibill onCancelled null !!");
            return;
        }

        mProcessResult = ProcessResult.ProcessCancelled;
        Debug.LogWarning("GamePluginManager -> unibill onCancelled cancelled !!");
    }

    private void onDeferred(PurchasableItem item)
    {
    }

    /// <summary>
    /// A user cancel and any other failure both end the purchase wait; only the cancel is reported
    /// as cancelled, so the matching alert is chosen.
    /// </summary>
    private void onFailed(PurchaseFailedEvent item)
    {
        if (mCurrentPurchaseItem == null)
        {
            Debug.LogWarning("GamePluginManager -> unibill onFailed null !!");
            return;
        }

        if (item.Reason == PurchaseFailureReason.UserCancelled)
        {
             mProcessResult = ProcessResult.ProcessCancelled;
        } else 
        {
             mProcessResult = ProcessResult.ProcessFailed;
        }
        Debug.LogWarning("GamePluginManager -> unibill onFailed failed !!");
    }

    /// <summary>
    /// Waits frame by frame and grants products only after the basic dress data reports ready.
    /// </summary>
    IEnumerator AndroidAutoRestore()
    {
        while (TallenorDressController.SharedController.AllBasicDressPrepareIsReady == false)
        {
            yield return new WaitForEndOfFrame();
        }


        if (Application.platform == RuntimePlatform.Android)
        {
            PurchasableItem[] _allItems = Unibiller.AllPurchasableItems;
            List<TallenorStoreProductItemData> tStoreProductDatas = GameData.SharedData.StoreProductDatas;

            // Every item with a purchase count above zero is granted again through the game data;
            // items never bought are skipped.
            foreach (PurchasableItem pItem in _allItems)
            {
                if (Unibiller.GetPurchaseCount(pItem) == 0)
                {
                    continue;
                } else {
                    GameData.SharedData.PurchaseStoreProduct(pItem.LocalId);
                }
            }

            // Refreshes the store price labels once, after all grants.
            GameMainController.SharedController.UpdateStoreProductItemPriceLabels();
        }

      yield break;
    }

    void UnibillPurchaseableItemUpdate()
    {
        if (Application.platform == RuntimePlatform.IPhonePlayer ||
            Application.platform == RuntimePlatform.Android)
        {

            PurchasableItem[] pPurchaseItems = Unibiller.AllPurchasableItems;
            List<TallenorStoreProductItemData> tStoreProductDatas = GameData.SharedData.StoreProductDatas;

            foreach (PurchasableItem itemInfo in mUnibillStoreKitPurchaseItems)
            {
                foreach (TallenorStoreProductItemData pData in tStoreProductDatas)
                {
                    if (pData.BundleId == itemInfo.LocalId)
                    {
                        pData.Price = itemInfo.localizedPriceString;
                        pData.CurrencySymbol = string.Empty;

                        Debug.Log(pData.BundleId + " - " + pData.CurrencySymbol + pData.Price);
                        break;
                    }
                }
            }

            GameMainController.SharedController.UpdateStoreProductItemPriceLabels();
        }
    }

    /// <summary>
    /// Fixed values for the store build: the store flag is set to false here, so only the second
    /// branch of each store test runs.
    /// </summary>
    void InitAppSettings() {
        mIsAmazonAppStore = false;

        mIsIAPSupported = false;

        string tProductKey;
        if (mIsAmazonAppStore) {
            mAppBundleIdentifier = "com.cocoplay.cocoponyamazon";
            mAppLinkUrl = "amzn://apps/android?p=" + mAppBundleIdentifier;
            tProductKey = mAppBundleIdentifier + "_";
        } else {
            mAppBundleIdentifier = "com.cocoplay.cocopony";
            mAppLinkUrl = "https://play.google.com/store/apps/details?id=" + mAppBundleIdentifier;
            // Every product identifier is this bundle identifier plus a store-specific separator
            // and the product name, such as the bundle identifier followed by
            // "_googleplay.full_version".
            tProductKey = mAppBundleIdentifier + "_googleplay.";
        }

        // The order must follow GameStoreProductId, since StoreProductBundleIdentifier indexes
        // this array by the enum value.
        mAppStoreProductBundleIdentifiers = new string[] {
            tProductKey + "full_version",
            tProductKey + "play_park",
            tProductKey + "clinic",
            tProductKey + "photo_booth",
            tProductKey + "spa",
            tProductKey + "all_items",
            tProductKey + "remove_ads",
        };

        if (mIsAmazonAppStore) {
            mAppMoreGamesLinkUrl = "amzn://apps/android?s=cocoplay&showAll=1";
            mFlurryApiKey = "YOUR_FLURRY_API_KEY_AMAZON";
        } else {
            mAppMoreGamesLinkUrl = "https://play.google.com/store/apps/developer?id=Tallenor+Play";
            mFlurryApiKey = "YOUR_FLURRY_API_KEY_GOOGLEPLAY";
        }

        mLastAlbumImageId = 0;
        mAppLikeFacebookAppUrl = "fb://profile/000000000000000";
        mAppLikeFacebookWebUrl = "https://social.example/studio";

        // Keeps the first front-facing and the first back-facing camera; further cameras of either
        // kind are ignored, and a missing kind leaves its name null.
        WebCamDevice[] tWebCamDevices = WebCamTexture.devices;
        foreach (WebCamDevice pDevice in tWebCamDevices) {
            if (mForeWebCamDeviceName == null && pDevice.isFrontFacing) {
                mForeWebCamDeviceName = pDevice.name;
            } else if (mBackWebCamDeviceName == null && !pDevice.isFrontFacing) {
                mBackWebCamDeviceName = pDevice.name;
            }
        }
    }

    void InitPluginInstances() {
    }

    /// <summary>
    /// Starts from English and switches only on a recognized language; any other locale falls back
    /// to English and the "language_en" table.
    /// </summary>
    void InitLanguage() {
        mLanguage = GameLanguage.English;
        switch (Application.platform) {
        default:
            // Off Android the engine's system language is used; there is no case for Traditional
            // Chinese, so only the four listed languages switch.
            switch (Application.systemLanguage) {
            case SystemLanguage.ChineseSimplified:
                mLanguage = GameLanguage.ChineseSimplified;
                break;
            case SystemLanguage.Japanese:
                mLanguage = GameLanguage.Japanese;
                break;
            case SystemLanguage.Korean:
                mLanguage = GameLanguage.Korean;
                break;
            case SystemLanguage.Russian:
                mLanguage = GameLanguage.Russia;
                break;
            }
            break;
        case RuntimePlatform.Android:
            // On Android the native locale string is tested in order: "zh_CN" anywhere gives
            // Simplified Chinese, then the "ja" or "ko" prefixes, then "zh_TW" or "zh_HK" give
            // Traditional Chinese, and last any string containing "ru" gives Russian. For example,
            // "zh_HK" fails the first three tests and ends as Traditional Chinese.
            string tLanguage = TallenorCommonAndroid.GetCurrentLanguage();
            if (tLanguage.Contains("zh_CN")) {
                mLanguage = GameLanguage.ChineseSimplified;
            } else if (tLanguage.StartsWith("ja")) {
                mLanguage = GameLanguage.Japanese;
            } else if (tLanguage.StartsWith("ko")) {
                mLanguage = GameLanguage.Korean;
            } else if (tLanguage.StartsWith("zh_TW") || tLanguage.StartsWith("zh_HK")) {
                mLanguage = GameLanguage.ChineseTraditional;
            }else if (tLanguage.Contains("ru")) {
                mLanguage = GameLanguage.Russia;
            }
            break;
        }
        Localization.localizationHasBeenSet = true;
        // Maps each enum value to the name of its localization table.
        switch (mLanguage) {
        case GameLanguage.ChineseSimplified:
            Localization.language = "language_zh_hans";
            
            break;
        case GameLanguage.Japanese:
            Localization.language = "language_ja";
            break;
        case GameLanguage.Korean:
            Localization.language = "language_ko";
            break;
        case GameLanguage.ChineseTraditional:
            Localization.language = "language_zh_hant";
            break;
        case GameLanguage.Russia:
            Localization.language = "language_ru";
            break;
        default:
            Localization.language = "language_en";
            break;
        }
    }

    /// <summary>
    /// Shows the small native spinner and turns on the OnGUI overlay with the given label;
    /// StopActivityIndicator must follow to clear both.
    /// </summary>
    public void StartActivityIndicator(string pIndicatorText) {
        mIndicatorIsShowing = true;
        indicatorText = pIndicatorText;
        Handheld.SetActivityIndicatorStyle(AndroidActivityIndicatorStyle.Small);
        Handheld.StartActivityIndicator();
    }

    public void StopActivityIndicator() {
        mIndicatorIsShowing = false;
        indicatorText = string.Empty;
        Handheld.StopActivityIndicator();
    }

    public void ShowForParents() {
        TallenorPlatformSpecialSettings.OpenUrl("https://publisher.example/privacy_policy_none_multiview.html", false);
    }

    public void ShowTermsOfUse() {
        TallenorPlatformSpecialSettings.OpenUrl("https://publisher.example/terms_of_use_none_multiview.html", false);
    }

    public delegate void FailedEvent();
    public static event FailedEvent OnSaveFailed;

    /// <summary>
    /// The save call returns at once, and one frame is yielded before its result is turned into a
    /// localized toast.
    /// </summary>
    public IEnumerator PhotoAlbumSaveImage(string pImagePath, FailedEvent pSaveFieldEvent = null) {
        mProcessResult = ProcessResult.None;
        mProcessResultInfo = string.Empty;

        bool res = EtceteraAndroid.saveImageToGallery(pImagePath, Path.GetFileNameWithoutExtension(pImagePath));
        
        yield return null;
        mProcessResult = res? ProcessResult.ProcessSucceed : ProcessResult.ProcessFailed;
        string msg = string.Empty;
        if (mProcessResult == ProcessResult.ProcessSucceed) {
            msg = Localization.Get("txt_prompt_info_share_photo_album_succeed");
        } else {
            msg = Localization.Get("txt_prompt_info_share_photo_album_failed") + "\n" + mProcessResultInfo;
        }

        EtceteraAndroid.showToast(msg, true);
    }

    /// <summary>
    /// Subscribes to the album chooser events for the length of one pick and unsubscribes before
    /// returning, so repeated picks do not stack handlers.
    /// </summary>
    public IEnumerator PhotoAlbumPickImage(Vector2 pPosition, Action<TallenorTextureRefData> pPhotoAlbumImagePicked) {
        mProcessResult = ProcessResult.None;
        mProcessResultInfo = string.Empty;
        mPickedImagePath = null;

        EtceteraAndroidManager.albumChooserSucceededEvent += PhotoAlbumChooserSucceededEvent;
        EtceteraAndroidManager.albumChooserCancelledEvent += PhotoAlbumChooserCancelledEvent;

        // The id cycles 1, 2 … 19, 0, so at most twenty distinct names are reused; with a
        // screenshot path ending "shot.png" and id 3, the name is "shot3".
        mLastAlbumImageId = ((mLastAlbumImageId + 1) % 20);
        string pictureName = Path.GetFileNameWithoutExtension(GameMainController.SharedController.ScreenshotPath) + mLastAlbumImageId;
        EtceteraAndroid.promptForPictureFromAlbum(pictureName);
        if (Application.platform == RuntimePlatform.Android) {
            while (mProcessResult == ProcessResult.None) {
                yield return new WaitForEndOfFrame();
            }
            mPickedImagePath = "file:///" + mPickedImagePath;
        } else {
            // Off device it waits a second and feeds a fixed project image through the success
            // handler, so the same code path runs in the editor.
            yield return new WaitForSeconds(1);
            string tImagePath = Application.dataPath.Substring(0, Application.dataPath.LastIndexOf("/") + 1) + (("Assets/Game/UIs/dress_bg.png"));
            PhotoAlbumChooserSucceededEvent(tImagePath);
        }
        EtceteraAndroidManager.albumChooserSucceededEvent -= PhotoAlbumChooserSucceededEvent;
        EtceteraAndroidManager.albumChooserCancelledEvent -= PhotoAlbumChooserCancelledEvent;

        TallenorTextureRefData tTextureData = null;
        if (mProcessResult == ProcessResult.ProcessSucceed) {
            tTextureData = new TallenorTextureRefData(TallenorPlatformSpecialSettings.LocalPathProtocalHeader + mPickedImagePath);
        }
        // The callback receives null when the pick was cancelled or returned an empty path.
        if (pPhotoAlbumImagePicked != null) {
            pPhotoAlbumImagePicked(tTextureData);
        }
    }

    void PhotoAlbumChooserCancelledEvent() {
        Debug.Log("GamePluginManager->PhotoAlbumChooserCancelledEvent");
        mProcessResult = ProcessResult.ProcessCancelled;
    }

    void PhotoAlbumChooserSucceededEvent(string pImagePath) {
        Debug.Log("GamePluginManager->PhotoAlbumChooserSucceededEvent: " + pImagePath);
        mPickedImagePath = pImagePath;
        // A null or empty path counts as a failure.
        mProcessResult = string.IsNullOrEmpty(mPickedImagePath) ? ProcessResult.ProcessFailed : ProcessResult.ProcessSucceed;
    }

    /// <summary>
    /// Shows one or two buttons depending on pOtherButtonTitle and, on Android, waits each frame
    /// until a button or cancel callback clears mAlertViewIsShowing.
    /// </summary>
    public IEnumerator AlertViewShow(string pTitle, string pContent, string pButtonTitle, string pOtherButtonTitle = null, Action<bool> pActionOtherButtonClicked = null) {
        Debug.Log("GamePluginManager->AlertViewShow: " + pTitle + ", " + pContent + ", " + pButtonTitle + ", " + pOtherButtonTitle);
        EtceteraAndroidManager.alertButtonClickedEvent += AlertViewButtonClicked;
        EtceteraAndroidManager.alertCancelledEvent += AlertViewCancelled;
        mAlertViewIsShowing = true;
        if (string.IsNullOrEmpty(pOtherButtonTitle)) {
            EtceteraAndroid.showAlert(pTitle, pContent, pButtonTitle);
        } else {
            EtceteraAndroid.showAlert(pTitle, pContent, pButtonTitle, pOtherButtonTitle);
        }

        if (Application.platform == RuntimePlatform.Android) {
            while (mAlertViewIsShowing) {
                yield return new WaitForEndOfFrame();
            }
        } else {
            yield return new WaitForSeconds(1);
            // Off device it waits a second and picks the only button, or one of the two at random.
            AlertViewButtonClicked(string.IsNullOrEmpty(pOtherButtonTitle) ? pButtonTitle : (UnityEngine.Random.value < 0.5f ? pButtonTitle : pOtherButtonTitle));
        }

        EtceteraAndroidManager.alertButtonClickedEvent -= AlertViewButtonClicked;
        EtceteraAndroidManager.alertCancelledEvent -= AlertViewCancelled;
        if (pActionOtherButtonClicked != null) {
            // Reports true whenever the tapped title differs from pButtonTitle; a cancel sets the
            // title to null, so a cancel also reports true.
            pActionOtherButtonClicked(mAlertViewClickedButtonTitle != pButtonTitle);
        }
    }

    void AlertViewButtonClicked(string pButtonTitle) {
        Debug.Log(Time.frameCount + "GamePluginManager->AlertViewButtonClicked: " + pButtonTitle);
        mAlertViewClickedButtonTitle = pButtonTitle;
        mAlertViewIsShowing = false;
    }

    void AlertViewCancelled() {
        Debug.Log(Time.frameCount + "GamePluginManager->AlertViewCancelled. ");
        mAlertViewClickedButtonTitle = null;
        mAlertViewIsShowing = false;
    }


    /// <summary>
    /// Always shows a long toast through the plugin.
    /// </summary>
    public void ShowPromptMessage(string pMsg, float pDuration) {
        EtceteraAndroid.showToast(pMsg, true);
    }

    public bool StoreKitIsSupported {
        get {
            return mIsIAPSupported;
        }
    }

    public bool StoreKitShouldShowPrompt {
        get {
            return true;
        }
    }

    public bool StoreProductInfoIsUpdated {
        get;
        set;
    }


    /// <summary>
    /// Matches each game product to the biller item with the same LocalId, copies its localized
    /// price and keeps the matched items for StoreKitUpdateProductItemDatas; unmatched products
    /// keep their old price.
    /// </summary>
    public IEnumerator StoreKitUpdateProductInfos() {
        StartActivityIndicator(Localization.Get("txt_loading_info_product_info_updating"));
        mProcessResult = ProcessResult.None;
        mProcessResultInfo = string.Empty;

        List<TallenorStoreProductItemData> pStoreProductDatas = GameData.SharedData.StoreProductDatas;

        mUnibillStoreKitPurchaseItems = new List<PurchasableItem>();

        if (Application.platform == RuntimePlatform.IPhonePlayer ||
            Application.platform == RuntimePlatform.Android)
        {
            foreach (TallenorStoreProductItemData tProductItem in pStoreProductDatas)
            {
                PurchasableItem[] pTempItems = Unibiller.AllPurchasableItems;
                foreach(PurchasableItem pItem in pTempItems)
                {
                    if ( pItem.LocalId == tProductItem.BundleId)
                    {
                        mUnibillStoreKitPurchaseItems.Add(pItem);
                        tProductItem.Price = pItem.localizedPriceString;

                        break;
                    }
                }
            }
        }  else {
            // Off device every product gets the price string "0.99".
            foreach (TallenorStoreProductItemData pProductItem in pStoreProductDatas) {
                pProductItem.Price = "0.99";
            }
        }
        
        // The result is set to success without waiting on the store, so the check below always
        // runs the item update.
        mProcessResult = ProcessResult.ProcessSucceed;
        GameMainController.SharedController.UpdateStoreProductItemPriceLabels();

        // One frame is yielded after the labels refresh, before matched items are counted and the
        // spinner is hidden.
        yield return new WaitForEndOfFrame();

        if (mProcessResult == ProcessResult.ProcessSucceed) {
            StoreKitUpdateProductItemDatas();
        }

        StopActivityIndicator();
    }

    /// <summary>
    /// Runs one purchase end to end: it looks up the item, starts the store flow if the item is not
    /// owned yet, waits for a callback, grants the product, logs an event and shows the outcome
    /// alert.
    /// </summary>
    public IEnumerator StoreKitPurchaseProduct(string pProductBundleIdentifier) {
        PurchasableItem[] pAllPurchaseItems = Unibiller.AllPurchasableItems;
        StartActivityIndicator(Localization.Get("txt_loading_info_processing"));
        mProcessResult = ProcessResult.None;
        mProcessResultInfo = string.Empty;

        if (Application.platform == RuntimePlatform.IPhonePlayer 
            || Application.platform == RuntimePlatform.Android)
        {
            foreach(PurchasableItem pItem in pAllPurchaseItems)
            {
                if(pItem.LocalId == pProductBundleIdentifier)
                {
                    mCurrentPurchaseItem = pItem;
                    break;
                }
            }

            if (mCurrentPurchaseItem != null)
            {
                // An item already bought at least once counts as a success without asking the
                // store again, so the product is granted locally.
                if(Unibiller.GetPurchaseCount(mCurrentPurchaseItem) < 1)
                {
                    Unibiller.initiatePurchase(mCurrentPurchaseItem);
                } else {
                    mProcessResult = ProcessResult.ProcessSucceed;
                }
            } else {
                // An identifier with no matching biller item fails straight away, with no store
                // call.
                mProcessResult = ProcessResult.ProcessFailed;
            }

            // Polls each frame until onPurchased or onFailed moves the result off None.
            while (mProcessResult == ProcessResult.None) {
                yield return new WaitForEndOfFrame();
            }
        } else {
            // Off device the purchase succeeds after one second.
            yield return new WaitForSeconds(1);
            mProcessResult = ProcessResult.ProcessSucceed ;
        }


        StopActivityIndicator();
        if (mProcessResult == ProcessResult.ProcessSucceed ) {
            GameSceneId pSceneId = GameMainController.SharedController.CurrentSceneId;
            // The analytics event is logged only when the current scene has a name entry; the
            // product is granted either way.
            if (GameData.SharedData.mSceneName.ContainsKey(pSceneId)) {
                string pCurSceneName = GameData.SharedData.mSceneName[pSceneId];
                
                Dictionary<string, object> pPurchaseSucceedEvent = new Dictionary<string, object>();
                pPurchaseSucceedEvent.Add("Scene_Name", pCurSceneName);
                TallenorAdRewardController.SharedController.ActivitiesNumberCount("On_Purchase", pPurchaseSucceedEvent);
            }
            GameData.SharedData.PurchaseStoreProduct(pProductBundleIdentifier);
        }
        // StoreKitShouldShowPrompt is fixed to true, so an alert matching the outcome is always
        // shown, and the coroutine waits until it is closed.
        if (StoreKitShouldShowPrompt) {
            switch (mProcessResult) {
            case ProcessResult.ProcessSucceed:
                yield return StartCoroutine(AlertViewShow(Localization.Get("txt_prompt_title_info"), Localization.Get("txt_prompt_info_store_purchase_succeed"), Localization.Get("txt_prompt_button_ok")));
                break;
            case ProcessResult.ProcessFailed:
                yield return StartCoroutine(AlertViewShow(Localization.Get("txt_prompt_title_info"), Localization.Get("txt_prompt_info_store_purchase_failed"), Localization.Get("txt_prompt_button_ok")));
                break;
            case ProcessResult.ProcessCancelled:
                yield return StartCoroutine(AlertViewShow(Localization.Get("txt_prompt_title_info"), Localization.Get("txt_prompt_info_store_purchase_cancelled"), Localization.Get("txt_prompt_button_ok")));
                break;
            default:
                break;
            }
        }

        // Cleared last, so callbacks that arrive after this point are ignored by their null
        // checks.
        mCurrentPurchaseItem = null;
    }

    public bool StoreKitCanRestore
    {
        get { 
            return false;
        }
    }

    public IEnumerator StoreKitRestore() {
        // Returns at once while StoreKitCanRestore is false, before any spinner or alert.
        if (!StoreKitCanRestore) {
            yield break;
        }

        StartActivityIndicator(Localization.Get("txt_loading_info_processing"));
        mProcessResult = ProcessResult.None;
        mProcessResultInfo = string.Empty;

        StopActivityIndicator();
        switch (mProcessResult) {
        case ProcessResult.ProcessSucceed:
            if (StoreKitRestoreSavedTransactions() == 0) {
                yield return StartCoroutine(AlertViewShow(Localization.Get("txt_prompt_title_info"), Localization.Get("txt_prompt_info_store_restore_not_updated"), Localization.Get("txt_prompt_button_ok")));
            } else {
                yield return StartCoroutine(AlertViewShow(Localization.Get("txt_prompt_title_info"), Localization.Get("txt_prompt_info_store_restore_succeed"), Localization.Get("txt_prompt_button_ok")));
            }
            break;
        case ProcessResult.ProcessFailed:
            yield return StartCoroutine(AlertViewShow(Localization.Get("txt_prompt_title_info"), Localization.Get("txt_prompt_info_store_restore_failed") + "\n" + mProcessResultInfo, Localization.Get("txt_prompt_button_ok")));
            break;
        }
    }

    /// <summary>
    /// Counts the game products that found a biller item and sets StoreProductInfoIsUpdated only
    /// when every product matched: with 7 products and 6 matches the flag stays false. Off device
    /// the count is 1, so the flag is set only when there is at most one product.
    /// </summary>
    void StoreKitUpdateProductItemDatas() {
        int tUnibillProductIndex = 0;
        List<TallenorStoreProductItemData> pProductDatas = GameData.SharedData.StoreProductDatas;

        if (Application.platform == RuntimePlatform.IPhonePlayer ||
            Application.platform == RuntimePlatform.Android)
        {
            foreach (PurchasableItem itemInfo in mUnibillStoreKitPurchaseItems)
            {
                foreach (TallenorStoreProductItemData pData in pProductDatas)
                {
                    if (pData.BundleId == itemInfo.LocalId)
                    {
                        pData.Price = itemInfo.localizedPriceString;
                        pData.CurrencySymbol = string.Empty;
                        tUnibillProductIndex += 1;
                        
                        Debug.Log(pData.BundleId + " - " + pData.CurrencySymbol + pData.Price);
                        break;
                    }
                }
            }
        } else {
            tUnibillProductIndex += 1;
        }
        
        if (tUnibillProductIndex >= pProductDatas.Count) {
            StoreProductInfoIsUpdated = true;
        }
    }

    int StoreKitRestoreSavedTransactions() {
         return 0;
    }

    public void InitLocalNotifications(bool pCancelAllOldOnes) {
    }

    public void CleanLocalNotifications() {
    }

    public bool MapSceneAllowGesture { get { return true; } }

}
