// Stand-in for the Unity player's startup scene: builds the objects that GameMainController looks up.
using UnityEngine;

public static class StartupScene
{
    // Builds the startup scene and returns the object that carries GameMainController.
    public static GameMainController Build()
    {
        Transform tScreenRoot = NewObject("Screen Root", "Screen_Root", null).transform;
        NewObject("Screen Mask", null, tScreenRoot).AddComponent<TallenorCommon.GlobalCommon.TallenorUIScreenMask>();

        Transform tUIRoot = NewObject("UI Root (2D)", "UI_Root", null).transform;
        GameObject tUICamera = NewObject("Camera", null, tUIRoot);
        tUICamera.AddComponent<Camera>().orthographic = true;
        tUICamera.AddComponent<UICamera>();
        NewObject("Gesture Panel", "UIPanel_GestureIcon", tUIRoot).AddComponent<GameGesturePanel>();

        Transform tSceneRoot = NewObject("Scene Root", "Scene_Root", null).transform;
        GameObject tMainCamera = NewObject("Main Camera", "MainCamera", tSceneRoot);
        tMainCamera.AddComponent<Camera>();
        tMainCamera.transform.position = new Vector3(0f, 1f, -5f);
        NewObject("Camera Wall", "CameraWall", tMainCamera.transform).AddComponent<BoxCollider>();
        Transform tContentRoot = NewObject("Content Root", "Scene_Content_Root", tSceneRoot).transform;
        NewObject("Background Root", "Scene_Background_Root", tContentRoot).AddComponent<BoxCollider>();
        GameObject tCharacterRoot = NewObject("Character Root", "Scene_Character_Root", tContentRoot);
        tCharacterRoot.AddComponent<CapsuleCollider>();
        tCharacterRoot.AddComponent<WindowAutoYaw>();
        Transform tCharacterParent = NewObject("Character", null, tCharacterRoot.transform).transform;
        NewObject("Pony", "Player", tCharacterParent).AddComponent<Animation>();
        NewObject("Suit Effect", "Scene_Character_ParticleEffect", tCharacterParent).AddComponent<ParticleSystem>();

        GameObject tMain = new GameObject("Main Controller");
        tMain.AddComponent<AudioSource>();
        NewObject("FingerGestures", null, tMain.transform).AddComponent<FingerGestures>();
        return tMain.AddComponent<GameMainController>();
    }

    public static GameObject NewObject(string pName, string pTag, Transform pParent)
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
}
