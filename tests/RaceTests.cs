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
            PlayerPrefs.SetInt("HaveEnteredRace", 0);
        }
        ScenePrefabs.Race();
        GameRaceSceneManager tRace = GameTestSupport.EnterScene<GameRaceSceneManager>(GameSceneId.Race);
        for (int i = 0; i < 600 && GameObject.Find("Label - Rank") == null; i++)
        {
            EngineLoop.RunFrame();
        }
        return tRace;
    }

    private static GameObject Pony()
    {
        return GameMainController.SharedController.SceneCharacterTrans.gameObject;
    }

    // The pony runs into a track object: the engine sends the trigger message with the pony's collider.
    private static void RunInto(GameObject pTrackObject, Collider pCollider = null)
    {
        pTrackObject.SendMessage("OnTriggerEnter", pCollider ?? Pony().GetComponent<Collider>());
    }

    private static GameObject[] TrackObjects(GameObstacleType pType)
    {
        return Object.FindObjectsOfType<GameSceneContentInteractionDatas>().Where(d => d.obstacleType == pType).Select(d => d.gameObject).ToArray();
    }

    private static GameObject Shield()
    {
        return Pony().GetComponentsInChildren<Transform>(true).First(t => t.tag == "Shield").gameObject;
    }

    private static void Swipe(Vector2 pTo, int pUpdates = 1)
    {
        DragRecognizer tDrag = ((ITallenorSceneManagerController)GameMainController.SharedController).GestureDragRecognizer;
        Vector2 tFrom = new Vector2(640f, 360f);
        tDrag.RaiseDrag(ContinuousGesturePhase.Started, tFrom, Vector2.zero, null);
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

        Assert.Equal(0f, GameStrengthController.SharedController.CurrentPowerValue);
        Assert.Equal(1, GameMainController.SharedController.GameGetPonyStatusValue);
        Assert.Null(GameObject.Find("TeachTipParent(Clone)"));
        float tPonyZ = Pony().transform.position.z;
        Assert.True(tPonyZ < tStartZ - 100f);
        GameAIPlayerController[] tRivals = Object.FindObjectsOfType<GameAIPlayerController>();
        Assert.Equal(2, tRivals.Length);
        Assert.All(tRivals, r => Assert.True(r.transform.position.z < tStartZ - 100f));
        int tAhead = tRivals.Count(r => r.transform.position.z < tPonyZ);
        Assert.Equal("race_rank_" + (tAhead + 1), GameObject.Find("Label - Rank").GetComponent<UISprite>().spriteName);
        Assert.Empty(GameTestSupport.Errors());
    }

    [Fact]
    public void J49_SwipesChangeLaneAndJumpAndFasterSprints()
    {
        EnterRace();
        Transform tLane = Pony().transform.parent;
        Click(GameButtonId.Race_Faster.ToString());
        EngineLoop.RunFrames(5);
        GameRaceSpeedLineController tSprintLine = GameObject.FindWithTag("SpeedLineSmall").GetComponent<GameRaceSpeedLineController>();
        Assert.NotEqual(0f, tSprintLine.GetComponent<Renderer>().material.mainTextureOffset.y);
        Assert.Equal(tSprintLine.useColors[0], tSprintLine.GetComponent<Renderer>().material.color);

        Swipe(new Vector2(840f, 360f));
        EngineLoop.RunFrames(40);
        Assert.Equal(2.2f, tLane.localPosition.x, 1);
        Swipe(new Vector2(440f, 360f));
        Swipe(new Vector2(440f, 360f));
        EngineLoop.RunFrames(40);
        Assert.Equal(-2.2f, tLane.localPosition.x, 1);

        Swipe(new Vector2(640f, 560f));
        EngineLoop.RunFrames(15);
        Assert.True(Pony().transform.localPosition.y > 0.5f);
        EngineLoop.RunFrames(30);
        Assert.Equal(-0.7f, Pony().transform.localPosition.y, 1);
        Assert.Empty(GameTestSupport.Errors());
    }

    [Fact]
    public void J49_CoinsCountAndShieldFlyAndMagnetPropsAct()
    {
        EnterRace();
        GameObject[] tCoins = TrackObjects(GameObstacleType.Coin);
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
        RunInto(tCoins[1], tMagnet);
        RunInto(TrackObjects(GameObstacleType.BottomVine)[0], tMagnet);
        Assert.Equal("2", GameObject.Find("Label - Gold").GetComponent<UILabel>().text);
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
            RunInto(TrackObjects(GameObstacleType.Shield).First());
        }
        if (pFly)
        {
            RunInto(TrackObjects(GameObstacleType.Fly).First());
        }
        RunInto(TrackObjects(GameObstacleType.BottomVine)[0]);
        EngineLoop.RunFrames(1);

        Assert.Equal(pSlowed, UnityEngine.Debug.Logs.Any(l => l.Contains("collide vine")));
        Assert.False(Shield().activeSelf);
    }
}
