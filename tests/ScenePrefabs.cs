using System.Linq;
using UnityEngine;
using TallenorCommon.GlobalCommon;

// Builds, as a Unity scene or prefab would hold them, the objects the scene managers look up,
// and registers them under the Resources names the game loads.
public static class ScenePrefabs
{
    public static GameObject Child(Transform pParent, string pName, string pTag = null)
    {
        return StartupScene.NewObject(pName, pTag, pParent);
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
        GameUISwitchSpriteIDButton tMusic = Button<GameUISwitchSpriteIDButton>(tUI, GameButtonId.Common_Music);
        tMusic.onSpriteName = "music_on";
        tMusic.offSpriteName = "music_off";
        Button<GameUISpriteIDButton>(tUI, GameButtonId.Main_Start).gameObject.AddComponent<TallenorUITransitionPlayer>();
        Button<GameUISpriteIDButton>(tUI, GameButtonId.Main_ForParents);
        Button<GameUISpriteIDButton>(tUI, GameButtonId.Main_TermsOfuse);
        Transform tInvitationUI = Child(Child(tUI, "InvitationPanel").transform, "TextureInvitation").transform;
        Button<GameUISpriteIDButton>(tInvitationUI, GameButtonId.Race_Continue);
        Button<GameUISpriteIDButton>(tInvitationUI, GameButtonId.Race_Back);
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
        foreach (GameSceneId tSceneId in new GameSceneId[] { GameSceneId.Dressup, GameSceneId.FeedIndoor, GameSceneId.FeedOutdoor, GameSceneId.Race, GameSceneId.Hospital, GameSceneId.Shower, GameSceneId.Store })
        {
            GameObject tBuilding = Child(tEnvironment.transform, "building_" + tSceneId);
            tBuilding.transform.localPosition = new Vector3(((int)tSceneId - 6) * 1.2f, 0f, 0f);
            tBuilding.AddComponent<BoxCollider>();
            GameMainMapBuildingData tBuildingData = tBuilding.AddComponent<GameMainMapBuildingData>();
            tBuildingData.targetSceneId = tSceneId;
            tBuildingData.targetAnimation = Child(tBuilding.transform, "model").AddComponent<Animation>();
            tBuildingData.targetAnimation.clip = new AnimationClip { name = "gate_open", length = 1f };
            GameObject tName = Child(tBuilding.transform, "name");
            tName.AddComponent<UITexture>();
            tName.AddComponent<GameMapBuildingNameController>().targetSceneId = tSceneId;
            tName.GetComponent<GameMapBuildingNameController>().targetUnLockedColor = Color.white;
            tName.GetComponent<GameMapBuildingNameController>().targetLockedColor = Color.gray;
        }
        GameObject tGift = Child(tEnvironment.transform, "map_gift");
        tGift.AddComponent<Animation>().clip = new AnimationClip { name = "gift_jump", length = 0.5f };
        tGift.AddComponent<GameMapGiftController>();
        Resources.Register("map_environment", tEnvironment);
        tEnvironment.SetActive(true);
        tManager.mEnvironmentPrefab = tEnvironment;

        Register("scene_manager_main", tManager);

        GameObject tInvitationCard = new GameObject("InvatationPrefab");
        tInvitationCard.SetActive(false);
        Child(tInvitationCard.transform, "Label_Invitation_Time").AddComponent<UILabel>();
        Resources.Register("InvatationPrefab", tInvitationCard);
        tInvitationCard.SetActive(true);
        Register("PonyPwerLessTip", PowerLessTip());
        Register("common_retaus", Retaus());
        return tManager;
    }
    // The shower: scene_manager_shower with its UI (under its own UI camera, one unit a pixel, away from the pony), the
    // objects of the "Shower" level (bubbles, particles, leaves and hairs on the pony's left side,
    // the side the shower camera sees) and the pony model's body, bones and clips.
    public static GameShowerSceneManager Shower()
    {
        Transform tUI;
        GameShowerSceneManager tManager = SceneManager<GameShowerSceneManager>("scene_manager_shower", out tUI);
        tManager.stainMaterialResName = new Material();
        tManager.waterMaterialResName = new Material();
        tManager.towelMaterialResName = new Material();
        tManager.faceMatertialResName = new Material();
        tManager.mFireWorkPrefab = ShowerAsset("shower_firework");
        tManager.mCongratulationPrefab = ShowerAsset("shower_congratulation");
        GameObject tGift = ShowerAsset("shower_gift_effect");
        GameFeedGiftEffect tGiftEffect = tGift.AddComponent<GameFeedGiftEffect>();
        tGiftEffect.giftIconTrans = Child(tGift.transform, "icon").AddComponent<UITexture>().transform;
        tGiftEffect.background1Trans = Child(tGift.transform, "bg1").transform;
        tGiftEffect.background2Trans = Child(tGift.transform, "bg2").transform;
        tGiftEffect.giftNumberTrans = Child(tGift.transform, "number").AddComponent<UISprite>().transform;
        tGiftEffect.mGrayBgObj = Child(tGift.transform, "gray");
        tGiftEffect.autoDisappear = true;
        tManager.mGetGiftPrefab = tGift;

        Camera tUICamera = tUI.gameObject.AddComponent<Camera>();
        tUICamera.orthographic = true;
        tUICamera.orthographicSize = 360f;
        tUI.gameObject.AddComponent<UICamera>();
        UIAtlas tAtlas = Child(tManager.transform, "atlas").AddComponent<UIAtlas>();
        tAtlas.spriteMaterial = new Material();
        tAtlas.spriteMaterial.mainTexture = new Texture2D(4, 4);
        tUI.gameObject.AddComponent<UISprite>().atlas = tAtlas;
        GameObject tCheckList = Child(tUI, "SpriteCheckList");
        tCheckList.AddComponent<UISprite>().atlas = tAtlas;
        tCheckList.AddComponent<Animation>();
        tCheckList.AddComponent<BoxCollider>();
        tCheckList.transform.localPosition = new Vector3(560f, 300f, 0f);
        float tX = -600f;
        foreach (GameButtonId tId in new GameButtonId[] { GameButtonId.Race_Next, GameButtonId.Race_Continue, GameButtonId.Race_Back, GameButtonId.Hospital_CloseCheckList })
        {
            Button<GameUISpriteIDButton>(tUI, tId).transform.localPosition = new Vector3(tX += 100f, 300f, 0f);
        }
        GameHospitalTipData tTip = Child(tUI, "DragToolTip").AddComponent<GameHospitalTipData>();
        tTip.targetTipObjs = new GameObject[] { Child(tTip.transform, "TipArrow") };
        tTip.targetTipObjs[0].SetActive(false);
        GameShowerCureListData tList = Child(tUI, "CureList").AddComponent<GameShowerCureListData>();
        tList.targetProgressSlider = Child(tList.transform, "Slider").AddComponent<UISlider>();
        tList.targetProgressLabel = Child(tList.transform, "Label").AddComponent<UILabel>();
        tList.grayBgObj = Child(tList.transform, "GrayBg");
        tList.targetListParentObj = Child(tList.transform, "List");
        Transform tItems = tList.targetListParentObj.transform;
        tList.combFinishObj = Child(tItems, "comb");
        tList.shampooFinishObj = Child(tItems, "shampoo");
        tList.nozzleFinishObj = Child(tItems, "nozzle");
        tList.towelFinishObj = Child(tItems, "towel");
        tList.blowerFinishObj = Child(tItems, "blower");
        tList.brushFinishObj = Child(tItems, "brush");
        tList.flourFinishObj = Child(tItems, "flour");
        tList.perfumeFinishObj = Child(tItems, "perfume");
        foreach (Transform tItem in tItems)
        {
            tItem.gameObject.SetActive(false);
        }
        GameObject tTools = Child(tUI, "ToolPages");
        GameScrollViewArrawController tArrow = Child(tUI, "Arrow").AddComponent<GameScrollViewArrawController>();
        tArrow.targetMoveTrans = tTools.transform;
        foreach (string tName in new string[] { "CompleteParticleParent", "ShowerSingleCompleteParents" })
        {
            Child(Child(tUI, tName).transform, "particle").AddComponent<ParticleSystem>();
        }
        Child(Child(tUI, "FillParent").transform, "SpriteFillCircle").AddComponent<UISprite>();
        Child(tUI, "Showr_Sprite_ToolShield");
        Child(tUI, "RightParent");
        Child(tUI, "Center");
        Child(tUI, "Top");
        Child(tUI, "Bottom");
        Transform tTips = Child(tUI, "HairOrLeafTipParent").transform;
        for (int i = 0; i < 20; i++)
        {
            Child(tTips, "tip").AddComponent<UISprite>();
        }
        int tIndex = 0;
        foreach (ShowerToolType tType in System.Enum.GetValues(typeof(ShowerToolType)))
        {
            if (tType == ShowerToolType.None)
            {
                continue;
            }
            GameObject tToolObject = Child(tTools.transform, tType.ToString());
            tToolObject.transform.localPosition = new Vector3(-560f, 300f - 80f * tIndex++, 0f);
            tToolObject.AddComponent<UISprite>();
            tToolObject.AddComponent<BoxCollider>();
            tToolObject.AddComponent<GameHospitalChangeUIDepth>().targetUIWidgets = new UIWidget[0];
            GameShowerToolController tTool = tToolObject.AddComponent<GameShowerToolController>();
            tTool.selfToolType = tType;
            tTool.onNormalScale = tTool.onDragedScale = Vector3.one;
            tTool.targetChildSprite = Child(tToolObject.transform, "icon").AddComponent<UISprite>();
            tTool.onDragedSpriteName = string.Empty;
            Child(tToolObject.transform, "effect").AddComponent<ParticleSystem>();
            Child(tToolObject.transform, "shrink").AddComponent<UIPlayTween>();
        }
        tUI.localPosition = new Vector3(0f, 0f, 5000f);
        Register("scene_manager_shower", tManager);

        // the level
        GameObject tBubble = ShowerAsset("shower_bubble");
        tBubble.layer = 13;
        tBubble.AddComponent<BoxCollider>();
        tBubble.AddComponent<GameObjectLookAtMainCamera>().selfExplosionPrefab = Child(tBubble.transform, "explosion");
        tBubble.GetComponent<GameObjectLookAtMainCamera>().selfExplosionPrefab.AddComponent<ParticleSystem>();
        GameBubbleEmitController tEmitter = Child(null, "BubbleEmitter").AddComponent<GameBubbleEmitController>();
        tEmitter.targetBubblePrefab = tBubble;
        tEmitter.targetCreatArea = new Vector4(-1.6f, -1.3f, 0.7f, 0.9f);
        Child(null, "ShapooParticlePrefab").AddComponent<ParticleSystem>();
        Child(Child(null, "WaterEffectParent").transform, "water").AddComponent<ParticleSystem>();
        Child(null, "FinishedParticle").AddComponent<ParticleSystem>();
        Child(null, "PonyHeadShield");
        Child(null, "Leaf_Parent_Head");
        Transform[] tLeafParents = { Child(null, "Leaf_Parent_Ribcage").transform, Child(null, "Leaf_Parent_Pelvis").transform };
        Transform[] tHairParents = { Child(null, "Hair_Ribcage_Parent").transform, Child(null, "Hair_Pelvis_Parent").transform };
        for (int i = 0; i < 11; i++)
        {
            ShowerPart(tLeafParents[i % 2], "leaf", ShowerColliderType.LeafType, new Vector3(-0.6f, 0.1f + 0.1f * (i / 4), 0.1f + 0.1f * (i % 4)));
        }
        for (int i = 0; i < 9; i++)
        {
            ShowerPart(tHairParents[i % 2], "hair", ShowerColliderType.Hair, new Vector3(-0.6f, 0.1f + 0.1f * (i / 3), -0.1f - 0.1f * (i % 3))).AddComponent<MeshRenderer>();
        }

        // the pony model: its body, bones and clips
        GameObject tPony = GameMainController.SharedController.SceneCharacterTrans.gameObject;
        GameObject tBody = Child(tPony.transform, "pony_body");
        tBody.transform.localPosition = Vector3.zero;
        tBody.AddComponent<SkinnedMeshRenderer>().material.mainTexture = new Texture2D(4, 4);
        Transform tBone = Child(tPony.transform, "Bip001").transform;
        foreach (string tName in new string[] { "Horse001Pelvis", "Horse001Ribcage", "Horse001Scull" })
        {
            tBone = Child(tBone, tName).transform;
        }
        Animation tAnimation = tPony.GetComponent<Animation>();
        foreach (string tName in new string[] { "idle", "race_win", "dress_02", "dress_03", "dress_04", "shower_start_first", "shower_update_first", "shower_end_first",
            "shower_start_second", "shower_update_second", "shower_end_second", "shower_blower", "shower_shake_water", "shower_single_complete", "shower_single_complete_once" })
        {
            AnimationClip tClip = new AnimationClip();
            tClip.name = tName;
            tClip.length = 1f;
            tAnimation.AddClip(tClip, tName);
        }
        foreach (string tName in new string[] { "shower_firework", "shower_congratulation", "shower_gift_effect", "shower_bubble" })
        {
            Register(tName, ((GameObject)Resources.Load(tName)).transform);
        }
        return tManager;
    }

