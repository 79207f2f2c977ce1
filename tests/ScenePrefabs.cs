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

    // a UI object at a pixel position under the scene UI, with an NGUI box collider when pSize > 0
    public static GameObject UIChild(Transform pParent, string pName, float pX, float pY, float pSize = 0f)
    {
        GameObject tObject = Child(pParent, pName);
        tObject.transform.localPosition = new Vector3(pX, pY, 0f);
        if (pSize > 0f)
        {
            tObject.AddComponent<BoxCollider>().size = new Vector3(pSize, pSize, 0f);
        }
        return tObject;
    }

    private static T HospitalTool<T>(Transform pParent, string pName, float pX) where T : Component
    {
        GameObject tTool = UIChild(pParent, pName, pX, 0f, 60f);
        tTool.AddComponent<UISprite>();
        tTool.AddComponent<GameHospitalChangeUIDepth>().targetUIWidgets = new UIWidget[0];
        tTool.AddComponent<GameHospitalTipData>().targetTipObjs = new GameObject[0];
        Child(tTool.transform, "Tween").AddComponent<UIPlayTween>();
        Child(tTool.transform, "Slider").AddComponent<UISlider>();
        Child(tTool.transform, "Particle").AddComponent<ParticleSystem>();
        T tController = tTool.AddComponent<T>();
        foreach (string tField in new string[] { "onNormalScale", "onDragedScale" })
        {
            typeof(T).GetField(tField).SetValue(tController, Vector3.one);
        }
        return tController;
    }

    private static GameObject SickSpot(Transform pParent, string pName, GameHospitalSickType pType, float pX, float pY, float pSize = 50f)
    {
        GameObject tSpot = UIChild(pParent, pName, pX, pY, pSize);
        GameHospitalSickDatas tData = tSpot.AddComponent<GameHospitalSickDatas>();
        tData.mSickType = pType;
        tData.targetUISpriteObj = Child(tSpot.transform, "Sprite");
        tData.targetUISpriteObj.AddComponent<UISprite>();
        return tSpot;
    }

    private static UISprite AtlasSprite(GameObject pObject)
    {
        UISprite tSprite = pObject.AddComponent<UISprite>();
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
        SickSpot(tUI, "Sprite_Tray", GameHospitalSickType.Tray, -150f, 0f, 120f);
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
        foreach (string tField in new string[] { "clip", "injection", "wash", "xRay", "medicine", "woundplast", "thermometer", "spray", "echometer" })
        {
            GameObject tTick = Child(tCureList.targetListParentObj.transform, tField + "Finish");
            tTick.SetActive(false);
            typeof(GameHospitalCureListData).GetField(tField + "FinishObj").SetValue(tCureList, tTick);
        }

        Transform tTools = UIChild(tUI, "Tools", 0f, -320f).transform;
        GameScrollViewArrawController tArrow = Child(tUI, "Arrow").AddComponent<GameScrollViewArrawController>();
        tArrow.targetMoveTrans = tTools;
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
        GameHospitalWoundplaseSelectData tDesign = UIChild(tPlaster.targetWoundplastsParentObj.transform, "Hospital_woundplast_5", 0f, 0f).AddComponent<GameHospitalWoundplaseSelectData>();
        tDesign.targetSpriteTrans = tDesign.transform;
        tDesign.gameObject.AddComponent<UISprite>().spriteName = "Hospital_woundplast_5";
        tDesign.targetWoundplastController = tPlaster;
        tDesign.targetShieldObj = Child(tPlaster.targetWoundplastsParentObj.transform, "Shield");
        tDesign.targetBgObj = Child(tPlaster.targetWoundplastsParentObj.transform, "Bg");
        tDesign.targetCloseObj = Child(tPlaster.targetWoundplastsParentObj.transform, "Close");
        tPlaster.targetWoundplastDatas = new GameHospitalWoundplastData[3];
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
        for (int i = 0; i < 3; i++)
        {
            tPlaster.targetWoundplastDatas[i].brotherWoundplastTrans = new Transform[] { tPlaster.targetWoundplastDatas[(i + 1) % 3].transform, tPlaster.targetWoundplastDatas[(i + 2) % 3].transform };
        }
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
        foreach (GameObject tPrefab in new GameObject[] { tManager.mFireWorkPrefab, tManager.mCongratulationPrefab, tManager.mAllCompleteStrengthPrefab, tManager.mGetGiftPrefab })
        {
            Resources.Register("hospital_" + tPrefab.name, tPrefab);
            tPrefab.SetActive(true);
        }
        foreach (string tName in tManager.spliceBoneResName)
        {
            SpliceBones(tName);
        }

        // the clinic level: the pony's 3D check spots in front of the clinic camera
        GameObject tLevel = new GameObject("Hospital Level");
        HospitalLevelSpot(tLevel.transform, "InjectionSpot", GameHospitalSickType.Injection, 0.8f, 0.46f);
        HospitalLevelSpot(tLevel.transform, "ThermometerSpot", GameHospitalSickType.ThermometerCheck, 0f, 0.46f);
        HospitalLevelSpot(tLevel.transform, "EchometerSpot", GameHospitalSickType.EchometerCheck, -0.8f, 0.46f);
        for (int i = 0; i < 3; i++)
        {
            HospitalLevelSpot(tLevel.transform, "XRayCollider" + i, GameHospitalSickType.XRayCheck, 0f, -0.3f);
        }

        Transform tPony = GameMainController.SharedController.SceneCharacterTrans;
        Child(tPony, "body").AddComponent<SkinnedMeshRenderer>().material = new Material();
        foreach (string tClip in new string[] { "hospital_cure_idle", "hospital_wash", "hospital_thermometer", "hospital_medicine", "hospital_pain_thorn", "hospital_pain_injection", "dress_01", "dress_02", "dress_03", "dress_04" })
        {
            AnimationClip tAnimationClip = new AnimationClip();
            tAnimationClip.name = tClip;
            tAnimationClip.length = 1f;
            tPony.GetComponent<Animation>().AddClip(tAnimationClip, tClip);
        }

        tUI.gameObject.SetActive(false);
        Register("scene_manager_hospital", tManager);
        return tManager;
    }

    private static void HospitalLevelSpot(Transform pParent, string pName, GameHospitalSickType pType, float pX, float pY)
    {
        GameObject tSpot = Child(pParent, pName);
        tSpot.transform.position = new Vector3(pX, pY, 0f);
        tSpot.AddComponent<BoxCollider>().size = new Vector3(0.5f, 0.5f, 0.1f);
        tSpot.AddComponent<GameHospitalSickDatas>().mSickType = pType;
    }

    // a splice-bone panel: three bones to drag onto their places, a shield and the close buttons
    private static void SpliceBones(string pName)
    {
        GameObject tPanel = new GameObject(pName);
        tPanel.SetActive(false);
        Collider tShield = UIChild(tPanel.transform, "Shield", 0f, 0f, 600f).GetComponent<Collider>();
        tShield.transform.localPosition = new Vector3(0f, 0f, 10f);
        GameObject tClose = UIChild(tPanel.transform, "Close", 250f, 250f, 40f);
        GameObject tCloseGray = UIChild(tPanel.transform, "CloseGray", 250f, 250f, 40f);
        for (int i = 0; i < 3; i++)
        {
            GameObject tBone = UIChild(tPanel.transform, "Bone_" + i, -200f + 200f * i, -240f, 40f);
            tBone.AddComponent<UISprite>();
            tBone.AddComponent<ExampleDragDropItem>();
            tBone.AddComponent<GameHospitalChangeUIDepth>().targetUIWidgets = new UIWidget[0];
            GameHospitalSpliceBones tSplice = tBone.AddComponent<GameHospitalSpliceBones>();
            tSplice.recordScaleVec = Vector3.one;
            tSplice.targetColliderTrans = UIChild(tPanel.transform, "Place_" + i, -200f + 200f * i, -120f, 60f).transform;
            tSplice.targetBoneShieldCollider = tShield;
            tSplice.mCloseSpriteObj = tClose;
            tSplice.mCLoseSpriteGrayObj = tCloseGray;
        }
        Resources.Register(pName, tPanel);
        tPanel.SetActive(true);
    }

    // the lock mask over a scene not bought yet, with its map button, and the mini store it opens
    public static void LockMaskAndMiniStore()
    {
        GameObject tContent = new GameObject("lock_mask_content");
        tContent.SetActive(false);
        Button<GameUISpriteIDButton>(tContent.transform, GameButtonId.Common_Map);
        Resources.Register("lock_mask_content", tContent);
        tContent.SetActive(true);
        GameObject tMask = new GameObject("common_scene_lock_mask");
        tMask.SetActive(false);
        tMask.AddComponent<GameSceneLockMask>().lockMaskObjectPrefab = tContent;
        Resources.Register("common_scene_lock_mask", tMask);
        tMask.SetActive(true);
        GameObject tStore = new GameObject("common_mini_store");
        tStore.SetActive(false);
        tStore.AddComponent<GameMiniStoreManager>();
        Button<GameUISpriteIDButton>(tStore.transform, GameButtonId.Store_Preview_Buy);
        Button<GameUISpriteIDButton>(tStore.transform, GameButtonId.Store_Close);
        Resources.Register("common_mini_store", tStore);
        tStore.SetActive(true);
    }
}
