/*
 * Runs the pet-stroking mode. Drag gestures passed to OnProcessSceneDragStroke raycast against the
 * Body child of the stroke area. They set shared flags: which part is touched, whether a stroke is
 * under way, and whether it has lasted over 3 seconds. The ProcessStroke coroutine reads those
 * flags every frame as a small state machine (Idle, body stroke, long stroke), playing transition
 * and loop animations, repeating sounds and heart and finger particles, and reporting start and
 * end through onFeedStrokeEvent. Start must run before gestures are accepted. The coroutine ends
 * when stop mode is requested or the character is full while idle.
 */
using UnityEngine;
using System.Collections;
using TallenorCommon.GlobalCommon;

public class GameFeedStrokeController : MonoBehaviour 
{
	public enum CharacterPart
	{
		None,
		PlayerBody
	}

	public delegate void OnFeedStrokeEvent(FeedEventType pEventType);
	
	/// <summary>
	/// Receives StartStroking and EndStroking from ProcessStroke, and StartDragStrokeTips and
	/// EndDragStrokeTips from the gesture handler.
	/// </summary>
	public OnFeedStrokeEvent	onFeedStrokeEvent;

	private GameData			mData;
	private GameMainController	mMainController;
	private Camera				mMainCamera;
	private Transform			mCharacterRootTrans;
	private Transform			mCharacterTrans;

	public GameObject			strokeHeartParticleSystemPrefab;
	private ParticleSystem		mHeartParticleSystem;
	public GameObject			strokeFingerParticleSystemprefab;
	private ParticleSystem		mFingerParticleSystem;

	private Vector3				mStrokeTipsOriginPosition;
	private bool				mIsDragStrokeTips;
	/// <summary>
	/// Written on every drag phase and read by ProcessStroke each frame; None means the finger is
	/// not on the Body collider, and an ended drag always resets it to None.
	/// </summary>
	private CharacterPart		mTouchingCharacterPart;

	private bool				mIsStrokingCharacter;

	public GameObject			strokeArea;
	private GameObject			mStrokeBodyObject;

	/// <summary>
	/// Seconds of continuous contact with the body in the current drag; it goes back to 0 when the
	/// finger leaves the body or the drag ends.
	/// </summary>
	private float				mStrokeTime;
	private bool				mIsStroking;
	private bool				mIsLongStroking;

	/// <summary>
	/// Set from outside through ShouldStopStrokeMode or by ProcessStroke when the character is
	/// full; it ends the inner stroke loops and the outer loop, and is cleared when the coroutine
	/// finishes so the next run starts fresh.
	/// </summary>
	private bool				mShouldStopStrokeMode;

	private CharacterController	mCharacterCollider;

	/// <summary>
	/// Makes the gesture handler ignore drags that arrive before Start has cached the camera and
	/// the Body object.
	/// </summary>
	private bool				mInitFinished = false;

	private enum PlayStrokeAnimStatus
	{
		Idle,
		StrokingBody,
		StrokingLongBody
	}
	
	void Start () 
	{
		mData					= GameData.SharedData;
		mMainController			= GameMainController.SharedController;
		mMainCamera				= mMainController.SceneMainCamera;
		mCharacterRootTrans		= mMainController.SceneCharacterRootTrans;
		mCharacterTrans			= mMainController.SceneCharacterTrans;

		mTouchingCharacterPart	= CharacterPart.None;

		strokeArea.SetActive(true);
		// The stroke area is moved onto the character root so its Body child sits over the
		// character, and CheckTouchCharacterPart compares raycast hits against that child.
		strokeArea.transform.position = mCharacterRootTrans.position;
		mStrokeBodyObject		= strokeArea.transform.FindChild("Body").gameObject;

		// May be null; ProcessStroke turns it off for the whole stroke mode and back on after the
		// loop exits.
		mCharacterCollider		= mCharacterRootTrans.GetComponent<CharacterController>();

		mInitFinished			= true;
	}

	void Update () 
	{
	
	}

