using System.Linq;
using TallenorCommon.SceneManagement;
using UnityEngine;
using Xunit;

public class MapTests
{
    private static GameMainController Controller
    {
        get { return GameMainController.SharedController; }
    }

    // Boots to the cover page and presses Start; a returning player has seen the dress-up nudge.
    private static GameMainSceneManager OpenMap(bool pFirstVisit = false, bool pCardTakenToday = true)
    {
        GameMainSceneManager tMain = GameTestSupport.BootToMain();
        if (!pFirstVisit)
        {
            PlayerPrefs.SetInt("HaveEnteredDressScene", 0);
        }
        if (pCardTakenToday)
        {
            GameData.SharedData.DailyPresentSaveDate();
        }
        Click("Main_Start");
        EngineLoop.RunFrames(100);
        return tMain;
    }

    private static void Click(string pName)
    {
        UICamera.Notify(GameObject.Find(pName), "OnClick", null);
    }

    private static void Tap(Vector2 pScreenPos)
    {
        ((ITallenorSceneManagerController)Controller).GestureTapRecognizer.RaiseTap(pScreenPos, null);
    }

    private static Vector2 ScreenPosOf(string pName)
    {
        return Camera.main.WorldToScreenPoint(GameObject.Find(pName).transform.position);
    }

    // The first touch after a button click is spent on that click (IsGameButtonClicked).
    private static void SpendButtonTouch()
    {
        Tap(new Vector2(5f, 715f));
    }

    // The pony comes back to the map from pSceneId, as the scene's own exit does.
    private static GameMainSceneManager ReturnFrom(GameSceneId pSceneId)
    {
        GameMainSceneManager tOld = Object.FindObjectOfType<GameMainSceneManager>();
        Controller.WillSwitchNextScene(pSceneId);
        Controller.WillSwitchNextScene(GameSceneId.Main);
        tOld.SendMessage("PlayEnd");
        GameMainSceneManager tNew = tOld;
        for (int i = 0; i < 1500 && (tNew == tOld || tNew == null || !Controller.SceneSwitchTransitionFinished); i++)
        {
            EngineLoop.RunFrame();
            tNew = Object.FindObjectOfType<GameMainSceneManager>();
        }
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

        UICamera.Notify(tStart, "OnClick", null);
        EngineLoop.RunFrames(100);

        Assert.True(Controller.HaveEnteredMainScene);
        Assert.Equal(AppShelfSceneStatus.MapPage, Controller.CurrentSceneStatus);
        Assert.False(tForParents.activeSelf);
        Assert.False(tStart.activeSelf);
        Assert.Equal("CameraMoveYParent", Camera.main.transform.parent.name);
        Assert.Contains(UnityEngine.Debug.Logs, l => l.Contains("LogEvent Map_Scene_duration_unlocked"));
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
        tDrag.RaiseDrag(ContinuousGesturePhase.Updated, new Vector2(900f, 100f), new Vector2(100000f, 100000f), null);
        ((ITallenorSceneManagerController)Controller).GesturePinchRecognizer.RaisePinch(ContinuousGesturePhase.Updated, new Vector2(640f, 360f), 100000f, null);
        EngineLoop.RunFrames(200);
        Assert.Equal(0.23f, tPanX.localPosition.x, 2);
        Assert.Equal(-0.20f, tPanY.localPosition.y, 2);
        Assert.Equal(0.4f, Camera.main.transform.localPosition.z, 2);

        tDrag.RaiseDrag(ContinuousGesturePhase.Ended, new Vector2(900f, 100f), Vector2.zero, null);
        EngineLoop.RunFrames(200);
        Assert.Equal(0.12f, tPanX.localPosition.x, 2);
        Assert.Equal(-0.11f, tPanY.localPosition.y, 2);
        Assert.Empty(GameTestSupport.Errors());
    }

    [Fact]
    public void J18_TappingABuildingPlaysItsGateAndEntersItsScene()
    {
        OpenMap();
        SpendButtonTouch();
        Animation tGate = GameObject.Find("building_FeedIndoor").GetComponentInChildren<Animation>();

        Tap(ScreenPosOf("building_FeedIndoor"));
        Assert.True(tGate.isPlaying);
        EngineLoop.RunFrames(200);

        Assert.Equal(GameSceneId.FeedIndoor, Controller.CurrentSceneId);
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
        GameStrengthController.SharedController.AddStrengthValue(pPower - GameStrengthController.SharedController.CurrentPowerValue, 0f);

        Tap(ScreenPosOf("building_Race"));
        EngineLoop.RunFrames(10);
        Assert.Equal(pTipButton != null, Controller.IsPowerLessTipShow);
        if (pTipButton != null)
        {
            Assert.Equal("pony_powerless_tired", Object.FindObjectOfType<GamePowerLessTipController>().targetTipTexture.mainTexture.name);
            UICamera.Notify(GameObject.Find(pTipButton), "OnPress", false);
        }
        EngineLoop.RunFrames(200);

        Assert.Equal(pExpectedScene, Controller.CurrentSceneId);
        Assert.False(Controller.IsPowerLessTipShow);
        Assert.Null(GameObject.Find("PonyPwerLessTip(Clone)"));
    }
}
