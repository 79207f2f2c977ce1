/*
 * Static helpers shared by the controllers for character animation, sound and the store check. The
 * static constructor caches the character transforms from the main controller and makes sure the
 * character has an idle animation player. The animation helpers pause that player while one clip
 * runs and can hand control back to it. Sound helpers load clips from Resources by name, respect
 * the music setting and stop a sound by matching its clip name. CheckStoreLimit is a coroutine
 * that reports through a callback whether the store may be opened.
 */
using UnityEngine;
using System.Collections;
using TallenorCommon.GlobalCommon;
using System;


public class GameGlobalDefs : TallenorGlobalDefs 
{
    private static Transform mCharacterRootTrans;
	private static Transform mCharacterTrans;
	private static TallenorRoleIdleAnimationPlayer mCharacterAnimationPlayer;
	
    /// <summary>
    /// Runs once, on first use of the class, so the main controller's scene references must exist
    /// by then; they stay cached afterwards.
    /// </summary>
    static GameGlobalDefs()
    {
        if (mCharacterRootTrans == null)
        {
            mCharacterRootTrans = GameMainController.SharedController.SceneCharacterRootTrans;
        }
        
		if (mCharacterTrans == null)
        {
            mCharacterTrans = GameMainController.SharedController.SceneCharacterTrans;
        }
		
		if (mCharacterAnimationPlayer == null && mCharacterTrans != null)
		{
			mCharacterAnimationPlayer = mCharacterTrans.GetComponent<TallenorRoleIdleAnimationPlayer>();
			if ( mCharacterAnimationPlayer == null)
			{
				mCharacterAnimationPlayer = mCharacterTrans.gameObject.AddComponent<TallenorRoleIdleAnimationPlayer>();
			}
		}
    }
    
	/// <summary>
	/// Replays the clip the object's AudioSource already holds; it does nothing when music is off
	/// or there is no AudioSource.
	/// </summary>
	public static void PlayAudioSource(GameObject pObject)
	{
        if (!Settings_MusicIsOn) return;

		if (pObject.GetComponent<AudioSource>() != null)
		{
			pObject.GetComponent<AudioSource>().Play();
		}
	}

	/// <summary>
	/// Adds an AudioSource with playOnAwake off when one is missing, so any object can play named
	/// sounds.
	/// </summary>
	public static void PlayAudioSource(GameObject pObject, string pAudioName, bool pLoop)
	{
		AudioSource audioSource = pObject.GetComponent<AudioSource>();
		if(audioSource == null)
		{
			audioSource = pObject.AddComponent<AudioSource>();
			audioSource.playOnAwake = false;
		}

		PlayAudioSource(audioSource, pAudioName, pLoop);
	}
	
	/// <summary>
	/// Looping sounds replace the source's clip and play it; one-shot sounds use PlayOneShot and
	/// leave the current clip alone. Returns early when music is off, the name is empty, or the
	/// source is missing or disabled.
	/// </summary>
	public static void PlayAudioSource(AudioSource pAudioSource, string pAudioName, bool pLoop)
	{
        if (!Settings_MusicIsOn) return;

        if (string.IsNullOrEmpty(pAudioName))
		{
			return;
		}

        if (pAudioSource == null || !pAudioSource.enabled) return;

        if (pAudioSource.clip != null && pAudioSource.clip.name == pAudioName)
		{
			// A repeated looping request for the clip already looping on this source returns here,
			// so that clip is not restarted.
			if (pAudioSource.loop && pLoop)
			{
				return;
			}
			else if (pAudioSource.loop)
			{
				pAudioSource.loop = false;
			}
			else if (pLoop)
			{
				pAudioSource.loop = true;
				if (!pAudioSource.isPlaying)
				{
					pAudioSource.Play();
				}
			}
		}

        AudioClip clip = Resources.Load(pAudioName, typeof(AudioClip)) as AudioClip;
		if(clip == null)
		{
			// Reached when no AudioClip with this name exists under a Resources folder.
			Debug.LogError(pAudioName + " is missed.");
			return;
		}
		
		if (pLoop)
		{
            pAudioSource.clip = clip;
            pAudioSource.loop = pLoop;
			pAudioSource.Play();
        }
        else
        {
            pAudioSource.PlayOneShot(clip);
		}
	}

	public static void StopAudioSource(GameObject pObject)
	{
        if (!Settings_MusicIsOn) return;

        if (pObject.GetComponent<AudioSource>() != null)
		{
			pObject.GetComponent<AudioSource>().Stop();
		}
	}
	
	public static void StopAudioSource(GameObject pObject, string pAudioName)
	{
		AudioSource audioSource = pObject.GetComponent<AudioSource>();
		if (audioSource == null) return;
		if (!audioSource.isPlaying) return;

		StopAudioSource(audioSource, pAudioName);
	}
	