    // an inactive prefab, registered as an asset
    private static GameObject ShowerAsset(string pName)
    {
        GameObject tAsset = new GameObject(pName);
        tAsset.SetActive(false);
        Resources.Register(pName, tAsset);
        return tAsset;
    }

    private static GameObject ShowerPart(Transform pParent, string pName, ShowerColliderType pType, Vector3 pPosition)
    {
        GameObject tPart = Child(pParent, pName);
        tPart.transform.position = pPosition;
        tPart.AddComponent<BoxCollider>().size = Vector3.one * 0.06f;
        tPart.AddComponent<GameShowerColliderData>().selfShowerColliderType = pType;
        return tPart;
    }

    // A bare store, scene_manager_store with only what its InitUI looks up (the product grids) and the given buttons:
    // the smallest scene to switch to.
    public static GameStoreSceneManager SwitchStore(params GameButtonId[] pButtonIds)
    {
        Transform tUI;
        GameStoreSceneManager tManager = SceneManager<GameStoreSceneManager>("scene_manager_store", out tUI);
        foreach (string tName in new string[] { "Grid_SmallMiddle", "Grid_SmallUp", "Grid_SmallDown" })
        {
            Child(tUI, tName).AddComponent<UIGrid>();
        }
        foreach (GameButtonId tId in pButtonIds)
        {
            Button<GameUISpriteIDButton>(tUI, tId);
        }
        Register("scene_manager_store", tManager);
        return tManager;
    }

