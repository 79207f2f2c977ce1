/*
 * Drives the game's shared scene code through whole frames and checks what shows up afterwards:
 * scene managers, transforms, audio sources, UI components, captured log lines and the analytics
 * log. Most tests boot to the cover scene, register the prefabs the next scene needs, then either
 * enter a scene directly or start a switch by hand. A switch started by hand follows one order:
 * set the target on the controller, send "PlayEnd" to the current scene manager, then run frames
 * until the new manager exists. Game state lives in shared singletons, so each test starts with a
 * boot or NewRun call, and most end by asserting that no errors were logged.
 */
using System;
using System.Linq;
using System.Reflection;
using Prime31;
using TabTale.Plugins.PSDK;
using TallenorCommon.SceneManagement;
using UnityEngine;
using Xunit;

// The shared scene machinery: switching, the scene stack, back key, music, gesture hints, the SDK services and the power-less tip.
public class SceneTests
{
    /// <summary>
    /// Reads the singleton on every access, so after a new boot or run it returns the controller
    /// that exists at that moment.
    /// </summary>
    private static GameMainController Controller
    {
        get { return GameMainController.SharedController; }
    }

    /// <summary>
    /// Boots to the cover, registers a store prefab holding the given buttons, and enters the
    /// store; with no ids the store is built without any buttons.
    /// </summary>
    private static GameStoreSceneManager BootAndEnterStore(params GameButtonId[] pButtonIds)
    {
        GameTestSupport.BootToMain();
        ScenePrefabs.SwitchStore(pButtonIds);
        return GameTestSupport.EnterScene<GameStoreSceneManager>(GameSceneId.Store);
    }

    /// <summary>
    /// Searches only the store's own UI root; First throws when no button has the id, so the id
    /// must also have been passed to BootAndEnterStore.
    /// </summary>
    private static GameObject StoreButton(GameStoreSceneManager pStore, GameButtonId pId)
    {
        return pStore.sceneUIRootObject.GetComponentsInChildren<GameUISpriteIDButton>().First(b => b.buttonId == pId).gameObject;
    }

    /// <summary>
    /// A press takes two frames, key down and then key up, so whatever reads the key sees the state
    /// change across a frame boundary.
    /// </summary>
    private static void PressBackKey()
    {
        Input.SetKey(KeyCode.Escape, true);
        EngineLoop.RunFrame();
        Input.SetKey(KeyCode.Escape, false);
        EngineLoop.RunFrame();
    }

    [Fact]
    public void J2_SwitchFromTheCoverToTheStoreReplacesTheSceneManager()
    {
        GameMainSceneManager tMain = GameTestSupport.BootToMain();
        Transform tUIRoot = GameObject.FindWithTag("UI_Root").transform;
        ScenePrefabs.SwitchStore();

        GameStoreSceneManager tStore = GameTestSupport.EnterScene<GameStoreSceneManager>(GameSceneId.Store);

        Assert.NotNull(tStore);
        // Unity's overloaded == reports a destroyed object as null even though the C# reference
        // still exists; Assert.Null checks only the reference and would not see the destroy.
        Assert.True(tMain == null);
        // After the switch the cover's manager is gone, so exactly one scene manager of any kind
        // remains.
        Assert.Single(UnityEngine.Object.FindObjectsOfType<GameSceneManagerBase>());
        Assert.Equal(GameSceneId.Store, tStore.SceneId);
        Assert.Equal(GameSceneId.Store, Controller.CurrentSceneId);
        Assert.Equal(new[] { GameSceneId.Main, GameSceneId.Store }, Controller.EnteredSceneIds);
        Assert.Same(tUIRoot, tStore.sceneUIRootObject.transform.parent);
        // The switch passes through the "Empty" level on the way to the store.
        Assert.Contains("Empty", Application.LoadedLevels);
        // the low-end switch: spinner and fade, then the input walls come down again
        Assert.Contains("[Log] Handheld.StopActivityIndicator", UnityEngine.Debug.Logs);
        // Both input blockers, the camera wall and the screen mask, are back off once the switch
        // has finished.
        Assert.False(GameObject.FindWithTag("CameraWall").GetComponent<Collider>().enabled);
        Assert.False(Controller.MainScreenMask.ColliderEnabled);
        Assert.Empty(GameTestSupport.Errors());
    }

