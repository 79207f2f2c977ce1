/*
 * Drives the feed journeys at the pony's home and in the park through the booted game. Helpers
 * enter a scene and fake UI events with UICamera.Notify and gestures through the controller's
 * recognizers. Tests then run frames and check GameData counts, GameStrengthController power and
 * feeling, and the current scene id. EnterHome boots to the main scene and sets the gift count
 * before entering. EnterPark goes home first, then adds invitations and enters the park, since
 * entering the park spends one. Most tests end by asserting that GameTestSupport.Errors is empty.
 */
using System.Linq;
using TallenorCommon.GlobalCommon;
using UnityEngine;
using Xunit;

public class FeedTests
{
    private static GameFeedIndoorSceneManager EnterHome(int pGifts = 0)
    {
        GameTestSupport.BootToMain();
        // Adds the difference between pGifts and the current gift count, so the home opens with
        // exactly pGifts gifts (0 by default).
        GameData.SharedData.AddFeedGiftCount(pGifts - GameData.SharedData.FeedRemainingCount(GameFeedCategory.Gift));
        // the pony's idle player comes from GameGlobalDefs at boot; the startup scene's pony carries its clips
        ScenePrefabs.FeedPonyClips();
        ScenePrefabs.FeedIndoor();
        return GameTestSupport.EnterScene<GameFeedIndoorSceneManager>(GameSceneId.FeedIndoor);
    }

    private static GameFeedOutdoorSceneManager EnterPark(int pInvitations)
    {
        EnterHome();
        // Invitations are added before entering, because entering the park uses one.
        GameData.SharedData.InvitationAddRemainingTimes(pInvitations);
        ScenePrefabs.FeedOutdoor();
        return GameTestSupport.EnterScene<GameFeedOutdoorSceneManager>(GameSceneId.FeedOutdoor);
    }

    // clicks a scene button and runs until the next feed scene plays
    private static T SwitchFeedScene<T>(GameButtonId pButtonId) where T : GameFeedSceneManagerBase
    {
        UICamera.Notify(GameObject.Find(pButtonId.ToString()), "OnClick", null);
        // Waits at most 500 frames for the target manager to appear; RunUntilScene then runs until
        // that scene is playing.
        for (int i = 0; i < 500 && Object.FindObjectOfType<T>() == null; i++)
        {
            EngineLoop.RunFrame();
        }
        return GameTestSupport.RunUntilScene<T>();
    }

    private static GameObject CategoryButton(GameFeedCategory pCategory)
    {
        // First throws if no button of that category is in the scene, which fails the test with an
        // exception.
        return Object.FindObjectsOfType<GameFeedDragFrameButton>().First(b => ((GameFeedDragFrameButtonData)b.ItemData).Category == pCategory).gameObject;
    }

    // drags the item's button from the panel onto the pony (the screen centre) or elsewhere, and lets go
    private static void DragOntoPony(GameFeedCategory pCategory, float pScreenX = 640f)
    {
        GameObject tButton = CategoryButton(pCategory);
        // Set before OnPress so that the drag reads this position; other x values drop the item
        // away from the pony.
        UICamera.currentTouch.pos = new Vector2(pScreenX, 360f);
        UICamera.Notify(tButton, "OnPress", true);
        UICamera.Notify(tButton, "OnDragStart", null);
        // The frames between events let the drag begin and follow the finger before OnDragEnd.
        EngineLoop.RunFrame();
        UICamera.Notify(tButton, "OnDrag", Vector2.one);
        EngineLoop.RunFrames(2);
        UICamera.Notify(tButton, "OnDragEnd", null);
        UICamera.Notify(tButton, "OnPress", false);
    }

    private static TallenorCommon.SceneManagement.ITallenorSceneManagerController Controller
    {
        // Typed as the scene-manager controller interface to reach its gesture recognizers.
        get { return GameMainController.SharedController; }
    }

