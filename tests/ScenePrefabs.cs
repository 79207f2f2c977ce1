/*
 * Builds in code the object trees the game's scene managers find by name, tag or field, and
 * registers each under the Resources name the game loads it by. SceneManager and Prefab make
 * inactive roots, and the builders add children and components and set the managers' Inspector
 * fields. Register or Asset then registers the root and activates it, so in Unity the components
 * wake only once the tree is complete. Several builders also add clips, bones and shadows to the
 * one shared pony from the main controller, so they need that controller to exist and add to what
 * earlier builders gave it.
 */
using System.Linq;
using UnityEngine;
using TallenorCommon.GlobalCommon;

// Builds, as a Unity scene or prefab would hold them, the objects the scene managers look up,
// and registers them under the Resources names the game loads.
public static class ScenePrefabs
{
    public static GameObject Child(Transform pParent, string pName, string pTag = null)
    {
        // pParent may be null, as the feed level builders pass it, to make a root object. pTag is
        // passed on for the object's tag.
        return StartupScene.NewObject(pName, pTag, pParent);
    }

    // an NGUI sprite button with its id, a sprite, a label and a click sound
    public static T Button<T>(Transform pParent, GameButtonId pId) where T : Component
    {
        // The object is named after the id, so tests find it with GameObject.Find on the id's
        // string.
        GameObject tObject = Child(pParent, pId.ToString());
        tObject.AddComponent<UISprite>();
        tObject.AddComponent<UIPlaySound>();
        // The label is a child, as NGUI buttons hold their text.
        Child(tObject.transform, "Label").AddComponent<UILabel>();
        // The box collider is what NGUI's UICamera hits for clicks.
        tObject.AddComponent<BoxCollider>();
        T tButton = tObject.AddComponent<T>();
        // When T is, or derives from, one of the two id-button types, its buttonId is set. Any
        // other type gets only its component.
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
        // The object is kept inactive while filled; Register activates it once every field is set.
        tObject.SetActive(false);
        tObject.AddComponent<AudioSource>();
        T tManager = tObject.AddComponent<T>();
        GameObject tUIRoot = Child(tObject.transform, "UI");
        // The manager reaches its UI through this child named UI.
        tManager.sceneUIRootObject = tUIRoot;
        pUIRoot = tUIRoot.transform;
        return tManager;
    }

    public static void Register(string pName, Component pPrefabPart)
    {
        // The root of the part's hierarchy is what gets registered, so any component inside the
        // prefab may be passed.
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
        // These are the sprite names J16 checks as it toggles music.
        tMusic.onSpriteName = "music_on";
        tMusic.offSpriteName = "music_off";
        // Start carries a transition player for the change from cover to map.
        Button<GameUISpriteIDButton>(tUI, GameButtonId.Main_Start).gameObject.AddComponent<TallenorUITransitionPlayer>();
        Button<GameUISpriteIDButton>(tUI, GameButtonId.Main_ForParents);
        Button<GameUISpriteIDButton>(tUI, GameButtonId.Main_TermsOfuse);
        // The invitation's continue and back buttons sit under TextureInvitation, whose activity
        // tells whether the card is up.
        Transform tInvitationUI = Child(Child(tUI, "InvitationPanel").transform, "TextureInvitation").transform;
        Button<GameUISpriteIDButton>(tInvitationUI, GameButtonId.Race_Continue);
        Button<GameUISpriteIDButton>(tInvitationUI, GameButtonId.Race_Back);
        Child(tUI, "PlayUICenter");
        Child(tUI, "Sprite (main_name)");

        // The map environment is its own inactive root. It is registered and activated apart from
        // the manager, which keeps a reference to it.
        GameObject tEnvironment = new GameObject("map_environment");
        tEnvironment.SetActive(false);
        Child(tEnvironment.transform, "CloudsParent");
        Child(tEnvironment.transform, "main_cloud", "Main_Cloud").AddComponent<Animation>();
        // Two camera paths, each with an Animation, a focus and a path point 2 up and 5 back in
        // local space.
        foreach (string tName in new string[] { "main_camera_001", "main_camera_002" })
        {
            GameObject tPathParent = Child(tEnvironment.transform, tName);
            tPathParent.AddComponent<Animation>();
            Child(tPathParent.transform, "main_camera_focus");
            Child(tPathParent.transform, "main_camera_path").transform.localPosition = new Vector3(0f, 2f, 5f);
        }
        // One building per scene the map offers, named building_ plus the scene id so tests can
        // find it.
        foreach (GameSceneId tSceneId in new GameSceneId[] { GameSceneId.Dressup, GameSceneId.FeedIndoor, GameSceneId.FeedOutdoor, GameSceneId.Race, GameSceneId.Hospital, GameSceneId.Shower, GameSceneId.Store })
        {
            GameObject tBuilding = Child(tEnvironment.transform, "building_" + tSceneId);
            // Buildings are spaced 1.2 apart on x by their enum value, with the id whose value is
            // 6 at x 0.
            tBuilding.transform.localPosition = new Vector3(((int)tSceneId - 6) * 1.2f, 0f, 0f);
            tBuilding.AddComponent<BoxCollider>();
            GameMainMapBuildingData tBuildingData = tBuilding.AddComponent<GameMainMapBuildingData>();
            tBuildingData.targetSceneId = tSceneId;
            // The gate is a 1-second gate_open clip on a model child. Tests expect it to play when
            // a building is tapped, or dragged while enterable.
            tBuildingData.targetAnimation = Child(tBuilding.transform, "model").AddComponent<Animation>();
            tBuildingData.targetAnimation.clip = new AnimationClip { name = "gate_open", length = 1f };
            // The name child takes white when unlocked and gray when locked, the two colours J23
            // compares.
            GameObject tName = Child(tBuilding.transform, "name");
            tName.AddComponent<UITexture>();
            tName.AddComponent<GameMapBuildingNameController>().targetSceneId = tSceneId;
            tName.GetComponent<GameMapBuildingNameController>().targetUnLockedColor = Color.white;
            tName.GetComponent<GameMapBuildingNameController>().targetLockedColor = Color.gray;
        }
        GameObject tGift = Child(tEnvironment.transform, "map_gift");
        // A 0.5-second gift_jump clip, which J23 expects to play within 250 frames while gifts
        // remain.
        tGift.AddComponent<Animation>().clip = new AnimationClip { name = "gift_jump", length = 0.5f };
        tGift.AddComponent<GameMapGiftController>();
        Resources.Register("map_environment", tEnvironment);
        tEnvironment.SetActive(true);
        tManager.mEnvironmentPrefab = tEnvironment;

        // The manager is registered only after mEnvironmentPrefab is set.
        Register("scene_manager_main", tManager);

        // The invitation card prefab holds the countdown label J19 reads and is registered under
        // its root name.
        GameObject tInvitationCard = new GameObject("InvatationPrefab");
        tInvitationCard.SetActive(false);
        Child(tInvitationCard.transform, "Label_Invitation_Time").AddComponent<UILabel>();
        Resources.Register("InvatationPrefab", tInvitationCard);
        tInvitationCard.SetActive(true);
        // The tip and the rate popup are registered under their root names; tests look for
        // instances named PonyPwerLessTip(Clone).
        Register("PonyPwerLessTip", PowerLessTip());
        Register("common_retaus", Retaus());
        return tManager;
    }
    // The shower: scene_manager_shower with its UI (inactive till the framework puts it under the startup scene's UI camera), the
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
        // ShowerAsset registers these prefabs inactive. They are activated at the end of Shower by
        // registering them again.
        tManager.mFireWorkPrefab = ShowerAsset("shower_firework");
        tManager.mCongratulationPrefab = ShowerAsset("shower_congratulation");
        GameObject tGift = ShowerAsset("shower_gift_effect");
        // The gift effect's icon, backgrounds, number and gray backdrop are children.
        // autoDisappear is set true.
        GameFeedGiftEffect tGiftEffect = tGift.AddComponent<GameFeedGiftEffect>();
        tGiftEffect.giftIconTrans = Child(tGift.transform, "icon").AddComponent<UITexture>().transform;
        tGiftEffect.background1Trans = Child(tGift.transform, "bg1").transform;
        tGiftEffect.background2Trans = Child(tGift.transform, "bg2").transform;
        tGiftEffect.giftNumberTrans = Child(tGift.transform, "number").AddComponent<UISprite>().transform;
        tGiftEffect.mGrayBgObj = Child(tGift.transform, "gray");
        tGiftEffect.autoDisappear = true;
        tManager.mGetGiftPrefab = tGift;