	void OnDestroy()
	{
		// Hides the stroke area so its Body collider no longer catches raycasts once this
		// controller is gone.
		strokeArea.SetActive(false);
	}

	public IEnumerator ProcessStroke()
	{
		yield return new WaitForEndOfFrame();

		AddParticleSystem();

		if (mCharacterCollider != null)
		{
			mCharacterCollider.enabled = false;
		}
		
		PlayStrokeAnimStatus	strokeAnimStatus = PlayStrokeAnimStatus.Idle;
		
		while (true)
		{
			switch (strokeAnimStatus)
			{
			case PlayStrokeAnimStatus.Idle:
				// mIsStroking is set only in the Updated drag phase, so a touch-down alone never
				// starts a stroke animation.
				if (mIsStroking)
				{
					if (mTouchingCharacterPart == CharacterPart.PlayerBody)
					{
						strokeAnimStatus = PlayStrokeAnimStatus.StrokingBody;
					}

					// Particles and StartStroking fire once for each stroke, because the state
					// leaves Idle in this same pass.
					if (mTouchingCharacterPart != CharacterPart.None)
					{
						PlayParticleSystem();

						if (onFeedStrokeEvent != null) onFeedStrokeEvent(FeedEventType.StartStroking);
					}
				}
				else
				{
					// Fullness is checked only between strokes, so a stroke already under way
					// plays through to its exit animation first.
					if (GameStrengthController.SharedController.IsCharacterFeelingFull)
					{
						mShouldStopStrokeMode = true;
					}
				}                
				break;

			case PlayStrokeAnimStatus.StrokingBody:
				{
					// pSwitchAnim is false so the idle player stays disabled and cannot override
					// the loop started next.
					yield return StartCoroutine(GameGlobalDefs.PlayCharacterAnimationOnce(mData.animIdleToStrokeBody, 1f, false, null));

					// Starting at 3 makes the first pass go over the threshold once deltaTime is
					// added, so the body sound plays at once and then about every 3 seconds.
					float	playStrokeAudioTime = 3f;
					bool	switchToLongStroke = false;

					GameGlobalDefs.PlayCharacterAnimationLoop(mData.animStrokeBody);

					GameGlobalDefs.PlayAudioSource(gameObject, mData.animStrokeSceneAudioData.AudioResourceName, mData.animStrokeSceneAudioData.AudioIsLoop);

					// One pass per frame until the finger leaves the body, the drag ends or stop
					// mode is requested.
					while (mTouchingCharacterPart == CharacterPart.PlayerBody && !mShouldStopStrokeMode)
					{
						// Moves straight to the long stroke without the return-to-idle animation;
						// the looping scene sound keeps playing across the switch.
						if (mIsLongStroking)
						{
							strokeAnimStatus = PlayStrokeAnimStatus.StrokingLongBody;
							switchToLongStroke = true;
							break;
						}
						
						playStrokeAudioTime += Time.deltaTime;
						if (playStrokeAudioTime > 3f)
						{
							playStrokeAudioTime = 0f;

							GameGlobalDefs.PlayAudioSource(mCharacterTrans.gameObject, mData.animStrokeBodyAudioData.AudioResourceName, mData.animStrokeBodyAudioData.AudioIsLoop);
						}

						yield return new WaitForEndOfFrame();
					}
	
					// Skips the exit animation and EndStroking; after one frame the outer loop
					// enters StrokingLongBody.
					if (switchToLongStroke) break;

					GameGlobalDefs.StopAudioSource(gameObject, mData.animStrokeSceneAudioData.AudioResourceName);

					// pSwitchAnim true turns the idle animation player back on once the exit clip
					// has finished.
					yield return StartCoroutine(GameGlobalDefs.PlayCharacterAnimationOnce(mData.animStrokeBodyToIdle, 1f, true, null));
					
					strokeAnimStatus = PlayStrokeAnimStatus.Idle;
					
					// Stops the particles but keeps them; only DestroyParticleSystem, after the
					// outer loop, removes them.
					PlayParticleSystem(false);
					
					if (onFeedStrokeEvent != null) onFeedStrokeEvent(FeedEventType.EndStroking);
				}
				break;

			case PlayStrokeAnimStatus.StrokingLongBody:
				{
					yield return StartCoroutine(GameGlobalDefs.PlayCharacterAnimationOnce(mData.animStrokeBodyToLongStroke, 1f, false, null));
					
					float	playLongStrokeAudioTime = 3f;
					
					GameGlobalDefs.PlayCharacterAnimationLoop(mData.animLongStroke);
					
					// The long stroke has no further stage and lasts until contact ends or stop
					// mode is requested.
					while (mTouchingCharacterPart == CharacterPart.PlayerBody && !mShouldStopStrokeMode)
					{
						playLongStrokeAudioTime += Time.deltaTime;
						if (playLongStrokeAudioTime > 3f)
						{
							playLongStrokeAudioTime = 0f;
							
							GameGlobalDefs.PlayAudioSource(mCharacterTrans.gameObject, mData.animStrokeBodyAudioData.AudioResourceName, mData.animStrokeBodyAudioData.AudioIsLoop);
						}
						
						yield return new WaitForEndOfFrame();
					}
					
					GameGlobalDefs.StopAudioSource(gameObject, mData.animStrokeSceneAudioData.AudioResourceName);
					
					yield return StartCoroutine(GameGlobalDefs.PlayCharacterAnimationOnce(mData.animLongStrokeToIdle, 1f, true, null));
					
					strokeAnimStatus = PlayStrokeAnimStatus.Idle;
					
					PlayParticleSystem(false);
					
					if (onFeedStrokeEvent != null) onFeedStrokeEvent(FeedEventType.EndStroking);
				}
				break;
			}
				
			// Checked after every state pass, so a stop request also ends the loop from Idle;
			// inside a stroke the inner loop exits first, so its exit animation and EndStroking
			// still run.
			if (mShouldStopStrokeMode) break;
				
			yield return new WaitForEndOfFrame();
		}
			
		mShouldStopStrokeMode = false;

		if (mCharacterCollider != null)
		{
			mCharacterCollider.enabled = true;
		}

		DestroyParticleSystem();
	}
	