    // a finger tap on the scene object
    private static void Tap(GameObject pObject)
    {
        // Taps at the object's screen projection, as a finger on the object would.
        Controller.GestureTapRecognizer.RaiseTap(Camera.main.WorldToScreenPoint(pObject.transform.position), null);
    }

    [Fact]
    public void J31_ItemWithNoUsesLeftOffersTheMiniStoreAndIsRefused()
    {
        EnterHome();
        // With no ad available, the button cannot offer a free use.
        TabTale.Plugins.PSDK.PSDKMgr.HasAds = false;
        GameData tData = GameData.SharedData;
        // Subtracts the current count to leave zero carrots.
        tData.AddFeedRemainingCount(GameFeedCategory.Carrot, -tData.FeedRemainingCount(GameFeedCategory.Carrot));
        ScenePrefabs.LockMaskAndMiniStore();
        // Kept so the test can check that the refused drag gave no power.
        float tPower = GameStrengthController.SharedController.CurrentPowerValue;

        DragOntoPony(GameFeedCategory.Carrot);
        EngineLoop.RunFrames(60);

        // the ads SDK has no ad, so no free use is offered: the mini store for all items opens
        Assert.False(CategoryButton(GameFeedCategory.Carrot).GetComponent<GameFeedDragFrameButton>().getFreeObject.activeSelf);
        GameMiniStoreManager tStore = Object.FindObjectOfType<GameMiniStoreManager>();
        Assert.Equal(GameStoreProductId.Dresses, tStore.singleStoreProductId);
        // Presses the preview's buy button; the platform alert is then confirmed with its OK text.
        UICamera.Notify(tStore.GetComponentsInChildren<GameUISpriteIDButton>().First(b => b.buttonId == GameButtonId.Store_Preview_Buy).gameObject, "OnClick", null);
        EngineLoop.RunFrames(60);
        Prime31.EtceteraAndroidManager.ClickAlertButton("txt_prompt_button_ok");
        EngineLoop.RunFrames(60);

        // The store has closed, yet the carrot count stays at 0 and no food object was created.
        Assert.Null(Object.FindObjectOfType<GameMiniStoreManager>());
        Assert.Equal(0, tData.FeedRemainingCount(GameFeedCategory.Carrot));
        Assert.Null(GameObject.FindWithTag("FeedIndoor_Food"));
        // Less than or equal, because power may drop slowly over the frames that were run.
        Assert.True(GameStrengthController.SharedController.CurrentPowerValue <= tPower);
        Assert.Empty(GameTestSupport.Errors());
    }

    // home entered with no carrot and no gift left, so a carrot dragged onto the pony asks for the rewarded video
    private static GameData EnterHomeWithNoCarrotsNorGifts()
    {
        GameTestSupport.BootToMain();
        GameData tData = GameData.SharedData;
        tData.AddFeedGiftCount(-tData.FeedRemainingCount(GameFeedCategory.Gift));
        tData.AddFeedRemainingCount(GameFeedCategory.Carrot, -tData.FeedRemainingCount(GameFeedCategory.Carrot));
        ScenePrefabs.FeedPonyClips();
        ScenePrefabs.FeedIndoor();
        GameTestSupport.EnterScene<GameFeedIndoorSceneManager>(GameSceneId.FeedIndoor);
        return tData;
    }

    [Fact]
    public void J31_ItemWithNoUsesLeftGetsTwoMoreAtHomeThroughTheRewardedVideo()
    {
        GameData tData = EnterHomeWithNoCarrotsNorGifts();
        GameFeedDragFrameButton tButton = CategoryButton(GameFeedCategory.Carrot).GetComponent<GameFeedDragFrameButton>();
        // With no uses left and ads on, the button shows its free-use mark before any drag.
        Assert.True(tButton.getFreeObject.activeSelf);

        DragOntoPony(GameFeedCategory.Carrot);
        EngineLoop.RunFrames(10);

        // Debug.Logs records the log lines; this one shows that the ad was requested.
        Assert.Contains("[Log] PSDK: ShowAd", UnityEngine.Debug.Logs);
        Assert.Equal(2, tData.FeedRemainingCount(GameFeedCategory.Carrot));
        Assert.Equal("2", tButton.countLabel.text);
        // Music is back on after the ad.
        Assert.True(GameMainController.SharedController.MusicIsOn);
        // Pausing the app and reloading GameData with Init checks that the two carrots were
        // stored, not only held in memory.
        EngineLoop.SendApplicationPause(true);
        tData.Init();
        Assert.Equal(2, tData.FeedRemainingCount(GameFeedCategory.Carrot));
        Assert.Empty(GameTestSupport.Errors());
    }