    // The animated scene transition "UI Root (2D) - Transition" (played on screens above 1280): its in, idle and
    // out clips, a sprite, a texture and the progress label and slider.
    public static GameObject Transition()
    {
        GameObject tRoot = new GameObject("UI Root (2D) - Transition");
        tRoot.SetActive(false);
        Animation tAnimation = Child(tRoot.transform, "Curtain").AddComponent<Animation>();
        foreach (string tClip in new string[] { "in", "idle", "out" })
        {
            tAnimation.AddClip(new AnimationClip { name = tClip, length = 0.5f }, tClip);
        }
        Child(tRoot.transform, "Sprite").AddComponent<UISprite>();
        Child(tRoot.transform, "Texture").AddComponent<UITexture>();
        Child(tRoot.transform, "Label_Progress").AddComponent<UILabel>();
        Child(tRoot.transform, "Slider_Progress").AddComponent<UISlider>().value = 0f;
        Resources.Register(tRoot.name, tRoot);
        tRoot.SetActive(true);
        return tRoot;
    }

    // An inactive prefab root; call Register when it is filled.
    public static GameObject Prefab(string pName)
    {
        GameObject tRoot = new GameObject(pName);
        tRoot.SetActive(false);
        return tRoot;
    }

    // The store: scene_manager_store with its buttons, the remove-ads product button, the three
    // product grids, the three item prefabs and the purchase popup prefab.
    public static GameStoreSceneManager Store()
    {
        Transform tUI;
        GameStoreSceneManager tManager = SceneManager<GameStoreSceneManager>("scene_manager_store", out tUI);
        tManager.uiDressStoreUIAtlasResourceName = "store_atlas";
        foreach (GameButtonId tId in new GameButtonId[] { GameButtonId.Common_Back, GameButtonId.Common_Map, GameButtonId.Store_Restore, GameButtonId.Store_GodMode })
        {
            Button<GameUISpriteIDButton>(tUI, tId);
        }
        Button<GameUIStoreProductSpriteButton>(tUI, GameButtonId.Store_RemoveAds);
        foreach (string tName in new string[] { "Grid_SmallMiddle", "Grid_SmallUp", "Grid_SmallDown" })
        {
            Child(tUI, tName).AddComponent<UIGrid>();
        }
        GameObject[] tItems = new GameObject[3];
        string[] tItemNames = { "store_item_big", "store_item_medium", "store_item_small" };
        for (int i = 0; i < tItems.Length; i++)
        {
            tItems[i] = Prefab(tItemNames[i]);
            tItems[i].AddComponent<UISprite>();
            Child(tItems[i].transform, "Label").AddComponent<UILabel>();
            tItems[i].AddComponent<BoxCollider>();
            tItems[i].AddComponent<GameUIStoreProductSpriteButton>();
            Register(tItemNames[i], tItems[i].transform);
        }
        tManager.uiDressStoreProductBigItemObjectPrefab = tItems[0];
        tManager.uiDressStoreProductMediumItemObjectPrefab = tItems[1];
        tManager.uiDressStoreProductSmallItemObjectPrefab = tItems[2];

        GameObject tPurchase = Prefab("store_product_purchase");
        tPurchase.AddComponent<GameStoreProductPurchase>();
        Button<GameUISpriteIDButton>(tPurchase.transform, GameButtonId.Store_Preview_Buy);
        Button<GameUISpriteIDButton>(tPurchase.transform, GameButtonId.Store_Close);
        Register("store_product_purchase", tPurchase.transform);
        tManager.storeProductPurchaseObjectPrefab = tPurchase;

        Register("scene_manager_store", tManager);
        return tManager;
    }

