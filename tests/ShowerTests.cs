/*
 * Drives the shower scene through simulated UI drags, clicks, taps and back-key presses, then
 * checks each tool's progress, the checklist ticks, the gift count and the return to the map.
 * Every test first enters a shower that the test itself has paid for. Helpers find tools, list
 * rows and buttons by the enum value's text, so renaming an enum value breaks the lookup. Progress
 * and Ticked take the text after "Shower_Mession", lowercased, as the key. Each drag or click is
 * followed by a fixed number of engine frames so the scene can react before the asserts run.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class ShowerTests
{
    // Boots to the map, buys the shower (paid by the test) and enters it.
    private static GameShowerSceneManager EnterShower()
    {
        GameTestSupport.BootToMain();
        ScenePrefabs.Shower();
        // Paying first keeps the shower from opening behind its lock mask.
        GameTestSupport.PayStoreProduct(GameStoreProductId.SceneLimitation_Shower);
        GameShowerSceneManager tShower = GameTestSupport.EnterScene<GameShowerSceneManager>(GameSceneId.Shower);
        EngineLoop.RunFrames(10);
        return tShower;
    }

    /// <summary>
    /// A world point on the pony's body, used as the target for the tools that are held over one
    /// spot.
    /// </summary>
    private static readonly Vector3 mBody = new Vector3(-0.5f, -0.35f, -0.1f);

    // Drags a tool so that its working point (pTip UI pixels from the tool) passes over each world
    // point in turn on screen, pFrames frames each, then lets it go.
    private static bool Drag(ShowerToolType pTool, Vector2 pTip, int pFrames, params Vector3[] pPoints)
    {
        // The first drag tip object is watched during the drag, so out-of-turn tests can see
        // whether the tip appeared.
        GameObject tTip = Object.FindObjectOfType<GameHospitalTipData>().targetTipObjs[0];
        bool tTipShown = false;
        GameObject tTool = GameObject.Find(pTool.ToString());
        // The drag starts from a fixed screen point; only the later OnDrag positions aim at the
        // targets.
        Vector3 tScreen = new Vector3(100f, 100f, 0f);
        Input.SetMousePosition(tScreen);
        UICamera.currentTouch.pos = tScreen;
        UICamera.Notify(tTool, "OnDragStart", null);
        foreach (Vector3 tPoint in pPoints)
        {
            for (int i = 0; i < pFrames; i++)
            {
                // Subtracts the tip offset so the tool's working point, not the pointer, lands on
                // the target. For example, a target at screen (400, 300) with pTip (-30, -19) puts
                // the pointer at (430, 319). Z is then cleared because only the screen x and y are
                // used.
                tScreen = Camera.main.WorldToScreenPoint(tPoint) - new Vector3(pTip.x, pTip.y, 0f);
                tScreen.z = 0f;
                Input.SetMousePosition(tScreen);
                UICamera.currentTouch.pos = tScreen;
                // The delta is zero; the scene reads the position from the mouse and the current
                // touch set above.
                UICamera.Notify(tTool, "OnDrag", Vector2.zero);
                EngineLoop.RunFrame();
                // The OR keeps the result true if the tip was active in any frame, even if it has
                // hidden again by the end.
                tTipShown |= tTip.activeSelf;
            }
        }
        UICamera.Notify(tTool, "OnDragEnd", null);
        // Lets the scene finish reacting to the release before the caller checks progress or
        // ticks.
        EngineLoop.RunFrames(40);
        return tTipShown;
    }

    private static float Progress(GameShowerSceneManager pShower, ShowerToolType pTool)
    {
        // Builds the property name from the enum text; for example, Shower_MessionNozzle gives
        // "nozzleProgressValue". A tool without such a property makes GetProperty return null and
        // the call throws.
        string tName = pTool.ToString().Replace("Shower_Mession", "").ToLower() + "ProgressValue";
        return (float)typeof(GameShowerSceneManager).GetProperty(tName).GetValue(pShower);
    }

    private static void Click(GameButtonId pId)
    {
        // The button is found by a GameObject named exactly like the enum value.
        UICamera.Notify(GameObject.Find(pId.ToString()), "OnClick", null);
        EngineLoop.RunFrames(30);
    }

    private static void BackKey()
    {
        // Escape is held for one frame and then released, so the scene sees a single key press.
        Input.SetKey(KeyCode.Escape, true);
        EngineLoop.RunFrame();
        Input.SetKey(KeyCode.Escape, false);
        EngineLoop.RunFrames(30);
    }

    private static Vector3[] Parts(ShowerColliderType pType, int pCount)
    {
        // Takes the first pCount colliders of the given type in the order FindObjectsOfType
        // returns them, as world positions to drag across.
        return Object.FindObjectsOfType<GameShowerColliderData>().Where(d => d.selfShowerColliderType == pType)
            .Take(pCount).Select(d => d.transform.position).ToArray();
    }

    private static bool Ticked(ShowerToolType pTool)
    {
        // A tool counts as ticked when the list child named after it, for example "comb", is
        // active.
        return Object.FindObjectOfType<GameShowerCureListData>().targetListParentObj.transform.Find(pTool.ToString().Replace("Shower_Mession", "").ToLower()).gameObject.activeSelf;
    }

    [Fact]
    public void J47_EightToolsInOrderGroomThePonyTickTheListAndGiveOneGift()
    {
        GameShowerSceneManager tShower = EnterShower();
        int tGifts = GameData.SharedData.FeedRemainingCount(GameFeedCategory.Gift);

        // Three frames over each of seven leaves; all seven must count and tick the comb.
        Drag(ShowerToolType.Shower_MessionComb, new Vector2(-30f, -19f), 3, Parts(ShowerColliderType.LeafType, 7));
        Assert.Equal(7, tShower.leafMessionCompleteNum);
        Assert.True(Ticked(ShowerToolType.Shower_MessionComb));
        Drag(ShowerToolType.Shower_MessionShampoo, Vector2.zero, 160, mBody);
        Assert.True(tShower.shampooMessionCompleteStatus);
        Drag(ShowerToolType.Shower_MessionNozzle, new Vector2(-135f, -140f), 130, mBody);
        Assert.True(tShower.nozzleMessionCompleteStatus);
        // Using the nozzle after the shampoo resets the shampoo progress to zero.
        Assert.Equal(0f, tShower.shampooProgressValue);
        Drag(ShowerToolType.Shower_MessionTowel, Vector2.zero, 130, mBody);
        Drag(ShowerToolType.Shower_MessionBlower, new Vector2(-120f, -18f), 130, mBody);
        Drag(ShowerToolType.Shower_MessionBrush, new Vector2(-40f, 0f), 3, Parts(ShowerColliderType.Hair, 5));
        Drag(ShowerToolType.Shower_MessionFlour, new Vector2(-25f, 0f), 130, mBody);
        Assert.Equal(7, tShower.showerAllMessionCompleteNum);
        // Seven of eight tasks done is 87.5%, shown as the label "87%".
        Assert.Equal("87%", Object.FindObjectOfType<GameShowerCureListData>().targetProgressLabel.text);
        Drag(ShowerToolType.Shower_MessionPerfume, new Vector2(-30f, 51f), 130, mBody);

        Assert.Equal(8, tShower.showerAllMessionCompleteNum);
        // Every enum value after the first must have its row ticked once all tasks are done.
        Assert.All(System.Enum.GetValues(typeof(ShowerToolType)).Cast<ShowerToolType>().Skip(1), t => Assert.True(Ticked(t), t.ToString()));
        // Finishing the last task returns to the map and adds exactly one gift.
        Assert.NotNull(GameTestSupport.RunUntilScene<GameMainSceneManager>());
        Assert.Equal(GameSceneId.Main, GameMainController.SharedController.CurrentSceneId);
        Assert.Equal(tGifts + 1, GameData.SharedData.FeedRemainingCount(GameFeedCategory.Gift));
        Assert.Empty(GameTestSupport.Errors());
    }

    [Fact]
    public void J48_TappedBubblePopsTheChecklistOpensAndClosesAndNextLeavesWithoutAGift()
    {
        GameShowerSceneManager tShower = EnterShower();
        int tGifts = GameData.SharedData.FeedRemainingCount(GameFeedCategory.Gift);
        GameObjectLookAtMainCamera[] tBubbles = Object.FindObjectsOfType<GameObjectLookAtMainCamera>();
        Assert.NotEmpty(tBubbles);
        Vector3 tScreen = Camera.main.WorldToScreenPoint(tBubbles[0].transform.position);
        Input.SetMousePosition(tScreen);
        ((TallenorCommon.SceneManagement.ITallenorSceneManagerController)GameMainController.SharedController).GestureTapRecognizer.RaiseTap(tScreen, null);
        Assert.Equal(1, tBubbles.Count(b => !b.gameObject.activeSelf));

        GameShowerCureListData tList = Object.FindObjectOfType<GameShowerCureListData>();
        // The back button opens the checklist and Continue closes it; Next then leaves without
        // finishing, so no gift is given.
        Click(GameButtonId.Race_Back);
        Assert.True(tList.IsCheckListShow);
        Click(GameButtonId.Race_Continue);
        Assert.False(tList.IsCheckListShow);

        Click(GameButtonId.Race_Next);
        Assert.NotNull(GameTestSupport.RunUntilScene<GameMainSceneManager>());
        Assert.Equal(tGifts, GameData.SharedData.FeedRemainingCount(GameFeedCategory.Gift));
        Assert.Empty(GameTestSupport.Errors());
    }

    // Each tool that needs an earlier step gives no progress before it and shows the drag tip.
    [Theory]
    [InlineData(ShowerToolType.Shower_MessionNozzle, -135f, -140f)]
    [InlineData(ShowerToolType.Shower_MessionTowel, 0f, 0f)]
    [InlineData(ShowerToolType.Shower_MessionBlower, -120f, -18f)]
    [InlineData(ShowerToolType.Shower_MessionFlour, -25f, 0f)]
    [InlineData(ShowerToolType.Shower_MessionPerfume, -30f, 51f)]
    public void ToolUsedOutOfTurnShowsTheTipAndMakesNoProgress(ShowerToolType pTool, float pTipX, float pTipY)
    {
        GameShowerSceneManager tShower = EnterShower();

        // True means the drag tip showed while an out-of-turn tool was dragged over the body.
        Assert.True(Drag(pTool, new Vector2(pTipX, pTipY), 130, mBody));

        Assert.Equal(0f, Progress(tShower, pTool));
        Assert.False(Ticked(pTool));
        Assert.Equal(0, tShower.showerAllMessionCompleteNum);
        Assert.Empty(GameTestSupport.Errors());
    }

    // The back key closes an open checklist first and only then leaves for the map.
    [Fact]
    public void BackKeyClosesTheChecklistBeforeLeaving()
    {
        GameShowerSceneManager tShower = EnterShower();
        GameShowerCureListData tList = Object.FindObjectOfType<GameShowerCureListData>();
        Click(GameButtonId.Race_Back);

        // The first back press only closes the open checklist, so the scene stays the shower; the
        // second one leaves.
        BackKey();
        Assert.False(tList.IsCheckListShow);
        Assert.Equal(GameSceneId.Shower, GameMainController.SharedController.CurrentSceneId);
        BackKey();
        Assert.NotNull(GameTestSupport.RunUntilScene<GameMainSceneManager>());
        Assert.Empty(GameTestSupport.Errors());
    }
}
