/*
 * Drives the race scene that ScenePrefabs.Race builds. EnterRace boots, registers the race
 * prefabs, enters the scene and runs frames until the rank label is shown. Helpers fake what the
 * engine or player would do: trigger messages for running into track objects, drag gestures for
 * swipes, and clicks on NGUI buttons. Tests then check the pony's and rivals' transforms,
 * Time.timeScale, UI labels, PlayerPrefs and saved game data. RunUntilPaused depends on the
 * tutorial tips stopping time.
 */
using System.Linq;
using TallenorCommon.SceneManagement;
using UnityEngine;
using Xunit;

public class RaceTests
{
    // Boots to the cover page, builds the race prefab and level, enters the race and runs until the
    // countdown is over and the race runs (the rank shows).
    private static GameRaceSceneManager EnterRace(bool pTutorialDone = true)
    {
        GameTestSupport.BootToMain();
        if (pTutorialDone)
        {
            // Setting the key marks the tutorial as seen. J51 leaves it unset and checks that it
            // is written only after the star tip.
            PlayerPrefs.SetInt("HaveEnteredRace", 0);
        }
        // The race prefabs are registered before entering, because the scene switch loads them by
        // name.
        ScenePrefabs.Race();
        GameRaceSceneManager tRace = GameTestSupport.EnterScene<GameRaceSceneManager>(GameSceneId.Race);
        // GameObject.Find sees only active objects, so this waits, for at most 600 frames, until
        // the rank label is shown. If the race never starts, the loop simply ends and the test's
        // checks fail.
        for (int i = 0; i < 600 && GameObject.Find("Label - Rank") == null; i++)
        {
            EngineLoop.RunFrame();
        }
        return tRace;
    }

    private static GameObject Pony()
    {
        // The pony is the shared character transform held by the main controller.
        return GameMainController.SharedController.SceneCharacterTrans.gameObject;
    }

    // The pony runs into a track object: the engine sends the trigger message with the pony's collider.
    private static void RunInto(GameObject pTrackObject, Collider pCollider = null)
    {
        // SendMessage calls OnTriggerEnter on the track object's components with this collider, as
        // a physics trigger would. Passing another collider lets a rival or the magnet run into
        // the object instead of the pony.
        pTrackObject.SendMessage("OnTriggerEnter", pCollider ?? Pony().GetComponent<Collider>());
    }

    private static void RunUntilPaused()
    {
        // The tutorial tips stop time by setting Time.timeScale to 0. At most 600 frames run, and
        // the assert fails if nothing stopped it.
        for (int i = 0; i < 600 && Time.timeScale != 0f; i++)
        {
            EngineLoop.RunFrame();
        }
        Assert.Equal(0f, Time.timeScale);
    }

    private static GameObject[] TrackObjects(GameObstacleType pType)
    {
        // FindObjectsOfType returns active objects only, so coins and props already collected and
        // hidden drop out of later calls.
        return Object.FindObjectsOfType<GameSceneContentInteractionDatas>().Where(d => d.obstacleType == pType).Select(d => d.gameObject).ToArray();
    }

    private static GameObject Shield()
    {
        // Inactive children are searched too, because the shield is hidden until a shield prop is
        // picked up. First throws if no transform is tagged Shield.
        return Pony().GetComponentsInChildren<Transform>(true).First(t => t.tag == "Shield").gameObject;
    }

    private static void Swipe(Vector2 pTo, int pUpdates = 1)
    {
        DragRecognizer tDrag = ((ITallenorSceneManagerController)GameMainController.SharedController).GestureDragRecognizer;
        // Every swipe starts from this point, and its direction is pTo minus it. (840,360) gives
        // (200,0), a swipe right; (440,360) gives (-200,0), left; (640,560) gives (0,200), up.
        Vector2 tFrom = new Vector2(640f, 360f);
        tDrag.RaiseDrag(ContinuousGesturePhase.Started, tFrom, Vector2.zero, null);
        // pUpdates repeats the same move; J51 sends two per swipe.
        for (int i = 0; i < pUpdates; i++)
        {
            tDrag.RaiseDrag(ContinuousGesturePhase.Updated, pTo, pTo - tFrom, null);
        }
        tDrag.RaiseDrag(ContinuousGesturePhase.Ended, pTo, Vector2.zero, null);
    }

    private static void Click(string pButtonName)
    {
        UICamera.Notify(GameObject.Find(pButtonName), "OnClick", null);
    }