    [Fact]
    public void J2_OnALargeScreenTheTransitionPlaysUntilTheProgressIsFull()
    {
        // The screen size is set before the cover is built, so the larger-screen path is chosen
        // from the start.
        GameTestSupport.NewRun();
        Screen.width = 1920;
        Screen.height = 1080;
        ScenePrefabs.Main();
        StartupScene.Build();
        EngineLoop.RunFrames(60);
        // Registering the transition prefab is what lets the switch show a progress screen.
        ScenePrefabs.Transition();
        ScenePrefabs.SwitchStore();
        Controller.WillSwitchNextScene(GameSceneId.Store);
        // The switch is started by hand, so the test can catch the progress label while the switch
        // is still running.
        UnityEngine.Object.FindObjectOfType<GameMainSceneManager>().SendMessage("PlayEnd");
        UILabel tProgress = null;
        // There is no frame limit here, so the loop ends only once a label named "Label_Progress"
        // exists.
        while (tProgress == null)
        {
            EngineLoop.RunFrame();
            tProgress = UnityEngine.Object.FindObjectsOfType<UILabel>().FirstOrDefault(l => l.name == "Label_Progress");
        }
        UISlider tSlider = UnityEngine.Object.FindObjectOfType<UISlider>();

        Assert.NotNull(GameTestSupport.RunUntilScene<GameStoreSceneManager>());
        // The label is read after the switch, when its last text shows the progress reached 100%.
        Assert.Equal("100%", tProgress.text);
        Assert.True(tSlider.value > 0.5f);
        // The progress screen has been destroyed by the time the store is running.
        Assert.True(tProgress == null);
        // This path uses the transition screen instead of the activity indicator that the low-end
        // switch logs.
        Assert.DoesNotContain("[Log] Handheld.StartActivityIndicator", UnityEngine.Debug.Logs);
        Assert.Empty(GameTestSupport.Errors());
    }

    [Fact]
    public void J3_ReturnToThePreviousSceneGoesBackToTheCover()
    {
        GameStoreSceneManager tStore = BootAndEnterStore();

        // The return target has to be set before "PlayEnd" starts the leave, or the store would
        // have nowhere to go.
        Controller.WillReturnPrevScene();
        tStore.SendMessage("PlayEnd");
        GameMainSceneManager tMain = GameTestSupport.RunUntilScene<GameMainSceneManager>();

        Assert.NotNull(tMain);
        Assert.True(tStore == null);
        Assert.Equal(GameSceneId.Main, tMain.SceneId);
        Assert.Equal(GameSceneId.Main, Controller.CurrentSceneId);
        Assert.Empty(GameTestSupport.Errors());
    }

    [Fact]
    public void J2_LeavingASceneRestoresTheSharedRootsItMoved()
    {
        GameStoreSceneManager tStore = BootAndEnterStore();
        Transform tContent = GameObject.FindWithTag("Scene_Content_Root").transform;
        Transform tPony = Controller.SceneCharacterTrans;
        Vector3 tContentPos = tContent.localPosition;
        Vector3 tPonyScale = tPony.localScale;
        // Example: the content root is moved by (3, 0, 1) and the character is scaled to 2 while
        // the store is open; after the return both go back to the values captured at entry.
        tContent.localPosition += new Vector3(3f, 0f, 1f);
        tPony.localScale = Vector3.one * 2f;

        Controller.WillReturnPrevScene();
        tStore.SendMessage("PlayEnd");
        GameTestSupport.RunUntilScene<GameMainSceneManager>();

        Assert.Equal(tContentPos, tContent.localPosition);
        Assert.Equal(tPonyScale, tPony.localScale);
    }

