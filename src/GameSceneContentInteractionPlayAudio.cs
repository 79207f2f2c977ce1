using UnityEngine;
using System.Collections;

public class GameSceneContentInteractionPlayAudio : GameSceneContentInteraction
{
    // set to string file name, file at Resource/Sound/
    public string audioClipResourceName;

    public GameBgMusicContentInfo gameAudioClipResourceName;

	protected override IEnumerator ProcessInteraction () 
    {
        if (string.IsNullOrEmpty(gameAudioClipResourceName.BgMusicName))
        {
            yield break;
        }
        GameMainController.SharedController.PlayBgMusic(gameAudioClipResourceName, false);
        // play finished then resume background music, if not changed
        StartCoroutine(ResumeBgMusic());
	}

    public override void OnTriggerAreaExit()
    {
        if (GameMainController.SharedController.BgMusicIsPlaying(gameAudioClipResourceName))
        {
            GameMainController.SharedController.StopBgMusic();
        }
        base.OnTriggerAreaExit();
    }

    IEnumerator ResumeBgMusic()
    {
        while (GameMainController.SharedController.BgMusicIsPlaying(gameAudioClipResourceName))
        {
            yield return new WaitForEndOfFrame();
            
        }// check none changed, if changed, don't resume bkr
        if (GameMainController.SharedController.BgMusicName == gameAudioClipResourceName)
        {
            // resume bkg music
            GameMainController.SharedController.PlayBgMusic(GameData.SharedData.BgMusicResourceName( GameBgMusicType.MainMap),true);
        }
        
    }

}
