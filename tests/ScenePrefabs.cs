using UnityEngine;
using TallenorCommon.GlobalCommon;

// Builds, as a Unity scene or prefab would hold them, the objects the scene managers look up,
// and registers them under the Resources names the game loads.
public static class ScenePrefabs
{
    public static GameObject Child(Transform pParent, string pName, string pTag = null)
    {
        GameObject tObject = new GameObject(pName);
        if (pTag != null)
        {
            tObject.tag = pTag;
        }
        if (pParent != null)
        {
            tObject.transform.parent = pParent;
        }
        return tObject;
    }

    // an NGUI sprite button with its id, a sprite, a label and a click sound
    public static T Button<T>(Transform pParent, GameButtonId pId) where T : Component
    {
        GameObject tObject = Child(pParent, pId.ToString());
        tObject.AddComponent<UISprite>();
        tObject.AddComponent<UIPlaySound>();
        Child(tObject.transform, "Label").AddComponent<UILabel>();
        tObject.AddComponent<BoxCollider>();
        T tButton = tObject.AddComponent<T>();
        if (tButton is GameUISpriteIDButton)
        {
            (tButton as GameUISpriteIDButton).buttonId = pId;
        }
        if (tButton is GameUISwitchSpriteIDButton)
        {
            (tButton as GameUISwitchSpriteIDButton).buttonId = pId;
        }
        return tButton;
    }

    // An inactive scene-manager prefab with its UI root child; call Register when it is filled.
    public static T SceneManager<T>(string pName, out Transform pUIRoot) where T : TallenorCommon.SceneManagement.TallenorSceneManagerBase
    {
        GameObject tObject = new GameObject(pName);
        tObject.SetActive(false);
        tObject.AddComponent<AudioSource>();
        T tManager = tObject.AddComponent<T>();
        GameObject tUIRoot = Child(tObject.transform, "UI");
        tManager.sceneUIRootObject = tUIRoot;
        pUIRoot = tUIRoot.transform;
        return tManager;
    }

    public static void Register(string pName, Component pPrefabPart)
    {
        GameObject tRoot = pPrefabPart.transform.root.gameObject;
        Resources.Register(pName, tRoot);
        tRoot.SetActive(true);
    }

