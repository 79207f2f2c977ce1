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
}
