/*
 * Tests the store and the scene lock: opening the store from the cover page or from a locked
 * scene's mini store, the product list and prices, paid and unpaid purchases, restoring owned
 * items at start, and the back key. Whether the biller treats a product as paid comes only from
 * its private static purchase-count dictionary. Tests write that dictionary by reflection, and
 * Dispose clears it after each test. Alerts are read from the list of alerts the Android plugin
 * has shown, and the OK button is pressed through the plugin by its text key. Each UI action is
 * followed by a few engine frames so the scene can react before the asserts run.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Prime31;
using Unibill;
using UnityEngine;
using Xunit;

public class StoreTests : IDisposable
{
    // The biller's record of purchases: empty (unpaid) unless a test pays for a product.
    private static Dictionary<string, int> PurchaseCounts()
    {
        // The field is static and non-public, so it is read with those binding flags and a null
        // target.
        return (Dictionary<string, int>)typeof(Unibiller).GetField("mPurchaseCounts", BindingFlags.Static | BindingFlags.NonPublic).GetValue(null);
    }

    private static string BundleId(GameStoreProductId pProductId)
    {
        return GamePluginManager.ShareManager.StoreProductBundleIdentifier(pProductId);
    }

    // test-only: the store has been paid for the product
    private static void Pay(GameStoreProductId pProductId)
    {
        // A count of one under the product's bundle id makes the biller treat the product as
        // bought.
        PurchaseCounts()[BundleId(pProductId)] = 1;
    }

    public void Dispose()
    {
        // xUnit disposes the test class after each test, so a payment never carries into the next
        // test.
        PurchaseCounts().Clear();
    }

    // Buttons are found by id, not name.
    private static void Click(GameButtonId pButtonId)
    {
        // Buttons are matched on their buttonId; First throws if no such button is in the scene.
        UICamera.Notify(UnityEngine.Object.FindObjectsOfType<GameUISpriteIDButton>().First(b => b.buttonId == pButtonId).gameObject, "OnClick", null);
        EngineLoop.RunFrames(3);
    }

    private static void ClickAlertOk()
    {
        // Presses the alert button whose text key is the OK prompt, which closes the shown alert.
        EtceteraAndroidManager.ClickAlertButton("txt_prompt_button_ok");
        EngineLoop.RunFrames(3);
    }

    private static void PressBackKey()
    {
        Input.SetKey(KeyCode.Escape, true);
        EngineLoop.RunFrame();
        Input.SetKey(KeyCode.Escape, false);
        EngineLoop.RunFrames(3);
    }

    private static string LastAlert()
    {
        // Returns null when no alert was shown; otherwise the second element of the last alert,
        // which the tests compare with prompt text keys.
        return EtceteraAndroid.ShownAlerts.Count == 0 ? null : EtceteraAndroid.ShownAlerts.Last()[1];
    }

    // The cover page, whose UI also holds a Common_Store button, then the store through that button.
    private static GameStoreSceneManager OpenStoreFromMain()
    {
        GameTestSupport.NewRun();
        GameMainSceneManager tMain = ScenePrefabs.Main();
        // The Common_Store button is added to the main scene's UI root before the startup scene is
        // built, so it exists once the cover page is up.
        ScenePrefabs.Button<GameUISpriteIDButton>(tMain.sceneUIRootObject.transform, GameButtonId.Common_Store);
        StartupScene.Build();
        EngineLoop.RunFrames(60);
        ScenePrefabs.Store();
        // Clearing the alerts here leaves only those raised inside the store for LastAlert.
        EtceteraAndroid.ShownAlerts.Clear();
        Click(GameButtonId.Common_Store);
        return GameTestSupport.RunUntilScene<GameStoreSceneManager>();
    }

    private static GameUIStoreProductSpriteButton ProductButton(GameStoreProductId pProductId)
    {
        // Matches on bundle id through the same plugin lookup the store uses; First throws if no
        // button has that product.
        return UnityEngine.Object.FindObjectsOfType<GameUIStoreProductSpriteButton>().First(b => b.StoreProductData.BundleId == BundleId(pProductId));
    }

    [Fact]
    public void J25_CommonStoreButtonOpensTheStoreWithMapButton()
    {
        GameStoreSceneManager tStore = OpenStoreFromMain();

        Assert.NotNull(tStore);
        Assert.Equal(GameSceneId.Store, GameMainController.SharedController.CurrentSceneId);
        Assert.True(GamePluginManager.ShareManager.StoreProductInfoIsUpdated);
        // Opened from the map, the store offers the map button and no back button; J26 checks the
        // reverse.
        Assert.True(GameObject.Find("Common_Map").activeInHierarchy);
        Assert.Null(GameObject.Find("Common_Back"));
        Assert.Empty(GameTestSupport.Errors());
    }

    [Fact]
    public void J27_StoreListsEveryProductInItsSlotWithTheBillerPrice()
    {
        OpenStoreFromMain();

        GameUIStoreProductSpriteButton[] tButtons = UnityEngine.Object.FindObjectsOfType<GameUIStoreProductSpriteButton>();
        // Seven buttons, and Single requires exactly one of them for each biller item, labelled
        // with that item's localized price.
        Assert.Equal(7, tButtons.Length);
        foreach (PurchasableItem tItem in Unibiller.AllPurchasableItems)
        {
            GameUIStoreProductSpriteButton tButton = tButtons.Single(b => b.StoreProductData.BundleId == tItem.LocalId);
            Assert.Equal(tItem.localizedPriceString, tButton.GetComponentInChildren<UILabel>().text);
        }
        // Each product must sit under a slot whose name contains the expected position; for
        // example, Unlock_All's parent name must contain "smallmiddle".
        Assert.Contains("smallmiddle", ProductButton(GameStoreProductId.Unlock_All).transform.parent.name.ToLower());
        Assert.Contains("smallup", ProductButton(GameStoreProductId.Dresses).transform.parent.name.ToLower());
        Assert.Contains("smalldown", ProductButton(GameStoreProductId.SceneLimitation_Shower).transform.parent.name.ToLower());
        Assert.Equal("4.99", ProductButton(GameStoreProductId.Unlock_All).GetComponentInChildren<UILabel>().text);
        Assert.Null(GameObject.Find("Store_Restore"));
        Assert.Null(GameObject.Find("Store_GodMode"));
        Assert.Empty(GameTestSupport.Errors());
    }

    // Buys the clinic in the store: the product button opens the purchase popup, whose buy button
    // runs the purchase; the alert that tells the result is then closed.
    private static void BuyClinicInStore()
    {
        UICamera.Notify(ProductButton(GameStoreProductId.SceneLimitation_Hospital).gameObject, "OnClick", null);
        EngineLoop.RunFrames(3);
        // The purchase popup must be open before its buy button is clicked.
        Assert.NotNull(UnityEngine.Object.FindObjectOfType<GameStoreProductPurchase>());
        Click(GameButtonId.Store_Preview_Buy);
        ClickAlertOk();
    }

    [Fact]
    public void J28_UnpaidPurchaseIsRefusedWithTheFailureAlert()
    {
        OpenStoreFromMain();

        BuyClinicInStore();

        // Without a payment the biller refuses, so the failure alert shows, the popup closes and
        // the clinic stays locked.
        Assert.Equal("txt_prompt_info_store_purchase_failed", LastAlert());
        Assert.Null(UnityEngine.Object.FindObjectOfType<GameStoreProductPurchase>());
        Assert.False(GameData.SharedData.IsSceneAllowEnter(GameSceneId.Hospital));
        Assert.False(ProductButton(GameStoreProductId.SceneLimitation_Hospital).StoreProductData.IsContentsObtained);
        Assert.Empty(GameTestSupport.Errors());
    }

    [Fact]
    public void J28_PaidPurchaseGrantsTheSceneAndSavesIt()
    {
        OpenStoreFromMain();
        Pay(GameStoreProductId.SceneLimitation_Hospital);

        BuyClinicInStore();

        Assert.Equal("txt_prompt_info_store_purchase_succeed", LastAlert());
        Assert.True(GameData.SharedData.IsSceneAllowEnter(GameSceneId.Hospital));
        // Only the bought scene is unlocked; the shower stays locked.
        Assert.False(GameData.SharedData.IsSceneAllowEnter(GameSceneId.Shower));
        // Init reloads the saved record, so the clinic being open afterwards shows the purchase
        // was saved.
        GameData.SharedData.Init();
        Assert.True(GameData.SharedData.IsSceneAllowEnter(GameSceneId.Hospital));
        Assert.Empty(GameTestSupport.Errors());
    }

    [Fact]
    public void OwnedProductIsNotSoldAgain()
    {
        OpenStoreFromMain();
        Pay(GameStoreProductId.SceneLimitation_Hospital);
        BuyClinicInStore();
        // Cleared so LastAlert reports only the alert from the second click.
        EtceteraAndroid.ShownAlerts.Clear();

        UICamera.Notify(ProductButton(GameStoreProductId.SceneLimitation_Hospital).gameObject, "OnClick", null);
        EngineLoop.RunFrames(3);

        // A second click on an owned product shows the already-unlocked alert and opens no popup.
        Assert.Equal("txt_prompt_info_store_unlocked", LastAlert());
        Assert.Null(UnityEngine.Object.FindObjectOfType<GameStoreProductPurchase>());
    }

    [Fact]
    public void J29_OwnedItemsAreRestoredAtStart()
    {
        GameTestSupport.NewRun();
        // Paid before boot, so the restore that runs during startup finds the purchase.
        Pay(GameStoreProductId.Unlock_All);

        GameTestSupport.Boot(60);

        // Unlock_All must open all four of these scenes, remove ads and mark every store product
        // as obtained.
        foreach (GameSceneId tSceneId in new GameSceneId[] { GameSceneId.FeedOutdoor, GameSceneId.Hospital, GameSceneId.Photo, GameSceneId.Shower })
        {
            Assert.True(GameData.SharedData.IsSceneAllowEnter(tSceneId));
        }
        Assert.True(GameData.SharedData.AdsIsRemoved);
        Assert.True(GameData.SharedData.StoreProductDatas.All(d => d.IsContentsObtained));
        // After a reload ads stay removed, so the restored state was saved.
        GameData.SharedData.Init();
        Assert.True(GameData.SharedData.AdsIsRemoved);
    }

    [Fact]
    public void J30_BackKeyLeavesTheStoreForTheMap()
    {
        OpenStoreFromMain();

        PressBackKey();
        GameMainSceneManager tMain = GameTestSupport.RunUntilScene<GameMainSceneManager>();

        Assert.NotNull(tMain);
        Assert.Null(UnityEngine.Object.FindObjectOfType<GameStoreSceneManager>());
        Assert.Equal(GameSceneId.Main, GameMainController.SharedController.CurrentSceneId);
        Assert.Empty(GameTestSupport.Errors());
    }

    // The clinic, still locked, entered from the cover page; runs until its mini store shows.
    private static GameHospitalSceneManager EnterLockedClinic()
    {
        GameTestSupport.BootToMain();
        // Both prefab sets are registered before entering, so the clinic can show its lock mask
        // and mini store.
        ScenePrefabs.LockMaskAndMiniStore();
        ScenePrefabs.HospitalForLock();
        // Registers an empty clip under the name hospital_cure_idle on the character's Animation.
        GameMainController.SharedController.SceneCharacterTrans.GetComponent<Animation>().AddClip(new AnimationClip(), "hospital_cure_idle");
        GameHospitalSceneManager tClinic = GameTestSupport.EnterScene<GameHospitalSceneManager>(GameSceneId.Hospital);
        EngineLoop.RunFrames(60);
        return tClinic;
    }

    [Fact]
    public void J24_LockedSceneShowsLockMaskAndMiniStoreAndUnlocksInPlaceWhenPaid()
    {
        GameHospitalSceneManager tClinic = EnterLockedClinic();
        Assert.NotNull(UnityEngine.Object.FindObjectOfType<GameSceneLockMask>());
        GameMiniStoreManager tMiniStore = UnityEngine.Object.FindObjectOfType<GameMiniStoreManager>();
        Assert.Equal(GameStoreProductId.SceneLimitation_Hospital, tMiniStore.singleStoreProductId);
        // The mini store offers only the clinic product, at the biller price of 0.99.
        Assert.Equal("0.99", tMiniStore.GetComponentInChildren<UILabel>().text);

        Click(GameButtonId.Store_Preview_Buy);
        ClickAlertOk();
        Assert.Equal("txt_prompt_info_store_purchase_failed", LastAlert());
        // A failed purchase closes the mini store but keeps the lock mask, and the clinic stays
        // locked.
        Assert.Null(UnityEngine.Object.FindObjectOfType<GameMiniStoreManager>());
        Assert.NotNull(UnityEngine.Object.FindObjectOfType<GameSceneLockMask>());
        Assert.False(GameData.SharedData.IsSceneAllowEnter(GameSceneId.Hospital));

        // The unlock button on the mask opens the mini store again; the payment is made before Buy
        // is clicked.
        Click(GameButtonId.SceneLock_UnLock);
        Pay(GameStoreProductId.SceneLimitation_Hospital);
        Click(GameButtonId.Store_Preview_Buy);
        ClickAlertOk();

        Assert.Null(UnityEngine.Object.FindObjectOfType<GameSceneLockMask>());
        Assert.True(GameData.SharedData.IsSceneAllowEnter(GameSceneId.Hospital));
        // The clinic unlocks in place: the same scene manager is still loaded and the mask is
        // gone.
        Assert.Same(tClinic, UnityEngine.Object.FindObjectOfType<GameSceneManagerBase>());
        // Unlocking also logs the timed clinic duration analytics event.
        Assert.Contains("[Log] PSDK analytics: LogEvent clinic_duration_unlocked timed", UnityEngine.Debug.Logs);
        Assert.Empty(GameTestSupport.Errors());
    }

    [Fact]
    public void J26_MiniStoreShopButtonOpensTheStoreWhoseBackReturnsToTheLockedScene()
    {
        EnterLockedClinic();
        ScenePrefabs.Store();

        Click(GameButtonId.Store_Shop);
        GameTestSupport.RunUntilScene<GameStoreSceneManager>();
        Assert.Null(UnityEngine.Object.FindObjectOfType<GameMiniStoreManager>());
        Assert.Null(UnityEngine.Object.FindObjectOfType<GameSceneLockMask>());
        // Opened from the mini store, the store has no map button, and both the mini store and the
        // mask are gone.
        Assert.Null(GameObject.Find("Common_Map"));

        // Back returns to the clinic; after it has settled, the clinic shows the lock mask and the
        // mini store again.
        Click(GameButtonId.Common_Back);
        GameTestSupport.RunUntilScene<GameHospitalSceneManager>();
        EngineLoop.RunFrames(60);

        Assert.Equal(GameSceneId.Hospital, GameMainController.SharedController.CurrentSceneId);
        Assert.NotNull(UnityEngine.Object.FindObjectOfType<GameSceneLockMask>());
        Assert.NotNull(UnityEngine.Object.FindObjectOfType<GameMiniStoreManager>());
        Assert.Empty(GameTestSupport.Errors());
    }

    [Fact]
    public void BackKeyClosesTheMiniStoreFirstThenLeavesTheLockedSceneForTheMap()
    {
        EnterLockedClinic();

        // The first back press only closes the mini store, and the mask and scene stay.
        PressBackKey();
        Assert.Null(UnityEngine.Object.FindObjectOfType<GameMiniStoreManager>());
        Assert.NotNull(UnityEngine.Object.FindObjectOfType<GameSceneLockMask>());
        Assert.Equal(GameSceneId.Hospital, GameMainController.SharedController.CurrentSceneId);

        // The second press leaves for the map, and the clinic is still locked.
        PressBackKey();
        Assert.NotNull(GameTestSupport.RunUntilScene<GameMainSceneManager>());
        Assert.Equal(GameSceneId.Main, GameMainController.SharedController.CurrentSceneId);
        Assert.False(GameData.SharedData.IsSceneAllowEnter(GameSceneId.Hospital));
    }
}