    // The cover page and map: scene_manager_main with its UI, and the map environment.
    public static GameMainSceneManager Main()
    {
        Transform tUI;
        GameMainSceneManager tManager = SceneManager<GameMainSceneManager>("scene_manager_main", out tUI);
        Button<GameUISwitchSpriteIDButton>(tUI, GameButtonId.Common_Music);
        Button<GameUISpriteIDButton>(tUI, GameButtonId.Main_Start).gameObject.AddComponent<TallenorUITransitionPlayer>();
        Button<GameUISpriteIDButton>(tUI, GameButtonId.Main_ForParents);
        Button<GameUISpriteIDButton>(tUI, GameButtonId.Main_TermsOfuse);
        Child(tUI, "TextureInvitation");
        Child(tUI, "PlayUICenter");
        Child(tUI, "Sprite (main_name)");

        GameObject tEnvironment = new GameObject("map_environment");
        tEnvironment.SetActive(false);
        Child(tEnvironment.transform, "CloudsParent");
        Child(tEnvironment.transform, "main_cloud", "Main_Cloud").AddComponent<Animation>();
        foreach (string tName in new string[] { "main_camera_001", "main_camera_002" })
        {
            GameObject tPathParent = Child(tEnvironment.transform, tName);
            tPathParent.AddComponent<Animation>();
            Child(tPathParent.transform, "main_camera_focus");
            Child(tPathParent.transform, "main_camera_path").transform.localPosition = new Vector3(0f, 2f, 5f);
        }
        foreach (GameSceneId tSceneId in new GameSceneId[] { GameSceneId.FeedIndoor, GameSceneId.FeedOutdoor, GameSceneId.Race, GameSceneId.Hospital, GameSceneId.Shower, GameSceneId.Store })
        {
            GameObject tBuilding = Child(tEnvironment.transform, "building_" + tSceneId);
            tBuilding.AddComponent<BoxCollider>();
            GameMainMapBuildingData tBuildingData = tBuilding.AddComponent<GameMainMapBuildingData>();
            tBuildingData.targetSceneId = tSceneId;
            tBuildingData.targetAnimation = Child(tBuilding.transform, "model").AddComponent<Animation>();
            GameObject tName = Child(tBuilding.transform, "name");
            tName.AddComponent<UITexture>();
            tName.AddComponent<GameMapBuildingNameController>().targetSceneId = tSceneId;
        }
        Resources.Register("map_environment", tEnvironment);
        tEnvironment.SetActive(true);
        tManager.mEnvironmentPrefab = tEnvironment;

        Register("scene_manager_main", tManager);
        return tManager;
    }
    // The feed scenes (home: scene_manager_feed_indoor, park: scene_manager_feed_outdoor): the UI
    // prefab and the objects of the level that Application.LoadLevel would load.
    public static T Feed<T>(string pName) where T : GameFeedSceneManagerBase
    {
        Transform tUI;
        T tManager = SceneManager<T>(pName, out tUI);
        Child(tUI, "FlyTips");
        Child(tUI, "DragTriggerTips");
        Child(tUI, "Anchor (Bottom)");
        Child(tUI, "PromptPanel", "UIPanel_FeedPrompt").AddComponent<UIPanel>();
        Child(tUI, "StrengthPopPanel", "UIPanel_FeedStrengthPop").AddComponent<UIPanel>();
        foreach (string tTag in new string[] { "Feed_PowerSlider", "Feed_FeelingSlider" })
        {
            GameObject tSlider = Child(tUI, tTag, tTag);
            tSlider.AddComponent<UIProgressBar>();
            Child(tSlider.transform, "Label").AddComponent<UILabel>();
            Child(tSlider.transform, "LightEffect");
        }
        Transform tCategory = Child(tUI, "FeedCategory").transform;
        tCategory.gameObject.AddComponent<TallenorUITransitionPlayer>();
        GameObject tPanel = Child(tCategory, "CategoryPanel", "UIPanel_FeedCategory");
        tPanel.AddComponent<UIPanel>();
        Transform tView = Child(tPanel.transform, "View").transform;
        foreach (string tPage in new string[] { "Grid_page1", "Grid_page2" })
        {
            Child(tView, tPage).AddComponent<UIGrid>();
        }
        foreach (string tArrow in new string[] { "Arrow_up", "Arrow_down" })
        {
            GameDragViewArrowButton tArrowButton = Child(tPanel.transform, tArrow).AddComponent<GameDragViewArrowButton>();
            tArrowButton.targetMoveTrans = tView;
        }
        foreach (GameButtonId tId in new GameButtonId[] { GameButtonId.Feed_Gift, GameButtonId.Scene_Fly, GameButtonId.Scene_Race })
        {
            Button<GameUISpriteIDButton>(tUI, tId).gameObject.AddComponent<TweenScale>();
        }

        GameObject tButton = new GameObject("feed_category_button");
        tButton.SetActive(false);
        tButton.AddComponent<BoxCollider>();
        tButton.AddComponent<GameUnlockItemController>();
        GameFeedDragFrameButton tDragButton = tButton.AddComponent<GameFeedDragFrameButton>();
        tDragButton.iconSprite = Child(tButton.transform, "Icon").AddComponent<UISprite>();
        tDragButton.countLabel = Child(tButton.transform, "Count").AddComponent<UILabel>();
        tDragButton.getFreeObject = Child(tButton.transform, "GetFree");
        tManager.uiCategoryButtonObjectPrefab = Asset(tButton);

        GameObject tPrompt = new GameObject("feed_prompt");
        tPrompt.SetActive(false);
        GameFeedPrompt tFeedPrompt = tPrompt.AddComponent<GameFeedPrompt>();
        tFeedPrompt.bubbleTrans = Child(tPrompt.transform, "Bubble").transform;
        tFeedPrompt.categorySprite = Child(tFeedPrompt.bubbleTrans, "Icon").AddComponent<UISprite>();
        Button<GameUISpriteIDButton>(tFeedPrompt.bubbleTrans, GameButtonId.Feed_Prompt);
        tManager.feedBubblePromptPrefab = Asset(tPrompt);

        GameObject tPop = new GameObject("strength_pop");
        tPop.SetActive(false);
        GameFeedPopEffect tPopEffect = tPop.AddComponent<GameFeedPopEffect>();
        tPopEffect.shineParticle = Child(tPop.transform, "Shine").AddComponent<ParticleSystem>();
        tPopEffect.disappearParticle = Child(tPop.transform, "Disappear").AddComponent<ParticleSystem>();
        Child(tPop.transform, "Texture").AddComponent<UITexture>();
        tManager.uiStrengthPopPrefab = Asset(tPop);
        tManager.hitGroundTipsPrefab = EffectAsset("hit_ground_tips");
        tManager.strokeHeartParticleSystemPrefab = EffectAsset("stroke_hearts");
        tManager.strokeFingerParticleSystemprefab = EffectAsset("stroke_finger");
        GameObject tFullEffect = new GameObject("full_strength_effect");
        tFullEffect.SetActive(false);
        tFullEffect.AddComponent<ParticleSystem>();
        tManager.fullStrengthEffectPrefab = Asset(tFullEffect);
        tManager.uiPopEffectTexture = Resources.Load("feed_pop_rainbow", typeof(Texture)) as Texture;
        tManager.feedPopData = new GameFeedPopData();
        return tManager;
    }

