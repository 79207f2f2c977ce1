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
}