    [Fact]
    public void J49_CountdownEmptiesPowerThenThePonyRunsRanksAgainstTwoRivals()
    {
        EnterRace();
        float tStartZ = Pony().transform.position.z;
        EngineLoop.RunFrames(200);

        // The countdown uses up all the pony's power and adds one to the status counter.
        Assert.Equal(0f, GameStrengthController.SharedController.CurrentPowerValue);
        Assert.Equal(1, GameMainController.SharedController.GameGetPonyStatusValue);
        Assert.Null(GameObject.Find("TeachTipParent(Clone)"));
        float tPonyZ = Pony().transform.position.z;
        // Forward is toward -z, so having run means a z at least 100 below the start.
        Assert.True(tPonyZ < tStartZ - 100f);
        GameAIPlayerController[] tRivals = Object.FindObjectsOfType<GameAIPlayerController>();
        Assert.Equal(2, tRivals.Length);
        Assert.All(tRivals, r => Assert.True(r.transform.position.z < tStartZ - 100f));
        // A rival with smaller z is ahead, and the rank is one more than the number ahead; one
        // rival ahead gives race_rank_2.
        int tAhead = tRivals.Count(r => r.transform.position.z < tPonyZ);
        Assert.Equal("race_rank_" + (tAhead + 1), GameObject.Find("Label - Rank").GetComponent<UISprite>().spriteName);
        Assert.Empty(GameTestSupport.Errors());
    }

    [Fact]
    public void J49_SwipesChangeLaneAndJump()
    {
        EnterRace();
        EngineLoop.RunFrames(120); // the pony pulls ahead of the rivals in the lanes beside it
        Transform tLane = Pony().transform.parent;
        Swipe(new Vector2(840f, 360f));
        EngineLoop.RunFrames(40);
        // One swipe right moves the lane parent to x 2.2.
        Assert.Equal(2.2f, tLane.localPosition.x, 1);
        Swipe(new Vector2(440f, 360f));
        // Two swipes left go from the right lane past the centre to the left lane at -2.2.
        Swipe(new Vector2(440f, 360f));
        EngineLoop.RunFrames(40);
        Assert.Equal(-2.2f, tLane.localPosition.x, 1);

        Swipe(new Vector2(640f, 560f));
        EngineLoop.RunFrames(15);
        // 15 frames after a swipe up the pony is in the air. After 30 more it is back at its
        // ground height of -0.7.
        Assert.True(Pony().transform.localPosition.y > 0.5f);
        EngineLoop.RunFrames(30);
        Assert.Equal(-0.7f, Pony().transform.localPosition.y, 1);
        Assert.Empty(GameTestSupport.Errors());
    }

    // Faster sprints (sprint colour) only in the short window after the start; later it only speeds up.
    [Theory]
    [InlineData(0, 0)]
    [InlineData(60, 1)]
    public void J49_FasterSprintsOnlyRightAfterTheStart(int pWaitFrames, int pColor)
    {
        EnterRace();
        // Row 0 clicks at once and expects colour 0. Row 60 waits 60 frames and expects colour 1.
        EngineLoop.RunFrames(pWaitFrames);
        Click(GameButtonId.Race_Faster.ToString());
        EngineLoop.RunFrames(5);
        GameRaceSpeedLineController tSprintLine = GameObject.FindWithTag("SpeedLineSmall").GetComponent<GameRaceSpeedLineController>();
        // A non-zero texture offset shows the small speed line scrolling in both rows.
        Assert.NotEqual(0f, tSprintLine.GetComponent<Renderer>().material.mainTextureOffset.y);
        Assert.Equal(tSprintLine.useColors[pColor], tSprintLine.GetComponent<Renderer>().material.color);
    }

    // A rival's look-ahead collider meeting a vine makes the rival jump a low one, crouch under a high one.
    [Theory]
    [InlineData(GameObstacleType.BottomVine)]
    [InlineData(GameObstacleType.MiddleVine)]
    public void J49_ARivalJumpsALowVineAndCrouchesUnderAHighOne(GameObstacleType pType)
    {
        EnterRace();
        GameAIPlayerController tRival = Object.FindObjectOfType<GameAIPlayerController>();
        // The rival's parent collider stands in the trigger call for its look-ahead collider.
        RunInto(TrackObjects(pType)[0], tRival.transform.parent.GetComponent<Collider>());
        EngineLoop.RunFrames(10);

        // On a bottom vine the rival is above y 0, that is jumping; on a middle vine it plays
        // race_crouch instead.
        Assert.Equal(pType == GameObstacleType.BottomVine, tRival.transform.localPosition.y > 0f);
        Assert.Equal(pType == GameObstacleType.MiddleVine, tRival.GetComponent<Animation>().IsPlaying("race_crouch"));
    }

