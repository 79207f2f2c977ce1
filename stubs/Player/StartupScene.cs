// Stand-in for the Unity player's startup scene: builds the objects that GameMainController looks up.
using UnityEngine;
using TallenorCommon.SceneManagement;

public static class StartupScene
{
    // Builds the startup scene and returns the object that carries GameMainController.
    public static GameMainController Build()
    {
        Transform tScreenRoot = NewObject("Screen Root", "Screen_Root", null).transform;
        NewObject("Screen Mask", null, tScreenRoot).AddComponent<TallenorCommon.GlobalCommon.TallenorUIScreenMask>();

        // NGUI's 2D root: a unit is a screen pixel, away from the 3D world; its tagged camera holds the scenes' UI.
        Transform tUIRoot = NewObject("UI Root (2D)", null, null).transform;
        GameObject tUICamera = NewObject("Camera", "UI_Root", tUIRoot);
        tUICamera.AddComponent<Camera>().orthographic = true;
        tUICamera.GetComponent<Camera>().orthographicSize = 1f;
        tUICamera.AddComponent<UICamera>();
        GameGesturePanel tGesturePanel = NewObject("Gesture Panel", "UIPanel_GestureIcon", tUIRoot).AddComponent<GameGesturePanel>();
        tGesturePanel.gestureTypes = new TallenorGestureType[] { TallenorGestureType.Drag, TallenorGestureType.Pinch };
        tGesturePanel.gestureIconTranses = new Transform[] { NewObject("Drag Icon", null, tGesturePanel.transform).transform, NewObject("Pinch Icon", null, tGesturePanel.transform).transform };
        tUIRoot.position = new Vector3(0f, 1000f, 0f);
        // The scale is fixed for a 720-pixel-high screen, unlike NGUI, whose UIRoot component sets
        // it from the screen height. Here 720 units × 2/720 gives 2 world units, which is the full
        // height the UI camera sees at orthographic size 1.
        tUIRoot.localScale = Vector3.one * (2f / 720f);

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
