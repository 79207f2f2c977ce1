/*
 * Drives the cover page and the map. Each test boots to the main scene manager, may mark the
 * dress-up nudge as seen and today's invitation as taken, and presses Start. It then feeds in
 * clicks, taps, drags and back-key presses and runs the engine loop a set number of frames before
 * checking the shared controller, saved game data, PlayerPrefs and scene objects. ReturnFrom fakes
 * a visit to another scene so the map's behaviour on return can be checked. After a button click,
 * SpendButtonTouch must run before a tap or drag is expected to reach the map.
 */
using System;
using Object = UnityEngine.Object;
using System.Linq;
using System.Reflection;
using TallenorCommon.SceneManagement;
using Unibill;
using UnityEngine;
using Xunit;

public class MapTests
{
    /// <summary>
    /// Every helper and test reads this one shared controller. The gesture recognizers are reached
    /// by casting it to the scene-manager controller interface.
    /// </summary>
    private static GameMainController Controller
    {
        get { return GameMainController.SharedController; }
    }

    // Boots to the cover page and presses Start; a returning player has seen the dress-up nudge.
    private static GameMainSceneManager OpenMap(bool pFirstVisit = false, bool pCardTakenToday = true)
    {
        GameMainSceneManager tMain = GameTestSupport.BootToMain();
        // Setting the key at all marks the nudge as seen. The tests only ever check HasKey, so the
        // stored 0 does not matter, and a first visit leaves the key unset.
        if (!pFirstVisit)
        {
            PlayerPrefs.SetInt("HaveEnteredDressScene", 0);
        }
        // Saving today's date as the present day means no invitation card is added on this Start;
        // J19 checks both cases.
        if (pCardTakenToday)
        {
            GameData.SharedData.DailyPresentSaveDate();
        }
        // Click runs no frames itself. The 100 frames after it let the Start transition finish and
        // the map page become current.
        Click("Main_Start");
        EngineLoop.RunFrames(100);
        return tMain;
    }

    private static void PressBackKey()
    {
        // Escape is held for exactly one frame so the key-down is seen once, then released. The 60
        // frames after that let the response play out.
        Input.SetKey(KeyCode.Escape, true);
        EngineLoop.RunFrame();
        Input.SetKey(KeyCode.Escape, false);
        EngineLoop.RunFrames(60);
    }

    private static void CloseTip(string pButton = "Button_Close")
    {
        // Tip buttons are driven with the release half of a press (OnPress with false), not
        // OnClick. GameObject.Find only finds active objects, so the tip must be showing.
        UICamera.Notify(GameObject.Find(pButton), "OnPress", false);
        EngineLoop.RunFrames(40);
    }

    private static void Click(string pName)
    {
        // No frames run here; callers advance the loop as far as their check needs.
        UICamera.Notify(GameObject.Find(pName), "OnClick", null);
    }

    /// <summary>
    /// Raises the tap directly on the controller's tap recognizer at a screen position, skipping
    /// touch input.
    /// </summary>
    private static void Tap(Vector2 pScreenPos)
    {
        ((ITallenorSceneManagerController)Controller).GestureTapRecognizer.RaiseTap(pScreenPos, null);
    }

    private static Vector2 ScreenPosOf(string pName)
    {
        // Projects through Camera.main, so the result depends on where the map camera stands at
        // that moment. Converting to Vector2 drops the depth.
        return Camera.main.WorldToScreenPoint(GameObject.Find(pName).transform.position);
    }

    // The first touch after a button click is spent on that click (IsGameButtonClicked).
    private static void SpendButtonTouch()
    {
        // The point is fixed and only uses up that first touch. J17 starts its drag at the same
        // point right after this.
        Tap(new Vector2(5f, 715f));
    }

    // The pony comes back to the map from pSceneId, as the scene's own exit does.
    private static GameMainSceneManager ReturnFrom(GameSceneId pSceneId)
    {
        // The manager is captured before the switch so the loop can tell when a new one has
        // replaced it.
        GameMainSceneManager tOld = Object.FindObjectOfType<GameMainSceneManager>();
        // The two calls, in this order, mark pSceneId as the scene being left and the map as the
        // next one. The map then reloads as if the pony came back from pSceneId.
        Controller.WillSwitchNextScene(pSceneId);
        Controller.WillSwitchNextScene(GameSceneId.Main);
        // PlayEnd on the old manager starts the switch, as the scene's own exit does.
        tOld.SendMessage("PlayEnd");
        GameMainSceneManager tNew = tOld;
        // Waits at most 1500 frames for a different, non-null manager and a finished transition.
        // If the limit is hit, the old manager is returned.
        for (int i = 0; i < 1500 && (tNew == tOld || tNew == null || !Controller.SceneSwitchTransitionFinished); i++)
        {
            EngineLoop.RunFrame();
            tNew = Object.FindObjectOfType<GameMainSceneManager>();
        }
        // The 200 extra frames let the map's on-return tips and popups appear before the caller
        // checks them.
        EngineLoop.RunFrames(200);
        return tNew;
    }

