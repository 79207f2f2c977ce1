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
}