    [Fact]
    public void J31_ARefusedRewardedVideoGivesNothingAndTheNextOneStillPlays()
    {
        GameData tData = EnterHomeWithNoCarrotsNorGifts();
        // The player refuses the next rewarded ad.
        TabTale.Plugins.PSDK.PSDKMgr.RefusesRewardedAd = true;

        DragOntoPony(GameFeedCategory.Carrot);
        EngineLoop.RunFrames(10);
        Assert.Equal(0, tData.FeedRemainingCount(GameFeedCategory.Carrot));
        // Music is back on even though the ad gave no reward.
        Assert.True(GameMainController.SharedController.MusicIsOn);

        TabTale.Plugins.PSDK.PSDKMgr.RefusesRewardedAd = false;
        DragOntoPony(GameFeedCategory.Carrot);
        EngineLoop.RunFrames(10);
        // The same drag, now with the ad accepted, grants the two uses.
        Assert.Equal(2, tData.FeedRemainingCount(GameFeedCategory.Carrot));
    }

    [Fact]
    public void ADragButtonGivenItsItemBeforeStartFindsItsIconByName()
    {
        GameTestSupport.NewRun();
        GameObject tButton = new GameObject("feed_category_button");
        UISprite tIcon = new GameObject("Icon").AddComponent<UISprite>();
        tIcon.transform.SetParent(tButton.transform, false);
        GameUIDragButton tDragButton = tButton.AddComponent<GameUIDragButton>();

        // ItemData is set with no frame run, before Start, so the setter itself must find the
        // child named Icon and set its sprite name.
        tDragButton.ItemData = new GameUIDragButtonData("carrot", new GameUIDragButtonStyleData("feed_carrot"));

        Assert.Equal("feed_carrot", tIcon.spriteName);
        Assert.Same(tIcon, tDragButton.IconSprite);
    }

    [Fact]
    public void J33_GiftBoxOpensOneGiftLessAndOneOrTwoOfARandomFoodMore()
    {
        EnterHome(2);
        GameData tData = GameData.SharedData;
        GameFeedCategory[] tFoods = { GameFeedCategory.Carrot, GameFeedCategory.Grape, GameFeedCategory.Icecream, GameFeedCategory.Lemon, GameFeedCategory.Lolly };
        // Total food uses before the box opens, for comparison afterwards.
        int tFoodCount = tFoods.Sum(c => tData.FeedRemainingCount(c));

        // on entry the pony fetches the box; it opens by itself after 10 s
        EngineLoop.RunFrames(1200);

        // 1200 frames is 24 s, past the fetch and the 10 s auto-open, so one of the two gifts has
        // been spent.
        Assert.Equal(1, tData.FeedRemainingCount(GameFeedCategory.Gift));
        Assert.Equal("1", GameObject.Find("Feed_Gift").GetComponentInChildren<UILabel>().text);
        // One or two uses of a single food were added, so the total rose by 1 or 2.
        Assert.InRange(tFoods.Sum(c => tData.FeedRemainingCount(c)), tFoodCount + 1, tFoodCount + 2);
        // The gift-opening tip is recorded as shown.
        Assert.Equal(1, PlayerPrefs.GetInt("OpenGiftTipsShowed"));
        Assert.Empty(GameTestSupport.Errors());
    }