    [Theory]
    [InlineData(false)]
    [InlineData(true)]
    public void J4_TheSwitchPlaysAnInterstitialUnlessAdsAreRemovedAndTheNewScenePlaysAfterIt(bool pAdsRemoved)
    {
        GameTestSupport.BootToMain();
        if (pAdsRemoved)
        {
            // Buying the remove-ads product has to happen before the switch, because the switch
            // decides whether to play an interstitial.
            GameTestSupport.PayStoreProduct(GameStoreProductId.RemoveAds);
        }
        ScenePrefabs.SwitchStore();

        GameStoreSceneManager tStore = GameTestSupport.EnterScene<GameStoreSceneManager>(GameSceneId.Store);
        // Two more frames let the lines that follow the store's entry reach the log.
        EngineLoop.RunFrames(2);

        Assert.Equal(pAdsRemoved, GameData.SharedData.AdsIsRemoved);
        Assert.Equal(!pAdsRemoved, UnityEngine.Debug.Logs.Contains("[Log] PSDK: ReportLocation sceneTransitions"));
        // the interstitial's wait ends when it closes, before the store's play starts
        int tClosed = UnityEngine.Debug.Logs.IndexOf("[Log] ShowInteri->3");
        Assert.InRange(tClosed, pAdsRemoved ? -1 : 0, UnityEngine.Debug.Logs.IndexOf("[Log] PSDK analytics: LogEvent store_duration_unlocked timed"));
        Assert.NotNull(tStore);
        Assert.Empty(GameTestSupport.Errors());
    }

    [Fact]
    public void J5_BackKeyIsHeldDuringTheSwitchAndThenLeavesTheStore()
    {
        GameTestSupport.BootToMain();
        ScenePrefabs.SwitchStore();
        // Only the cover's manager exists at this point, so the base-type lookup finds it.
        GameSceneManagerBase tMain = UnityEngine.Object.FindObjectOfType<GameSceneManagerBase>();
        Controller.WillSwitchNextScene(GameSceneId.Store);
        tMain.SendMessage("PlayEnd");
        GameStoreSceneManager tStore = null;
        // Stops at the first frame where the store manager exists, which is before the switch has
        // finished.
        while (tStore == null)
        {
            EngineLoop.RunFrame();
            tStore = UnityEngine.Object.FindObjectOfType<GameStoreSceneManager>();
        }

        // Mid-switch the camera wall is on and the UI camera is off, so UI input is blocked.
        Assert.True(GameObject.FindWithTag("CameraWall").GetComponent<Collider>().enabled);
        Assert.False(UnityEngine.Object.FindObjectOfType<UICamera>().enabled);
        // A back press during the switch is ignored: after the switch and ten more frames the
        // store is still current and its manager still exists.
        PressBackKey();
        GameTestSupport.RunUntilScene<GameStoreSceneManager>();
        EngineLoop.RunFrames(10);
        Assert.Equal(GameSceneId.Store, Controller.CurrentSceneId);
        Assert.False(tStore == null);

        // Once the switch has finished, the same back press leaves the store and returns to the
        // cover.
        PressBackKey();
        GameMainSceneManager tNewMain = GameTestSupport.RunUntilScene<GameMainSceneManager>();
        Assert.NotNull(tNewMain);
        Assert.True(tStore == null);
        Assert.Empty(GameTestSupport.Errors());
    }