	/// <summary>
	/// Returns false only before Start has finished; after that it handles every phase and returns
	/// true.
	/// </summary>
	public bool OnProcessSceneDragStroke(DragGesture pDragGesture)
	{
		if (!mInitFinished) return false;
		
		switch (pDragGesture.Phase)
		{
		case ContinuousGesturePhase.Started:
			// Timers are reset only when the drag begins on the body, and only then are listeners
			// told to show the drag hints.
			mTouchingCharacterPart = CheckTouchCharacterPart(pDragGesture.Position);
			if (mTouchingCharacterPart != CharacterPart.None)
			{
				mStrokeTime		= 0f;
				mIsStroking		= false;
				mIsLongStroking	= false;

				if (onFeedStrokeEvent != null) onFeedStrokeEvent(FeedEventType.StartDragStrokeTips);
			}
			break;
			
		case ContinuousGesturePhase.Updated:
			// Sliding off the body resets the timer, so a long stroke needs unbroken contact: 2.5
			// s on, a slide off, then 1 s on gives mStrokeTime 1, not a long stroke.
			mTouchingCharacterPart = CheckTouchCharacterPart(pDragGesture.Position);
			if (mTouchingCharacterPart == CharacterPart.None)
			{
				mStrokeTime		= 0f;
				mIsStroking		= false;
				mIsLongStroking	= false;
			}
			else
			{
				// Adds the frame time once for each Updated event the gesture system reports.
				mStrokeTime += Time.deltaTime;

				mIsStroking = true;

				if (mStrokeTime > 3f)
				{
					mIsLongStroking = true;
				}

				// The particles follow the finger only while it is on the body.
				UpdateParticleSystemPosition(pDragGesture.Position);
			}
			break;
			
		case ContinuousGesturePhase.Ended:
			// Ending the drag clears all flags, which ends any running stroke loop in
			// ProcessStroke.
			mStrokeTime		= 0f;
			mIsStroking		= false;
			mIsLongStroking	= false;
			mTouchingCharacterPart = CharacterPart.None;

			if (onFeedStrokeEvent != null) onFeedStrokeEvent(FeedEventType.EndDragStrokeTips);
			break;
		}

		return true;
	}
	
