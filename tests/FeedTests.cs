using System.Linq;
using UnityEngine;
using Xunit;

public class FeedTests
{
    private static GameFeedIndoorSceneManager EnterHome(int pGifts = 0)
    {
        GameTestSupport.BootToMain();
        GameData.SharedData.AddFeedGiftCount(pGifts - GameData.SharedData.FeedRemainingCount(GameFeedCategory.Gift));
        // the startup scene's pony carries its idle player and clips, and its UI root the UI camera the feed scenes take
        ((TallenorCommon.SceneManagement.ITallenorSceneManagerController)GameMainController.SharedController).SceneUIRootTrans.gameObject.AddComponent<Camera>().orthographic = true;
        GameMainController.SharedController.SceneCharacterTrans.gameObject.AddComponent<TallenorCommon.GlobalCommon.TallenorRoleIdleAnimationPlayer>();
        ScenePrefabs.FeedPonyClips();
        ScenePrefabs.Register("scene_manager_feed_indoor", ScenePrefabs.Feed<GameFeedIndoorSceneManager>("scene_manager_feed_indoor"));
        ScenePrefabs.FeedIndoorLevel();
        ScenePrefabs.FeedItems(GameFeedCategory.Carrot, GameFeedCategory.Grape, GameFeedCategory.Grass, GameFeedCategory.Icecream,
                               GameFeedCategory.Water, GameFeedCategory.Lemon, GameFeedCategory.Lolly, GameFeedCategory.Gift);
        return GameTestSupport.EnterScene<GameFeedIndoorSceneManager>(GameSceneId.FeedIndoor);
    }

    private static GameObject CategoryButton(GameFeedCategory pCategory)
    {
        return Object.FindObjectsOfType<GameFeedDragFrameButton>().First(b => ((GameFeedDragFrameButtonData)b.ItemData).Category == pCategory).gameObject;
    }

    // drags the item's button from the panel onto the pony (the screen centre)
    private static void DragOntoPony(GameFeedCategory pCategory)
    {
        GameObject tButton = CategoryButton(pCategory);
        UICamera.currentTouch.pos = new Vector2(640f, 360f);
        UICamera.Notify(tButton, "OnPress", true);
        UICamera.Notify(tButton, "OnDragStart", null);
        EngineLoop.RunFrame();
        UICamera.Notify(tButton, "OnDrag", Vector2.one);
        EngineLoop.RunFrames(2);
        UICamera.Notify(tButton, "OnDragEnd", null);
        UICamera.Notify(tButton, "OnPress", false);
    }

    private static void Dump()
    {
        System.IO.File.WriteAllText("/tmp/wt6err.txt", string.Join("\n", GameTestSupport.Errors().Distinct().Take(3)) + string.Join("\n", UnityEngine.Debug.Logs.Where(l => l.Contains("Strength"))));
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

        Dump();
        Assert.Equal(tCarrots - 1, tData.FeedRemainingCount(GameFeedCategory.Carrot));
        Assert.Equal("4", CategoryButton(GameFeedCategory.Carrot).GetComponent<GameFeedDragFrameButton>().countLabel.text);
        // up to 37 points at the first pony status (the pops that the eating clip leaves time for), less the slow decrease
        Assert.InRange(tStrength.CurrentPowerValue, tPower + 25f, tPower + 37f);
        Assert.Equal(5f, tStrength.CurrentFeelingValue);
        Assert.Empty(GameTestSupport.Errors());
    }
}