    // The lock mask of a locked scene (common_scene_lock_mask, with its mask UI prefab) and the
    // one-product mini store (common_mini_store).
    public static void LockMaskAndMiniStore()
    {
        GameObject tMaskUI = Prefab("scene_lock_mask_ui");
        foreach (GameButtonId tId in new GameButtonId[] { GameButtonId.Common_Map, GameButtonId.SceneLock_UnLock, GameButtonId.SceneLock_LeftTime })
        {
            Button<GameUISpriteIDButton>(tMaskUI.transform, tId);
        }
        Register("scene_lock_mask_ui", tMaskUI.transform);
        GameObject tMask = Prefab("common_scene_lock_mask");
        tMask.AddComponent<GameSceneLockMask>().lockMaskObjectPrefab = tMaskUI;
        Register("common_scene_lock_mask", tMask.transform);

        GameObject tMiniStore = Prefab("common_mini_store");
        tMiniStore.AddComponent<GameMiniStoreManager>();
        foreach (GameButtonId tId in new GameButtonId[] { GameButtonId.Store_Preview_Buy, GameButtonId.Store_Shop, GameButtonId.Store_Close })
        {
            Button<GameUISpriteIDButton>(tMiniStore.transform, tId);
        }
        Register("common_mini_store", tMiniStore.transform);
    }

