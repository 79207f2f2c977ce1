/*
 * Runs the nozzle spraying sequence for a character as a coroutine. It moves the camera in front
 * of the character, turns the character and slides the nozzle in, then steps a small state machine
 * that is driven by the mIsDragingNozzle flag. Scene and UI drag handlers set and clear that flag
 * and move the nozzle under the finger. The loop ends once mShouldStopNozzleMode becomes true,
 * either after the spray-ending state or through the ShouldStopNozzleMode setter. It then resets
 * that flag and destroys the character's spray particles. Start must have cached the scene
 * references before ProcessNozzle runs.
 */
using UnityEngine;
using System.Collections;
using TallenorCommon.GlobalCommon;

/// <summary>
/// Game feed nozzle controller.
/// </summary>
public class GameFeedNozzleController : MonoBehaviour
{
	/// <summary>
	/// States of ProcessNozzle: waiting for a drag, spraying in a loop, and winding down, which
	/// always ends the coroutine.
	/// </summary>
	private enum PlayNozzleStatus
	{
		WaitingForNozzle,
		PlayingNozzle,
		PlayToWaitNozzle
	}

	private GameData 					mData;
	private GameMainController mMainController;
	private Camera 			mMainCamera;
	private Transform			mCharacterRootTrans;
	private Transform			mCharacterTrans;
	/// <summary>
	/// Written by both drag handlers and read every frame by ProcessNozzle, so it is how input
	/// reaches the coroutine.
	/// </summary>
	private bool 						mIsDragingNozzle;
	/// <summary>
	/// Checked after each pass of the state switch; ProcessNozzle resets it to false on exit so a
	/// later run is not stopped at once.
	/// </summary>
	private bool						mShouldStopNozzleMode;
	public  GameObject 			nozzleObject;
	public 	GameObject 			nozzleCharacterParticleSystemPrefab;
	private ParticleSystem	mCharacterNozzleParticleSystem;
	private TallenorRoleIdleAnimationPlayer mCharacterAnimationPlayer;

	// dlevent
	public 	OnFeedStrenthEvent	onFeedStrenthEvent;

	void Start()
	{
		mData 							= GameData.SharedData;
		mMainController 				= GameMainController.SharedController;
		mMainCamera 			= mMainController.SceneMainCamera;
		mCharacterRootTrans 	= mMainController.SceneCharacterRootTrans;
		mCharacterTrans			= mMainController.SceneCharacterTrans;
		mCharacterAnimationPlayer = mCharacterTrans.GetComponent<TallenorRoleIdleAnimationPlayer>();
	}

	void Update()
	{
	}
	