	/// <summary>
	/// Write-only; it is the only way for other code to end stroke mode.
	/// </summary>
	public bool ShouldStopStrokeMode
	{
		set { mShouldStopStrokeMode = value; }
	}

	/// <summary>
	/// Casts from the camera through the screen point, up to the far clip plane and only on layers
	/// the camera renders; only the nearest hit counts, so a collider in front of Body gives None.
	/// </summary>
	private CharacterPart CheckTouchCharacterPart(Vector3 pScreenPosition)
	{
		CharacterPart resultPart = CharacterPart.None;
		
		Ray		ray					= mMainCamera.ScreenPointToRay(pScreenPosition);
		RaycastHit hit;
		
		if (Physics.Raycast(ray, out hit, mMainCamera.farClipPlane, mMainCamera.cullingMask))
		{			
			if (mStrokeBodyObject.gameObject == hit.collider.gameObject)
			{
				resultPart = CharacterPart.PlayerBody;
			}
		}

		return resultPart;
	}

	private float CalcClipLength(Animation pAnimation, string pName, float pSpeed = 1f)
    {
        if (string.IsNullOrEmpty(pName) || pAnimation == null)
        {
            return 0f;
        }

        AnimationClip clip = pAnimation.GetClip(pName);
        if (clip == null)
        {
            return 0f;
        }

        return pSpeed > 0f ? clip.length / pSpeed : clip.length;
    }

	private void AddParticleSystem()
	{
		// Each effect is made only if it is missing, so running ProcessStroke again reuses effects
		// that still exist.
		if (mHeartParticleSystem == null)
		{
			GameObject heartParticle = TallenorGlobalDefs.AddChild(mCharacterRootTrans.gameObject, prefab : strokeHeartParticleSystemPrefab);
			mHeartParticleSystem = heartParticle.GetComponent<ParticleSystem>();
		}
		
		if (mFingerParticleSystem == null)
		{
			GameObject fingerParticle = TallenorGlobalDefs.AddChild(mCharacterRootTrans.gameObject, prefab : strokeFingerParticleSystemprefab);
			mFingerParticleSystem = fingerParticle.GetComponent<ParticleSystem>();
		}
	}

	private void DestroyParticleSystem()
	{
		if (mHeartParticleSystem != null)
		{
			GameObject.Destroy(mHeartParticleSystem.gameObject);
			mHeartParticleSystem = null;
		}
		
		if (mFingerParticleSystem != null)
		{
			GameObject.Destroy(mFingerParticleSystem.gameObject);
			mFingerParticleSystem = null;
		}
	}

	/// <summary>
	/// Used only inside ProcessStroke, between AddParticleSystem and DestroyParticleSystem, when
	/// both systems exist.
	/// </summary>
	private void PlayParticleSystem(bool pPlay = true)
	{
		if (pPlay)
		{
			mHeartParticleSystem.Play();
			mFingerParticleSystem.Play();
		}
		else
		{
			mHeartParticleSystem.Stop();
			mFingerParticleSystem.Stop();
		}
	}

	private void UpdateParticleSystemPosition(Vector3 pScreenPosition)
	{
		Vector3	worldPosition = TallenorGlobalDefs.GetWorldPos(mMainCamera, pScreenPosition, mCharacterTrans.transform.position.z + 0.5f);
		// The null checks cover drags that arrive before ProcessStroke has created the effects or
		// after it has destroyed them.
		if (mHeartParticleSystem != null)
		{
			mHeartParticleSystem.transform.position = worldPosition;
		}

		if (mFingerParticleSystem != null)
		{
			mFingerParticleSystem.transform.position = worldPosition;
		}
	}
}