	/// <summary>
	/// Acts only when the source is playing a clip with this name; it then unloads that clip and
	/// clears it, so the next looping play loads it again from Resources.
	/// </summary>
	public static void StopAudioSource(AudioSource pAudioSource, string pAudioName)
	{
		if(pAudioSource == null) return;
		if (!pAudioSource.isPlaying) return;
		if(string.IsNullOrEmpty(pAudioName)) return;
		
		if (pAudioSource.clip != null && pAudioSource.clip.name == pAudioName)
		{
			pAudioSource.Stop();
			Resources.UnloadAsset(pAudioSource.clip);
			pAudioSource.clip = null;
		}
	}

	/// <summary>
	/// Does nothing if the clip is already playing. Otherwise it disables the idle player, plays
	/// the clip and its optional sound, and waits for the scaled clip length. After that it
	/// re-enables the idle player if pSwitchAnim is true, then calls pAction. With pSwitchAnim
	/// false the caller must start the next animation itself.
	/// </summary>
	public static IEnumerator PlayCharacterAnimationOnce(TallenorRoleIdleAnimData pAnimData, float pAnimSpeed = 1f, bool pSwitchAnim = true, Action pAction = null)
	{
		if (mCharacterTrans.gameObject.GetComponent<Animation>().IsPlaying(pAnimData.AnimName))
		{
			yield break;
		}

		mCharacterAnimationPlayer.StopAnimation();
		mCharacterAnimationPlayer.enabled = false;
		
		if (pAnimData.AnimAudioData != null)
        {
            PlayAudioSource(mCharacterTrans.gameObject, pAnimData.AnimAudioData.AudioResourceName, pAnimData.AnimAudioData.AudioIsLoop);
        }

		mCharacterTrans.GetComponent<Animation>()[pAnimData.AnimName].speed = pAnimSpeed;
		mCharacterTrans.gameObject.GetComponent<Animation>().Play(pAnimData.AnimName);
		
		float	animDuration = CalcAnimationClipLength(pAnimData, pAnimSpeed);
		yield return new WaitForSeconds(animDuration);
		
		if (pSwitchAnim)
		{
			mCharacterAnimationPlayer.enabled = true;
			mCharacterAnimationPlayer.SwitchAnimation(true);
		}
		
		if (pAction != null) pAction();
	}
	
	/// <summary>
	/// Sets Loop on the clip itself, so the setting lasts for later plays of that clip. The idle
	/// player stays disabled until a PlayCharacterAnimationOnce call with pSwitchAnim true.
	/// </summary>
	public static void PlayCharacterAnimationLoop(TallenorRoleIdleAnimData pAnimData, float pAnimSpeed = 1f)
	{
		if (mCharacterTrans.gameObject.GetComponent<Animation>().IsPlaying(pAnimData.AnimName))
		{
			return;
		}

		mCharacterAnimationPlayer.StopAnimation();
		mCharacterAnimationPlayer.enabled = false;
		
		if (pAnimData.AnimAudioData != null)
        {
            PlayAudioSource(mCharacterTrans.gameObject, pAnimData.AnimAudioData.AudioResourceName, pAnimData.AnimAudioData.AudioIsLoop);
        }

		AnimationClip	clip = mCharacterTrans.GetComponent<Animation>().GetClip(pAnimData.AnimName);
		clip.wrapMode = WrapMode.Loop;
		mCharacterTrans.GetComponent<Animation>()[pAnimData.AnimName].speed = pAnimSpeed;
		mCharacterTrans.GetComponent<Animation>().CrossFade(pAnimData.AnimName);
	}
	
	/// <summary>
	/// Example: a 2 s clip at speed 2 gives 1 s; returns 0 for null data or an unknown clip name.
	/// </summary>
	public static float CalcAnimationClipLength(TallenorRoleIdleAnimData pAnimData, float pAnimSpeed = 1f)
	{
		if (pAnimData == null)
		{
			return 0f;
		}
	
		AnimationClip	clip = mCharacterTrans.GetComponent<Animation>().GetClip(pAnimData.AnimName);
		if (clip == null)
		{
			return 0f;
		}
		
		return clip.length / pAnimSpeed;
	}

	/// <summary>
	/// If the store is not supported it shows an alert and, once that closes, reports false.
	/// Otherwise it refreshes product info when needed and reports true.
	/// </summary>
	public static IEnumerator CheckStoreLimit(Action<bool> pAction)
	{
        bool		canEntered = false;

		GamePluginManager	pluginManager = GamePluginManager.ShareManager;

		if (!pluginManager.StoreKitIsSupported)
		{
			yield return ShareGlobalHelper.StartCoroutine(pluginManager.AlertViewShow(Localization.Get("txt_prompt_title_info"), Localization.Get("txt_prompt_info_store_not_supported"), Localization.Get("txt_prompt_button_ok"), null, null));
		}
		else
		{
			if (!pluginManager.StoreProductInfoIsUpdated)
			{
				yield return ShareGlobalHelper.StartCoroutine(pluginManager.StoreKitUpdateProductInfos());
			}

			canEntered = true;
		}

		if (pAction != null) pAction(canEntered);
    }
}
