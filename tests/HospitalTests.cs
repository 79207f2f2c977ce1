using System.Linq;
using UnityEngine;
using Xunit;

public class HospitalTests
{
    // Boots to the map and enters the clinic, bought through the game's own grant after a paid purchase.
    private static GameHospitalSceneManager EnterHospital(bool pBought = true)
    {
        GameTestSupport.BootToMain();
        ScenePrefabs.Hospital();
        if (pBought)
        {
            GameData.SharedData.PurchaseStoreProduct(GamePluginManager.ShareManager.StoreProductBundleIdentifier(GameStoreProductId.SceneLimitation_Hospital));
        }
        GameHospitalSceneManager tScene = GameTestSupport.EnterScene<GameHospitalSceneManager>(GameSceneId.Hospital);
        EngineLoop.RunFrames(10);
        return tScene;
    }

    // where an object shows on the screen: UI objects through the UI camera, the level through the main camera
    private static Vector3 OnScreen(string pName)
    {
        Transform tTrans = GameObject.Find(pName).transform;
        Camera tCamera = tTrans.GetComponentInParent<Camera>() ?? Camera.main;
        return tCamera.WorldToScreenPoint(tTrans.position);
    }

    private static GameObject Press(string pName)
    {
        GameObject tTool = GameObject.Find(pName);
        Input.SetMousePosition(Vector3.zero);
        UICamera.Notify(tTool, "OnDragStart", null);
        return tTool;
    }

    // drags the tool so that the point it checks, pOffset pixels from it, lies over the spot
    private static void DragTo(GameObject pTool, string pSpot, Vector2 pOffset, int pFrames = 40)
    {
        Vector3 tScreen = OnScreen(pSpot);
        UICamera.currentTouch.pos = new Vector2(tScreen.x - pOffset.x, tScreen.y - pOffset.y);
        UICamera.Notify(pTool, "OnDrag", Vector2.zero);
        Input.SetMousePosition(new Vector3(tScreen.x, tScreen.y, 0f));
        EngineLoop.RunFrames(pFrames);
    }

    private static GameHospitalCureListData CureList
    {
        get { return Object.FindObjectOfType<GameHospitalCureListData>(); }
    }

    [Theory]
    [InlineData("ClipMession", "clipFinish", -30f, -33f, "Thorn_0 Sprite_Tray Thorn_1 Sprite_Tray Thorn_2 Sprite_Tray")]
    [InlineData("WashMession", "washFinish", 0f, 0f, "Blot_0 Blot_1 Blot_2")]
    [InlineData("SprayMession", "sprayFinish", -35f, 56f, "Scar_0 Scar_1 Scar_2")]
    [InlineData("InjectionMession", "injectionFinish", -46f, -49f, "InjectionSpot")]
    [InlineData("ThermometerMession", "thermometerFinish", 35f, 55f, "ThermometerSpot")]
    [InlineData("MedicineMession", "medicineFinish", -25f, -25f, "ThermometerSpot")]
    [InlineData("EchormeterMession", "echometerFinish", 0f, 0f, "EchometerSpot")]
    public void J43_ToolOnItsSickSpotsTicksItsMissionAndCountsOneOfEight(string pTool, string pTick, float pOffsetX, float pOffsetY, string pSpots)
    {
        EnterHospital();
        GameObject tTool = Press(pTool);
        foreach (string tSpot in pSpots.Split(' '))
        {
            DragTo(tTool, tSpot, new Vector2(pOffsetX, pOffsetY));
        }
        UICamera.Notify(tTool, "OnDragEnd", null);
        EngineLoop.RunFrames(300);

        Assert.True(CureList.transform.Find("List/" + pTick).gameObject.activeSelf);
        Assert.Equal(0.125f, CureList.targetProgressSlider.value, 3);
        Assert.Equal("12%", CureList.targetProgressLabel.text);
        Assert.Empty(GameTestSupport.Errors());
    }
}
