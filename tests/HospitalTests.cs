using System.Linq;
using UnityEngine;
using Xunit;

public class HospitalTests
{
    // Boots to the map and enters the clinic, bought through the game's own grant after a paid purchase.
    private static GameHospitalSceneManager EnterHospital(bool pBought = true)
    {
        GameTestSupport.BootToMain();
        // Registered after the boot and before EnterScene, so the scene switch finds the clinic
        // prefab.
        ScenePrefabs.Hospital();
        if (pBought)
        {
            // Grants the purchase straight through GameData with the bundle id the plug-in manager
            // maps the product to; without it the clinic stays unbought.
            GameData.SharedData.PurchaseStoreProduct(GamePluginManager.ShareManager.StoreProductBundleIdentifier(GameStoreProductId.SceneLimitation_Hospital));
        }
        // EnterScene returns once the transition has finished or 1500 frames have run, whichever
        // comes first.
        GameHospitalSceneManager tScene = GameTestSupport.EnterScene<GameHospitalSceneManager>(GameSceneId.Hospital);
        EngineLoop.RunFrames(10);
        return tScene;
    }

    // where an object shows on the screen: UI objects through the UI camera, the level through the main camera
    private static Vector3 OnScreen(string pName)
    {
        Transform tTrans = GameObject.Find(pName).transform;
        // UI objects have a Camera among their parents; objects with none above them fall back to
        // the main camera.
        Camera tCamera = tTrans.GetComponentInParent<Camera>() ?? Camera.main;
        return tCamera.WorldToScreenPoint(tTrans.position);
    }

    private static GameObject Press(string pName)
    {
        GameObject tTool = GameObject.Find(pName);
        // The mouse starts at the origin, and DragTo later moves it onto the spot.
        Input.SetMousePosition(Vector3.zero);
        // A null OnDragStart picks the tool up; the same object is returned so DragTo and
        // OnDragEnd reach it.
        UICamera.Notify(tTool, "OnDragStart", null);
        return tTool;
    }

    // drags the tool so that the point it checks, pOffset pixels from it, lies over the spot
    private static void DragTo(GameObject pTool, string pSpot, Vector2 pOffset, int pFrames = 40)
    {
        Vector3 tScreen = OnScreen(pSpot);
        // The touch is put pOffset short of the spot: a spot at (400, 300) with offset (-30, -33)
        // gives a touch at (430, 333), so the checked point lands on the spot.
        UICamera.currentTouch.pos = new Vector2(tScreen.x - pOffset.x, tScreen.y - pOffset.y);
        // The drag message carries a zero delta, so only the touch position set above changes
        // between drags.
        UICamera.Notify(pTool, "OnDrag", Vector2.zero);
        // The mouse goes onto the spot itself, not onto the offset touch.
        Input.SetMousePosition(new Vector3(tScreen.x, tScreen.y, 0f));
        EngineLoop.RunFrames(pFrames);
    }

    private static GameHospitalCureListData CureList
    {
        // Looked up on each read, because every test builds a new scene.
        get { return Object.FindObjectOfType<GameHospitalCureListData>(); }
    }

    /// <summary>
    /// The columns are the tool object, the tick under List, the checked-point offset, and the
    /// spots visited in order. The medicine row uses the thermometer's spot.
    /// </summary>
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
        // All spots are visited in one drag, with no release between them; the clip row returns to
        // the tray after each thorn.
        foreach (string tSpot in pSpots.Split(' '))
        {
            DragTo(tTool, tSpot, new Vector2(pOffsetX, pOffsetY));
        }
        UICamera.Notify(tTool, "OnDragEnd", null);
        // Three hundred frames let the mission finish before the list is read.
        EngineLoop.RunFrames(300);