    [Fact]
    public void J6_MusicButtonTurnsMusicAndSoundsOffAndOn()
    {
        GameStoreSceneManager tStore = BootAndEnterStore(GameButtonId.Common_Music);
        GameObject tMusicButton = StoreButton(tStore, GameButtonId.Common_Music);
        AudioSource tMusic = Controller.GetComponent<AudioSource>();
        Assert.True(tMusic.isPlaying);

        // Notify sends OnClick straight to the button, with no touch or raycast involved.
        UICamera.Notify(tMusicButton, "OnClick", null);

        Assert.False(Controller.MusicIsOn);
        Assert.False(tMusic.isPlaying);
        // Turning music off also disables the button's own click sound.
        Assert.False(tMusicButton.GetComponent<UIPlaySound>().enabled);

        UICamera.Notify(tMusicButton, "OnClick", null);

        Assert.True(Controller.MusicIsOn);
        Assert.True(tMusic.isPlaying);
        Assert.True(tMusicButton.GetComponent<UIPlaySound>().enabled);
        Assert.Empty(GameTestSupport.Errors());
    }

    [Fact]
    public void J6_MusicTurnedOffStaysOffInTheNextScene()
    {
        GameStoreSceneManager tStore = BootAndEnterStore(GameButtonId.Common_Music);
        // Music is switched off inside the store, before the return to the cover.
        UICamera.Notify(StoreButton(tStore, GameButtonId.Common_Music), "OnClick", null);

        Controller.WillReturnPrevScene();
        tStore.SendMessage("PlayEnd");
        GameMainSceneManager tMain = GameTestSupport.RunUntilScene<GameMainSceneManager>();

        Assert.False(Controller.MusicIsOn);
        Assert.False(Controller.GetComponent<AudioSource>().isPlaying);
        // The true argument includes inactive children, so the start button is found even while
        // hidden; the new scene's button sounds start disabled because music is off.
        GameUISpriteIDButton tStart = tMain.sceneUIRootObject.GetComponentsInChildren<GameUISpriteIDButton>(true).First(b => b.buttonId == GameButtonId.Main_Start);
        Assert.False(tStart.GetComponent<UIPlaySound>().enabled);
        Assert.Empty(GameTestSupport.Errors());
    }

    [Fact]
    public void J7_SceneMusicKeepsTheSameClipAndSwapsForANewName()
    {
        BootAndEnterStore();
        AudioSource tMusic = Controller.GetComponent<AudioSource>();
        AudioClip tStoreClip = tMusic.clip;
        Assert.Equal("bgmusic_store", tStoreClip.name);
        Assert.True(tMusic.isPlaying && tMusic.loop);

        // Replaying a name that matches the loaded clip reuses that clip object and starts it
        // again.
        Controller.StopBgMusic();
        Controller.PlayBgMusic(GameData.SharedData.BgMusicResourceName(GameBgMusicType.Store));
        Assert.Same(tStoreClip, tMusic.clip);
        Assert.True(tMusic.isPlaying);

        // With music off, a new name still swaps the clip but does not start it.
        Controller.MusicIsOn = false;
        Controller.PlayBgMusic(GameData.SharedData.BgMusicResourceName(GameBgMusicType.Race));
        Assert.Equal("bgmusic_race", tMusic.clip.name);
        Assert.False(tMusic.isPlaying);
    }

    [Fact]
    public void J7_AOneShotTrackAskedForAgainIsNotLooped()
    {
        GameTestSupport.Boot(10);
        AudioSource tMusic = Controller.GetComponent<AudioSource>();
        // The track is built in place rather than looked up by scene type, and false asks for it
        // to play once.
        GameBgMusicContentInfo tBirds = new GameBgMusicContentInfo { BgMusicName = "bgmusic_birds", BgMusicVolum = 0.5f };

        Controller.PlayBgMusic(tBirds, false);
        // Asking for the same one-shot track again keeps it playing and leaves looping off.
        Controller.PlayBgMusic(tBirds, false);

        Assert.Equal("bgmusic_birds", tMusic.clip.name);
        Assert.True(tMusic.isPlaying);
        Assert.False(tMusic.loop);
    }