    [Fact]
    public void J34_TappingTheBedPutsThePonyToSleepAndGivesPower()
    {
        EnterHome();
        GameStrengthController tStrength = GameStrengthController.SharedController;
        float tPower = tStrength.CurrentPowerValue;

        Tap(GameObject.Find("indoor_bed_001"));
        // 150 frames (3 s) is enough to walk to the bed's SleepOrigin.
        EngineLoop.RunFrames(150);
        Assert.Equal(GameObject.Find("SleepOrigin").transform.position.x, GameMainController.SharedController.SceneCharacterRootTrans.position.x, 2);
        // 30 s more for sleeping and coming back.
        EngineLoop.RunFrames(1500);

        // the pony is back from the bed, with up to 37 points more (first pony status)
        Assert.Equal(0f, GameMainController.SharedController.SceneCharacterRootTrans.position.x, 2);
        Assert.InRange(tStrength.CurrentPowerValue, tPower + 20f, tPower + 37f);
        // Sleep leaves feeling at 0.
        Assert.Equal(0f, tStrength.CurrentFeelingValue);
        Assert.Empty(GameTestSupport.Errors());
    }

    [Fact]
    public void J35_IdlePromptBubbleAsksForAFoodThatATapFeeds()
    {
        EnterHome();
        GameData tData = GameData.SharedData;

        // 8.4 s of idling, so the idle prompt has appeared.
        EngineLoop.RunFrames(8 * 50 + 20);
        GameFeedPrompt tPrompt = Object.FindObjectOfType<GameFeedPrompt>();
        GameFeedCategory tCategory = tPrompt.FeedPromptCategory;
        // At home the prompt asks for a food from the Fish group's step order.
        Assert.Contains(tCategory, tData.FeedStepOrderCategorys(GameFeedMainCategory.Fish));
        int tCount = tData.FeedRemainingCount(tCategory);
        EngineLoop.RunFrames(100);
        UICamera.Notify(tPrompt.GetComponentInChildren<GameUISpriteIDButton>().gameObject, "OnClick", null);
        // 6 s for the feeding to finish.
        EngineLoop.RunFrames(300);

        Assert.Null(Object.FindObjectOfType<GameFeedPrompt>());
        Assert.Equal(tCount - 1, tData.FeedRemainingCount(tCategory));
        Assert.Empty(GameTestSupport.Errors());
    }

    [Fact]
    public void J36_LowPowerPromptsSleepAndFullPowerOffersTheRace()
    {
        EnterHome();
        GameStrengthController tStrength = GameStrengthController.SharedController;

        // Drops power to 0, which brings up the sleep prompt within a few frames.
        tStrength.AddStrengthValue(-100f, 0f);
        EngineLoop.RunFrames(10);
        Assert.Equal(GameFeedCategory.Sleep, Object.FindObjectOfType<GameFeedPrompt>().FeedPromptCategory);
        Assert.Equal("0/100", GameObject.FindWithTag("Feed_PowerSlider").GetComponentInChildren<UILabel>().text);

        // Raising power to 100 lights the slider and shows the power tip, whose release leads to
        // the race.
        tStrength.AddStrengthValue(100f, 0f);
        EngineLoop.RunFrames(150);
        Assert.True(GameObject.FindWithTag("Feed_PowerSlider").transform.Find("LightEffect").gameObject.activeSelf);
        GamePowerLessTipController tTip = Object.FindObjectOfType<GamePowerLessTipController>();
        // OnPress false is the release, which is what acts.
        UICamera.Notify(tTip.gameObject, "OnPress", false);
        EngineLoop.RunFrames(200);

        Assert.Equal(GameSceneId.Race, GameMainController.SharedController.CurrentSceneId);
        // The race scene's manager was looked up under that name and logged as missing; the scene
        // id above shows that the switch happened.
        Assert.Contains(UnityEngine.Debug.Logs, l => l.Contains("no asset at scene_manager_race"));
        Assert.Empty(GameTestSupport.Errors());
    }

