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
        // the biller's static events outlive the destroyed plug-in manager of an earlier test
        foreach (FieldInfo tField in typeof(Unibill.Unibiller).GetFields(BindingFlags.Static | BindingFlags.NonPublic | BindingFlags.Public)
            .Where(f => typeof(Delegate).IsAssignableFrom(f.FieldType)))
        {
            tField.SetValue(null, null);
        }
        // the plug-in manager's once-only Init flag outlives the app of an earlier test
        typeof(GamePluginManager).GetField("mInitialized", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, false);
    }

    // Boots the game from the startup scene and runs the given frames.
    public static GameMainController Boot(int pFrames = 5)
    {
        NewRun();
        GameMainController tController = StartupScene.Build();
        EngineLoop.RunFrames(pFrames);
        return tController;
    }

    // Boots to the cover page (scene_manager_main from ScenePrefabs.Main) and runs until it plays.
    public static GameMainSceneManager BootToMain()
    {
        NewRun();
        ScenePrefabs.Main();
        StartupScene.Build();
        EngineLoop.RunFrames(60);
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

    public static string[] Errors()
    {
        return UnityEngine.Debug.Logs.Where(l => l.StartsWith("[Error]")).ToArray();
    }
}
