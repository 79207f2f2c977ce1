using System;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Starts every test on a clean stand-in engine, with its own save folder.
public static class GameTestSupport
{
    public static void NewRun()
    {
        string tDataDir = Path.Combine(Path.GetTempPath(), "pony-tests", Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(tDataDir);
        Environment.SetEnvironmentVariable("PONY_DATA_DIR", tDataDir);
        EngineLoop.Reset();
        // a new run of the game: the plug-in manager's once-per-process start guard starts over
        typeof(GamePluginManager).GetField("mInitialized", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, false);
        // the biller's static events outlive the destroyed plug-in manager of an earlier test
        foreach (FieldInfo tField in typeof(Unibill.Unibiller).GetFields(BindingFlags.Static | BindingFlags.NonPublic | BindingFlags.Public)
            .Where(f => typeof(Delegate).IsAssignableFrom(f.FieldType)))
        {
            tField.SetValue(null, null);
        }
        // a new run of the game has ads; the tests of the no-ad branches turn them off
        TabTale.Plugins.PSDK.PSDKMgr.HasAds = true;
        TabTale.Plugins.PSDK.PSDKMgr.RefusesRewardedAd = false;
    }

    // Boots the game from the startup scene and runs the given frames.
    public static GameMainController Boot(int pFrames = 5)
    {
        NewRun();
        GameMainController tController = StartupScene.Build();
        RestartGameGlobalDefs();
        EngineLoop.RunFrames(pFrames - 1);
        return tController;
    }

    // GameGlobalDefs caches the pony of the first run in its static constructor: a new run of the game starts it again,
    // after the first frame, where the main controller's Start finds the pony.
    private static unsafe void RestartGameGlobalDefs()
    {
        EngineLoop.RunFrame();
        foreach (FieldInfo tField in typeof(GameGlobalDefs).GetFields(BindingFlags.Static | BindingFlags.NonPublic).Where(f => f.Name.StartsWith("mCharacter")))
        {
            tField.SetValue(null, null);
        }
        // the runtime runs a type initializer once per process (Invoke does nothing more): its code is called directly
        ((delegate*<void>)typeof(GameGlobalDefs).TypeInitializer.MethodHandle.GetFunctionPointer())();
    }

    // Boots to the cover page (scene_manager_main from ScenePrefabs.Main) and runs until it plays.
    public static GameMainSceneManager BootToMain()
    {
        NewRun();
        ScenePrefabs.Main();
        StartupScene.Build();
        RestartGameGlobalDefs();
        EngineLoop.RunFrames(59);
        return UnityEngine.Object.FindObjectOfType<GameMainSceneManager>();
    }

    // From the cover page, switches to the scene whose prefab the test registered, as
    // EnterGameScene does, and runs until the new scene plays.
    public static T EnterScene<T>(GameSceneId pSceneId) where T : GameSceneManagerBase
    {
        GameSceneManagerBase tCurrent = UnityEngine.Object.FindObjectOfType<GameSceneManagerBase>();
        GameMainController.SharedController.WillSwitchNextScene(pSceneId);
        tCurrent.SendMessage("PlayEnd");
        return RunUntilScene<T>();
    }

    public static T RunUntilScene<T>() where T : GameSceneManagerBase
    {
        T tScene = null;
        for (int i = 0; i < 1500 && (tScene == null || !GameMainController.SharedController.SceneSwitchTransitionFinished); i++)
        {
            EngineLoop.RunFrame();
            tScene = UnityEngine.Object.FindObjectOfType<T>();
        }
        return tScene;
    }

    // A purchase made paid by the test: the biller's failure is held back and its completion raised.
    public static void PayStoreProduct(GameStoreProductId pProductId)
    {
        FieldInfo tFailed = typeof(Unibill.Unibiller).GetField("onPurchaseFailed", BindingFlags.Static | BindingFlags.NonPublic);
        FieldInfo tCompleted = typeof(Unibill.Unibiller).GetField("onPurchaseCompleteEvent", BindingFlags.Static | BindingFlags.NonPublic);
        object tFailedHandlers = tFailed.GetValue(null);
        tFailed.SetValue(null, null);
        string tBundleId = GamePluginManager.ShareManager.StoreProductBundleIdentifier(pProductId);
        GamePluginManager.ShareManager.StartCoroutine(GamePluginManager.ShareManager.StoreKitPurchaseProduct(tBundleId));
        Unibill.PurchasableItem tItem = Unibill.Unibiller.AllPurchasableItems.First(i => i.LocalId == tBundleId);
        ((Delegate)tCompleted.GetValue(null)).DynamicInvoke(new Unibill.PurchaseEvent(tItem));
        tFailed.SetValue(null, tFailedHandlers);
        EngineLoop.RunFrames(3);
        Prime31.EtceteraAndroidManager.ClickAlertButton(Localization.Get("txt_prompt_button_ok"));
        EngineLoop.RunFrames(3);
    }

    public static string[] Errors()
    {
        return UnityEngine.Debug.Logs.Where(l => l.StartsWith("[Error]")).ToArray();
    }
}