    // The least of the clinic (scene_manager_hospital) that runs it to play, where a locked clinic
    // shows its lock mask: the named UI parts and level objects its InitUI and prepare flow look up,
    // and the three splice-bone prefabs.
    public static GameHospitalSceneManager HospitalForLock()
    {
        Transform tUI;
        GameHospitalSceneManager tManager = SceneManager<GameHospitalSceneManager>("scene_manager_hospital", out tUI);
        GameObject tAtlas = Prefab("hospital_atlas");
        tAtlas.AddComponent<UIAtlas>().spriteMaterial = new Material();
        Register("hospital_atlas", tAtlas.transform);
        Button<GameUISpriteIDButton>(tUI, GameButtonId.Common_Map).GetComponent<UISprite>().atlas = tAtlas.GetComponent<UIAtlas>();
        Child(tUI, "SpriteCheckList").AddComponent<UISprite>().atlas = tAtlas.GetComponent<UIAtlas>();
        Child(tUI, "ShieldMenus").AddComponent<BoxCollider>();
        foreach (string tName in new string[] { "TopRight", "SmallCompleteParticles", "BigCompleteParticles", "SpliceBoneParticle", "Sprite_Tray", "Center" })
        {
            Child(tUI, tName);
        }
        tManager.spliceBoneResName = new string[3];
        for (int i = 0; i < 3; i++)
        {
            Child(tUI, "SpriteShiledBone_" + i);
            Child(tUI, "XRayCollider" + i);
            tManager.spliceBoneResName[i] = "hospital_splice_bone_" + i;
            Register(tManager.spliceBoneResName[i], Prefab(tManager.spliceBoneResName[i]).transform);
        }
        Register("scene_manager_hospital", tManager);
        return tManager;
    }

