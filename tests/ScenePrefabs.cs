using System.Linq;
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
            foreach (GameObstacleType tTip in new GameObstacleType[] { GameObstacleType.TipLeft, GameObstacleType.TipRight, GameObstacleType.TipUp, GameObstacleType.TipGetStar })
            {
                RaceTrackObject(d.transform, tTip.ToString(), tTip);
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
        RaceTrackObject(tEndLine.transform, "end_line", GameObstacleType.None).GetComponent<GameRaceObstacleData>().interactionType = GameInteractionType.EndLine;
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