    [Fact]
    public void J16_StartButtonLeadsFromCoverToPlayableMap()
    {
        GameTestSupport.BootToMain();
        PlayerPrefs.SetInt("HaveEnteredDressScene", 0);
        GameData.SharedData.DailyPresentSaveDate();
        GameObject tStart = GameObject.Find("Main_Start");
        GameObject tForParents = GameObject.Find("Main_ForParents");
        Assert.Equal(AppShelfSceneStatus.CoverPage, Controller.CurrentSceneStatus);
        Click("Common_Music");
        Assert.False(Controller.MusicIsOn);
        // After one click the switch button shows the off sprite. The second click turns music
        // back on and restores the on sprite.
        Assert.Equal("music_off", GameObject.Find("Common_Music").GetComponent<UISprite>().spriteName);
        Click("Common_Music");
        Assert.Equal("music_on", GameObject.Find("Common_Music").GetComponent<UISprite>().spriteName);

        // Clicks the Start object found before the switch. After the switch, Start and the parents
        // button are inactive and could no longer be found by name.
        UICamera.Notify(tStart, "OnClick", null);
        EngineLoop.RunFrames(100);

        Assert.True(Controller.HaveEnteredMainScene);
        Assert.Equal(AppShelfSceneStatus.MapPage, Controller.CurrentSceneStatus);
        Assert.False(tForParents.activeSelf);
        Assert.False(tStart.activeSelf);
        // Opening the map puts the main camera under the vertical pan parent.
        Assert.Equal("CameraMoveYParent", Camera.main.transform.parent.name);
        // Logs collects every line logged so far, and analytics events appear there as LogEvent
        // lines.
        Assert.Contains(UnityEngine.Debug.Logs, l => l.Contains("LogEvent Map_Scene_duration_unlocked"));
        Assert.Empty(GameTestSupport.Errors());
    }

    [Fact]
    public void J16_TheCoverSetsItsContestButtonAtNineteenTwentiethsOfItsX()
    {
        GameTestSupport.NewRun();
        GameMainSceneManager tMain = ScenePrefabs.Main();
        // The contest button is added by hand at x -400 before startup, because Main() builds
        // none.
        ScenePrefabs.Button<GameUISpriteIDButton>(tMain.sceneUIRootObject.transform, GameButtonId.Main_Contest).transform.localPosition = new Vector3(-400f, 300f, 0f);
        StartupScene.Build();
        EngineLoop.RunFrames(60);

        // Startup scaled x by nineteen twentieths: -400 × 0.95 = -380. y and z are unchanged.
        Assert.Equal(new Vector3(-380f, 300f, 0f), GameObject.Find("Main_Contest").transform.localPosition);
        Assert.Empty(GameTestSupport.Errors());
    }

    [Fact]
    public void J17_DragAndPinchMoveTheCameraWithinTheirLimits()
    {
        OpenMap();
        SpendButtonTouch();
        DragRecognizer tDrag = ((ITallenorSceneManagerController)Controller).GestureDragRecognizer;
        Transform tPanX = GameObject.Find("CameraMoveXParent").transform;
        Transform tPanY = GameObject.Find("CameraMoveYParent").transform;

        tDrag.RaiseDrag(ContinuousGesturePhase.Started, new Vector2(5f, 715f), Vector2.zero, null);
        // The huge drag delta and pinch push both pans and the zoom past their bounds. The checked
        // values are therefore the limits: x 0.23, y -0.20 and camera z 0.4.
        tDrag.RaiseDrag(ContinuousGesturePhase.Updated, new Vector2(900f, 100f), new Vector2(100000f, 100000f), null);
        ((ITallenorSceneManagerController)Controller).GesturePinchRecognizer.RaisePinch(ContinuousGesturePhase.Updated, new Vector2(640f, 360f), 100000f, null);
        EngineLoop.RunFrames(200);
        Assert.Equal(0.23f, tPanX.localPosition.x, 2);
        Assert.Equal(-0.20f, tPanY.localPosition.y, 2);
        Assert.Equal(0.4f, Camera.main.transform.localPosition.z, 2);

        // Once the drag ends, the pans settle to 0.12 and -0.11, inside the limits reached while
        // dragging.
        tDrag.RaiseDrag(ContinuousGesturePhase.Ended, new Vector2(900f, 100f), Vector2.zero, null);
        EngineLoop.RunFrames(200);
        Assert.Equal(0.12f, tPanX.localPosition.x, 2);
        Assert.Equal(-0.11f, tPanY.localPosition.y, 2);
        Assert.Empty(GameTestSupport.Errors());
    }