    [Fact]
    public void J40_EnteringTheParkUsesOneInvitation()
    {
        GameFeedOutdoorSceneManager tPark = EnterPark(2);

        EngineLoop.RunFrames(10);
        // Two invitations, less the one spent on entry.
        Assert.Equal(1, GameData.SharedData.InvitationRemainingTimes);
        // No lock mask is present in the park.
        Assert.Null(Object.FindObjectOfType<GameSceneLockMask>());
        // Counts the drag buttons whose category is in the Toy group: there are 7.
        Assert.Equal(7, Object.FindObjectsOfType<GameFeedDragFrameButton>().Count(b => GameData.SharedData.FeedStepOrderCategorys(GameFeedMainCategory.Toy).Contains(((GameFeedDragFrameButtonData)b.ItemData).Category)));
        Assert.Empty(GameTestSupport.Errors());
    }

    [Theory]
    [InlineData(GameFeedCategory.Kiss)]
    [InlineData(GameFeedCategory.Heart)]
    [InlineData(GameFeedCategory.Whistle)]
    [InlineData(GameFeedCategory.Toyball)]
    [InlineData(GameFeedCategory.Radio)]
    [InlineData(GameFeedCategory.Balloon)]
    public void J41_ParkToyDraggedOntoThePonyTakesOneUseAndRaisesFeeling(GameFeedCategory pToy)
    {
        EnterPark(1);
        GameData tData = GameData.SharedData;
        int tCount = tData.FeedRemainingCount(pToy);

        DragOntoPony(pToy);
        // 30 s for the pony to react and for the use to be counted.
        EngineLoop.RunFrames(1500);

        Assert.Equal(tCount - 1, tData.FeedRemainingCount(pToy));
        // Feeling rises from 0 by between 10 and 20.
        Assert.InRange(GameStrengthController.SharedController.CurrentFeelingValue, 10f, 20f);
        Assert.Empty(GameTestSupport.Errors());
    }

    [Theory]
    [InlineData(false)]
    [InlineData(true)]
    public void ADragLetGoAwayFromThePonyCostsNoUse(bool pInPark)
    {
        if (pInPark)
        {
            EnterPark(1);
        }
        else
        {
            EnterHome();
        }
        // A park toy or a home food, depending on the scene.
        GameFeedCategory tCategory = pInPark ? GameFeedCategory.Kiss : GameFeedCategory.Carrot;
        int tCount = GameData.SharedData.FeedRemainingCount(tCategory);

        // x = 100 drops the item far to the left of the pony at the centre, x = 640.
        DragOntoPony(tCategory, 100f);
        EngineLoop.RunFrames(300);

        Assert.Equal(tCount, GameData.SharedData.FeedRemainingCount(tCategory));
        // Feeling stays at 0 as well.
        Assert.Equal(0f, GameStrengthController.SharedController.CurrentFeelingValue);
        Assert.Empty(GameTestSupport.Errors());
    }

    [Fact]
    public void J42_FullFeelingStartsTheFlyRideThatTapsSpeedUpAndThatGivesAGift()
    {
        EnterPark(1);
        GameData tData = GameData.SharedData;
        int tGifts = tData.FeedRemainingCount(GameFeedCategory.Gift);

        // Setting feeling to 100 starts the fly ride.
        GameStrengthController.SharedController.AddStrengthValue(0f, 100f);
        EngineLoop.RunFrames(200);
        // the pony waits on the ground until taps help it take off
        Assert.True(GameObject.Find("FlyTips").activeSelf);
        EngineLoop.RunFrames(200);
        Assert.True(GameObject.Find("FlyTips").activeSelf);
        for (int i = 0; i < 10; i++)
        {
            // Ten taps, 0.1 s apart, on a point just ahead of the scene origin.
            Controller.GestureTapRecognizer.RaiseTap(Camera.main.WorldToScreenPoint(new Vector3(0.5f, 0f, 1f)), null);
            EngineLoop.RunFrames(5);
        }
        // GameObject.Find returns null for an inactive object, so after the taps the tips are
        // hidden or gone.
        Assert.Null(GameObject.Find("FlyTips"));
        // 30 s for the ride to end.
        EngineLoop.RunFrames(1500);

        Assert.Equal(tGifts + 1, tData.FeedRemainingCount(GameFeedCategory.Gift));
        Assert.Equal(0f, GameStrengthController.SharedController.CurrentFeelingValue);
        // The ride ends back in the main scene.
        Assert.Equal(GameSceneId.Main, GameMainController.SharedController.CurrentSceneId);
        Assert.Empty(GameTestSupport.Errors());
    }