	public IEnumerator ProcessNozzle(bool pFromDrag)
	{
		yield return new WaitForEndOfFrame();

		// The camera goes 1.25 up and 3.5 in front (+z) of the character root, e.g. root (0,0,0)
		// gives camera (0,1.25,3.5).
		Vector3 cameraTargetPosition = mCharacterRootTrans.position + new Vector3(0.0f, 1.25f, 3.5f);
		
		iTween.MoveTo(mMainCamera.gameObject, cameraTargetPosition, 1.0f);

		Vector3 towardDirection = cameraTargetPosition - mCharacterRootTrans.position;
		towardDirection.y = 0.0f;
		Quaternion targetRotation = Quaternion.LookRotation(towardDirection);
		// With y zeroed the direction is (0,0,3.5), so LookRotation gives yaw 0 and the character
		// turns to yaw 45, angled off the camera.
		targetRotation.eulerAngles = targetRotation.eulerAngles + new Vector3(0.0f, 45.0f, 0.0f);
		
		iTween.RotateTo(mCharacterRootTrans.gameObject, targetRotation.eulerAngles, 1.0f);
		
		// Example with root (0,0,0): the midpoint is (0,0.625,1.75), the target becomes
		// (-0.5,1.125,1.75) and the hidden spot is (-1.5,1.125,1.75).
		Vector3 nozzleTargetPosition = Vector3.Lerp(mCharacterRootTrans.position, cameraTargetPosition, 0.5f);
		nozzleTargetPosition = nozzleTargetPosition + new Vector3(-0.5f, 0.5f, 0.0f);
		Vector3 nozzleDissapearPosition = nozzleTargetPosition - new Vector3(1.0f, 0.0f, 0.0f);
		nozzleObject.transform.position = nozzleDissapearPosition;
		
		// A drag start already holds the nozzle, so the slide-in is skipped; otherwise the nozzle
		// slides in and the code waits until it arrives.
		if (pFromDrag) {
			mIsDragingNozzle = true;
		}
		else {
			mIsDragingNozzle = false;
			
			iTween.MoveTo(nozzleObject.gameObject, nozzleTargetPosition, 0.5f);
			
			yield return new WaitForSeconds(0.5f);
		}
		
		ParticleSystem nozzleParticle = nozzleObject.GetComponentInChildren<ParticleSystem>();
		
		PlayNozzleStatus status = PlayNozzleStatus.WaitingForNozzle;		
		while(true)
		{
			switch( status )
			{
			case PlayNozzleStatus.WaitingForNozzle:
			{
				if (mIsDragingNozzle) {
					nozzleParticle.Play();
					
					// The character's spray particles are created on first use and reused until
					// DestroyCharacterNozzleParticleSystem runs.
					if (mCharacterNozzleParticleSystem == null) {
						GameObject characterNozzleObject = TallenorGlobalDefs.AddChild(mCharacterRootTrans.gameObject, null, nozzleCharacterParticleSystemPrefab);
						characterNozzleObject.transform.localPosition = new Vector3(-0.08f, 0.8f, -0.1f);
						if (characterNozzleObject != null) {
							mCharacterNozzleParticleSystem = characterNozzleObject.GetComponent<ParticleSystem>();
						}
					}
					
					mCharacterNozzleParticleSystem.Play();
					
					GameGlobalDefs.PlayAudioSource(gameObject, mData.animNozzleSprayingAudioData.AudioResourceName, mData.animNozzleSprayingAudioData.AudioIsLoop);

                    // trigger event to tell the listeners that spray strength increases
                    if (onFeedStrenthEvent != null)
					    onFeedStrenthEvent(true);
					
					StartCoroutine(GameGlobalDefs.PlayCharacterAnimationOnce(mData.animCharacterInteractionIdleToNozzle, 1.0f));
					
					// Waits out the idle-to-nozzle clip by summing frame times, but quits early if
					// the drag is released.
					float animTotalTime = GameGlobalDefs.CalcAnimationClipLength(mData.animCharacterInteractionIdleToNozzle, 1.0f);
					float passedTime = 0.0f;
					while(true) {
						yield return new WaitForEndOfFrame();
						
						if (!mIsDragingNozzle) {
							break;
						}
						
						passedTime += Time.deltaTime;
						
						if (passedTime >= animTotalTime) {
							break;
						}
					}
					
					// Early release skips the looping spray animation and goes straight to winding
					// down.
					if (passedTime < animTotalTime) {
						status = PlayNozzleStatus.PlayToWaitNozzle;
						break;
					}
					
					GameGlobalDefs.PlayCharacterAnimationLoop(mData.animChatacterInteractionPlayingNozzle, 1.0f);
					
					status = PlayNozzleStatus.PlayingNozzle;
				}
				else {
					yield return new WaitForEndOfFrame();
				}
				
				break;
			}
			case PlayNozzleStatus.PlayingNozzle:
			{
				// Not dragging switches state without yielding, so winding down starts in the same
				// frame.
				if (mIsDragingNozzle) {
					yield return new WaitForEndOfFrame();
				}
				else {
					status = PlayNozzleStatus.PlayToWaitNozzle;
				}
				
				break;
			}
			case PlayNozzleStatus.PlayToWaitNozzle:
			{

				// trigger event to tell the listeners that spray strength is removed
				if (onFeedStrenthEvent != null)
					onFeedStrenthEvent(false);
				nozzleParticle.Stop();
				
				mCharacterNozzleParticleSystem.Stop();
				
				GameGlobalDefs.StopAudioSource(gameObject, mData.animNozzleSprayingAudioData.AudioResourceName);
				
				// The nozzle is hidden and the return-to-idle clip played only if no new drag has
				// started.
				if (!mIsDragingNozzle) {
					iTween.MoveTo(nozzleObject, nozzleDissapearPosition, 1.0f);
					
					mCharacterAnimationPlayer.StopAnimation();
					// The idle player is switched off so it does not override the crossfade, and
					// it is turned back on afterwards.
					mCharacterAnimationPlayer.enabled = false;
					
					mCharacterTrans.gameObject.GetComponent<Animation>().CrossFade(mData.animCharacterInteractionNozzleToIdle.AnimName);
					
					float animTotalTime = GameGlobalDefs.CalcAnimationClipLength(mData.animCharacterInteractionNozzleToIdle, 1.0f);
					float passedTime = 0.0f;
					while(true)
					{
						yield return new WaitForEndOfFrame();
						
						if (mIsDragingNozzle) {
							break;
						}
						
						passedTime += Time.deltaTime;
						
						if (passedTime >= animTotalTime) {
							break;
						}
					}
					
					mCharacterAnimationPlayer.enabled = true;
					mCharacterAnimationPlayer.SwitchAnimation(true);
				}
				
				// Set in both branches, so one spray cycle always ends the coroutine.
				mShouldStopNozzleMode = true;
			} break;
			}
			
			if (mShouldStopNozzleMode) {
				break;
			}
		}
		
		mShouldStopNozzleMode = false;
		
		DestroyCharacterNozzleParticleSystem();
	}
	