    [Theory]
    [InlineData("building_FeedOutdoor", false, true)]
    [InlineData("building_FeedOutdoor", true, false)]
    [InlineData("building_Hospital", false, false)]
    public void J17_ADragStartingOnABuildingOpensItsGateOnlyIfItMayBeEntered(string pBuilding, bool pCardTakenToday, bool pGateOpens)
    {
        // If today's card was not taken, an invitation is added and its card shown. Race_Back
        // closes the card unused, so one invitation remains and the park gate opens. With the card
        // taken there is none and the gate stays shut. The clinic gate stays shut either way.
        OpenMap(false, pCardTakenToday);
        if (!pCardTakenToday)
        {
            Click("Race_Back");
            EngineLoop.RunFrames(60);
        }
        SpendButtonTouch();

        ((ITallenorSceneManagerController)Controller).GestureDragRecognizer.RaiseDrag(ContinuousGesturePhase.Started, ScreenPosOf(pBuilding), Vector2.zero, null);
        // No frames run after the drag starts, so the gate must begin playing within the same
        // call.
        Assert.Equal(pGateOpens, GameObject.Find(pBuilding).GetComponentInChildren<Animation>().isPlaying);
    }

    [Fact]
    public void J18_TappingABuildingPlaysItsGateAndEntersItsScene()
    {
        OpenMap();
        SpendButtonTouch();
        Animation tGate = GameObject.Find("building_FeedIndoor").GetComponentInChildren<Animation>();

        // The gate starts at once on the tap; the switch to FeedIndoor follows within 200 frames.
        Tap(ScreenPosOf("building_FeedIndoor"));
        Assert.True(tGate.isPlaying);
        EngineLoop.RunFrames(200);

        Assert.Equal(GameSceneId.FeedIndoor, Controller.CurrentSceneId);
        // Only the map prefab is built, so loading the home scene logs a missing asset. The test
        // checks only that the switch happened and that the map duration event was closed.
        Assert.Contains(UnityEngine.Debug.Logs, l => l.Contains("no asset at scene_manager_feed_indoor"));
        Assert.Contains(UnityEngine.Debug.Logs, l => l.Contains("EndLogEvent Map_Scene_duration_unlocked"));
    }

    [Theory]
    [InlineData(50f, "Button_Home", GameSceneId.FeedIndoor)]
    [InlineData(50f, "Button_Close", GameSceneId.Non)]
    [InlineData(95f, null, GameSceneId.Race)]
    public void J18a_RaceNeeds95PowerElseThePowerLessTipSendsThePonyToEat(float pPower, string pTipButton, GameSceneId pExpectedScene)
    {
        OpenMap();
        SpendButtonTouch();
        // Adds the difference to the current power, so power ends at exactly pPower. For example,
        // from 80 with pPower 50 it adds -30.
        GameStrengthController.SharedController.AddStrengthValue(pPower - GameStrengthController.SharedController.CurrentPowerValue, 0f);

        Tap(ScreenPosOf("building_Race"));
        EngineLoop.RunFrames(10);
        // A tip is expected exactly when a tip button is given, which is the rows with power 50,
        // below 95.
        Assert.Equal(pTipButton != null, Controller.IsPowerLessTipShow);
        if (pTipButton != null)
        {
            Assert.Equal("pony_powerless_tired", Object.FindObjectOfType<GamePowerLessTipController>().targetTipTexture.mainTexture.name);
            // Button_Home sends the tired pony to eat at home, FeedIndoor. Button_Close only hides
            // the tip, so the scene id stays Non.
            UICamera.Notify(GameObject.Find(pTipButton), "OnPress", false);
        }
        EngineLoop.RunFrames(200);

        Assert.Equal(pExpectedScene, Controller.CurrentSceneId);
        Assert.False(Controller.IsPowerLessTipShow);
        // Whichever button was used, no active tip clone remains.
        Assert.Null(GameObject.Find("PonyPwerLessTip(Clone)"));
    }

