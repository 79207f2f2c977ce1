/*
 * Checks startup and app lifecycle: booting into play, starting text-to-speech on Android 10,
 * saving the record on pause and telling the ads SDK the app is ready on resume. Each test boots
 * or builds the startup scene and drives the engine frame by frame. It then checks the shared
 * controller and data singletons and the captured debug log.
 */
using System.IO;
using System.Linq;
using TallenorCommon.SceneManagement;
using UnityEngine;
using Xunit;

public class ShellTests
{
    [Fact]
    public void J1_BootReachesPlayAndAsksForTheMainScene()
    {
        GameMainController tController = GameTestSupport.Boot(60);

        Assert.Same(tController, GameMainController.SharedController);
        Assert.True(((ITallenorSceneManagerController)tController).IsReadyForScenePlay);
        Assert.NotNull(GameObject.Find("Main Plugin Manager"));
        // The startup scene sets up no asset for the main scene manager, so this log line shows
        // the controller did look one up.
        Assert.Contains(UnityEngine.Debug.Logs, l => l.Contains("no asset at scene_manager_main"));
        Assert.Equal(0.7f, tController.GetComponent<AudioSource>().volume);
        Assert.Empty(GameTestSupport.Errors());
    }

    [Fact]
    public void J1_BootStartsTextToSpeechOnAndroid10()
    {
        GameTestSupport.NewRun();
        // Set before the startup scene is built so startup code reads it as an Android 10 device.
        SystemInfo.operatingSystem = "Android OS 10 / API-29 (QKQ1.190910.002)";
        StartupScene.Build();
        EngineLoop.RunFrames(5);

        Assert.Contains("[Log] Etcetera: initTTS", UnityEngine.Debug.Logs);
    }

    [Fact]
    public void J8_RecordSavedOnPauseIsWhatTheNextInitLoads()
    {
        GameTestSupport.Boot();
        GameData tData = GameData.SharedData;
        // A first boot counts as a changed record version; after the pause save, Init must report
        // it unchanged.
        Assert.True(tData.RecordVersionIsChanged);
        tData.InvitationAddRemainingTimes(2);
        tData.AddFeedRemainingCount(GameFeedCategory.Carrot, -1);
        int tSavedInvitations = tData.InvitationRemainingTimes;
        int tSavedCarrots = tData.FeedRemainingCount(GameFeedCategory.Carrot);

        // The pause saves the record, so the changes made after it are not saved and Init must
        // bring back the values read before it.
        EngineLoop.SendApplicationPause(true);
        tData.InvitationAddRemainingTimes(3);
        tData.AddFeedRemainingCount(GameFeedCategory.Carrot, -1);
        tData.Init();

        Assert.False(tData.RecordVersionIsChanged);
        Assert.Equal(tSavedInvitations, tData.InvitationRemainingTimes);
        Assert.Equal(tSavedCarrots, tData.FeedRemainingCount(GameFeedCategory.Carrot));
    }

    [Fact]
    public void J11_AResumeAfterAPauseTellsTheAdsSdkTheAppIsReady()
    {
        GameTestSupport.Boot();
        EngineLoop.SendApplicationPause(true);
        // Pausing alone must not log AppIsReady; only the resume that follows does.
        Assert.DoesNotContain("[Log] PSDK: AppIsReady", UnityEngine.Debug.Logs);

        EngineLoop.SendApplicationPause(false);

        Assert.Contains("[Log] PSDK: AppIsReady", UnityEngine.Debug.Logs);
    }
}