    // The power-less tip (PonyPwerLessTip): a picture, a text, the "go" button and its close sibling.
    public static GamePowerLessTipController PowerLessTip()
    {
        GameObject tRoot = new GameObject("PonyPwerLessTip");
        tRoot.SetActive(false);
        GameObject tClose = Child(tRoot.transform, "Button_Close");
        tClose.AddComponent<BoxCollider>();
        tClose.AddComponent<UIPlaySound>();
        GameObject tHome = Child(tRoot.transform, "Button_Home");
        tHome.AddComponent<BoxCollider>();
        tHome.AddComponent<UIPlaySound>();
        GamePowerLessTipController tTip = tHome.AddComponent<GamePowerLessTipController>();
        tTip.targetParentObj = tRoot;
        tTip.targetBrotherBotton = tClose;
        tTip.targetTipTexture = Child(tRoot.transform, "Texture_Tip").AddComponent<UITexture>();
        tTip.targetTipLabel = Child(tRoot.transform, "Label_Tip").AddComponent<UILabel>();
        tTip.targetButtonLabel = Child(tHome.transform, "Label").AddComponent<UILabel>();
        return tTip;
    }

    // The rate-us popup (common_retaus) with its rate and close buttons.
    public static GameRetaus Retaus()
    {
        GameObject tRoot = new GameObject("common_retaus");
        tRoot.SetActive(false);
        Button<GameUISpriteIDButton>(tRoot.transform, GameButtonId.Gutaus_GoGutaus);
        Button<GameUISpriteIDButton>(tRoot.transform, GameButtonId.Gutaus_Close);
        return tRoot.AddComponent<GameRetaus>();
    }

    // An inactive prefab registered under pName; returns it active (as an asset).
    private static GameObject Asset(string pName, System.Action<GameObject> pFill)
    {
        GameObject tObject = new GameObject(pName);
        tObject.SetActive(false);
        pFill(tObject);
        Resources.Register(pName, tObject);
        tObject.SetActive(true);
        return tObject;
    }

    private static void RaceClips(Animation pAnimation)
    {
        foreach (string tClip in new string[] { "idle", "fly_glide", "race_run", "race_jump", "race_crouch", "race_win", "race_lose", "race_collide", "dress_01", "dress_04" })
        {
            pAnimation.AddClip(new AnimationClip { length = 1f }, tClip);
        }
    }

    // A track object (coin, vine or prop) that reports pType when run into.
    private static GameObject RaceTrackObject(Transform pParent, string pName, GameObstacleType pType)
    {
        GameObject tObject = Child(pParent, pName);
        tObject.AddComponent<BoxCollider>().isTrigger = true;
        tObject.AddComponent<GameRaceObstacleData>();
        tObject.AddComponent<GameSceneContentInteractionDatas>().obstacleType = pType;
        return tObject;
    }