    [Fact]
    public void ANamedSoundPlayedOnceNeitherLoopsItsSourceNorFailsItsStop()
    {
        GameTestSupport.Boot();
        GameObject tObject = new GameObject("GiftEffect");
        // Playing by name on a bare GameObject gives it an AudioSource, which the next line
        // fetches.
        GameGlobalDefs.PlayAudioSource(tObject, "4.01", false);
        AudioSource tSource = tObject.GetComponent<AudioSource>();

        // Stopping by the same name clears the source's clip.
        GameGlobalDefs.StopAudioSource(tObject, "4.01");
        Assert.Null(tSource.clip);

        // A clip is assigned by hand so the AudioSource overload has a matching clip to play
        // without looping.
        tSource.clip = new AudioClip { name = "4.01" };
        GameGlobalDefs.PlayAudioSource(tSource, "4.01", false);
        Assert.False(tSource.loop);
        Assert.Empty(GameTestSupport.Errors());
    }

    [Fact]
    public void J9_UsedGestureHintsStayHiddenForThatScene()
    {
        GameTestSupport.NewRun();
        ScenePrefabs.Main();
        StartupScene.Build();
        GameGesturePanel tPanel = UnityEngine.Object.FindObjectOfType<GameGesturePanel>();
        // The panel's gesture list and icon transforms are filled in by hand before any frame
        // runs; index 0 is tap and index 1 is drag.
        tPanel.gestureTypes = new[] { TallenorGestureType.Tap, TallenorGestureType.Drag };
        tPanel.gestureIconTranses = new[] { ScenePrefabs.Child(tPanel.transform, "tap").transform, ScenePrefabs.Child(tPanel.transform, "drag").transform };
        EngineLoop.RunFrames(60);

        Controller.GesturePromptResetIcons(GameSceneId.FeedIndoor, TallenorGestureType.Tap, TallenorGestureType.Drag);
        // Marking drag as used hides only icon 1; tap's icon stays shown.
        Controller.GesturePromptGestureUsed(GameSceneId.FeedIndoor, TallenorGestureType.Drag);
        Assert.True(tPanel.gestureIconTranses[0].gameObject.activeSelf);
        Assert.False(tPanel.gestureIconTranses[1].gameObject.activeSelf);

        // The pause and the re-init of GameData check that the used mark survives both for the
        // same scene.
        EngineLoop.SendApplicationPause(true);
        GameData.SharedData.Init();
        Controller.GesturePromptResetIcons(GameSceneId.FeedIndoor, TallenorGestureType.Tap, TallenorGestureType.Drag);
        Assert.True(tPanel.gestureIconTranses[0].gameObject.activeSelf);
        Assert.False(tPanel.gestureIconTranses[1].gameObject.activeSelf);

        // In a different scene the drag icon is shown again, so used marks are kept per scene.
        Controller.GesturePromptResetIcons(GameSceneId.FeedOutdoor, TallenorGestureType.Drag);
        Assert.True(tPanel.gestureIconTranses[1].gameObject.activeSelf);
    }

    [Fact]
    public void J10_EachSceneTimesItsPlayInAnalytics()
    {
        // The analytics log is cleared before boot, so only events from this run are searched.
        PSDKMgr.AnalyticsLog.Clear();
        GameStoreSceneManager tStore = BootAndEnterStore();
        Controller.WillReturnPrevScene();
        tStore.SendMessage("PlayEnd");
        GameTestSupport.RunUntilScene<GameMainSceneManager>();

        // Skips to the first line that ends the map timing; indexing throws if fewer than three
        // lines follow.
        string[] tLog = PSDKMgr.AnalyticsLog.SkipWhile(l => !l.StartsWith("EndLogEvent map_duration")).ToArray();
        Assert.Equal("EndLogEvent map_duration_unlocked {=}", tLog[0]);
        Assert.Equal("LogEvent store_duration_unlocked timed", tLog[1]);
        Assert.Equal("EndLogEvent store_duration_unlocked {=}", tLog[2]);
    }