	/// <summary>
	/// Lets other code end ProcessNozzle after its current state pass.
	/// </summary>
	public bool ShouldStopNozzleMode
	{
		set{ mShouldStopNozzleMode = value; }
	}
	
	public void DestroyCharacterNozzleParticleSystem()
	{
		if (mCharacterNozzleParticleSystem != null) {
			Destroy(mCharacterNozzleParticleSystem.gameObject);
			mCharacterNozzleParticleSystem = null;
		}
	}
	
	public void OnProcessSceneDragNozzle(DragGesture pDragGesture)
	{
		switch (pDragGesture.Phase) 
		{
		case ContinuousGesturePhase.Started: 
		{
			// A scene drag grabs the nozzle only if the nozzle is the object hit under the touch;
			// iTween.Stop halts any slide still in progress.
			GameObject pickedObject = TallenorGlobalDefs.PickObject(mMainCamera, pDragGesture.Position, mMainCamera.cullingMask);
			
			if (pickedObject == nozzleObject) {
				mIsDragingNozzle = true;

				iTween.Stop(nozzleObject);
			}
		} break;

		case ContinuousGesturePhase.Updated: 
		{
			if (mIsDragingNozzle) {
				// The screen position is projected to world space at the nozzle's current z, so
				// the nozzle moves only in that plane.
				Vector3 targetPos = TallenorGlobalDefs.GetWorldPos(mMainCamera, pDragGesture.Position, nozzleObject.transform.position.z);
				nozzleObject.transform.position = targetPos;
			}
		} break;

		case ContinuousGesturePhase.Ended: 
		{
			mIsDragingNozzle = false;
		} break;
		}
	}

	/// <summary>
	/// On process UI drag nozzle.
	/// </summary>
	/// <param name="pPhase">P phase.</param>
	/// <param name="pPosition">P position.</param>
	public void OnProcessUIDragNozzle(ContinuousGesturePhase pPhase, Vector3 pPosition) 
	{
		switch (pPhase) 
		{
		case ContinuousGesturePhase.Started: 
		{
			// A UI drag starts holding the nozzle without picking anything.
			mIsDragingNozzle = true;
		} break;
		
		case ContinuousGesturePhase.Updated: 
		{
			if (mIsDragingNozzle) {
				Vector3 targetPosition = TallenorGlobalDefs.GetWorldPos(mMainCamera, pPosition, nozzleObject.transform.position.z);
				nozzleObject.transform.position = targetPosition;
			}
		} break;
		
		case ContinuousGesturePhase.Ended: 
		{
			mIsDragingNozzle = false;
		} break;
		}
	}

	public delegate void OnFeedStrenthEvent(bool pAddStrength);
}