    // an Inspector prefab: an asset that scenes instantiate
    public static GameObject Asset(GameObject pPrefab)
    {
        Resources.Register(pPrefab.name, pPrefab);
        pPrefab.SetActive(true);
        return pPrefab;
    }

    // The pony model's head bones, its voice and its clips: every animation the feed scenes play on it, two seconds each.
    public static void FeedPonyClips()
    {
        Transform tPony = GameMainController.SharedController.SceneCharacterTrans;
        tPony.gameObject.AddComponent<AudioSource>();
        Child(Child(tPony, "Horse001Scull").transform, "Horse001Jaw");
        Animation tAnimation = tPony.GetComponent<Animation>();
        System.Collections.Generic.List<string> tNames = new System.Collections.Generic.List<string> { "idle", "idle_look_around", "idle_swish_tail", "eat_food", "eat_ground", "open_gift", "dress_04", "toscreen" };
        foreach (System.Reflection.FieldInfo tField in typeof(GameData).GetFields())
        {
            if (tField.FieldType == typeof(TallenorRoleIdleAnimData))
            {
                tNames.Add(((TallenorRoleIdleAnimData)tField.GetValue(GameData.SharedData)).AnimName);
            }
        }
        foreach (string tName in tNames)
        {
            AnimationClip tClip = new AnimationClip();
            tClip.length = 2f;
            tAnimation.AddClip(tClip, tName);
        }
    }

    // The Resources prefabs of the items a feed scene brings in (foods, the gift box, toys), each with its clips.
    public static void FeedItems(params GameFeedCategory[] pCategorys)
    {
        foreach (GameFeedCategory tCategory in pCategorys)
        {
            string tName = GameData.SharedData.GetInteractionPrefabName(tCategory);
            GameObject tItem = new GameObject(tName);
            tItem.SetActive(false);
            tItem.AddComponent<BoxCollider>();
            tItem.AddComponent<AudioSource>();
            Animation tAnimation = tItem.AddComponent<Animation>();
            foreach (string tClip in new string[] { tName + "_01", tName + "_02" })
            {
                tAnimation.AddClip(new AnimationClip(), tClip);
            }
            Asset(tItem);
        }
    }

    // The mini store popup (common_mini_store) with its buy and close buttons.
    public static GameMiniStoreManager FeedMiniStore()
    {
        GameObject tStore = new GameObject("common_mini_store");
        tStore.SetActive(false);
        Button<GameUISpriteIDButton>(tStore.transform, GameButtonId.Store_Preview_Buy);
        Button<GameUISpriteIDButton>(tStore.transform, GameButtonId.Store_Close);
        GameMiniStoreManager tManager = tStore.AddComponent<GameMiniStoreManager>();
        Asset(tStore);
        return tManager;
    }

    // The "power is full / low" tip (PonyPwerLessTip): a go button and its close button.
    public static GamePowerLessTipController FeedPowerLessTip()
    {
        GameObject tTip = new GameObject("PonyPwerLessTip");
        tTip.SetActive(false);
        GameObject tGo = Child(tTip.transform, "Go");
        tGo.AddComponent<BoxCollider>();
        GamePowerLessTipController tController = tGo.AddComponent<GamePowerLessTipController>();
        tController.targetParentObj = tTip;
        tController.targetBrotherBotton = Child(tTip.transform, "Close");
        tController.targetBrotherBotton.AddComponent<BoxCollider>();
        tController.targetTipTexture = Child(tTip.transform, "Picture").AddComponent<UITexture>();
        tController.targetTipLabel = Child(tTip.transform, "Tip").AddComponent<UILabel>();
        tController.targetButtonLabel = Child(tGo.transform, "Label").AddComponent<UILabel>();
        Asset(tTip);
        return tController;
    }