    [Fact]
    public void J11_SessionStartAdIsGivenUpWhenNoneIsReady()
    {
        GameTestSupport.NewRun();
        PSDKMgr.HasAds = false;
        StartupScene.Build();
        // 560 frames give the session-start ad step enough time to check for an ad and give up.
        EngineLoop.RunFrames(560);

        Assert.Contains(UnityEngine.Debug.Logs, l => l.Contains("SessionStart pLocation sessionStart") && l.Contains("not ready"));
        Assert.DoesNotContain("[Log] PSDK: ReportLocation sessionStart", UnityEngine.Debug.Logs);
        // No camera is left with touch or mouse input off, so the UI is not held.
        Assert.All(UnityEngine.Object.FindObjectsOfType<UICamera>(), c => Assert.True(c.useTouch && c.useMouse));
        Assert.Empty(GameTestSupport.Errors());
    }

    [Fact]
    public void J11_SessionStartAdHoldsTheUIUntilItClosesThenMoreAppsShowsTheShelf()
    {
        GameTestSupport.NewRun();
        StartupScene.Build();
        GameObject tMoreApps = ScenePrefabs.Child(ScenePrefabs.Child(null, "AppShelf", "MoreApps_AppShelf").transform, "Texture_MoreApp");
        EngineLoop.RunFrame();

        // The first click comes while the session-start ad is up: that ad is shown and the
        // more-apps request is not reported.
        UICamera.Notify(tMoreApps, "OnClick", null);
        Assert.Contains("[Log] PSDK: Show sessionStart", UnityEngine.Debug.Logs);
        Assert.DoesNotContain("[Log] PSDK: ReportLocation moreApps", UnityEngine.Debug.Logs);

        EngineLoop.RunFrame();
        // After one more frame the same click reaches the more-apps request.
        UICamera.Notify(tMoreApps, "OnClick", null);
        Assert.Contains("[Log] PSDK: Show moreApps", UnityEngine.Debug.Logs);
        Assert.Empty(GameTestSupport.Errors());
    }

    [Fact]
    public void J12_MoreAppsButtonCountsTheClickAndShowsNoShelfWithoutAnAd()
    {
        GameTestSupport.NewRun();
        PSDKMgr.HasAds = false;
        PSDKMgr.AnalyticsLog.Clear();
        ScenePrefabs.Main();
        StartupScene.Build();
        GameObject tShelf = ScenePrefabs.Child(null, "AppShelf", "MoreApps_AppShelf");
        GameObject tMoreApps = ScenePrefabs.Child(tShelf.transform, "Texture_MoreApp");
        // The shelf's position is saved before any frame runs, to show later that the shelf never
        // moved.
        Vector3 tShelfPos = tShelf.transform.localPosition;
        EngineLoop.RunFrames(60);

        UICamera.Notify(tMoreApps, "OnClick", null);
        EngineLoop.RunFrames(60);

        // The click is counted once even though no ad is available.
        Assert.Contains("LogEvent Cover_Page {Clicks=More_Apps} x1", PSDKMgr.AnalyticsLog);
        Assert.DoesNotContain("[Log] PSDK: ReportLocation moreApps", UnityEngine.Debug.Logs);
        Assert.Equal(tShelfPos, tShelf.transform.localPosition);
        Assert.Empty(GameTestSupport.Errors());
    }

    [Theory]
    [InlineData(GameButtonId.Main_ForParents, "OpenURL: https://publisher.example/privacy_policy_none_multiview.html")]
    [InlineData(GameButtonId.Main_TermsOfuse, "OpenURL: https://publisher.example/terms_of_use_none_multiview.html")]
    public void J13_ParentsAndTermsButtonsOpenTheirPages(GameButtonId pButtonId, string pOpened)
    {
        GameMainSceneManager tMain = GameTestSupport.BootToMain();
        GameObject tButton = tMain.sceneUIRootObject.GetComponentsInChildren<GameUISpriteIDButton>().First(b => b.buttonId == pButtonId).gameObject;

        // The page address is written to the log, which the assertion matches with a "[Log] "
        // prefix.
        UICamera.Notify(tButton, "OnClick", null);

        Assert.Contains("[Log] " + pOpened, UnityEngine.Debug.Logs);
        Assert.Empty(GameTestSupport.Errors());
    }