    [Fact]
    public void J37_StrokingThePonyRaisesFeeling()
    {
        EnterHome();
        Transform tPony = GameMainController.SharedController.SceneCharacterRootTrans;
        DragRecognizer tDrag = Controller.GestureDragRecognizer;

        // a drag that begins on the pony starts stroking; the finger stays on its body for 4 s
        tDrag.RaiseDrag(ContinuousGesturePhase.Started, Camera.main.WorldToScreenPoint(tPony.position + Vector3.up), Vector2.zero, null);
        // The finger rests for 1.2 s before moving.
        EngineLoop.RunFrames(60);
        // 200 updates, one per frame, make 4 s at 1/50 s, all one unit above the pony's root.
        for (int i = 0; i < 200; i++)
        {
            tDrag.RaiseDrag(ContinuousGesturePhase.Updated, Camera.main.WorldToScreenPoint(tPony.position + Vector3.up), Vector2.one, null);
            EngineLoop.RunFrame();
        }
        tDrag.RaiseDrag(ContinuousGesturePhase.Ended, Camera.main.WorldToScreenPoint(tPony.position + Vector3.up), Vector2.zero, null);
        // 20 s for the stroking to finish.
        EngineLoop.RunFrames(1000);

        // Feeling rises by 5 to 10, and the stroke controller has been removed.
        Assert.InRange(GameStrengthController.SharedController.CurrentFeelingValue, 5f, 10f);
        Assert.Null(Object.FindObjectOfType<GameFeedStrokeController>());
        Assert.Empty(GameTestSupport.Errors());
    }

    [Fact]
    public void GestureHintsShowInEachFeedSceneUntilUsedThere()
    {
        EnterHome();
        Transform tPanel = Object.FindObjectOfType<GameGesturePanel>().transform;
        GameObject tDragIcon = tPanel.Find("Drag Icon").gameObject;
        Assert.True(tDragIcon.activeSelf);

        // A drag anywhere, here at (50, 50), hides the drag hint at once, with no frame run.
        Controller.GestureDragRecognizer.RaiseDrag(ContinuousGesturePhase.Started, new Vector2(50f, 50f), Vector2.zero, null);
        Controller.GestureDragRecognizer.RaiseDrag(ContinuousGesturePhase.Ended, new Vector2(50f, 50f), Vector2.zero, null);
        Assert.False(tDragIcon.activeSelf);

        // the park keeps its own hints; back home the used one stays hidden
        GameData.SharedData.InvitationAddRemainingTimes(1);
        ScenePrefabs.FeedOutdoor();
        // Flying to the park uses the new invitation; the drag and pinch hints show there again.
        SwitchFeedScene<GameFeedOutdoorSceneManager>(GameButtonId.Scene_Fly);
        Assert.True(tDragIcon.activeSelf && tPanel.Find("Pinch Icon").gameObject.activeSelf);
        // Back home, the drag hint that was used before stays hidden.
        Assert.NotNull(SwitchFeedScene<GameFeedIndoorSceneManager>(GameButtonId.Scene_Fly));
        Assert.False(tDragIcon.activeSelf);
        Assert.Empty(GameTestSupport.Errors());
    }

