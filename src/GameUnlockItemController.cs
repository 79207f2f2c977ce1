/*
 * Plays a reward video through the shared ad controller. If the reward is earned, any particle
 * effect under this object is replaced with a fresh instance of the unlock prefab, which plays
 * with its sound when music is on and is removed after two seconds. The caller's callback receives
 * the video result whether or not the effect runs.
 */
using UnityEngine;
using System.Collections;

public class GameUnlockItemController : MonoBehaviour {
	
	public GameObject unlockEffectObjectPrefab;
	
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	
	public IEnumerator ShowRewardAdsUnlockItem(System.Action<bool> pAction = null)
	{
		yield return StartCoroutine (TallenorAdRewardController.SharedController.PlayRewardVideo(
			delegate(bool pResult) {
			if (pResult) {
				// The effect coroutine is started inside the callback and runs on its own; code
				// waiting on this coroutine does not wait for the effect.
				StartCoroutine(ShowUnlockEffect());
			}
			if (pAction != null) {
				pAction(pResult);
			}
			}));
	}
	
	private IEnumerator ShowUnlockEffect()
	{
		if (unlockEffectObjectPrefab == null){
			Debug.LogWarning("GameUnlockStyleItemController->DressShowUnlockEffect: dress unlock effect prefab is null, will not show any effect.");
			yield break;
		}
		
		
		// Only the first particle system in this object or its children is removed, so an earlier
		// effect still playing is cut short before the new one spawns.
		ParticleSystem oldEffects = gameObject.GetComponentInChildren<ParticleSystem> ();
		if (oldEffects != null) {
			oldEffects.Stop ();
			if (oldEffects.GetComponent<AudioSource>() != null) {
				oldEffects.GetComponent<AudioSource>().Stop();
			}
			Destroy(oldEffects.gameObject);
		}
		
		GameObject effectObj = Instantiate (unlockEffectObjectPrefab) as GameObject;
		if (effectObj != null) {
			effectObj.transform.parent = transform;
			effectObj.transform.localPosition = Vector3.zero;
			effectObj.transform.localRotation = Quaternion.identity;
			effectObj.transform.localScale = Vector3.one;
		}
		
		ParticleSystem unlockEffect = effectObj == null ? null : effectObj.GetComponentInChildren<ParticleSystem>();
		if (unlockEffect == null) {
			Debug.LogWarning("GameUnlockStyleItemController->DressShowUnlockEffect: unlock effect object not be set, will not show any effect.");
			
			yield break;
		}
		
		if (GameMainController.SharedController.MusicIsOn && unlockEffect.GetComponent<AudioSource>() != null) {
			unlockEffect.GetComponent<AudioSource>().Play();
		}
		
		unlockEffect.Play();
		
		// The effect is stopped and destroyed after a fixed two seconds, whatever its own
		// duration.
		yield return new WaitForSeconds(2f);
		
		unlockEffect.Stop();
		if (unlockEffect.GetComponent<AudioSource>() != null) {
			unlockEffect.GetComponent<AudioSource>().Stop();
		}
		Destroy(unlockEffect.gameObject);
	}

}