    [Theory]
    [InlineData(SystemLanguage.English, "language_en")]
    [InlineData(SystemLanguage.ChineseSimplified, "language_zh_hans")]
    [InlineData(SystemLanguage.ChineseTraditional, "language_zh_hant")]
    [InlineData(SystemLanguage.Japanese, "language_ja")]
    [InlineData(SystemLanguage.Russian, "language_ru")]
    [InlineData(SystemLanguage.German, "language_en")]
    public void J14_UILanguageFollowsTheDeviceLanguage(SystemLanguage pDeviceLanguage, string pTable)
    {
        GameTestSupport.NewRun();
        Application.SetSystemLanguage(pDeviceLanguage);
        StartupScene.Build();
        EngineLoop.RunFrames(2);

        // Each device language selects its own table; German has none of its own and falls back to
        // English.
        Assert.Equal(pTable, Localization.language);
    }

    [Theory]
    [InlineData("txt_ok", false)]
    [InlineData("txt_later", true)]
    public void J15_AlertWaitsForTheTappedButton(string pTapped, bool pOtherReported)
    {
        GameTestSupport.Boot();
        bool? tReported = null;
        GamePluginManager tPlugins = GamePluginManager.ShareManager;
        // The callback stores its argument in a nullable bool, so null means no report has come
        // yet.
        tPlugins.StartCoroutine(tPlugins.AlertViewShow("txt_title", "txt_info", "txt_ok", "txt_later", r => tReported = r));
        // For 100 frames the coroutine keeps waiting: nothing is reported until a button is
        // tapped.
        EngineLoop.RunFrames(100);
        Assert.Null(tReported);
        Assert.Equal(new[] { "txt_title", "txt_info", "txt_ok", "txt_later" }, EtceteraAndroid.ShownAlerts.Last());

        // The tap is matched by button text; tapping the second button reports true and tapping
        // the first reports false.
        EtceteraAndroidManager.ClickAlertButton(pTapped);
        EngineLoop.RunFrames(2);

        Assert.Equal(pOtherReported, tReported);
        Assert.Empty(GameTestSupport.Errors());
    }

    // Each visit loads its level anew: the clinic (bought) and the park (by invitation) each play again after a return to the map.
    [Fact]
    public void ClinicAndParkPlayAgainOnASecondVisit()
    {
        GameTestSupport.BootToMain();
        ScenePrefabs.Hospital();
        ScenePrefabs.FeedPonyClips();
        ScenePrefabs.FeedOutdoor();
        // The clinic is bought and two invitations are added, so both scenes can be entered.
        GameTestSupport.PayStoreProduct(GameStoreProductId.SceneLimitation_Hospital);
        GameData.SharedData.InvitationAddRemainingTimes(2);

        GameTestSupport.EnterScene<GameHospitalSceneManager>(GameSceneId.Hospital);
        GameTestSupport.EnterScene<GameMainSceneManager>(GameSceneId.Main);
        Assert.NotNull(GameTestSupport.EnterScene<GameHospitalSceneManager>(GameSceneId.Hospital));
        EngineLoop.RunFrames(10);
        // After the second clinic visit exactly one of the three X-ray colliders exists.
        Assert.Single(new[] { 0, 1, 2 }, i => GameObject.Find("XRayCollider" + i) != null);

        // Each loop goes back to the map and into the park; two passes use up both invitations.
        for (int i = 0; i < 2; i++)
        {
            GameTestSupport.EnterScene<GameMainSceneManager>(GameSceneId.Main);
            Assert.NotNull(GameTestSupport.EnterScene<GameFeedOutdoorSceneManager>(GameSceneId.FeedOutdoor));
        }
        // Only one park scene root remains after the second visit.
        Assert.Single(GameObject.FindGameObjectsWithTag("Feed_Scene_Root"));
        Assert.Equal(0, GameData.SharedData.InvitationRemainingTimes);
        Assert.Empty(GameTestSupport.Errors());
    }