    // The home: scene_manager_feed_indoor with its gift effects, the level's objects and the foods.
    public static GameFeedIndoorSceneManager FeedIndoor()
    {
        GameFeedIndoorSceneManager tManager = Feed<GameFeedIndoorSceneManager>("scene_manager_feed_indoor");
        GameObject tOpenGift = new GameObject("open_gift_effect");
        tOpenGift.SetActive(false);
        tManager.openGiftEffectPrefab = Asset(tOpenGift);
        GameObject tGift = new GameObject("ui_gift_effect");
        tGift.SetActive(false);
        GameFeedGiftEffect tGiftEffect = tGift.AddComponent<GameFeedGiftEffect>();
        tGiftEffect.giftIconTrans = Child(tGift.transform, "Icon").AddComponent<UITexture>().transform;
        tGiftEffect.giftNumberTrans = Child(tGift.transform, "Number").AddComponent<UISprite>().transform;
        tGiftEffect.background1Trans = Child(tGift.transform, "Background1").transform;
        tGiftEffect.background2Trans = Child(tGift.transform, "Background2").transform;
        tGiftEffect.mGrayBgObj = Child(tGift.transform, "GrayBackground");
        tManager.uiGiftEffectPrefab = Asset(tGift);
        Register("scene_manager_feed_indoor", tManager);
        FeedIndoorLevel();
        FeedItems(GameFeedCategory.Carrot, GameFeedCategory.Grape, GameFeedCategory.Grass, GameFeedCategory.Icecream,
                  GameFeedCategory.Water, GameFeedCategory.Lemon, GameFeedCategory.Lolly, GameFeedCategory.Gift);
        return tManager;
    }

    // The park: scene_manager_feed_outdoor showing the toys, its ride effects, the level's objects and the toys.
    public static GameFeedOutdoorSceneManager FeedOutdoor()
    {
        GameFeedOutdoorSceneManager tManager = Feed<GameFeedOutdoorSceneManager>("scene_manager_feed_outdoor");
        tManager.feedMainCategory = GameFeedMainCategory.Toy;
        tManager.kissFaceObjectPrefab = EffectAsset("kiss_face");
        tManager.playBallonEffectPrefab = EffectAsset("play_balloon_effect");
        tManager.flyGiftObjectPrefab = EffectAsset("fly_gift");
        tManager.flyCharacterParticleSystemPrefab = EffectAsset("fly_particles");
        tManager.flySpeedLinePrefab = EffectAsset("fly_speed_line");
        tManager.flySpeedLinePrefab.AddComponent<GameRaceSpeedLineController>();
        GameObject tGift = new GameObject("ui_fly_gift_effect");
        tGift.SetActive(false);
        GameFeedGiftEffect tGiftEffect = tGift.AddComponent<GameFeedGiftEffect>();
        tGiftEffect.giftIconTrans = Child(tGift.transform, "Icon").AddComponent<UITexture>().transform;
        tGiftEffect.giftNumberTrans = Child(tGift.transform, "Number").AddComponent<UISprite>().transform;
        tGiftEffect.background1Trans = Child(tGift.transform, "Background1").transform;
        tGiftEffect.background2Trans = Child(tGift.transform, "Background2").transform;
        tGiftEffect.mGrayBgObj = Child(tGift.transform, "GrayBackground");
        tGiftEffect.autoDisappear = true;
        tManager.uiGiftEffectPrefab = Asset(tGift);
        Register("scene_manager_feed_outdoor", tManager);
        FeedItems(GameFeedCategory.Kiss, GameFeedCategory.Heart, GameFeedCategory.Balloon, GameFeedCategory.Nozzle,
                  GameFeedCategory.Toyball, GameFeedCategory.Radio);
        GameObject tBalloon = Child(((GameObject)Resources.Load(GameData.SharedData.GetInteractionPrefabName(GameFeedCategory.Balloon))).transform, "balloon", "Feed_Balloon");
        tBalloon.AddComponent<BoxCollider>();
        tBalloon.AddComponent<AudioSource>();
        Clips(tBalloon.AddComponent<Animation>(), "balloon_bomb");
        return tManager;
    }