    [Fact]
    public void J38_TapsWalkThePonyAndOpenAndCloseFurniture()
    {
        EnterHome();
        Transform tPony = GameMainController.SharedController.SceneCharacterRootTrans;

        // A tap on the floor at (-1, 0, 1) walks the pony there; 3 s later it is within 0.2 of
        // that point.
        Controller.GestureTapRecognizer.RaiseTap(Camera.main.WorldToScreenPoint(new Vector3(-1f, 0f, 1f)), null);
        EngineLoop.RunFrames(150);
        Assert.InRange(tPony.position.x, -1.2f, -0.8f);
        Assert.InRange(tPony.position.z, 0.8f, 1.2f);

        GameObject tCupboard = GameObject.Find("indoor_cupboard_001");
        Tap(tCupboard);
        // The first tap plays the open clip at once, before any frame runs.
        Assert.True(tCupboard.GetComponent<Animation>().IsPlaying("indoor_cupboard_001_open"));
        EngineLoop.RunFrames(60);
        // After 1.2 s, a second tap plays the close clip.
        Tap(tCupboard);
        Assert.True(tCupboard.GetComponent<Animation>().IsPlaying("indoor_cupboard_001_close"));

        // IsOpening is false right after the close tap.
        Assert.False(tCupboard.GetComponent<GameIndoorSceneItemData>().IsOpening);
        Assert.Empty(GameTestSupport.Errors());
    }

    // at 25 frames a second (time scale 2) the pony runs 8 cm a frame: it stops on a target 6.04 m away, between two steps
    [Fact]
    public void PonyRunningToAFarTargetAtALowFrameRateStopsThere()
    {
        EnterHome();
        Transform tPony = GameMainController.SharedController.SceneCharacterRootTrans;
        Vector3 tTarget = tPony.position + new Vector3(-6.04f, 0f, 0f);
        // Doubles the time step per frame; it is restored before the asserts, so a failed assert
        // does not leave later tests at double speed.
        Time.timeScale = 2f;

        tPony.GetComponent<GameWalkController>().MoveToTarget(tTarget);
        EngineLoop.RunFrames(150);
        Time.timeScale = 1f;
        // 150 frames at double speed is 6 s of game time, enough for 6.04 m; the pony ends on the
        // target to 3 decimals and has stopped walking.
        Assert.Equal(tTarget.x, tPony.position.x, 3);
        Assert.Equal(tTarget.z, tPony.position.z, 3);
        Assert.False(tPony.GetComponent<GameWalkController>().IsWalkingStatus);
        Assert.Empty(GameTestSupport.Errors());
    }

    // the spray dragged from its button and let go: a grab of the can while the pony turns back ends the spray, idle player on
    [Fact]
    public void ParkSprayGrabbedAgainWhileThePonyTurnsBackEndsWithThePonyIdle()
    {
        EnterPark(1);
        GameObject tButton = CategoryButton(GameFeedCategory.Nozzle);
        // Press and drag start with no OnDrag, held for 0.6 s, then released.
        UICamera.Notify(tButton, "OnPress", true);
        UICamera.Notify(tButton, "OnDragStart", null);
        EngineLoop.RunFrames(30);
        UICamera.Notify(tButton, "OnDragEnd", null);
        UICamera.Notify(tButton, "OnPress", false);
        EngineLoop.RunFrames(20);
        GameFeedNozzleController tNozzle = Object.FindObjectOfType<GameFeedNozzleController>();
        // While the spray runs, the pony's idle player is off.
        Assert.False(GameMainController.SharedController.SceneCharacterTrans.GetComponent<TallenorRoleIdleAnimationPlayer>().enabled);

        // The can's screen point, where the drag begins.
        Vector3 tCan = Camera.main.WorldToScreenPoint(tNozzle.nozzleObject.transform.position);
        Controller.GestureDragRecognizer.RaiseDrag(ContinuousGesturePhase.Started, tCan, Vector2.zero, null);
        EngineLoop.RunFrames(5);
        Controller.GestureDragRecognizer.RaiseDrag(ContinuousGesturePhase.Ended, tCan, Vector2.zero, null);
        // 2 s later the spray has ended.
        EngineLoop.RunFrames(100);
        Assert.Null(Object.FindObjectOfType<GameFeedNozzleController>());
        Assert.True(GameMainController.SharedController.SceneCharacterTrans.GetComponent<TallenorRoleIdleAnimationPlayer>().enabled);
        Assert.Empty(GameTestSupport.Errors());
    }