        Assert.True(CureList.transform.Find("List/" + pTick).gameObject.activeSelf);
        // One of eight missions is 1/8 = 0.125, compared to three decimals; the label shows 12%
        // for it.
        Assert.Equal(0.125f, CureList.targetProgressSlider.value, 3);
        Assert.Equal("12%", CureList.targetProgressLabel.text);
        Assert.Empty(GameTestSupport.Errors());
    }

    // drags the x-ray over the one broken bone the clinic kept; the splice panel opens
    private static string ScanTheBrokenBone()
    {
        GameObject tTool = Press("XRayMession");
        // Only one of the three colliders exists in a run. First throws if none does.
        string tBroken = new string[] { "XRayCollider0", "XRayCollider1", "XRayCollider2" }.First(n => GameObject.Find(n) != null);
        DragTo(tTool, tBroken, Vector2.zero, 60);
        UICamera.Notify(tTool, "OnDragEnd", null);
        EngineLoop.RunFrames(40);
        return tBroken;
    }

    [Fact]
    public void J44_XRayFindsTheBrokenBoneAndThreeSplicedBonesCompleteTheMission()
    {
        EnterHospital();
        string tBroken = ScanTheBrokenBone();
        // The splice panel shows as a GameHospitalSpliceBones component under Center.
        Assert.NotNull(GameObject.Find("Center").GetComponentInChildren<GameHospitalSpliceBones>());

        // a bone tapped and let go without a drag goes back: it takes a press again, the shield is off, the close buttons on
        GameHospitalSpliceBones tTapped = GameObject.Find("Bone_0").GetComponent<GameHospitalSpliceBones>();
        // A press and a release with no drag between them is a tap.
        UICamera.Notify(tTapped.gameObject, "OnPress", true);
        UICamera.Notify(tTapped.gameObject, "OnPress", false);
        EngineLoop.RunFrames(20);
        Assert.True(tTapped.GetComponent<Collider>().enabled);
        Assert.False(tTapped.targetBoneShieldCollider.enabled);
        Assert.True(tTapped.mCloseSpriteObj.GetComponent<Collider>().enabled);

        // Each Bone_i goes to Place_i: one drag by the local-position difference, one zero drag,
        // then the release.
        for (int i = 0; i < 3; i++)
        {
            GameObject tBone = GameObject.Find("Bone_" + i);
            UICamera.Notify(tBone, "OnPress", true);
            UICamera.Notify(tBone, "OnDragStart", null);
            // For example, Place at (100, 50) and the bone at (20, 10) give a delta of (80, 40).
            Vector3 tDelta = GameObject.Find("Place_" + i).transform.localPosition - tBone.transform.localPosition;
            UICamera.Notify(tBone, "OnDrag", new Vector2(tDelta.x, tDelta.y));
            UICamera.Notify(tBone, "OnDrag", Vector2.zero);
            UICamera.Notify(tBone, "OnDragEnd", null);
            EngineLoop.RunFrames(20);
        }
        EngineLoop.RunFrames(60);

        Assert.True(CureList.xRayFinishObj.activeSelf);
        Assert.Equal(0.125f, CureList.targetProgressSlider.value, 3);
        // Once the mission is done, the panel is gone and the broken bone's collider is removed.
        Assert.Null(GameObject.Find("Center").GetComponentInChildren<GameHospitalSpliceBones>());
        Assert.Null(GameObject.Find(tBroken));
        Assert.Empty(GameTestSupport.Errors());
    }

    [Fact]
    public void J45_ThreePlastersCoverTheWoundsAndPeeledToTheTrayCompleteTheMission()
    {
        EnterHospital();
        GameObject tTool = GameObject.Find("WoundplastMession");
        for (int i = 0; i < 3; i++)
        {
            // The same tool is pressed again for each of the three wounds.
            Press("WoundplastMession");
            DragTo(tTool, "Wound_" + i, Vector2.zero, 5);
            UICamera.Notify(tTool, "OnDragEnd", null);
            EngineLoop.RunFrames(30);
            // the first plaster takes the chosen design; closing the plate takes the default one
            GameObject tChoice = GameObject.Find(i == 0 ? "Hospital_woundplast_5" : "Close");
            UICamera.Notify(tChoice, "OnPress", true);
            UICamera.Notify(tChoice, "OnPress", false);
            EngineLoop.RunFrames(40);
        }
        // The plasters must settle before they can be peeled.
        EngineLoop.RunFrames(520);

        for (int i = 0; i < 3; i++)
        {
            GameObject tPlaster = GameObject.Find("Woundplast_" + i);
            Assert.Equal(i == 0 ? "Hospital_woundplast_5" : "Hospital_woundplast_3", tPlaster.GetComponent<UISprite>().spriteName);
            UICamera.Notify(tPlaster, "OnDragStart", null);
            EngineLoop.RunFrames(30);
            // Each plaster is moved by its offset to Sprite_Tray in a single drag.
            Vector3 tDelta = GameObject.Find("Sprite_Tray").transform.localPosition - tPlaster.transform.localPosition;
            UICamera.Notify(tPlaster, "OnDrag", new Vector2(tDelta.x, tDelta.y));
            UICamera.Notify(tPlaster, "OnDragEnd", null);
            EngineLoop.RunFrames(40);
        }
        EngineLoop.RunFrames(30);

        Assert.True(CureList.woundplastFinishObj.activeSelf);
        Assert.Equal(0.125f, CureList.targetProgressSlider.value, 3);
        Assert.Empty(GameTestSupport.Errors());
    }

    private static void Click(GameButtonId pId)
    {
        // The button enum's name is the name of the GameObject that takes the click.
        UICamera.Notify(GameObject.Find(pId.ToString()), "OnClick", null);
        EngineLoop.RunFrames(40);
    }

    private static void Key(KeyCode pKey)
    {
        // The key is held for exactly one frame and then released.
        Input.SetKey(pKey, true);
        EngineLoop.RunFrame();
        Input.SetKey(pKey, false);
        EngineLoop.RunFrames(40);
    }

    [Fact]
    public void J46_CheckListShieldRotationAndLeavingToTheMap()
    {
        EnterHospital();
        // In the clinic, this button opens the check list instead of leaving.
        Click(GameButtonId.Race_Back);
        Assert.True(CureList.IsCheckListShow);
        Key(KeyCode.Escape);
        Assert.False(CureList.IsCheckListShow);
        Click(GameButtonId.Race_Back);
        Click(GameButtonId.Hospital_CloseCheckList);
        Assert.False(CureList.IsCheckListShow);

        // While TopRight is held, ShieldMenus exists and the check list takes no press. Releasing
        // it removes the shield.
        UICamera.Notify(GameObject.Find("TopRight"), "OnPress", true);
        Assert.NotNull(GameObject.Find("ShieldMenus"));
        Assert.False(GameObject.Find("SpriteCheckList").GetComponent<Collider>().enabled);
        UICamera.Notify(GameObject.Find("TopRight"), "OnPress", false);
        Assert.Null(GameObject.Find("ShieldMenus"));

        // a drag turns the pony only in the state flow, which the Q key opens
        Transform tPonyParent = GameMainController.SharedController.SceneCharaterParentTrans;
        // The drag recognizer is reached through the scene-controller interface the main
        // controller implements.
        DragRecognizer tDrag = ((TallenorCommon.SceneManagement.ITallenorSceneManagerController)GameMainController.SharedController).GestureDragRecognizer;
        // Before Q opens the state flow, a drag leaves the pony at 0 degrees.
        tDrag.RaiseDrag(ContinuousGesturePhase.Started, new Vector2(640f, 360f), new Vector2(100f, 0f), null);
        EngineLoop.RunFrames(30);
        Assert.Equal(0f, tPonyParent.localEulerAngles.y, 1);
        Key(KeyCode.Q);
        // After Q, the updated drag turns the pony parent to 344 degrees, checked to whole
        // degrees.
        tDrag.RaiseDrag(ContinuousGesturePhase.Updated, new Vector2(740f, 360f), new Vector2(100f, 0f), null);
        EngineLoop.RunFrames(30);
        Assert.Equal(344f, tPonyParent.localEulerAngles.y, 0);

        // Here the pause button leaves to the map.
        Click(GameButtonId.Race_Pause);
        Assert.NotNull(GameTestSupport.RunUntilScene<GameMainSceneManager>());
        Assert.Empty(GameTestSupport.Errors());
    }

    [Fact]
    public void J46_TheEighthCompletedMissionGivesOneGiftAndReturnsToTheMap()
    {
        GameHospitalSceneManager tScene = EnterHospital();
        int tGifts = GameData.SharedData.FeedRemainingCount(GameFeedCategory.Gift);
        // Seven of the eight missions. The echometer is kept for last.
        GameHospitalMessionType[] tMissions = { GameHospitalMessionType.ClipMession, GameHospitalMessionType.WashMession, GameHospitalMessionType.SprayMession, GameHospitalMessionType.WoundplastMession, GameHospitalMessionType.InjectionMession, GameHospitalMessionType.XRayMession, GameHospitalMessionType.MedicineMession };
        foreach (GameHospitalMessionType tMission in tMissions)
        {
            // Completion is raised directly, with no tool drag.
            tScene.GetMessionCompleteMessage(tMission);
            EngineLoop.RunFrames(20);
        }
        EngineLoop.RunFrames(600);
        // Seven missions give no gift and 7/8 = 0.875 progress.
        Assert.Equal(tGifts, GameData.SharedData.FeedRemainingCount(GameFeedCategory.Gift));
        Assert.Equal(0.875f, CureList.targetProgressSlider.value, 3);

        tScene.GetMessionCompleteMessage(GameHospitalMessionType.EchormeterMession);
        Assert.NotNull(GameTestSupport.RunUntilScene<GameMainSceneManager>());
        // Only the eighth mission adds exactly one gift.
        Assert.Equal(tGifts + 1, GameData.SharedData.FeedRemainingCount(GameFeedCategory.Gift));
        Assert.Empty(GameTestSupport.Errors());
    }

    // The thermometer puts its spot back when done, so the medicine finds it; a second dose counts nothing.
    [Fact]
    public void ThermometerAndMedicineShareTheirSpotAndEachCountsOnce()
    {
        EnterHospital();
        // Each tool is used twice on the shared spot, with the offsets from the theory rows.
        string[] tTools = { "ThermometerMession", "MedicineMession", "MedicineMession", "ThermometerMession" };
        Vector2[] tOffsets = { new Vector2(35f, 55f), new Vector2(-25f, -25f), new Vector2(-25f, -25f), new Vector2(35f, 55f) };
        for (int i = 0; i < tTools.Length; i++)
        {
            GameObject tTool = Press(tTools[i]);
            DragTo(tTool, "ThermometerSpot", tOffsets[i], 5);
            UICamera.Notify(tTool, "OnDragEnd", null);
            EngineLoop.RunFrames(300);
        }

        Assert.True(CureList.thermometerFinishObj.activeSelf);
        Assert.True(CureList.medicineFinishObj.activeSelf);
        // Only two missions count, 2/8 = 0.25; the repeated doses add nothing.
        Assert.Equal(0.25f, CureList.targetProgressSlider.value, 3);
        Assert.Empty(GameTestSupport.Errors());
    }

    // Not bought: the clinic waits behind the lock mask and its mini store, takes no button, and the map button leaves.
    [Fact]
    public void LockedClinicTakesNoButtonAndItsMaskLeavesToTheMap()
    {
        GameTestSupport.BootToMain();
        ScenePrefabs.Hospital();
        // The lock mask and mini store are registered and no purchase is granted.
        ScenePrefabs.LockMaskAndMiniStore();
        GameTestSupport.EnterScene<GameHospitalSceneManager>(GameSceneId.Hospital);
        EngineLoop.RunFrames(60);
        Assert.NotNull(Object.FindObjectOfType<GameMiniStoreManager>());
        // While locked, the back button opens no check list.
        Click(GameButtonId.Race_Back);
        Assert.False(CureList.IsCheckListShow);

        Click(GameButtonId.Store_Close);
        Assert.Null(Object.FindObjectOfType<GameMiniStoreManager>());
        Click(GameButtonId.Common_Map);
        Assert.NotNull(GameTestSupport.RunUntilScene<GameMainSceneManager>());
        // Leaving grants nothing, so the clinic stays closed to entry.
        Assert.False(GameData.SharedData.IsSceneAllowEnter(GameSceneId.Hospital));
        Assert.Empty(GameTestSupport.Errors());
    }

    // The back key first closes the splice panel, leaving the x-ray mission open, and then leaves to the map.
    [Fact]
    public void BackKeyClosesTheSplicePanelBeforeLeaving()
    {
        EnterHospital();
        ScanTheBrokenBone();
        // The first Escape only closes the panel; the scene and the open x-ray mission remain.
        Key(KeyCode.Escape);
        Assert.Null(GameObject.Find("Center").GetComponentInChildren<GameHospitalSpliceBones>());
        Assert.False(CureList.xRayFinishObj.activeSelf);
        Assert.NotNull(Object.FindObjectOfType<GameHospitalSceneManager>());

        // The second Escape, with no panel open, leaves to the map.
        Key(KeyCode.Escape);
        Assert.NotNull(GameTestSupport.RunUntilScene<GameMainSceneManager>());
        Assert.Empty(GameTestSupport.Errors());
    }
}