    // The objects of the park level: the lawn and the ride's camera path, route, balloon and gift box.
    public static Transform FeedOutdoorLevel()
    {
        Transform tRoot = Child(null, "feed_outdoor", "Feed_Scene_Root").transform;
        Child(tRoot, "feed_floor").AddComponent<BoxCollider>().size = new Vector3(20f, 0.1f, 20f);
        Child(tRoot, "Bound", "Feed_Bound").transform.position = new Vector3(0f, 0f, 3f);
        Child(Child(tRoot, "StrokeArea").transform, "Body").AddComponent<BoxCollider>();
        Transform tCameraParent = Child(tRoot, "camera_move_parent_001").transform;
        Clips(tCameraParent.gameObject.AddComponent<Animation>(), "home_camera_001_01", "home_camera_001_02", "home_camera_001_03", "home_camera_001_04");
        Child(tCameraParent, "camera_move_path_001").transform.localPosition = new Vector3(0f, 2f, 5f);
        Child(tCameraParent, "camera_move_focus_001");
        Transform tRoute = Child(tRoot, "play_route_002").transform;
        Clips(tRoute.gameObject.AddComponent<Animation>(), "play_route_002");
        Child(tRoute, "play_route_001");
        Clips(Child(tRoot, "play_balloon_003").AddComponent<Animation>(), "play_balloon_003");
        Child(tRoot, "home_box_004");
        return tRoot;
    }

    private static GameObject EffectAsset(string pName)
    {
        GameObject tEffect = new GameObject(pName);
        tEffect.SetActive(false);
        tEffect.AddComponent<ParticleSystem>();
        return Asset(tEffect);
    }

    private static void Clips(Animation pAnimation, params string[] pNames)
    {
        foreach (string tName in pNames)
        {
            AnimationClip tClip = new AnimationClip();
            tClip.name = tName;
            tClip.length = 1f;
            pAnimation.AddClip(tClip, tName);
        }
        pAnimation.clip = pAnimation.GetClip(pNames[0]);
    }

    // The objects of the home level: the room, its bed, food target and sleep place.
    public static Transform FeedIndoorLevel()
    {
        Transform tRoot = Child(null, "feed_indoor", "Feed_Scene_Root").transform;
        Child(tRoot, "HomePrefab");
        Child(tRoot, "Bound", "Feed_Bound").transform.position = new Vector3(0f, 0f, 3f);
        Child(tRoot, "feed_floor").AddComponent<BoxCollider>().size = new Vector3(20f, 0.1f, 20f);
        GameObject tCupboard = Child(tRoot, "indoor_cupboard_001");
        tCupboard.transform.position = new Vector3(1.5f, 1f, 0f);
        tCupboard.AddComponent<BoxCollider>();
        GameIndoorSceneItemData tCupboardData = tCupboard.AddComponent<GameIndoorSceneItemData>();
        tCupboardData.animOpenName = "indoor_cupboard_001_open";
        tCupboardData.animCloseName = "indoor_cupboard_001_close";
        Clips(tCupboard.AddComponent<Animation>(), tCupboardData.animOpenName, tCupboardData.animCloseName);
        Child(tRoot, "FoodTarget", "FeedIndoor_FoodTarget").transform.position = new Vector3(0.5f, 0f, 1f);
        GameObject tBed = Child(tRoot, "indoor_bed_001", "FeedIndoor_Bed");
        tBed.transform.position = new Vector3(-1.5f, 0.5f, 1f);
        tBed.AddComponent<BoxCollider>();
        tBed.AddComponent<Animation>();
        GameObject tSleepTips = Child(tRoot, "FeedSleepTips");
        tSleepTips.AddComponent<BoxCollider>();
        tSleepTips.AddComponent<GameSleepTipsController>();
        Child(tRoot, "SleepOrigin").transform.position = new Vector3(-2f, 0f, 1f);
        Child(Child(tRoot, "StrokeArea").transform, "Body").AddComponent<BoxCollider>().transform.localPosition = new Vector3(0f, 1f, 0f);
        return tRoot;
    }
}