    [Fact]
    public void J39_FlyBetweenHomeAndParkThenGoToTheRace()
    {
        EnterHome();
        GameData.SharedData.InvitationAddRemainingTimes(1);
        ScenePrefabs.FeedOutdoor();

        Assert.NotNull(SwitchFeedScene<GameFeedOutdoorSceneManager>(GameButtonId.Scene_Fly));
        // The single invitation was spent on entering the park.
        Assert.Equal(0, GameData.SharedData.InvitationRemainingTimes);
        Assert.NotNull(SwitchFeedScene<GameFeedIndoorSceneManager>(GameButtonId.Scene_Fly));
        // Scene_Race is a button object at home.
        UICamera.Notify(GameObject.Find("Scene_Race"), "OnClick", null);
        EngineLoop.RunFrames(100);

        Assert.Equal(GameSceneId.Race, GameMainController.SharedController.CurrentSceneId);
        Assert.Contains(UnityEngine.Debug.Logs, l => l.Contains("no asset at scene_manager_race"));
        Assert.Empty(GameTestSupport.Errors());
    }

    [Theory]
    [InlineData(false, 10f, GameFeedCategory.Sleep)]
    [InlineData(true, 10f, GameFeedCategory.Non)]
    [InlineData(true, 100f, GameFeedCategory.Non)]
    public void IdlePromptAtLowPowerAsksForSleepAtHomeAndForAToyInThePark(bool pInPark, float pPower, GameFeedCategory pExpected)
    {
        if (pInPark)
        {
            EnterPark(1);
        }
        else
        {
            EnterHome();
        }
        GameStrengthController tStrength = GameStrengthController.SharedController;
        // Adds the difference, which sets power to pPower.
        tStrength.AddStrengthValue(pPower - tStrength.CurrentPowerValue, 0f);

        EngineLoop.RunFrames(8 * 50 + 20);
        GameFeedCategory tPrompt = Object.FindObjectsOfType<GameFeedPrompt>().Last().FeedPromptCategory;
        // With Non, any category passes this check; the next check decides by scene.
        Assert.Equal(pExpected == GameFeedCategory.Non ? tPrompt : pExpected, tPrompt);
        // The prompt is a toy in the park and not a toy at home.
        Assert.Equal(pInPark, GameData.SharedData.FeedStepOrderCategorys(GameFeedMainCategory.Toy).Contains(tPrompt));
        Assert.Empty(GameTestSupport.Errors());
    }

    [Fact]
    public void J32_DraggedFoodIsEatenOneUseLessAndPowerRises()
    {
        EnterHome();
        GameData tData = GameData.SharedData;
        GameStrengthController tStrength = GameStrengthController.SharedController;
        int tCarrots = tData.FeedRemainingCount(GameFeedCategory.Carrot);
        float tPower = tStrength.CurrentPowerValue;

        DragOntoPony(GameFeedCategory.Carrot);
        EngineLoop.RunFrames(1500);

        Assert.Equal(tCarrots - 1, tData.FeedRemainingCount(GameFeedCategory.Carrot));
        // Together with the count check above, this means the home starts with five carrots.
        Assert.Equal("4", CategoryButton(GameFeedCategory.Carrot).GetComponent<GameFeedDragFrameButton>().countLabel.text);
        // up to 37 points at the first pony status (the pops that the eating clip leaves time for), less the slow decrease
        Assert.InRange(tStrength.CurrentPowerValue, tPower + 25f, tPower + 37f);
        // Feeding also adds 5 to feeling.
        Assert.Equal(5f, tStrength.CurrentFeelingValue);
        Assert.Empty(GameTestSupport.Errors());
    }
}