    [Theory]
    [InlineData(false, false, 1, true)]
    [InlineData(false, true, 0, false)]
    [InlineData(true, false, 0, false)]
    public void J19_NewDayAddsAParkInvitationUnlessTheParkIsBought(bool pParkBought, bool pCardTakenToday, int pExpectedCards, bool pCardShown)
    {
        // Rows: with no park and the card not taken, one invitation is added and its card shows.
        // With the card taken today, none is added and the label counts down as hh:mm:ss. With the
        // park bought, no card shows and the label holds no such countdown.
        GameTestSupport.BootToMain();
        PlayerPrefs.SetInt("HaveEnteredDressScene", 0);
        if (pParkBought)
        {
            GameTestSupport.PayStoreProduct(GameStoreProductId.SceneLimitation_Feed);
            // Buying the feed scene product lifts the park's lock.
            Assert.True(GameData.SharedData.IsSceneReleasedAllowEnter(GameSceneId.FeedOutdoor));
        }
        if (pCardTakenToday)
        {
            GameData.SharedData.DailyPresentSaveDate();
        }
        Click("Main_Start");
        EngineLoop.RunFrames(100);

        Assert.Equal(pExpectedCards, GameData.SharedData.InvitationRemainingTimes);
        Assert.Equal(pCardShown, GameObject.Find("TextureInvitation") != null);
        string tCountdown = GameObject.Find("Label_Invitation_Time").GetComponent<UILabel>().text;
        // The label matches hh:mm:ss only when the park is locked and no invitation is left.
        Assert.Equal(!pParkBought && pExpectedCards == 0, System.Text.RegularExpressions.Regex.IsMatch(tCountdown, @"^\d\d:\d\d:\d\d$"));
        if (pCardShown)
        {
            // Race_Continue uses the invitation and goes straight into the park.
            Click("Race_Continue");
            EngineLoop.RunFrames(150);
            Assert.Equal(GameSceneId.FeedOutdoor, Controller.CurrentSceneId);
        }
    }

    [Fact]
    public void J19_OneInvitationADayIsSaved()
    {
        OpenMap(false, false);
        // Race_Back closes today's card without using the invitation.
        Click("Race_Back");
        EngineLoop.RunFrames(300);
        Assert.Null(GameObject.Find("TextureInvitation"));

        // Coming back to the map the same day must neither add nor show a second card.
        ReturnFrom(GameSceneId.Hospital);
        Assert.Equal(1, GameData.SharedData.InvitationRemainingTimes);
        Assert.Null(GameObject.Find("TextureInvitation"));
        // Init reloads saved game data, which shows that the invitation count and the zero-day
        // interval were stored, not only held in memory.
        GameData.SharedData.Init();
        Assert.Equal(1, GameData.SharedData.InvitationRemainingTimes);
        Assert.Equal(0, GameData.SharedData.DailyPresentIntervalDays);
        Assert.Empty(GameTestSupport.Errors());
    }

    [Fact]
    public void J20_FirstVisitNudgesToDressUp()
    {
        OpenMap(true);
        Assert.True(Controller.IsPowerLessTipShow);
        Assert.Equal(GameSceneId.Dressup, Controller.PowerLessTipTargetId);
        Assert.Equal("txt_powerless_play_dress", Object.FindObjectOfType<GamePowerLessTipController>().targetTipLabel.text);
        // The key stays unset while the nudge shows; it is written only once the pony goes to
        // dress up.
        Assert.False(PlayerPrefs.HasKey("HaveEnteredDressScene"));

        CloseTip("Button_Home");
        EngineLoop.RunFrames(100);
        Assert.Equal(GameSceneId.Dressup, Controller.CurrentSceneId);
        Assert.True(PlayerPrefs.HasKey("HaveEnteredDressScene"));
    }

    [Theory]
    [InlineData(GameSceneId.Race, true)]
    [InlineData(GameSceneId.Hospital, false)]
    public void J20_BackFromTheRaceNudgesToShowerOrHospital(GameSceneId pLeftScene, bool pExpectTip)
    {
        OpenMap();
        ReturnFrom(pLeftScene);

        Assert.Equal(pExpectTip, Controller.IsPowerLessTipShow);
        if (pExpectTip)
        {
            GameSceneId tTarget = Controller.PowerLessTipTargetId;
            // Either target is accepted, so this test does not fix the choice between shower and
            // clinic.
            Assert.Contains(tTarget, new GameSceneId[] { GameSceneId.Shower, GameSceneId.Hospital });
            CloseTip("Button_Home");
            EngineLoop.RunFrames(100);
            Assert.Equal(tTarget, Controller.CurrentSceneId);
        }
        Assert.Empty(GameTestSupport.Errors());
    }