    // scene_manager_race with its UI and, as the level "Race" holds them, the track, effects and
    // tutorial tips; the pony gets its race clips and its shadow.
    public static GameRaceSceneManager Race()
    {
        Transform tUI;
        GameRaceSceneManager tManager = SceneManager<GameRaceSceneManager>("scene_manager_race", out tUI);
        foreach (GameButtonId tId in new GameButtonId[] { GameButtonId.Common_Back, GameButtonId.Race_Pause, GameButtonId.Race_Faster, GameButtonId.Race_Jump, GameButtonId.Race_ChangeCamera })
        {
            Button<GameUISpriteIDButton>(tUI, tId);
        }
        UIAtlas tAtlas = new GameObject("atlas").AddComponent<UIAtlas>();
        tAtlas.spriteMaterial = new Material();
        Child(tUI, "Particle_star_003").AddComponent<ParticleSystem>();
        Child(tUI, "TimeCutUI").AddComponent<UIPlayTween>();
        Child(tUI, "TipUI");
        foreach (string tName in new string[] { "Sprite_pony", "Sprite_other_0", "Sprite_other_1", "Top", "Bottom" })
        {
            Child(tUI, tName);
        }
        GameObject tGold = Child(tUI, "Gold");
        tGold.AddComponent<UIPlayTween>();
        Child(tGold.transform, "Label - Gold").AddComponent<UILabel>();
        Child(tUI, "PlayTween - CountDown").AddComponent<UIPlayTween>();
        Child(tUI, "Label - CountDown").AddComponent<UISprite>().atlas = tAtlas;
        Child(tUI, "Label - Rank").AddComponent<UISprite>();
        Child(tUI, "Sprite - GrayBg - State").AddComponent<UISprite>().atlas = tAtlas;
        GameUIEffectController tEffect = Child(tUI, "GiftEffect").AddComponent<GameUIEffectController>();
        tEffect.targetObj = tEffect.gameObject;
        tEffect.rightLimitX = tEffect.downLimitY = 10f;
        Transform tState = Child(tUI, "StateUI").transform;
        foreach (string tName in new string[] { "Label - TotalScore", "Label - TotalGold", "Label - TotalTime" })
        {
            Child(tState, tName).AddComponent<UILabel>();
        }
        Child(tState, "Sprite - Factor");
        Child(tState, "Sprite - FinalRank").AddComponent<UISprite>();
        Button<GameUISpriteIDButton>(tState, GameButtonId.Race_Next).name = "UI - Sprite Button - Next";
        Button<GameUISpriteIDButton>(tState, GameButtonId.Hospital_CloseCheckList).name = "UI - Sprite Button - Close";
        Transform tSystem = Child(tUI, "SystemUI").transform;
        foreach (GameButtonId tId in new GameButtonId[] { GameButtonId.Race_Continue, GameButtonId.Race_Restart, GameButtonId.Race_Back })
        {
            Button<GameUISpriteIDButton>(tSystem, tId);
        }
        foreach (System.Reflection.FieldInfo tClipField in typeof(GameRaceSceneManager).GetFields().Where(f => f.FieldType == typeof(AudioClip)))
        {
            tClipField.SetValue(tManager, new AudioClip { length = 1f });
        }
        tManager.mDollPrefab = Asset("race_doll", d => { RaceClips(d.AddComponent<Animation>()); Child(d.transform, "shadow").AddComponent<TallenorSceneObjectShadow>(); });
        tManager.mFireWorkPrefab = Asset("race_firework", d => { });
        tManager.mCongratulationPrefab = Asset("race_congratulation", d => { });
        Asset("TeachTipParent", d =>
        {
            Child(d.transform, "SpriteGiftBg");
            Child(d.transform, "BottomTipShield").AddComponent<BoxCollider>();
            foreach (string tName in new string[] { "LeftTip", "RightTip", "TopTip", "BottomTip" })
            {
                Child(Child(d.transform, tName).transform, "Arrow").AddComponent<TweenPosition>();
            }
            // the tips lie across the track ahead of the start: left first, the star next, right and up far on
            GameObstacleType[] tTips = { GameObstacleType.TipLeft, GameObstacleType.TipGetStar, GameObstacleType.TipRight, GameObstacleType.TipUp };
            float[] tTipZ = { -30f, -150f, -2000f, -2100f };
            for (int i = 0; i < 4; i++)
            {
                GameObject tTip = RaceTrackObject(d.transform, tTips[i].ToString(), tTips[i]);
                tTip.transform.localPosition = new Vector3(0f, 0f, tTipZ[i]);
                tTip.GetComponent<BoxCollider>().size = new Vector3(10f, 2f, 1f);
            }
        });
        Register("scene_manager_race", tManager);
        RaceLevel();
        GameObject tPony = GameMainController.SharedController.SceneCharacterTrans.gameObject;
        RaceClips(tPony.GetComponent<Animation>());
        Child(tPony.transform, "shadow").AddComponent<TallenorSceneObjectShadow>();
        return tManager;
    }