        // One atlas, a child of the manager with a 4×4 texture, serves both the UI root's sprite
        // and the check list.
        UIAtlas tAtlas = Child(tManager.transform, "atlas").AddComponent<UIAtlas>();
        tAtlas.spriteMaterial = new Material();
        tAtlas.spriteMaterial.mainTexture = new Texture2D(4, 4);
        tUI.gameObject.AddComponent<UISprite>().atlas = tAtlas;
        GameObject tCheckList = Child(tUI, "SpriteCheckList");
        tCheckList.AddComponent<UISprite>().atlas = tAtlas;
        tCheckList.AddComponent<Animation>();
        tCheckList.AddComponent<BoxCollider>();
        tCheckList.transform.localPosition = new Vector3(560f, 300f, 0f);
        // tX += 100 inside the loop places the four buttons at x -500, -400, -300 and -200, all at
        // y 300.
        float tX = -600f;
        foreach (GameButtonId tId in new GameButtonId[] { GameButtonId.Race_Next, GameButtonId.Race_Continue, GameButtonId.Race_Back, GameButtonId.Hospital_CloseCheckList })
        {
            Button<GameUISpriteIDButton>(tUI, tId).transform.localPosition = new Vector3(tX += 100f, 300f, 0f);
        }
        GameHospitalTipData tTip = Child(tUI, "DragToolTip").AddComponent<GameHospitalTipData>();
        tTip.targetTipObjs = new GameObject[] { Child(tTip.transform, "TipArrow") };
        // The drag tip's arrow starts hidden.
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
        // Every finish tick in the cure list starts hidden.
        foreach (Transform tItem in tItems)
        {
            tItem.gameObject.SetActive(false);
        }
        GameObject tTools = Child(tUI, "ToolPages");
        // The arrow moves the tool pages.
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
        // Twenty plain tip sprites under one parent.
        Transform tTips = Child(tUI, "HairOrLeafTipParent").transform;
        for (int i = 0; i < 20; i++)
        {
            Child(tTips, "tip").AddComponent<UISprite>();
        }
        int tIndex = 0;
        // One tool per ShowerToolType value except None, stacked down the left at x -560: the
        // first at y 300, the next at 220, and so on, 80 apart.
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
            // Both scales are one, so dragging does not resize a tool.
            tTool.onNormalScale = tTool.onDragedScale = Vector3.one;
            tTool.targetChildSprite = Child(tToolObject.transform, "icon").AddComponent<UISprite>();
            tTool.onDragedSpriteName = string.Empty;
            Child(tToolObject.transform, "effect").AddComponent<ParticleSystem>();
            Child(tToolObject.transform, "shrink").AddComponent<UIPlayTween>();
        }
        // The UI is made inactive before Register, so registering activates the manager but not
        // its UI.
        tUI.gameObject.SetActive(false);
        Register("scene_manager_shower", tManager);

        // the level "Shower"
        Transform tLevel = Prefab("shower_level").transform;
        GameObject tBubble = ShowerAsset("shower_bubble");
        // The bubble prefab is put on layer 13 and given a collider and an explosion child with
        // particles.
        tBubble.layer = 13;
        tBubble.AddComponent<BoxCollider>();
        tBubble.AddComponent<GameObjectLookAtMainCamera>().selfExplosionPrefab = Child(tBubble.transform, "explosion");
        tBubble.GetComponent<GameObjectLookAtMainCamera>().selfExplosionPrefab.AddComponent<ParticleSystem>();
        GameBubbleEmitController tEmitter = Child(tLevel, "BubbleEmitter").AddComponent<GameBubbleEmitController>();
        tEmitter.targetBubblePrefab = tBubble;
        tEmitter.targetCreatArea = new Vector4(-1.6f, -1.3f, 0.7f, 0.9f);
        Child(tLevel, "ShapooParticlePrefab").AddComponent<ParticleSystem>();
        Child(Child(tLevel, "WaterEffectParent").transform, "water").AddComponent<ParticleSystem>();
        Child(tLevel, "FinishedParticle").AddComponent<ParticleSystem>();
        Child(tLevel, "PonyHeadShield");
        Child(tLevel, "Leaf_Parent_Head");
        // Leaves and hairs alternate by index parity between a ribcage parent and a pelvis parent.
        Transform[] tLeafParents = { Child(tLevel, "Leaf_Parent_Ribcage").transform, Child(tLevel, "Leaf_Parent_Pelvis").transform };
        Transform[] tHairParents = { Child(tLevel, "Hair_Ribcage_Parent").transform, Child(tLevel, "Hair_Pelvis_Parent").transform };
        // Eleven leaves on a grid at world x -0.6. Row i/4 sets y to 0.1, 0.2 or 0.3, and column
        // i%4 sets z from 0.1 to 0.4. Leaf 5, for example, is at y 0.2, z 0.2 under the pelvis
        // parent.
        for (int i = 0; i < 11; i++)
        {
            ShowerPart(tLeafParents[i % 2], "leaf", ShowerColliderType.LeafType, new Vector3(-0.6f, 0.1f + 0.1f * (i / 4), 0.1f + 0.1f * (i % 4)));
        }
        // Nine hairs, three rows by i/3 and three columns by i%3 running toward -z. Hair 4 is at y
        // 0.2, z -0.2 under the ribcage parent; each hair also gets a mesh renderer.
        for (int i = 0; i < 9; i++)
        {
            ShowerPart(tHairParents[i % 2], "hair", ShowerColliderType.Hair, new Vector3(-0.6f, 0.1f + 0.1f * (i / 3), -0.1f - 0.1f * (i % 3))).AddComponent<MeshRenderer>();
        }

        // The level is registered under whatever name the manager reports for its level.
        Register(tManager.FlyingLevelName, tLevel);

        // the pony model: its body, bones and clips
        GameObject tPony = GameMainController.SharedController.SceneCharacterTrans.gameObject;
        // The body's skinned renderer gets a 4×4 texture.
        GameObject tBody = Child(tPony.transform, "pony_body");
        tBody.transform.localPosition = Vector3.zero;
        tBody.AddComponent<SkinnedMeshRenderer>().material.mainTexture = new Texture2D(4, 4);
        // The bones are nested, each a child of the one before: Bip001, then pelvis, ribcage and
        // skull.
        Transform tBone = Child(tPony.transform, "Bip001").transform;
        foreach (string tName in new string[] { "Horse001Pelvis", "Horse001Ribcage", "Horse001Scull" })
        {
            tBone = Child(tBone, tName).transform;
        }
        Animation tAnimation = tPony.GetComponent<Animation>();
        // Fifteen 1-second clips on the pony's Animation, added under the names listed.
        foreach (string tName in new string[] { "idle", "race_win", "dress_02", "dress_03", "dress_04", "shower_start_first", "shower_update_first", "shower_end_first",
            "shower_start_second", "shower_update_second", "shower_end_second", "shower_blower", "shower_shake_water", "shower_single_complete", "shower_single_complete_once" })
        {
            AnimationClip tClip = new AnimationClip();
            tClip.name = tName;
            tClip.length = 1f;
            tAnimation.AddClip(tClip, tName);
        }
        // Registering these again activates the four assets that ShowerAsset left inactive, now
        // that their parts are added. The cast expects each name to load a GameObject.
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
        // This sets the world position, so the parent's own position does not shift the part.
        tPart.transform.position = pPosition;
        // A 0.06 cube collider, typed as leaf or hair for the shower.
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
        // Only the three product grids are built, plus the buttons asked for.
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
        // The curtain gets three 0.5-second clips: in, idle and out.
        Animation tAnimation = Child(tRoot.transform, "Curtain").AddComponent<Animation>();
        foreach (string tClip in new string[] { "in", "idle", "out" })
        {
            tAnimation.AddClip(new AnimationClip { name = tClip, length = 0.5f }, tClip);
        }
        Child(tRoot.transform, "Sprite").AddComponent<UISprite>();
        Child(tRoot.transform, "Texture").AddComponent<UITexture>();
        Child(tRoot.transform, "Label_Progress").AddComponent<UILabel>();
        // The progress slider starts at 0.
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
        // The remove-ads button uses the store product button type rather than the plain id
        // button.
        Button<GameUIStoreProductSpriteButton>(tUI, GameButtonId.Store_RemoveAds);
        foreach (string tName in new string[] { "Grid_SmallMiddle", "Grid_SmallUp", "Grid_SmallDown" })
        {
            Child(tUI, tName).AddComponent<UIGrid>();
        }
        // Item prefabs for the three product sizes, each with a sprite, label, collider and
        // product button. They are registered, then set on the manager in big, medium, small
        // order.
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

        // The purchase popup, with buy and close buttons, is both registered and set on the
        // manager.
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
        // The mask UI prefab is registered on its own and also held by the lock mask component.
        GameObject tMaskUI = Prefab("scene_lock_mask_ui");
        foreach (GameButtonId tId in new GameButtonId[] { GameButtonId.Common_Map, GameButtonId.SceneLock_UnLock, GameButtonId.SceneLock_LeftTime })
        {
            Button<GameUISpriteIDButton>(tMaskUI.transform, tId);
        }
        Register("scene_lock_mask_ui", tMaskUI.transform);
        GameObject tMask = Prefab("common_scene_lock_mask");
        tMask.AddComponent<GameSceneLockMask>().lockMaskObjectPrefab = tMaskUI;
        Register("common_scene_lock_mask", tMask.transform);

        // The mini store holds buy, shop and close buttons.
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
        // The map button and check list sprites use the registered hospital atlas.
        Button<GameUISpriteIDButton>(tUI, GameButtonId.Common_Map).GetComponent<UISprite>().atlas = tAtlas.GetComponent<UIAtlas>();
        Child(tUI, "SpriteCheckList").AddComponent<UISprite>().atlas = tAtlas.GetComponent<UIAtlas>();
        Child(tUI, "ShieldMenus").AddComponent<BoxCollider>();
        foreach (string tName in new string[] { "TopRight", "SmallCompleteParticles", "BigCompleteParticles", "SpliceBoneParticle", "Sprite_Tray", "Center" })
        {
            Child(tUI, tName);
        }
        // Three names, hospital_splice_bone_0 to 2, each registered as an empty prefab, plus the
        // shielded bone and X-ray collider objects numbered the same way.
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
        // The tip controller sits on the home button and is given its root, the close button
        // beside it, the picture and the two labels.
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

    // a UI object at a pixel position under the scene UI, with an NGUI box collider when pSize > 0
    public static GameObject UIChild(Transform pParent, string pName, float pX, float pY, float pSize = 0f)
    {
        GameObject tObject = Child(pParent, pName);
        tObject.transform.localPosition = new Vector3(pX, pY, 0f);
        if (pSize > 0f)
        {
            // The collider is pSize square in x and y, with no depth.
            tObject.AddComponent<BoxCollider>().size = new Vector3(pSize, pSize, 0f);
        }
        return tObject;
    }

    private static T HospitalTool<T>(Transform pParent, string pName, float pX) where T : Component
    {
        // Each tool sits at y 0 with a 60-pixel collider, a sprite, a depth changer with no
        // widgets, a tip with no objects, and tween, slider and particle children.
        GameObject tTool = UIChild(pParent, pName, pX, 0f, 60f);
        tTool.AddComponent<UISprite>();
        tTool.AddComponent<GameHospitalChangeUIDepth>().targetUIWidgets = new UIWidget[0];
        tTool.AddComponent<GameHospitalTipData>().targetTipObjs = new GameObject[0];
        Child(tTool.transform, "Tween").AddComponent<UIPlayTween>();
        Child(tTool.transform, "Slider").AddComponent<UISlider>();
        Child(tTool.transform, "Particle").AddComponent<ParticleSystem>();
        T tController = tTool.AddComponent<T>();
        // The scales are set by reflection because T varies. Each T used needs public fields named
        // onNormalScale and onDragedScale, or GetField returns null and SetValue throws.
        foreach (string tField in new string[] { "onNormalScale", "onDragedScale" })
        {
            typeof(T).GetField(tField).SetValue(tController, Vector3.one);
        }
        return tController;
    }

    private static GameObject SickSpot(Transform pParent, string pName, GameHospitalSickType pType, float pX, float pY, float pSize = 50f)
    {
        GameObject tSpot = UIChild(pParent, pName, pX, pY, pSize);
        // The spot's type and its sprite child are stored on its sick data. The default size is
        // 50.
        GameHospitalSickDatas tData = tSpot.AddComponent<GameHospitalSickDatas>();
        tData.mSickType = pType;
        tData.targetUISpriteObj = Child(tSpot.transform, "Sprite");
        tData.targetUISpriteObj.AddComponent<UISprite>();
        return tSpot;
    }

    private static UISprite AtlasSprite(GameObject pObject)
    {
        UISprite tSprite = pObject.AddComponent<UISprite>();
        // The atlas sits on the same object, with a new material and a 4×4 texture.
        tSprite.atlas = pObject.AddComponent<UIAtlas>();
        tSprite.atlas.spriteMaterial = new Material();
        tSprite.atlas.spriteMaterial.mainTexture = new Texture2D(4, 4);
        return tSprite;
    }

    // The clinic: scene_manager_hospital with its tools, the sick spots on the UI, the check list and
    // the plaster plate; the splice-bone panels; the clinic level's 3D check spots in front of the
    // camera; and the pony's body and clips.
    public static GameHospitalSceneManager Hospital()
    {
        Transform tUI;
        GameHospitalSceneManager tManager = SceneManager<GameHospitalSceneManager>("scene_manager_hospital", out tUI);
        AtlasSprite(Child(tUI, "Sprite_Background"));
        GameObject tCheckList = UIChild(tUI, "SpriteCheckList", -560f, 300f, 80f);
        AtlasSprite(tCheckList);
        tCheckList.AddComponent<Animation>();
        foreach (GameButtonId tId in new GameButtonId[] { GameButtonId.Race_Back, GameButtonId.Race_Continue, GameButtonId.Race_Pause, GameButtonId.Hospital_CloseCheckList })
        {
            // All four buttons start with their colliders disabled, so clicks do not reach them
            // until the colliders are enabled.
            Button<GameUISpriteIDButton>(tUI, tId).GetComponent<BoxCollider>().enabled = false;
        }
        GameObject tTopRight = UIChild(tUI, "TopRight", 560f, 300f);
        UIChild(tTopRight.transform, "ShieldMenus", 0f, 0f, 80f);
        foreach (string tName in new string[] { "SmallCompleteParticles", "BigCompleteParticles", "SpliceBoneParticle" })
        {
            GameObject tParticles = Child(tUI, tName);
            Child(tParticles.transform, "0").AddComponent<ParticleSystem>();
            Child(tParticles.transform, "1").AddComponent<ParticleSystem>();
        }
        foreach (string tName in new string[] { "Center", "GiftCenter", "Top", "Bottom" })
        {
            Child(tUI, tName);
        }
        // The tray is a single larger spot, 120 wide, left of centre.
        SickSpot(tUI, "Sprite_Tray", GameHospitalSickType.Tray, -150f, 0f, 120f);
        // Three spots of each sick type in rows. Thorns and blots start on the left at x -500
        // (-500, -380, -260); scars and wounds start on the right at 200. Thorns and scars are at
        // y 200, blots and wounds at 100. Wound i gets thorn index i % 2, giving 0, 1, 0.
        for (int i = 0; i < 3; i++)
        {
            Child(tUI, "SpriteShiledBone_" + i);
            SickSpot(tUI, "Thorn_" + i, GameHospitalSickType.Thorn, -500f + 120f * i, 200f);
            SickSpot(tUI, "Blot_" + i, GameHospitalSickType.Blot, -500f + 120f * i, 100f);
            SickSpot(tUI, "Scar_" + i, GameHospitalSickType.Scar, 200f + 120f * i, 200f);
            SickSpot(tUI, "Wound_" + i, GameHospitalSickType.Wound, 200f + 120f * i, 100f).GetComponent<GameHospitalSickDatas>().mThornIndex = i % 2;
        }

        GameHospitalCureListData tCureList = Child(tUI, "CureList").AddComponent<GameHospitalCureListData>();
        tCureList.targetProgressSlider = Child(tCureList.transform, "Progress").AddComponent<UISlider>();
        tCureList.targetProgressLabel = Child(tCureList.transform, "ProgressLabel").AddComponent<UILabel>();
        tCureList.grayBgObj = Child(tCureList.transform, "GrayBg");
        tCureList.targetListParentObj = Child(tCureList.transform, "List");
        // Each listed name plus Finish is a hidden tick, set by reflection on the cure list field
        // named name plus FinishObj. If that public field is absent, GetField returns null and
        // SetValue throws.
        foreach (string tField in new string[] { "clip", "injection", "wash", "xRay", "medicine", "woundplast", "thermometer", "spray", "echometer" })
        {
            GameObject tTick = Child(tCureList.targetListParentObj.transform, tField + "Finish");
            tTick.SetActive(false);
            typeof(GameHospitalCureListData).GetField(tField + "FinishObj").SetValue(tCureList, tTick);
        }

        // The tool row sits at y -320 and is moved by the arrow.
        Transform tTools = UIChild(tUI, "Tools", 0f, -320f).transform;
        GameScrollViewArrawController tArrow = Child(tUI, "Arrow").AddComponent<GameScrollViewArrawController>();
        tArrow.targetMoveTrans = tTools;
        // Five plain button tools at x -560, -480, -400, -320 and -240. The medicine, echometer,
        // X-ray and plaster tools follow at -160, -80, 0 and 80.
        GameHospitalMessionType[] tButtonTools = { GameHospitalMessionType.ClipMession, GameHospitalMessionType.WashMession, GameHospitalMessionType.InjectionMession, GameHospitalMessionType.ThermometerMession, GameHospitalMessionType.SprayMession };
        for (int i = 0; i < tButtonTools.Length; i++)
        {
            GameHospitalButtonController tTool = HospitalTool<GameHospitalButtonController>(tTools, tButtonTools[i].ToString(), -560f + 80f * i);
            tTool.selfMessionType = tButtonTools[i];
            tTool.targetChangeUISprite = tTool.GetComponent<UISprite>();
        }
        GameHospitalMedicineController tMedicine = HospitalTool<GameHospitalMedicineController>(tTools, "MedicineMession", -160f);
        tMedicine.selfMessionType = GameHospitalMessionType.MedicineMession;
        tMedicine.targetEffectUISprite = tMedicine.GetComponent<UISprite>();
        GameHospitalEchometerController tEchometer = HospitalTool<GameHospitalEchometerController>(tTools, "EchormeterMession", -80f);
        tEchometer.selfMessionType = GameHospitalMessionType.EchormeterMession;
        tEchometer.targetChangeUISprite = tEchometer.GetComponent<UISprite>();
        // The echometer's heart effect and line are separate UI children. The effect object holds
        // both the tween and the sprite.
        tEchometer.targetEffectParentObj = Child(tUI, "HeartEffect");
        tEchometer.targetEffectPlayTween = tEchometer.targetEffectParentObj.AddComponent<UIPlayTween>();
        tEchometer.targetEffectUISprite = tEchometer.targetEffectParentObj.AddComponent<UISprite>();
        tEchometer.targetLineObj = Child(tUI, "HeartLine");
        GameHospitalXRayController tXRay = HospitalTool<GameHospitalXRayController>(tTools, "XRayMession", 0f);
        tXRay.selfMessionType = GameHospitalMessionType.XRayMession;
        tXRay.targetEffectUISprite = tXRay.GetComponent<UISprite>();
        tXRay.targetXRayMachineObj = Child(tUI, "XRayMachine");
        tXRay.targetXRayBonePanel = Child(tUI, "XRayBonePanel").AddComponent<UIPanel>();
        tXRay.targetTipLightObj = Child(tUI, "XRayLight");

        GameHospitalWoundplastController tPlaster = HospitalTool<GameHospitalWoundplastController>(tTools, "WoundplastMession", 80f);
        tPlaster.selfMessionType = GameHospitalMessionType.WoundplastMession;
        tPlaster.targetEffectUISprite = tPlaster.GetComponent<UISprite>();
        tPlaster.targetWoundplastsParentObj = Child(tUI, "WoundplastPlate");
        // The plaster plate holds one design, Hospital_woundplast_5, with its shield, background
        // and close objects.
        GameHospitalWoundplaseSelectData tDesign = UIChild(tPlaster.targetWoundplastsParentObj.transform, "Hospital_woundplast_5", 0f, 0f).AddComponent<GameHospitalWoundplaseSelectData>();
        tDesign.targetSpriteTrans = tDesign.transform;
        tDesign.gameObject.AddComponent<UISprite>().spriteName = "Hospital_woundplast_5";
        tDesign.targetWoundplastController = tPlaster;
        tDesign.targetShieldObj = Child(tPlaster.targetWoundplastsParentObj.transform, "Shield");
        tDesign.targetBgObj = Child(tPlaster.targetWoundplastsParentObj.transform, "Bg");
        tDesign.targetCloseObj = Child(tPlaster.targetWoundplastsParentObj.transform, "Close");
        tPlaster.targetWoundplastDatas = new GameHospitalWoundplastData[3];
        // Three plaster items at the centre with 40-pixel colliders. Each is draggable, set for
        // wounds and hidden until used.
        for (int i = 0; i < 3; i++)
        {
            GameObject tItem = UIChild(tUI, "Woundplast_" + i, 0f, 0f, 40f);
            tItem.AddComponent<UISprite>();
            tItem.AddComponent<ExampleDragDropItem>();
            tItem.AddComponent<GameHospitalChangeUIDepth>().targetUIWidgets = new UIWidget[0];
            tItem.AddComponent<UIButtonScale>();
            GameHospitalWoundplastData tData = tItem.AddComponent<GameHospitalWoundplastData>();
            tData.onNormalScale = tData.onDragScale = tData.onCompleteScale = Vector3.one;
            tData.targetTweenAlphaEffect = Child(tItem.transform, "Effect").AddComponent<TweenAlpha>();
            tData.targetTweenAlphaEffect.gameObject.AddComponent<UISprite>();
            tData.targetTipTweenAlpha = Child(tItem.transform, "Tip").AddComponent<TweenAlpha>();
            tData.targetTipTweenAlpha.gameObject.AddComponent<UISprite>();
            tData.targetChangeUISprite = tItem.GetComponent<UISprite>();
            tData.targetDragParentTrans = tUI;
            tData.selfSickType = GameHospitalSickType.Wound;
            tPlaster.targetWoundplastDatas[i] = tData;
            tItem.SetActive(false);
        }
        // Each plaster lists the other two as brothers: item 0 gets 1 and 2, item 1 gets 2 and 0,
        // item 2 gets 0 and 1.
        for (int i = 0; i < 3; i++)
        {
            tPlaster.targetWoundplastDatas[i].brotherWoundplastTrans = new Transform[] { tPlaster.targetWoundplastDatas[(i + 1) % 3].transform, tPlaster.targetWoundplastDatas[(i + 2) % 3].transform };
        }
        // The plate starts hidden.
        tPlaster.targetWoundplastsParentObj.SetActive(false);

        tManager.spliceBoneResName = new string[] { "hospital_splice_bone_0", "hospital_splice_bone_1", "hospital_splice_bone_2" };
        tManager.mFaceRedMaterialPrefab = new Material();
        tManager.mFireWorkPrefab = new GameObject("firework");
        tManager.mCongratulationPrefab = new GameObject("congratulation");
        tManager.mAllCompleteStrengthPrefab = new GameObject("strength");
        GameFeedGiftEffect tGift = new GameObject("gift").AddComponent<GameFeedGiftEffect>();
        tGift.gameObject.SetActive(false);
        tGift.autoDisappear = true;
        tGift.giftIconTrans = Child(tGift.transform, "Icon").AddComponent<UITexture>().transform;
        tGift.giftNumberTrans = Child(tGift.transform, "Number").AddComponent<UISprite>().transform;
        tGift.background1Trans = Child(tGift.transform, "Bg1").transform;
        tGift.background2Trans = Child(tGift.transform, "Bg2").transform;
        tGift.mGrayBgObj = Child(tGift.transform, "Gray");
        tManager.mGetGiftPrefab = tGift.gameObject;
        // These four are registered as hospital_ plus their object names (hospital_firework,
        // hospital_congratulation, hospital_strength, hospital_gift) and then activated. The gift
        // was built inactive.
        foreach (GameObject tPrefab in new GameObject[] { tManager.mFireWorkPrefab, tManager.mCongratulationPrefab, tManager.mAllCompleteStrengthPrefab, tManager.mGetGiftPrefab })
        {
            Resources.Register("hospital_" + tPrefab.name, tPrefab);
            tPrefab.SetActive(true);
        }
        // One splice-bone panel per name.
        foreach (string tName in tManager.spliceBoneResName)
        {
            SpliceBones(tName);
        }

        // the level "Hospital": the pony's 3D check spots in front of the clinic camera
        GameObject tLevel = Prefab("Hospital Level");
        // Check spots are placed at world positions. Injection, thermometer and echometer sit in a
        // row at y 0.46 and x 0.8, 0 and -0.8; the three X-ray colliders share one point below at
        // y -0.3.
        HospitalLevelSpot(tLevel.transform, "InjectionSpot", GameHospitalSickType.Injection, 0.8f, 0.46f);
        HospitalLevelSpot(tLevel.transform, "ThermometerSpot", GameHospitalSickType.ThermometerCheck, 0f, 0.46f);
        HospitalLevelSpot(tLevel.transform, "EchometerSpot", GameHospitalSickType.EchometerCheck, -0.8f, 0.46f);
        for (int i = 0; i < 3; i++)
        {
            HospitalLevelSpot(tLevel.transform, "XRayCollider" + i, GameHospitalSickType.XRayCheck, 0f, -0.3f);
        }
        Register(tManager.FlyingLevelName, tLevel.transform);

        // The shared pony gets a body with a material and ten 1-second clips for the clinic and
        // dress poses.
        Transform tPony = GameMainController.SharedController.SceneCharacterTrans;
        Child(tPony, "body").AddComponent<SkinnedMeshRenderer>().material = new Material();
        foreach (string tClip in new string[] { "hospital_cure_idle", "hospital_wash", "hospital_thermometer", "hospital_medicine", "hospital_pain_thorn", "hospital_pain_injection", "dress_01", "dress_02", "dress_03", "dress_04" })
        {
            AnimationClip tAnimationClip = new AnimationClip();
            tAnimationClip.name = tClip;
            tAnimationClip.length = 1f;
            tPony.GetComponent<Animation>().AddClip(tAnimationClip, tClip);
        }

        // As with the shower, the UI stays inactive through registration.
        tUI.gameObject.SetActive(false);
        Register("scene_manager_hospital", tManager);
        return tManager;
    }

    private static void HospitalLevelSpot(Transform pParent, string pName, GameHospitalSickType pType, float pX, float pY)
    {
        GameObject tSpot = Child(pParent, pName);
        tSpot.transform.position = new Vector3(pX, pY, 0f);
        // A 0.5 by 0.5 collider, 0.1 deep, typed with the spot's sick type.
        tSpot.AddComponent<BoxCollider>().size = new Vector3(0.5f, 0.5f, 0.1f);
        tSpot.AddComponent<GameHospitalSickDatas>().mSickType = pType;
    }

    // a splice-bone panel: three bones to drag onto their places, a shield and the close buttons
    private static void SpliceBones(string pName)
    {
        GameObject tPanel = new GameObject(pName);
        tPanel.SetActive(false);
        // The shield is 600 wide and pushed back to z 10.
        Collider tShield = UIChild(tPanel.transform, "Shield", 0f, 0f, 600f).GetComponent<Collider>();
        tShield.transform.localPosition = new Vector3(0f, 0f, 10f);
        // The close and gray close objects overlap at (250, 250).
        GameObject tClose = UIChild(tPanel.transform, "Close", 250f, 250f, 40f);
        GameObject tCloseGray = UIChild(tPanel.transform, "CloseGray", 250f, 250f, 40f);
        // Bone i starts at x -200 + 200i, y -240, and its target place is straight above at y -120
        // with a 60 collider. Bone 1, for example, is at (0, -240) and its place at (0, -120).
        for (int i = 0; i < 3; i++)
        {
            GameObject tBone = UIChild(tPanel.transform, "Bone_" + i, -200f + 200f * i, -240f, 40f);
            tBone.AddComponent<UISprite>();
            tBone.AddComponent<ExampleDragDropItem>();
            tBone.AddComponent<GameHospitalChangeUIDepth>().targetUIWidgets = new UIWidget[0];
            GameHospitalSpliceBones tSplice = tBone.AddComponent<GameHospitalSpliceBones>();
            tSplice.recordScaleVec = Vector3.one;
            tSplice.targetColliderTrans = UIChild(tPanel.transform, "Place_" + i, -200f + 200f * i, -120f, 60f).transform;
            // All three bones share the shield and both close objects.
            tSplice.targetBoneShieldCollider = tShield;
            tSplice.mCloseSpriteObj = tClose;
            tSplice.mCLoseSpriteGrayObj = tCloseGray;
        }
        Resources.Register(pName, tPanel);
        tPanel.SetActive(true);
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
        // The prompt and strength pop panels carry their UIPanel tags.
        Child(tUI, "PromptPanel", "UIPanel_FeedPrompt").AddComponent<UIPanel>();
        Child(tUI, "StrengthPopPanel", "UIPanel_FeedStrengthPop").AddComponent<UIPanel>();
        foreach (string tTag in new string[] { "Feed_PowerSlider", "Feed_FeelingSlider" })
        {
            // Each slider is tagged with its own name and holds a label and a light effect.
            GameObject tSlider = Child(tUI, tTag, tTag);
            tSlider.AddComponent<UIProgressBar>();
            Child(tSlider.transform, "Label").AddComponent<UILabel>();
            Child(tSlider.transform, "LightEffect");
        }
        Transform tCategory = Child(tUI, "FeedCategory").transform;
        tCategory.gameObject.AddComponent<TallenorUITransitionPlayer>();
        // The category panel holds a view with two grid pages.
        GameObject tPanel = Child(tCategory, "CategoryPanel", "UIPanel_FeedCategory");
        tPanel.AddComponent<UIPanel>();
        Transform tView = Child(tPanel.transform, "View").transform;
        foreach (string tPage in new string[] { "Grid_page1", "Grid_page2" })
        {
            Child(tView, tPage).AddComponent<UIGrid>();
        }
        foreach (string tArrow in new string[] { "Arrow_up", "Arrow_down" })
        {
            // Both arrows move the same view.
            GameDragViewArrowButton tArrowButton = Child(tPanel.transform, tArrow).AddComponent<GameDragViewArrowButton>();
            tArrowButton.targetMoveTrans = tView;
        }
        foreach (GameButtonId tId in new GameButtonId[] { GameButtonId.Feed_Gift, GameButtonId.Scene_Fly, GameButtonId.Scene_Race })
        {
            // The gift, fly and race buttons each get a scale tween.
            Button<GameUISpriteIDButton>(tUI, tId).gameObject.AddComponent<TweenScale>();
        }

        // The category button prefab has an unlock controller and a drag-frame button with icon,
        // count and get-free children.
        GameObject tButton = new GameObject("feed_category_button");
        tButton.SetActive(false);
        tButton.AddComponent<BoxCollider>();
        tButton.AddComponent<GameUnlockItemController>();
        GameFeedDragFrameButton tDragButton = tButton.AddComponent<GameFeedDragFrameButton>();
        tDragButton.iconSprite = Child(tButton.transform, "Icon").AddComponent<UISprite>();
        tDragButton.countLabel = Child(tButton.transform, "Count").AddComponent<UILabel>();
        tDragButton.getFreeObject = Child(tButton.transform, "GetFree");
        // Asset registers each prefab under its own name and activates it before it is set on the
        // manager.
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
        // The pop texture is loaded by name; the as cast gives null if the loaded object is not a
        // Texture.
        tManager.uiPopEffectTexture = Resources.Load("feed_pop_rainbow", typeof(Texture)) as Texture;
        tManager.feedPopData = new GameFeedPopData();
        // The manager is returned unregistered; FeedIndoor and FeedOutdoor add their own parts and
        // register it.
        return tManager;
    }

    // an Inspector prefab: an asset that scenes instantiate
    public static GameObject Asset(GameObject pPrefab)
    {
        // Registered under its own name and activated by Register.
        Register(pPrefab.name, pPrefab.transform);
        return pPrefab;
    }

    // The pony model's head bones, its voice and its clips: every animation the feed scenes play on it, two seconds each.
    public static void FeedPonyClips()
    {
        Transform tPony = GameMainController.SharedController.SceneCharacterTrans;
        tPony.gameObject.AddComponent<AudioSource>();
        // The jaw is a child of a skull bone made directly under the pony.
        Child(Child(tPony, "Horse001Scull").transform, "Horse001Jaw");
        Animation tAnimation = tPony.GetComponent<Animation>();
        System.Collections.Generic.List<string> tNames = new System.Collections.Generic.List<string> { "idle", "idle_look_around", "idle_swish_tail", "eat_food", "eat_ground", "open_gift", "dress_04", "toscreen" };
        // Every public GameData field of type TallenorRoleIdleAnimData adds its AnimName to the
        // list, so idle data fields get clips without listing them here.
        foreach (System.Reflection.FieldInfo tField in typeof(GameData).GetFields())
        {
            if (tField.FieldType == typeof(TallenorRoleIdleAnimData))
            {
                tNames.Add(((TallenorRoleIdleAnimData)tField.GetValue(GameData.SharedData)).AnimName);
            }
        }
        // Each clip lasts 2 seconds and is added under its name.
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
            // Each category's prefab name comes from GameData. The prefab gets a collider, audio
            // and two clips named with _01 and _02 after it.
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

    // The "you got a gift" UI effect (GameFeedGiftEffect) with its icon, number and backgrounds.
    private static GameObject GiftEffect(string pName, bool pAutoDisappear)
    {
        GameObject tGift = Prefab(pName);
        GameFeedGiftEffect tGiftEffect = tGift.AddComponent<GameFeedGiftEffect>();
        tGiftEffect.giftIconTrans = Child(tGift.transform, "Icon").AddComponent<UITexture>().transform;
        tGiftEffect.giftNumberTrans = Child(tGift.transform, "Number").AddComponent<UISprite>().transform;
        tGiftEffect.background1Trans = Child(tGift.transform, "Background1").transform;
        tGiftEffect.background2Trans = Child(tGift.transform, "Background2").transform;
        tGiftEffect.mGrayBgObj = Child(tGift.transform, "GrayBackground");
        tGiftEffect.autoDisappear = pAutoDisappear;
        return Asset(tGift);
    }

    // The home: scene_manager_feed_indoor with its gift effects, the level's objects and the foods.
    public static GameFeedIndoorSceneManager FeedIndoor()
    {
        GameFeedIndoorSceneManager tManager = Feed<GameFeedIndoorSceneManager>("scene_manager_feed_indoor");
        // The open-gift effect is an empty registered prefab.
        GameObject tOpenGift = new GameObject("open_gift_effect");
        tOpenGift.SetActive(false);
        tManager.openGiftEffectPrefab = Asset(tOpenGift);
        // The home gift effect has autoDisappear false, unlike the park's.
        tManager.uiGiftEffectPrefab = GiftEffect("ui_gift_effect", false);
        tManager.sceneLevelName = "FeedIndoor";
        Register("scene_manager_feed_indoor", tManager);
        // The level objects are registered under sceneLevelName, FeedIndoor, after the manager.
        Register(tManager.sceneLevelName, FeedIndoorLevel());
        // The foods and the gift box, one prefab each.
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
        // The fly speed line gets the race's speed-line controller.
        tManager.flySpeedLinePrefab.AddComponent<GameRaceSpeedLineController>();
        tManager.nozzleCharacterParticleSystemPrefab = EffectAsset("nozzle_particles");
        tManager.uiGiftEffectPrefab = GiftEffect("ui_fly_gift_effect", true);
        tManager.sceneLevelName = "FeedOutdoor";
        Register("scene_manager_feed_outdoor", tManager);
        Register(tManager.sceneLevelName, FeedOutdoorLevel());
        FeedItems(GameFeedCategory.Kiss, GameFeedCategory.Heart, GameFeedCategory.Balloon, GameFeedCategory.Nozzle,
                  GameFeedCategory.Toyball, GameFeedCategory.Radio);
        // These two lines must follow FeedItems, because they load the nozzle and balloon prefabs
        // it registered. They add a spray particle and a tagged balloon with audio, a collider and
        // its balloon_bomb clip.
        Child(((GameObject)Resources.Load(GameData.SharedData.GetInteractionPrefabName(GameFeedCategory.Nozzle))).transform, "spray").AddComponent<ParticleSystem>();
        GameObject tBalloon = Child(((GameObject)Resources.Load(GameData.SharedData.GetInteractionPrefabName(GameFeedCategory.Balloon))).transform, "balloon", "Feed_Balloon");
        tBalloon.AddComponent<BoxCollider>();
        tBalloon.AddComponent<AudioSource>();
        Clips(tBalloon.AddComponent<Animation>(), "balloon_bomb");
        return tManager;
    }

    // The objects of the park level: the lawn and the ride's camera path, route, balloon and gift box.
    private static Transform FeedOutdoorLevel()
    {
        // The root has no parent, is tagged Feed_Scene_Root and is kept inactive until registered.
        Transform tRoot = Child(null, "feed_outdoor", "Feed_Scene_Root").transform;
        tRoot.gameObject.SetActive(false);
        // A 20 by 20 floor collider, 0.1 thick.
        Child(tRoot, "feed_floor").AddComponent<BoxCollider>().size = new Vector3(20f, 0.1f, 20f);
        // The bound sits 3 units along z.
        Child(tRoot, "Bound", "Feed_Bound").transform.position = new Vector3(0f, 0f, 3f);
        Child(Child(tRoot, "StrokeArea").transform, "Body").AddComponent<BoxCollider>();
        Transform tCameraParent = Child(tRoot, "camera_move_parent_001").transform;
        // Four camera clips on the camera parent; Clips makes the first its default.
        Clips(tCameraParent.gameObject.AddComponent<Animation>(), "home_camera_001_01", "home_camera_001_02", "home_camera_001_03", "home_camera_001_04");
        Child(tCameraParent, "camera_move_path_001").transform.localPosition = new Vector3(0f, 2f, 5f);
        Child(tCameraParent, "camera_move_focus_001");
        // The route has its own clip and a child route object.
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
        // The first name becomes the default clip, so at least one name is needed or the indexing
        // throws.
        pAnimation.clip = pAnimation.GetClip(pNames[0]);
    }

    // The objects of the home level: the room, its bed, food target and sleep place.
    private static Transform FeedIndoorLevel()
    {
        Transform tRoot = Child(null, "feed_indoor", "Feed_Scene_Root").transform;
        tRoot.gameObject.SetActive(false);
        Child(tRoot, "HomePrefab");
        Child(tRoot, "Bound", "Feed_Bound").transform.position = new Vector3(0f, 0f, 3f);
        Child(tRoot, "feed_floor").AddComponent<BoxCollider>().size = new Vector3(20f, 0.1f, 20f);
        GameObject tCupboard = Child(tRoot, "indoor_cupboard_001");
        tCupboard.transform.position = new Vector3(1.5f, 1f, 0f);
        tCupboard.AddComponent<BoxCollider>();
        // The cupboard's open and close clip names are set on its item data, and clips are added
        // under the same names.
        GameIndoorSceneItemData tCupboardData = tCupboard.AddComponent<GameIndoorSceneItemData>();
        tCupboardData.animOpenName = "indoor_cupboard_001_open";
        tCupboardData.animCloseName = "indoor_cupboard_001_close";
        Clips(tCupboard.AddComponent<Animation>(), tCupboardData.animOpenName, tCupboardData.animCloseName);
        // The food target is near the centre. The bed and the sleep origin are on the left, at x
        // -1.5 and -2.
        Child(tRoot, "FoodTarget", "FeedIndoor_FoodTarget").transform.position = new Vector3(0.5f, 0f, 1f);
        GameObject tBed = Child(tRoot, "indoor_bed_001", "FeedIndoor_Bed");
        tBed.transform.position = new Vector3(-1.5f, 0.5f, 1f);
        tBed.AddComponent<BoxCollider>();
        tBed.AddComponent<Animation>();
        GameObject tSleepTips = Child(tRoot, "FeedSleepTips");
        tSleepTips.AddComponent<BoxCollider>();
        tSleepTips.AddComponent<GameSleepTipsController>();
        Child(tRoot, "SleepOrigin").transform.position = new Vector3(-2f, 0f, 1f);
        // The stroke area's body collider is raised 1 unit.
        Child(Child(tRoot, "StrokeArea").transform, "Body").AddComponent<BoxCollider>().transform.localPosition = new Vector3(0f, 1f, 0f);
        return tRoot;
    }

    // An inactive prefab registered under pName; returns it active (as an asset).
    private static GameObject Asset(string pName, System.Action<GameObject> pFill)
    {
        GameObject tObject = Prefab(pName);
        // The fill runs on the still inactive prefab before it is registered and activated.
        pFill(tObject);
        return Asset(tObject);
    }

    private static void RaceClips(Animation pAnimation)
    {
        // Ten 1-second clips, shared by the pony and the rival doll prefab.
        foreach (string tClip in new string[] { "idle", "fly_glide", "race_run", "race_jump", "race_crouch", "race_win", "race_lose", "race_collide", "dress_01", "dress_04" })
        {
            pAnimation.AddClip(new AnimationClip { length = 1f }, tClip);
        }
    }

    // A track object (coin, vine or prop) that reports pType when run into.
    private static GameObject RaceTrackObject(Transform pParent, string pName, GameObstacleType pType)
    {
        GameObject tObject = Child(pParent, pName);
        // A trigger box with obstacle data and the interaction type that RaceTests filter on.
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
        // The race atlas has a material but no texture; the countdown and gray background sprites
        // use it.
        UIAtlas tAtlas = Child(tManager.transform, "atlas").AddComponent<UIAtlas>();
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
        // Label - Gold under Gold shows the coins collected.
        Child(tGold.transform, "Label - Gold").AddComponent<UILabel>();
        Child(tUI, "PlayTween - CountDown").AddComponent<UIPlayTween>();
        Child(tUI, "Label - CountDown").AddComponent<UISprite>().atlas = tAtlas;
        Child(tUI, "Label - Rank").AddComponent<UISprite>();
        Child(tUI, "Sprite - GrayBg - State").AddComponent<UISprite>().atlas = tAtlas;
        GameUIEffectController tEffect = Child(tUI, "GiftEffect").AddComponent<GameUIEffectController>();
        tEffect.targetObj = tEffect.gameObject;
        // The gift effect moves its own object, with right and down limits of 10.
        tEffect.rightLimitX = tEffect.downLimitY = 10f;
        // The end-of-race state UI: score, gold and time labels, a factor and final rank sprite,
        // and two buttons.
        Transform tState = Child(tUI, "StateUI").transform;
        foreach (string tName in new string[] { "Label - TotalScore", "Label - TotalGold", "Label - TotalTime" })
        {
            Child(tState, tName).AddComponent<UILabel>();
        }
        Child(tState, "Sprite - Factor");
        Child(tState, "Sprite - FinalRank").AddComponent<UISprite>();
        // Renaming after Button means this object is found as UI - Sprite Button - Next, not by
        // its id; the close button is renamed the same way.
        Button<GameUISpriteIDButton>(tState, GameButtonId.Race_Next).name = "UI - Sprite Button - Next";
        Button<GameUISpriteIDButton>(tState, GameButtonId.Hospital_CloseCheckList).name = "UI - Sprite Button - Close";
        // SystemUI, the pause menu, holds continue, restart and back.
        Transform tSystem = Child(tUI, "SystemUI").transform;
        foreach (GameButtonId tId in new GameButtonId[] { GameButtonId.Race_Continue, GameButtonId.Race_Restart, GameButtonId.Race_Back })
        {
            Button<GameUISpriteIDButton>(tSystem, tId);
        }
        // Each public AudioClip field on the race manager gets a 1-second clip by reflection.
        foreach (System.Reflection.FieldInfo tClipField in typeof(GameRaceSceneManager).GetFields().Where(f => f.FieldType == typeof(AudioClip)))
        {
            tClipField.SetValue(tManager, new AudioClip { length = 1f });
        }
        // The rival doll prefab gets the race clips and a shadow child.
        tManager.mDollPrefab = Asset("race_doll", d => { RaceClips(d.AddComponent<Animation>()); Child(d.transform, "shadow").AddComponent<TallenorSceneObjectShadow>(); });
        tManager.mFireWorkPrefab = Asset("race_firework", d => { });
        tManager.mCongratulationPrefab = Asset("race_congratulation", d => { });
        // TeachTipParent holds the tutorial: a gift background, the star tip's shield button, four
        // tips with arrows, and the tip triggers.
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
            // The tips sit at local z -30, -150, -2000 and -2100, each a 10-wide trigger.
            float[] tTipZ = { -30f, -150f, -2000f, -2100f };
            for (int i = 0; i < 4; i++)
            {
                GameObject tTip = RaceTrackObject(d.transform, tTips[i].ToString(), tTips[i]);
                tTip.transform.localPosition = new Vector3(0f, 0f, tTipZ[i]);
                tTip.GetComponent<BoxCollider>().size = new Vector3(10f, 2f, 1f);
            }
        });
        // The manager first, then the level under the name the manager reports for it.
        Register("scene_manager_race", tManager);
        Register(tManager.RaceLevelName, RaceLevel());
        GameObject tPony = GameMainController.SharedController.SceneCharacterTrans.gameObject;
        // The shared pony gets the race clips and a shadow child.
        RaceClips(tPony.GetComponent<Animation>());
        Child(tPony.transform, "shadow").AddComponent<TallenorSceneObjectShadow>();
        return tManager;
    }

    // What the level "Race" holds: the ground on layer 12, a straight track running toward -z, its
    // parts and effects.
    private static Transform RaceLevel()
    {
        Transform tLevel = Prefab("race_level").transform;
        GameObject tGround = Child(tLevel, "ground");
        // The ground is put on layer 12.
        tGround.layer = 12;
        BoxCollider tGroundBox = tGround.AddComponent<BoxCollider>();
        // A centre at z -2400 and a length of 7000 make the ground run from z 1100 to -5900.
        tGroundBox.center = new Vector3(0f, -0.5f, -2400f);
        tGroundBox.size = new Vector3(100f, 1f, 7000f);
        GameObject tObstacleGroup = Child(tLevel, "obstacles", "ObstacleGroup");
        Child(tLevel, "coins", "CoinGroup");
        GameObject tPropGroup = Child(tLevel, "props", "PropGroup");
        GameTrackPoints tTrack = Child(tLevel, "Race_Pony_Points").AddComponent<GameTrackPoints>();
        // Seven path points 1212.5 apart, z = (1 - i) × 1212.5: 1212.5, 0, -1212.5 and on to
        // -6062.5 for the last.
        tTrack.mPathPoints = new Vector3[7];
        for (int i = 0; i < 7; i++)
        {
            tTrack.mPathPoints[i] = new Vector3(0f, 0f, (1 - i) * 1212.5f);
        }
        tTrack.mCoinPrefabs = new GameObject[3];
        tTrack.mBottomVinePrefabs = new GameObject[3];
        for (int i = 0; i < 3; i++)
        {
            // Coin prefabs carry the trigger on a coin child; vine prefabs carry it on the root.
            tTrack.mCoinPrefabs[i] = Asset("race_coin_" + i, d => RaceTrackObject(d.transform, "coin", GameObstacleType.Coin));
            tTrack.mBottomVinePrefabs[i] = Asset("race_vine_" + i, d => { d.AddComponent<BoxCollider>().isTrigger = true; d.AddComponent<GameRaceObstacleData>(); d.AddComponent<GameSceneContentInteractionDatas>().obstacleType = GameObstacleType.BottomVine; });
        }
        tTrack.mPropPrefabs = new GameObject[3];
        GameObstacleType[] tProps = { GameObstacleType.Shield, GameObstacleType.Fly, GameObstacleType.Magnet };
        for (int i = 0; i < 3; i++)
        {
            // Asset runs the fill at once, so the lambda reads tProps[i] for the current pass.
            tTrack.mPropPrefabs[i] = Asset("race_prop_" + tProps[i], d => RaceTrackObject(d.transform, "prop", tProps[i]));
        }
        // One of each prop already lies in the level: shield at z -300, fly at -400, magnet at
        // -500.
        for (int i = 0; i < 3; i++)
        {
            RaceTrackObject(tPropGroup.transform, "level_prop_" + tProps[i], tProps[i]).transform.position = new Vector3(0f, 0f, -300f - 100f * i);
        }
        // The high vine sits at x 2.2, the right lane's x in RaceTests, at z -800.
        RaceTrackObject(tObstacleGroup.transform, "level_high_vine", GameObstacleType.MiddleVine).transform.position = new Vector3(2.2f, 0f, -800f);
        GameObject tEndLine = Child(tLevel, "EndLineParent");
        // The end line is a trigger with no obstacle type, marked EndLine, 10 by 4 by 4, placed at
        // the last path point.
        GameObject tEndLineTrigger = RaceTrackObject(tEndLine.transform, "end_line", GameObstacleType.None);
        tEndLineTrigger.GetComponent<GameRaceObstacleData>().interactionType = GameInteractionType.EndLine;
        tEndLineTrigger.GetComponent<BoxCollider>().size = new Vector3(10f, 4f, 4f);
        tEndLine.transform.position = tTrack.mPathPoints[6];
        GameObject tCameraPath = Child(tLevel, "camera_race_intro");
        tCameraPath.AddComponent<Animation>();
        Child(tCameraPath.transform, "camera_move_focus_001");
        Child(tCameraPath.transform, "camera_move_path_001").transform.localPosition = new Vector3(0f, 0f, -10f);
        // Three speed lines tagged by their names; J49 finds the small one by its tag.
        foreach (string tTag in new string[] { "SpeedLineBig", "SpeedLineSmall", "SpeedLineMiddle" })
        {
            GameObject tLine = Child(tLevel, tTag, tTag);
            tLine.AddComponent<MeshRenderer>();
            tLine.AddComponent<GameRaceSpeedLineController>();
        }
        // The magnet holds a line and a trigger collider tagged MagnetCollider, which J49 expects
        // to be the only one.
        GameObject tMagnet = Child(tLevel, "magnet", "Magnet");
        Child(tMagnet.transform, "magnet_line").AddComponent<MeshRenderer>().gameObject.AddComponent<GameRaceSpeedLineController>();
        Child(tMagnet.transform, "magnet_collider", "MagnetCollider").AddComponent<BoxCollider>().isTrigger = true;
        Child(tLevel, "shield", "Shield");
        // Coin and prop pickup effects, each a tagged parent with a particle child.
        foreach (string tTag in new string[] { "GetCoinEffect", "GetPropEffect" })
        {
            GameObject tEffectObj = Child(Child(tLevel, tTag, tTag).transform, "effect");
            tEffectObj.AddComponent<ParticleSystem>();
            tEffectObj.AddComponent<GameGetPropEffectController>();
        }
        return tLevel;
    }
}