    // PonyPwerLessTip as its prefab holds it: the panel with the picture, the tip, the home button and its close sibling.
    private static GameObject PowerLessTipPrefab()
    {
        // The root starts inactive, so Awake and OnEnable on the components added below do not run
        // until the root is activated.
        GameObject tRoot = new GameObject("PonyPwerLessTip");
        tRoot.SetActive(false);
        GameObject tPanel = ScenePrefabs.Child(tRoot.transform, "Panel");
        GameObject tHome = ScenePrefabs.Child(tPanel.transform, "Button_Home");
        tHome.AddComponent<BoxCollider>();
        GameObject tClose = ScenePrefabs.Child(tPanel.transform, "Button_Close");
        tClose.AddComponent<BoxCollider>();
        // The controller sits on the home button, so its transform's parent is the panel that
        // holds both buttons.
        GamePowerLessTipController tTip = tHome.AddComponent<GamePowerLessTipController>();
        tTip.targetParentObj = tRoot;
        tTip.targetBrotherBotton = tClose;
        tTip.targetTipTexture = ScenePrefabs.Child(tPanel.transform, "Texture").AddComponent<UITexture>();
        tTip.targetTipLabel = ScenePrefabs.Child(tPanel.transform, "Label_Tip").AddComponent<UILabel>();
        tTip.targetButtonLabel = ScenePrefabs.Child(tHome.transform, "Label").AddComponent<UILabel>();
        // The test later finds the shown tip with FindObjectOfType instead of keeping this
        // reference.
        ScenePrefabs.Register("PonyPwerLessTip", tTip);
        return tRoot;
    }

    [Theory]
    [InlineData("Button_Home", true)]
    [InlineData("Button_Close", false)]
    public void J21_PowerLessTipShowsTheSceneAndReportsTheChoice(string pButton, bool pGoNewScene)
    {
        GameTestSupport.BootToMain();
        PowerLessTipPrefab();
        // The hospital target decides which picture and tip text the tip shows.
        Controller.PowerLessTipTargetId = GameSceneId.Hospital;

        // The coroutine is started directly on the controller, and one frame is enough for the tip
        // to show.
        Controller.StartCoroutine(Controller.ShowOrHidePowerLessTip(true));
        EngineLoop.RunFrame();

        GamePowerLessTipController tTip = UnityEngine.Object.FindObjectOfType<GamePowerLessTipController>();
        Assert.True(Controller.IsPowerLessTipShow);
        // The shown tip's root is parented under the UI camera inside UI_Root.
        Assert.Same(GameObject.FindWithTag("UI_Root").GetComponentInChildren<UICamera>().transform, tTip.targetParentObj.transform.parent);
        Assert.Equal("pony_powerless_sick", tTip.targetTipTexture.mainTexture.name);
        Assert.Equal("txt_powerless_hospital_tip", tTip.targetTipLabel.text);
        Assert.True(GameObject.FindWithTag("CameraWall").GetComponent<Collider>().enabled);

        // OnPress with false is the button's release, sent to either sibling found by name under
        // the panel.
        UICamera.Notify(tTip.transform.parent.Find(pButton).gameObject, "OnPress", false);
        EngineLoop.RunFrames(40);

        Assert.False(Controller.IsPowerLessTipShow);
        // Only the home button asks for the new scene; the close button just hides the tip.
        Assert.Equal(pGoNewScene, Controller.ShouldGoNewScene);
        // The tip is destroyed once hidden, and the camera wall goes off with it.
        Assert.True(tTip == null);
        Assert.False(GameObject.FindWithTag("CameraWall").GetComponent<Collider>().enabled);
        Assert.Empty(GameTestSupport.Errors());
    }
}
