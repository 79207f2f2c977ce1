/*
 * Plays a character's legacy Animation clips with matching sounds, looking up clip and audio names
 * by animation type in GameData. Single-clip calls crossfade to the new clip and rewind the
 * previous one. Queue and list calls start coroutines that play clips from GameData lists at
 * random or in order, waiting each clip's length between them. InitAnimationCompoment with a
 * target transform must come first. Each single-clip call stops the AutoPlayAnims coroutine by
 * name, so a new clip always replaces a running queue. mIsNeedLoop gates the list coroutines, and
 * StopCharacterAnim clears it and stops AutoPlayAnims.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public enum AnimListPlayMode
{
	RandomList = 0,
	OneByOneCycle = 1
}

public class GameAnimPlayerController: MonoBehaviour 
{
	
	private Animation mCharacterAnimation;
	/// <summary>
	/// Name of the last clip started by a single-clip call; it stays empty until the first call.
	/// AutoPlayAnims waits on it.
	/// </summary>
	private string mCurAnimName = string.Empty;
	
	private GameData mData;
	
	/// <summary>
	/// Holds a copy of a GameData list, so replacing or clearing it leaves the source untouched.
	/// </summary>
	private List<GameSceneSimpleAnimData> mCurAnimNameList;
	private int mCurAnimIndex;
	/// <summary>
	/// Only PlayCharacterAnimListToList sets this to true; the list coroutines run only while it
	/// stays true.
	/// </summary>
	private bool mIsNeedLoop = false;
	/// <summary>
	/// Counts the PlayListAnims runs; a run ends once a newer one has started.
	/// </summary>
	private int mListAnimsRun;
	private bool mIsLoopList = true;
	private AnimListPlayMode mPlayMode;
	
			
	
	
	void Start()
	{
		mCurAnimNameList = new List<GameSceneSimpleAnimData>();
	}
	
	/// <summary>
	/// Inits the animation compoment.
	/// </summary>
	public void InitAnimationCompoment( Transform pTargetTrans = null)
	{
		// This branch takes the Animation from this object instead, and also fetches GameData.
		if(pTargetTrans == null)
		{
			mCharacterAnimation = GetComponent<Animation>();
			mData = GameData.SharedData;
			Debug.LogWarning("XXX");
			return;
		}
		
		mCharacterAnimation = pTargetTrans.GetComponent<Animation>();
		mData = GameData.SharedData;
	}
	
	/// <summary>
	/// Plaies the character anim.
	/// </summary>
	/// <param name="pCharacterAnimType">P character animation type.</param>
	/// <param name="pCharacterAnimWrapMode">pCharacter animation wr wrap mode.</param>
	public void PlayCharacterAnim(GameCharacterAnimType pCharacterAnimType, WrapMode pCharacterAnimWrapMode = WrapMode.Once)
	{
		// Returns silently until InitAnimationCompoment has found an Animation.
		if(mCharacterAnimation == null)
		{
			return;
		}
		
		// StopCoroutine by string only stops coroutines started by string, which is how
		// PlayCharacterAnimsQueue starts AutoPlayAnims.
		StopCoroutine("AutoPlayAnims");
		
		GameSceneSimpleAnimData pData = mData.GameSceneAnimDatas(pCharacterAnimType);
		string pTargetAnimName = pData.TargetAnimName;
		string pTargetAudioName = pData.TargetAudionName;
		mCharacterAnimation[pTargetAnimName].wrapMode = pCharacterAnimWrapMode;
		mCharacterAnimation.CrossFade(pTargetAnimName,0.1f);
		PlayAnimTargetAudio(pTargetAudioName);
		
		// The previous clip is set to play once and rewound, so a later crossfade starts it from
		// its beginning instead of resuming mid-loop.
		if(mCurAnimName != string.Empty && mCurAnimName != pTargetAnimName)
		{
			mCharacterAnimation[mCurAnimName].wrapMode = WrapMode.Once;
			mCharacterAnimation.Rewind(mCurAnimName);
		}
		
		mCurAnimName = pTargetAnimName;
	}
	
	
	/// <summary>
	/// Takes a raw clip name and also passes it as the audio resource name.
	/// </summary>
	public void PlayCharacterOneAnim(string pTargetname, WrapMode pWrapMode = WrapMode.Once)
	{
		StopCoroutine("AutoPlayAnims");
		
		mCharacterAnimation[pTargetname].wrapMode = pWrapMode;
		mCharacterAnimation.CrossFade(pTargetname,0.1f);
		PlayAnimTargetAudio(pTargetname);
		
		if(mCurAnimName != string.Empty && mCurAnimName != pTargetname)
		{
			mCharacterAnimation[mCurAnimName].wrapMode = WrapMode.Once;
			mCharacterAnimation.Rewind(mCurAnimName);
		}
		
		mCurAnimName = pTargetname;
	}
	
	/// <summary>
	/// Plaies the character anims queue.
	/// </summary>
	/// <param name="pCharacterAnimType">P character animation type.</param>
	public void PlayCharacterAnimsQueue(GameCharacterAnimType pCharacterAnimType, GameCharacterAnimType pEndAnimType, bool pIsLoopSecond = true, AnimListPlayMode pMode = AnimListPlayMode.RandomList)
	{
		if(mCharacterAnimation == null)
		{
			return;
		}
		
		mIsLoopList = pIsLoopSecond;
		mPlayMode = pMode;
		
		StopCoroutine("AutoPlayAnims");
		
		// The first clip plays once; AutoPlayAnims waits for it to end before doing anything more.
		PlayCharacterAnim(pCharacterAnimType, WrapMode.Once);
		
		StartCoroutine("AutoPlayAnims",pEndAnimType);
	}
	
	/// <summary>
	/// Stops the character anim.
	/// </summary>
	public void StopCharacterAnim()
	{
		mIsNeedLoop = false;
		StopCoroutine("AutoPlayAnims");
		mCharacterAnimation.Stop();
		
		StopTargetAudio();
	}
	
	
	private IEnumerator AutoPlayAnims(GameCharacterAnimType pEndType)
	{
		// Polls each frame until the first clip stops playing.
		while(mCharacterAnimation.IsPlaying(mCurAnimName))
		{
			yield return new WaitForEndOfFrame();
		}
		
		// Common_Idle as the follow-up means nothing more plays after the first clip.
		if(pEndType == GameCharacterAnimType.Common_Idle)
		{
			yield break;
		}
		
		
		// If only a single clip is defined for the type, it loops. If a list is defined, the list
		// playback below plays instead, as PlayCharacterAnim would stop this coroutine.
		if(mData.GameSceneAnimDatas(pEndType) != null && mData.GameScenePlayerAnimDatas(pEndType) == null)
		{
			PlayCharacterAnim(pEndType, WrapMode.Loop);
		}
		
		if(mData.GameScenePlayerAnimDatas(pEndType) == null)
		{
			yield break;
		}
		
		mCurAnimNameList.Clear();
		List <GameSceneSimpleAnimData> pTempList = mData.GameScenePlayerAnimDatas(pEndType);
		// The list is copied so the source stays unchanged.
		mCurAnimNameList = new List<GameSceneSimpleAnimData>(pTempList);
		
		/// if second level anim is to Loop
		if(mIsLoopList)
		{
			switch(mPlayMode)
			{
			case AnimListPlayMode.RandomList:
				// Runs until the coroutine is stopped. Random.Range excludes its upper bound, so
				// every index is valid.
				while(true)
				{
					int pTempIndex = Random.Range(0, mCurAnimNameList.Count);
					string pAudioName = mCurAnimNameList[pTempIndex].TargetAudionName;
					PlayAnimTargetAudio(pAudioName);
					float pAnimTime = mCharacterAnimation.GetClip(mCurAnimNameList[pTempIndex].TargetAnimName).length;
					mCharacterAnimation.CrossFade(mCurAnimNameList[pTempIndex].TargetAnimName,0.1f);
					yield return new WaitForSeconds(pAnimTime);
				}
			// With three clips the order is 0, 1, 2, 0, and so on, each held for its clip length.
			case AnimListPlayMode.OneByOneCycle:
				int pCurIndex = 0;
				while(true)
				{
					float pAnimTime = mCharacterAnimation.GetClip(mCurAnimNameList[pCurIndex].TargetAnimName).length;
					string pAudioName = mCurAnimNameList[pCurIndex].TargetAudionName;
					PlayAnimTargetAudio(pAudioName);
					mCharacterAnimation.CrossFade(mCurAnimNameList[pCurIndex].TargetAnimName,0.1f);
					pCurIndex ++;
					if(pCurIndex == mCurAnimNameList.Count)
					{
						pCurIndex = 0;
					}
					yield return new WaitForSeconds(pAnimTime);
				}
			default:
				yield break;
			}
		}
		
		/// if not
		int pIndex = 0;
		int pTotalAnimNum = mCurAnimNameList.Count - 1;
		while(pIndex < pTotalAnimNum)
		{
			string pAudioName = mCurAnimNameList[pIndex].TargetAudionName;
			PlayAnimTargetAudio(pAudioName);
			float pAnimTime = mCharacterAnimation.GetClip(mCurAnimNameList[pIndex].TargetAnimName).length;
			mCharacterAnimation.CrossFade(mCurAnimNameList[pIndex].TargetAnimName,0.1f);
			yield return new WaitForSeconds(pAnimTime);
			pIndex ++;
		}
		
		string pEndName = mCurAnimNameList[pTotalAnimNum].TargetAnimName;
		mCharacterAnimation[pEndName].wrapMode = WrapMode.Loop;
		mCharacterAnimation.CrossFade(mCurAnimNameList[pTotalAnimNum].TargetAnimName,0.1f);
		
		string pEndAudioName = mCurAnimNameList[pTotalAnimNum].TargetAudionName;
		PlayAnimTargetAudio(pEndAudioName);
	}
	
	
	
	
	
	/// <summary>
	/// Plaies the character animation list to list.
	/// </summary>
	/// <returns>The character animation list to list.</returns>
	/// <param name="pCharacterAnimType">P character animation type.</param>
	public void PlayCharacterAnimListToList(GameCharacterAnimType pFirstList,GameCharacterAnimType pEndList)
	{
		// This starts the coroutine by reference, so StopCoroutine by name cannot end it; only
		// clearing mIsNeedLoop or a newer call does.
		mIsNeedLoop = true;
		StartCoroutine(PlayListAnims(pFirstList,pEndList));
	}
	
	/// <summary>
	/// Plays the first list once in order, then picks random clips from the second list until
	/// mIsNeedLoop is cleared or a newer run starts.
	/// </summary>
	private IEnumerator PlayListAnims(GameCharacterAnimType pFirstListAnim, GameCharacterAnimType pEndListAnim)
	{
		int pRun = ++mListAnimsRun;
		List<GameSceneSimpleAnimData> pTempList;
		pTempList = mData.GameScenePlayerAnimDatas(pFirstListAnim);
		mCurAnimNameList = new List<GameSceneSimpleAnimData>(pTempList);
		int pNum = 0;
		while(pNum < mCurAnimNameList.Count && mIsNeedLoop && pRun == mListAnimsRun)
		{
			PlayAnimTargetAudio(mCurAnimNameList[pNum].TargetAudionName);
			float pAnimTime = mCharacterAnimation.GetClip(mCurAnimNameList[pNum].TargetAnimName).length;
			mCharacterAnimation.CrossFade(mCurAnimNameList[pNum].TargetAnimName,0.1f);
			yield return new WaitForSeconds(pAnimTime);
			pNum ++;
		}
		
		if(!mIsNeedLoop || pRun != mListAnimsRun)
		{
			yield break;
		}
		pTempList = mData.GameScenePlayerAnimDatas(pEndListAnim);
		mCurAnimNameList = new List<GameSceneSimpleAnimData>(pTempList);
		
		while(mIsNeedLoop && pRun == mListAnimsRun)
		{
			int pTempIndex = Random.Range(0, mCurAnimNameList.Count);
			
			float pAnimTime = mCharacterAnimation.GetClip(mCurAnimNameList[pTempIndex].TargetAnimName).length;
			mCharacterAnimation.CrossFade(mCurAnimNameList[pTempIndex].TargetAnimName,0.1f);
			PlayAnimTargetAudio(mCurAnimNameList[pTempIndex].TargetAudionName);
			yield return new WaitForSeconds(pAnimTime);
		}
	}
	
	
	/// <summary>
	/// Plaies the animation list.
	/// </summary>
	/// <param name="pAnimList">P animation list.</param>
	/// <param name="pPlayMode">P play mode.</param>
	public void PlayAnimationList(GameCharacterAnimType pAnimList, AnimListPlayMode pPlayMode)
	{
		// Restarts PlaySingleListAnims by name. If mIsNeedLoop is false, the coroutine ends right
		// after logging the count.
		mPlayMode = pPlayMode;
		StopCoroutine("PlaySingleListAnims");
		StartCoroutine("PlaySingleListAnims", pAnimList);
	}
	
	private IEnumerator PlaySingleListAnims(GameCharacterAnimType pTempAnimList)
	{
		List <GameSceneSimpleAnimData> pTempList = mData.GameScenePlayerAnimDatas(pTempAnimList);
		mCurAnimNameList = new List<GameSceneSimpleAnimData>(pTempList);
		
		Debug.LogWarning("num "+mCurAnimNameList.Count);
		///random
		switch (mPlayMode)
		{
		case AnimListPlayMode.RandomList:
			while(mIsNeedLoop)
			{
				int pTempIndex = Random.Range(0, mCurAnimNameList.Count);
				
				float pAnimTime = mCharacterAnimation.GetClip(mCurAnimNameList[pTempIndex].TargetAnimName).length;
				// PlayCharacterOneAnim stops only AutoPlayAnims, so this loop continues. The clip
				// name also serves as the audio name.
				PlayCharacterOneAnim(mCurAnimNameList[pTempIndex].TargetAnimName);
				
				yield return new WaitForSeconds(pAnimTime);
			}
			break;
		case AnimListPlayMode.OneByOneCycle:
			int pCurIndex = 0;
			while(mIsNeedLoop)
			{
				float pAnimTime = mCharacterAnimation.GetClip(mCurAnimNameList[pCurIndex].TargetAnimName).length;
				PlayCharacterOneAnim(mCurAnimNameList[pCurIndex].TargetAnimName);
				pCurIndex ++;
				if(pCurIndex == mCurAnimNameList.Count)
				{
					pCurIndex = 0;
				}
				yield return new WaitForSeconds(pAnimTime);
				
			}
			break;
		}
	}
	
	
	
	/// <summary>
	/// Plaies the target audio.
	/// </summary>
	/// <param name="pTempName">P temp name.</param>
	private void PlayAnimTargetAudio(string pTempName)
	{
		// Does nothing for an empty name or when music is off. The AudioSource is added on first
		// use.
		if(pTempName == string.Empty)
		{
			return;
		}
		
		if(GameMainController.SharedController.MusicIsOn == false)
		{
			return;
		}
		
		
		AudioSource tempAudioSource = transform.GetComponent<AudioSource>();
		if(tempAudioSource == null)
		{
			tempAudioSource = gameObject.AddComponent<AudioSource>();
		}
		
		// The clip is loaded from Resources on every call, and a missing clip is skipped silently.
		// The single shared source means each new sound cuts off the previous one.
		AudioClip tempAudio = Resources.Load(pTempName, typeof(AudioClip)) as AudioClip;
		if (tempAudio == null)
		{
			return;
		}
		tempAudioSource.loop = false;
		tempAudioSource.clip = tempAudio;
		tempAudioSource.Play();
	}
	
	private void StopAnimTargetAudio()
	{
		AudioSource tempAudioSource = transform.GetComponent<AudioSource>();
		if(tempAudioSource == null)
		{
			tempAudioSource = gameObject.AddComponent<AudioSource>();
		}
		
		tempAudioSource.Stop();
	}
	
	/// <summary>
	/// Check animation state is playing or not.
	/// </summary>
	/// <returns>true when this animation is playing</returns>
	/// <param name="pAniName">p ani name.</param>
	public bool IsPlayingAnimation(string pAniName)
	{
		// Logs and returns false when no clip by that name exists.
		if(mCharacterAnimation.GetClip(pAniName) == null)
		{
			Debug.LogError("GameAnimPlayerController find animation clip error !");
			return false;
		}
		return mCharacterAnimation.IsPlaying(pAniName);
	}
	
	/// <summary>
	/// Return the animation of current clip length.
	/// </summary>
	/// <returns>The anim clip length.</returns>
	/// <param name="pAniName">p ani name.</param>
	public float TargetAnimClipLength(string pAniName)
	{
		if(mCharacterAnimation.GetClip(pAniName) == null)
		{
			Debug.LogError("GameAnimPlayerController find animation clip error !");
			// Returns 100 when no clip by that name exists.
			return 100f;
		}
		return mCharacterAnimation.GetClip(pAniName).length;
	}
	
	
	private void SetListCurAnim()
	{
	}
	
	private void RandomIndex(bool pIsDefferent = false)
	{
		// Picks again until the index differs from mCurAnimIndex whenever the list holds more than
		// one entry. A single-entry list yields 0.
		int pTempIndex = Random.Range(0,mCurAnimNameList.Count);
		if(pTempIndex == mCurAnimIndex && mCurAnimNameList.Count > 1)
		{
			RandomIndex(true);
		}
		else
		{
			mCurAnimIndex = pTempIndex;
		}
	}
	
	
	/// <summary>
	/// Sets the character animation speed.
	/// </summary>
	/// <param name="pCharacterAnimType">P character animation type.</param>
	/// <param name="pAnimSpeedValue">P animation speed value.</param>
	public void SetCharacterAnimSpeed(GameCharacterAnimType pCharacterAnimType, float pAnimSpeedValue)
	{
		if(mCharacterAnimation == null)
		{
			return;
		}
		
		string pTargetAnimName = mData.GameSceneAnimDatas(pCharacterAnimType).TargetAnimName;
		// Speed scales playback rate: 1 is normal and 0.3 plays at under a third.
		mCharacterAnimation[pTargetAnimName].speed = pAnimSpeedValue;
	}
	
	/// <summary>
	/// Plaies the target audio.
	/// </summary>
	/// <param name="pAudioClip">P audio clip.</param>
	/// <param name="pIsLoop">If set to <c>true</c> p is loop.</param>
	/// <param name="pIsOneShot">If set to <c>true</c> p is one shot.</param>
	/// <param name="pVolume">P volume.</param>
	public void PlayTargetAudio(AudioClip pAudioClip, bool pIsLoop = false,bool pIsOneShot = false, float pVolume = 1f)
	{
		AudioSource tempAudioSource = transform.GetComponent<AudioSource>();
		if(tempAudioSource == null)
		{
			tempAudioSource = gameObject.AddComponent<AudioSource>();
		}
		
		// A null clip still leaves an AudioSource added, then returns.
		if(pAudioClip == null)
		{
			return;
		}
		
		if(pIsOneShot)
		{
			// A one-shot plays over the current clip without changing the source's clip, loop or
			// volume.
			tempAudioSource.PlayOneShot(pAudioClip, pVolume);
			return;
		}
		
		tempAudioSource.volume = pVolume;
		tempAudioSource.loop = pIsLoop;
		tempAudioSource.clip = pAudioClip;
		tempAudioSource.Play();
	}
	
	/// <summary>
	/// Stops the target audio.
	/// </summary>
	public void StopTargetAudio()
	{
		AudioSource tempAudioSource = transform.GetComponent<AudioSource>();
		if(tempAudioSource == null)
		{
			tempAudioSource = gameObject.AddComponent<AudioSource>();
		}
		
		tempAudioSource.Stop();
	}
	
	/// <summary>
	/// Gets the target audio clip length.
	/// </summary>
	/// <returns>The target audio clip length.</returns>
	public float GetTargetAudioClipLength()
	{
		// Always returns 1.
		return 1f;
	}
	
}