    [Fact]
    public void J22_RateUsAfterTheSecondRaceThenOnEachReturnFromRaceOrPark()
    {
        OpenMap();
        // The first return from a race brings no rate popup, only the tip, which is closed before
        // the next return.
        ReturnFrom(GameSceneId.Race);
        Assert.Null(Object.FindObjectOfType<GameRetaus>());
        CloseTip();

        // From the second race on, the rate popup shows and holds the tip back until the popup is
        // closed.
        ReturnFrom(GameSceneId.Race);
        Assert.NotNull(Object.FindObjectOfType<GameRetaus>());
        Assert.False(Controller.IsPowerLessTipShow);
        Click("Gutaus_Close");
        EngineLoop.RunFrames(100);
        Assert.Null(Object.FindObjectOfType<GameRetaus>());
        Assert.True(Controller.IsPowerLessTipShow);
        CloseTip();

        // A clinic visit brings no popup.
        ReturnFrom(GameSceneId.Hospital);
        Assert.Null(Object.FindObjectOfType<GameRetaus>());

        // A park visit brings the popup again, and the back key closes it.
        ReturnFrom(GameSceneId.FeedOutdoor);
        Assert.NotNull(Object.FindObjectOfType<GameRetaus>());
        PressBackKey();
        Assert.Null(Object.FindObjectOfType<GameRetaus>());
        Assert.Empty(GameTestSupport.Errors());
    }

    [Theory]
    [InlineData(false, false, true)]
    [InlineData(true, true, false)]
    public void J23_BuildingNamesShowLockStateAndTheGiftShowsWhileGiftsRemain(bool pCardTakenToday, bool pGiftOpened, bool pParkOpen)
    {
        OpenMap(false, pCardTakenToday);
        if (pGiftOpened)
        {
            // Using up one gift and coming back from home hides the map gift. In the default state
            // at least one gift remains, so the gift shows.
            GameData.SharedData.AddFeedGiftCount(-1);
            ReturnFrom(GameSceneId.FeedIndoor);
        }

        // The name child of each building carries the lock-state colour.
        Func<string, Transform> tName = n => GameObject.Find(n).transform.Find("name");
        Assert.Equal(Color.white, tName("building_FeedIndoor").GetComponent<UITexture>().color);
        Assert.Equal(Color.gray, tName("building_Hospital").GetComponent<UITexture>().color);
        Assert.Equal(pParkOpen ? Color.white : Color.gray, tName("building_FeedOutdoor").GetComponent<UITexture>().color);
        Assert.Equal(Vector3.one, tName("building_Race").localScale);
        GameObject tGift = GameObject.Find("map_gift");
        Assert.Equal(!pGiftOpened, tGift != null);
        if (tGift != null)
        {
            // ToArray makes all 250 frames run first; Contains then checks that the gift's clip
            // was playing in at least one of them.
            Assert.Contains(true, Enumerable.Range(0, 250).Select(i => { EngineLoop.RunFrame(); return tGift.GetComponent<Animation>().isPlaying; }).ToArray());
        }
    }

    [Fact]
    public void J53_J54_PonyWakeUpCounterAndWalletDefaultsAreKeptInPlayerPrefs()
    {
        // Boot stops short of the main scene. The values checked are those PlayerPrefs holds after
        // a fresh start.
        GameTestSupport.Boot();
        Assert.Equal(0, Controller.GameGetPonyStatusValue);
        Assert.Equal(100, PlayerPrefs.GetInt("mGoldValue"));
        Assert.Equal(3, PlayerPrefs.GetInt("mCarrotValue"));
        Assert.Equal(10f, PlayerPrefs.GetFloat("mStatusValue"));
        Controller.GameGetPonyStatusValue++;
        Controller.UserData.SetUserData("mGoldValue", 40);

        // A reset engine and a new startup reload the controller from PlayerPrefs. The counter and
        // gold keep the values set above, and an untouched value keeps its default of 1.
        EngineLoop.Reset();
        StartupScene.Build();
        EngineLoop.RunFrames(5);
        Assert.Equal(1, Controller.GameGetPonyStatusValue);
        Assert.Equal(40, Controller.UserData.mGoldValue);
        Assert.Equal(1, Controller.UserData.mStrawberryNumValue);
    }
}