    // What the level "Race" holds: the ground on layer 12, a straight track running toward -z, its
    // parts and effects. Replaces the one an earlier race left, as loading a level would.
    public static void RaceLevel()
    {
        GameObject tOld = GameObject.Find("race_level");
        if (tOld != null)
        {
            Object.DestroyImmediate(tOld);
        }
        Transform tLevel = Child(null, "race_level").transform;
        GameObject tGround = Child(tLevel, "ground");
        tGround.layer = 12;
        BoxCollider tGroundBox = tGround.AddComponent<BoxCollider>();
        tGroundBox.center = new Vector3(0f, -0.5f, -2400f);
        tGroundBox.size = new Vector3(100f, 1f, 7000f);
        Child(tLevel, "obstacles", "ObstacleGroup");
        Child(tLevel, "coins", "CoinGroup");
        Child(tLevel, "props", "PropGroup");
        GameTrackPoints tTrack = Child(tLevel, "Race_Pony_Points").AddComponent<GameTrackPoints>();
        tTrack.mPathPoints = new Vector3[7];
        for (int i = 0; i < 7; i++)
        {
            tTrack.mPathPoints[i] = new Vector3(0f, 0f, (1 - i) * 1212.5f);
        }
        tTrack.mCoinPrefabs = new GameObject[3];
        tTrack.mBottomVinePrefabs = new GameObject[3];
        for (int i = 0; i < 3; i++)
        {
            tTrack.mCoinPrefabs[i] = Asset("race_coin_" + i, d => RaceTrackObject(d.transform, "coin", GameObstacleType.Coin));
            tTrack.mBottomVinePrefabs[i] = Asset("race_vine_" + i, d => { d.AddComponent<BoxCollider>().isTrigger = true; d.AddComponent<GameRaceObstacleData>(); d.AddComponent<GameSceneContentInteractionDatas>().obstacleType = GameObstacleType.BottomVine; });
        }
        tTrack.mPropPrefabs = new GameObject[3];
        GameObstacleType[] tProps = { GameObstacleType.Shield, GameObstacleType.Fly, GameObstacleType.Magnet };
        for (int i = 0; i < 3; i++)
        {
            tTrack.mPropPrefabs[i] = Asset("race_prop_" + tProps[i], d => RaceTrackObject(d.transform, "prop", tProps[i]));
        }
        GameObject tPropGroup = GameObject.FindWithTag("PropGroup");
        for (int i = 0; i < 3; i++)
        {
            RaceTrackObject(tPropGroup.transform, "level_prop_" + tProps[i], tProps[i]).transform.position = new Vector3(0f, 0f, -300f - 100f * i);
        }
        RaceTrackObject(GameObject.FindWithTag("ObstacleGroup").transform, "level_high_vine", GameObstacleType.MiddleVine).transform.position = new Vector3(2.2f, 0f, -800f);
        GameObject tEndLine = Child(tLevel, "EndLineParent");
        GameObject tEndLineTrigger = RaceTrackObject(tEndLine.transform, "end_line", GameObstacleType.None);
        tEndLineTrigger.GetComponent<GameRaceObstacleData>().interactionType = GameInteractionType.EndLine;
        tEndLineTrigger.GetComponent<BoxCollider>().size = new Vector3(10f, 4f, 4f);
        tEndLine.transform.position = tTrack.mPathPoints[6];
        GameObject tCameraPath = Child(tLevel, "camera_race_intro");
        tCameraPath.AddComponent<Animation>();
        Child(tCameraPath.transform, "camera_move_focus_001");
        Child(tCameraPath.transform, "camera_move_path_001").transform.localPosition = new Vector3(0f, 0f, -10f);
        foreach (string tTag in new string[] { "SpeedLineBig", "SpeedLineSmall", "SpeedLineMiddle" })
        {
            GameObject tLine = Child(tLevel, tTag, tTag);
            tLine.AddComponent<MeshRenderer>();
            tLine.AddComponent<GameRaceSpeedLineController>();
        }
        GameObject tMagnet = Child(tLevel, "magnet", "Magnet");
        Child(tMagnet.transform, "magnet_line").AddComponent<MeshRenderer>().gameObject.AddComponent<GameRaceSpeedLineController>();
        Child(tMagnet.transform, "magnet_collider", "MagnetCollider").AddComponent<BoxCollider>().isTrigger = true;
        Child(tLevel, "shield", "Shield");
        foreach (string tTag in new string[] { "GetCoinEffect", "GetPropEffect" })
        {
            GameObject tEffectObj = Child(Child(tLevel, tTag, tTag).transform, "effect");
            tEffectObj.AddComponent<ParticleSystem>();
            tEffectObj.AddComponent<GameGetPropEffectController>();
        }
    }
}