    [Fact]
    public void J49_CoinsCountAndShieldFlyAndMagnetPropsAct()
    {
        EnterRace();
        GameObject[] tCoins = TrackObjects(GameObstacleType.Coin);
        // The gold label counts the coins collected, and the collected coin is hidden.
        RunInto(tCoins[0]);
        Assert.Equal("1", GameObject.Find("Label - Gold").GetComponent<UILabel>().text);
        Assert.False(tCoins[0].activeSelf);

        GameObject tShieldProp = TrackObjects(GameObstacleType.Shield).First();
        RunInto(tShieldProp);
        Assert.True(Shield().activeSelf);
        Assert.False(tShieldProp.activeSelf);

        GameObject tMagnetProp = TrackObjects(GameObstacleType.Magnet).First();
        RunInto(tMagnetProp);
        Collider tMagnet = Object.FindObjectsOfType<Collider>().Single(c => c.tag == "MagnetCollider");
        Assert.True(tMagnet.enabled);
        // The magnet collider gathers a coin, raising gold to 2. The vine it touches leaves the
        // count at 2.
        RunInto(tCoins[1], tMagnet);
        RunInto(TrackObjects(GameObstacleType.BottomVine)[0], tMagnet);
        Assert.Equal("2", GameObject.Find("Label - Gold").GetComponent<UILabel>().text);
        // After 260 frames the magnet collider has been switched off.
        EngineLoop.RunFrames(260);
        Assert.False(tMagnet.enabled);

        RunInto(TrackObjects(GameObstacleType.Fly).First());
        EngineLoop.RunFrames(60);
        Assert.True(Pony().transform.position.y > 20f);
        Assert.Empty(GameTestSupport.Errors());
    }

    [Theory]
    [InlineData(false, false, true)]
    [InlineData(true, false, false)]
    [InlineData(false, true, false)]
    public void J49_AVineSlowsThePonyUnlessShieldedOrFlying(bool pShield, bool pFly, bool pSlowed)
    {
        EnterRace();
        if (pShield)
        {
            // Shield or fly is picked up first, as the row asks.
            RunInto(TrackObjects(GameObstacleType.Shield).First());
        }
        if (pFly)
        {
            RunInto(TrackObjects(GameObstacleType.Fly).First());
        }
        RunInto(TrackObjects(GameObstacleType.BottomVine)[0]);
        EngineLoop.RunFrames(1);

        // "collide vine" is logged only when the vine slows the pony.
        Assert.Equal(pSlowed, UnityEngine.Debug.Logs.Any(l => l.Contains("collide vine")));
        // The shield is inactive afterwards in every row: the vine uses it up when it was picked
        // up, and otherwise it was never shown.
        Assert.False(Shield().activeSelf);
    }

    [Theory]
    [InlineData(50, false, 2)]
    [InlineData(24, false, 0)]
    [InlineData(50, true, 0)]
    public void J50_TheFinishLineEndsTheRaceAndAWinGivesAGiftPerTwentyFiveStars(int pCoins, bool pLose, int pGifts)
    {
        EnterRace();
        // Gifts are compared as a difference from the count before the race.
        int tGifts = GameData.SharedData.FeedRemainingCount(GameFeedCategory.Gift);
        foreach (GameObject tCoin in TrackObjects(GameObstacleType.Coin).Take(pCoins))
        {
            RunInto(tCoin);
        }
        // Losing rows hit the first three vines and run 110 frames after each hit.
        for (int i = 0; i < (pLose ? 3 : 0); i++)
        {
            RunInto(TrackObjects(GameObstacleType.BottomVine)[i]);
            EngineLoop.RunFrames(110);
        }
        EngineLoop.RunFrames(200);
        GameObject.Find("EndLineParent").transform.position = Pony().transform.position + new Vector3(0f, 0f, -2f); // the finish line just ahead
        // Up to 2000 frames run until the Next button is active.
        for (int i = 0; i < 2000 && GameObject.Find("UI - Sprite Button - Next") == null; i++)
        {
            EngineLoop.RunFrame();
        }
        EngineLoop.RunFrames(100);

        // A win gives one gift per 25 coins, rounded down: 50 gives 2 and 24 gives 0. A loss gives
        // none.
        Assert.Equal(pGifts, GameData.SharedData.FeedRemainingCount(GameFeedCategory.Gift) - tGifts);
        // The total gold label shows the gifts, and the total score label shows the coins.
        Assert.Equal(pGifts.ToString(), GameObject.Find("Label - TotalGold").GetComponent<UILabel>().text);
        Assert.Equal(pCoins.ToString(), GameObject.Find("Label - TotalScore").GetComponent<UILabel>().text);
        Assert.Equal(pLose ? "txt_race_lose" : "txt_race_win", GameObject.Find("Sprite - FinalRank").GetComponent<UISprite>().spriteName);
        Click("UI - Sprite Button - Next");
        Assert.NotNull(GameTestSupport.RunUntilScene<GameMainSceneManager>());
        Assert.Empty(GameTestSupport.Errors());
    }

    [Fact]
    public void J51_FirstRaceShowsTheTipsOnceAndRemembersIt()
    {
        // With the tutorial not marked done, the teach tips are built and shown.
        EnterRace(false);
        Assert.NotNull(GameObject.Find("TeachTipParent(Clone)"));
        GameAIPlayerController tRival = Object.FindObjectOfType<GameAIPlayerController>();
        float tRivalZ = tRival.transform.position.z;

        RunUntilPaused(); // the pony runs into the left tip
        Assert.NotNull(GameObject.Find("LeftTip"));
        Swipe(new Vector2(840f, 360f), 2);
        // A swipe the wrong way leaves the game paused.
        Assert.Equal(0f, Time.timeScale);
        Swipe(new Vector2(440f, 360f), 2);
        Assert.Equal(1f, Time.timeScale);
        Assert.Null(GameObject.Find("LeftTip"));
        EngineLoop.RunFrames(40);
        Assert.Equal(-2.2f, Pony().transform.parent.localPosition.x, 1);
        // While paused, the rival has not moved at all.
        Assert.Equal(tRivalZ, tRival.transform.position.z);
        Assert.False(PlayerPrefs.HasKey("HaveEnteredRace"));

        RunUntilPaused(); // then into the star tip
        EngineLoop.RunFrames(5);
        // Clicking the shield over the star tip ends the tutorial, saves the key and resumes time.
        UICamera.Notify(GameObject.Find("BottomTipShield"), "OnClick", null);
        EngineLoop.RunFrames(40);
        Assert.True(PlayerPrefs.HasKey("HaveEnteredRace"));
        Assert.Equal(1f, Time.timeScale);
        Assert.True(tRival.transform.position.z < tRivalZ - 10f);
        Assert.Empty(GameTestSupport.Errors());
    }

    [Fact]
    public void J52_PauseAndContinueWithACountdownAndPauseWhenTheAppReturns()
    {
        EnterRace();
        Click(GameButtonId.Race_Pause.ToString());
        Assert.NotNull(GameObject.Find("SystemUI"));
        Assert.Equal(0f, Time.timeScale);
        EngineLoop.RunFrames(30);
        // Continue hides the pause menu, but time stays stopped for a countdown and returns to 1
        // within 130 more frames.
        Click(GameButtonId.Race_Continue.ToString());
        EngineLoop.RunFrames(30);
        Assert.Null(GameObject.Find("SystemUI"));
        Assert.Equal(0f, Time.timeScale);
        EngineLoop.RunFrames(130);
        Assert.Equal(1f, Time.timeScale);

        // The app coming back from the background pauses the race and shows the menu again.
        EngineLoop.SendApplicationPause(false);
        Assert.NotNull(GameObject.Find("SystemUI"));
        Assert.Equal(0f, Time.timeScale);
        Assert.Empty(GameTestSupport.Errors());
    }

    [Theory]
    [InlineData(GameButtonId.Race_Back, true)]
    [InlineData(GameButtonId.Common_Back, false)]
    [InlineData(GameButtonId.Race_Restart, true)]
    public void J52_BackGoesToTheMapAndRestartEntersTheRaceAgain(GameButtonId pButton, bool pFromPause)
    {
        GameRaceSceneManager tRace = EnterRace();
        if (pFromPause)
        {
            Click(GameButtonId.Race_Pause.ToString());
            EngineLoop.RunFrames(30);
        }
        // The count of levels loaded so far marks where to look for the restart's new load of
        // Race.
        int tLevels = Application.LoadedLevels.Count;
        Click(pButton.ToString());

        if (pButton != GameButtonId.Race_Restart)
        {
            Assert.NotNull(GameTestSupport.RunUntilScene<GameMainSceneManager>());
        }
        else
        {
            // Waits up to 1500 frames for a Race level load after the click.
            for (int i = 0; i < 1500 && Application.LoadedLevels.Skip(tLevels).Count(l => l == "Race") == 0; i++)
            {
                EngineLoop.RunFrame();
            }
            GameRaceSceneManager tNewRace = GameTestSupport.RunUntilScene<GameRaceSceneManager>();
            // Unity's == reports a destroyed object as null, so this checks that the old manager
            // was destroyed.
            Assert.True(tRace == null);
            Assert.NotNull(tNewRace);
            EngineLoop.RunFrames(300);
            Assert.NotNull(GameObject.Find("Label - Rank"));
        }
        // Every row, whether back or restart, ends with time running.
        Assert.Equal(1f, Time.timeScale);
        Assert.Empty(GameTestSupport.Errors());
    }
}
