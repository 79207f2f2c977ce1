/*
 * Runs the outdoor feeding scene. On entry it sets a fixed camera pose, switches off the camera
 * light and background collider, and looks up named scene objects. It then routes UI drags, scene
 * taps, drags and pinches to whichever interaction is active. Drag buttons feed
 * StartFeedInteraction, which maps a category to an interaction type and hands it to
 * CheckAndStartInteraction; mSwitchingCategory there lets only one request run at a time, and
 * StartInteraction spends one use before awaiting the matching Start…Interaction coroutine and
 * returning to Idle. PlayUpdate reads mPlayStatus every frame to move the camera and character
 * along animated paths during Fly and to aim the nozzle during Nozzle. When feeling becomes full
 * while idle, the Fly interaction starts, and it ends with a gift popup and a switch to the Main
 * scene.
 */
using UnityEngine;
using System.Collections;

using TallenorCommon;
using TallenorCommon.SceneManagement;
using TallenorCommon.GlobalCommon;

using TouchScript.Gestures;

/// <summary>
/// Specialises the shared feed scene base; the overrides below hook its content setup, per-frame
/// update, gesture, button and feeling callbacks.
/// </summary>
[AddComponentMenu("Game/Global/Scene Manager - FeedOutdoor")]
public class GameFeedOutdoorSceneManager : GameFeedSceneManagerBase {
    
	/// <summary>
	/// Light found under the main camera. It is switched off on entry and switched back on in
	/// CleanContent.
	/// </summary>
	private Light mMainCameraLight;
	/// <summary>
	/// Box collider on the scene background root. It is disabled for the life of this scene and
	/// re-enabled in CleanContent.
	/// </summary>
	private BoxCollider mBackgroundCollider;
	/// <summary>
	/// Seconds counted while the character is Idle in Play status. It resets to zero once it passes
	/// 6 seconds, and whenever another interaction type is current.
	/// </summary>
	private float mCharacterIdleTimes;
	/// <summary>
	/// Makes sure the full-strength audio plays once each time feeling becomes full; it is cleared
	/// again when feeling drops below full.
	/// </summary>
	private bool mPlayingFeelingFullAnim;
	/// <summary>
	/// True from the moment CheckAndStartInteraction accepts a request until that interaction has
	/// finished or been refused. While it is set, SceneAllowInteract is false and further requests
	/// are dropped.
	/// </summary>
	private bool mSwitchingCategory;
	/// <summary>
	/// World point under the finger during an item drag, taken at the character's z. Its x is
	/// clamped to [-1, 1] after the trigger test. The radio interaction also uses its y as the
	/// radio's start height.
	/// </summary>
	private Vector3 mDragPosition;
	/// <summary>
	/// Raw screen position of the latest item-drag touch; the toyball interaction uses it to choose
	/// the ball's starting height.
	/// </summary>
	private Vector3 mLastTouchPosition;
	/// <summary>
	/// Exists only while the nozzle interaction runs. StartNozzleInteraction adds it and then
	/// destroys and nulls it, so every use is guarded by a null check.
	/// </summary>
	private GameFeedNozzleController mNozzleController;
	/// <summary>
	/// Blocks a second item drag from starting until OnDragItemEnd sets it back to true.
	/// </summary>
	private bool mAllowDragButton = true;
	
	protected override void Init ()
	{
		base.Init ();
	}
	
	protected override void InitUI ()
	{
		base.InitUI ();
	}

	/// <summary>
	/// Called after the base content is set up. It starts the Play background music and places the
	/// camera, then caches scene objects that later interactions read.
	/// </summary>
	protected override void InitContent ()
	{
		base.InitContent();
		GameMainController.SharedController.PlayBgMusic(mData.BgMusicResourceName(GameBgMusicType.Play), true);
		if( mMainCamera != null ) {
			// Fixed local pose for the outdoor view. Its yaw of 190 degrees sits at the top of the
			// viewer range set just below.
			mMainCamera.transform.localPosition = new Vector3(0f, 1.34f, 4.4f);
			mMainCamera.transform.localEulerAngles = new Vector3(5.5f, 190f, 0f);
			mMainCamera.transform.localScale = Vector3.one;
		}
		
		if (mFeedCameraViewer != null) {
			// The camera viewer may turn between 170 and 190 degrees of yaw, which means up to 20
			// degrees to one side of the starting view.
			mFeedCameraViewer.SetEulerAngleYRange(170f, 190f);
		}
		
		mMainCameraLight = mMainCamera.GetComponentInChildren<Light>();
		if (mMainCameraLight != null) {
			mMainCameraLight.gameObject.SetActive(false);
		}
		
		mBackgroundCollider = mMainController.SceneBackgroundRootTrans.GetComponent<BoxCollider>();
		if (mBackgroundCollider != null) {
			mBackgroundCollider.enabled = false;
		}
		
		// The scene always begins Idle, which is the state that AllowExecutiveAction and the tap
		// handler require before they start actions.
		UpdateInteractionType(FeedInteractType.Idle);
		
		// GameObject.Find matches only active objects by exact name, so these objects must exist
		// and be active when content is initialised. PlayUpdate and StartFlyInteraction use them
		// without null checks.
		mCameraMoveParentObject = GameObject.Find("camera_move_parent_001");
		mCameraMovePathObject = GameObject.Find("camera_move_path_001");
		mCameraMoveFocusObject = GameObject.Find("camera_move_focus_001");
		mCharacterRouteParentObject = GameObject.Find("play_route_002");
		mCharacterRoutePathObject = GameObject.Find("play_route_001");
		mFlyBalloonObject = GameObject.Find("play_balloon_003");
		mFlyBalloonGiftObject = GameObject.Find("home_box_004");
		// Hidden until the flight reaches its sky stage in StartFlyInteraction.
		mFlyBalloonObject.SetActive(false);
	}
	
	/// <summary>
	/// Undoes what InitContent changed and tears down any running nozzle and interaction objects,
	/// all before the base cleanup runs.
	/// </summary>
	protected override void CleanContent ()
	{
		if (mMainCameraLight != null) {
			mMainCameraLight.gameObject.SetActive(true);
		}
		if (mBackgroundCollider != null) {
			mBackgroundCollider.enabled = true;
		}
		if( mNozzleController != null ) {
			// Covers leaving the scene while the nozzle interaction is still running, when the
			// controller still exists.
			mNozzleController.DestroyCharacterNozzleParticleSystem();
		}
		
		mFoodController.DestroyAllInteractionObjects();
		mFoodController.ClearWillEatFood();
		base.CleanContent ();
	}

	protected override void PlayStart ()
	{
		base.PlayStart ();
		// Resets the drag and pinch gesture prompts for this scene. ProcessScenePinchAfterBase
		// later reports pinch as used.
		mGameMainController.GesturePromptResetIcons(SceneId, TallenorGestureType.Drag, TallenorGestureType.Pinch);
		// Each play start uses one invitation.
		mData.InvitationAddRemainingTimes(-1);
	}
	
	protected override void PlayUpdate ()
	{
		base.PlayUpdate();
		switch( mPlayStatus ) {
		case PlayStatus.Play:
			if( CurrentIsInteractionType(FeedInteractType.Idle) ) {
				mCharacterIdleTimes += Time.deltaTime;
				// Threshold is 6 seconds of continuous Idle; the counter then starts again from
				// zero.
				if( mCharacterIdleTimes > 6f ) {
					
					mCharacterIdleTimes = 0f;
				}
			} else {
				
				mCharacterIdleTimes = 0f;
			}
			break;
		case PlayStatus.Fly:
			// During Fly the camera is pinned each frame to the path object, which the camera
			// parent's animations move, and is aimed at the focus object.
			mMainCamera.transform.position = mCameraMovePathObject.transform.position;
			mMainCamera.transform.LookAt(mCameraMoveFocusObject.transform.position);
			// The character follows the route point only while the route animation plays. Its
			// forward is set to the negative of the route parent's up axis.
			if( mCharacterRouteParentObject.GetComponent<Animation>().isPlaying ) {
				mCharacterRootTrans.transform.position = mCharacterRoutePathObject.transform.position;
				mCharacterRootTrans.transform.forward = -mCharacterRouteParentObject.transform.up;
			}
			if( mFlyCharacterParticleSystem != null ) {
				// Keeps the flight particles 0.7 units above the character model as it moves.
				mFlyCharacterParticleSystem.gameObject.transform.position = mCharacterTrans.position + new Vector3(0f, 0.7f, 0f);
			}
			if( mFlySpeedLineObject != null ) {
				mFlySpeedLineObject.position = mCharacterRootTrans.transform.position;
				mFlySpeedLineObject.forward = mCharacterRootTrans.transform.forward;
			}
			break;
		case PlayStatus.Nozzle:
			GameObject nozzleObject = mFoodController.GetInteractionObject(GameFeedCategory.Nozzle);
			if( nozzleObject != null ) {
				// Aim point is the character's x and z at the nozzle's own height, so the look
				// direction stays horizontal.
				Vector3 dessiredNozzlePosition = new Vector3(mCharacterRootTrans.position.x,
				                                             nozzleObject.transform.position.y,
				                                             mCharacterRootTrans.transform.position.z);
				Vector3 desiredNozzleForward = dessiredNozzlePosition - nozzleObject.transform.position;
				Quaternion desiredNozzleRotation = Quaternion.LookRotation(desiredNozzleForward);
				// Adds -90 degrees of pitch and 180 degrees of yaw to the horizontal look rotation
				// before it is applied to the nozzle.
				desiredNozzleRotation.eulerAngles += new Vector3(-90f, 180f, 0f);
				nozzleObject.transform.rotation = desiredNozzleRotation;
			}
			break;
		}
	}
	
	#region UI user interaction
	
	/// <summary>
	/// False while a category switch or interaction is in progress, so drags that start then cannot
	/// begin a new interaction.
	/// </summary>
	private bool SceneAllowInteract {
		get {
			if( mSwitchingCategory ) {
				
				return false;
			}
			return true;
		}	
	}

	protected override void OnDragItemStart (GameObject go)
	{
		if( !mAllowDragButton ) {
			return ;
		}
		// Both guards are set before the interaction check. A drag refused here therefore stays
		// blocked until OnDragItemEnd, and the button's AllowDragItem stays false.
		mAllowDragButton = false;
		GameFeedDragFrameButton dragFrameButton = go.GetComponent<GameFeedDragFrameButton>();
		dragFrameButton.AllowDragItem = false;
		if( !SceneAllowInteract ) {
			
			return ;
		}
		GameFeedDragFrameButtonData buttonData = (GameFeedDragFrameButtonData)dragFrameButton.ItemData;
		// pFromDrag is true here; the nozzle interaction passes this value on to its controller.
		StartFeedInteraction(buttonData.Category, true);
		
		if( buttonData.Category == GameFeedCategory.Nozzle ) {
			if( mNozzleController != null ) {
				// The controller is created later, inside the interaction coroutine, so it may
				// still be null here and this start phase is then not forwarded.
				mNozzleController.OnProcessUIDragNozzle(ContinuousGesturePhase.Started, UICamera.currentTouch.pos);
			}
		} else {
			base.OnDragItemStart (go);
		}
	}
	
	/// <summary>
	/// Nozzle drags go only to the nozzle controller. For other items the touch is turned into a
	/// world point at the character's depth and checked against the character before the base
	/// handler moves the item.
	/// </summary>
	protected override void OnDragItemUpdate (GameObject go, Vector2 delta)
	{
		GameFeedDragFrameButton dragFrameButton = go.GetComponent<GameFeedDragFrameButton>();
		if( !dragFrameButton.AllowDragItem ) {
			
			return ;
		}
		GameFeedDragFrameButtonData buttonData = (GameFeedDragFrameButtonData)dragFrameButton.ItemData;
		
		if( buttonData.Category == GameFeedCategory.Nozzle ) {
			if( mNozzleController != null ) {
				mNozzleController.OnProcessUIDragNozzle(ContinuousGesturePhase.Updated, UICamera.currentTouch.pos);
			}
			return ;
		}
		
		
		// Non-nozzle items are tracked only after the button reports that it is dragging an item.
		if( !dragFrameButton.IsDragingItem ) {
			
			return;
		}
		
		Vector3 currentPosition = UICamera.currentTouch.pos;
		// Converts the touch through the main camera onto the character's z, which gives the x
		// used by ShouldTriggerInteraction.
		mDragPosition = TallenorGlobalDefs.GetWorldPos(mMainCamera, currentPosition, mCharacterRootTrans.position.z);
		mLastTouchPosition = UICamera.currentTouch.pos;
		
		// Once the dragged item reaches the character, DragIsBreaked is set. StartInteraction
		// checks this flag after the drag ends; if it was never set, the interaction is dropped
		// without spending a use.
		if( ShouldTriggerInteraction(dragFrameButton) ) {
			PlaySceneAudio(new TallenorRoleIdleAnimAudioData("1.06", false));
			dragFrameButton.DragIsBreaked = true;
		}
		
		// Clamping comes after the trigger test, so the test sees the raw x. For example, a drag
		// at x 1.4 with the character at 1.2 passes (0.2 < 0.3) and is then clamped to 1.
		mDragPosition.x = Mathf.Clamp(mDragPosition.x, -1f, 1f);
		
		base.OnDragItemUpdate (go, delta);
	}
	
	protected override void OnDragItemEnd (GameObject go)
	{
		// Reset before anything else so that a drag refused in OnDragItemStart still frees the
		// next drag.
		mAllowDragButton = true;
		GameFeedDragFrameButton dragFrameButton = go.GetComponent<GameFeedDragFrameButton>();
		if( !dragFrameButton.AllowDragItem ) {
			
			return ;
		}
		GameFeedDragFrameButtonData buttonData = (GameFeedDragFrameButtonData)dragFrameButton.ItemData;
		if( buttonData.Category == GameFeedCategory.Nozzle ) {
			
			if( mNozzleController != null ) {
				mNozzleController.OnProcessUIDragNozzle(ContinuousGesturePhase.Ended, UICamera.currentTouch.pos);
			}
			return ;
		}
		base.OnDragItemEnd (go);
	}
	
	/// <summary>
	/// Returns true when the drag point is horizontally close to the character. For example, with
	/// the character at x 0.5, a drag at 0.75 gives 0.25 &lt; 0.3 and returns true. When both are
	/// beyond x 1, it returns true whatever the gap. Nozzle drags never trigger here.
	/// </summary>
	private bool ShouldTriggerInteraction(GameFeedDragFrameButton pItem) {
		float offset = 0.3f;
		GameFeedDragFrameButtonData buttonData = (GameFeedDragFrameButtonData)pItem.ItemData;
		if( buttonData.Category == GameFeedCategory.Nozzle ) {
			return false;
		}
		if( buttonData.Category == GameFeedCategory.Toyball ) {
			offset = 0.3f;
		} else if( buttonData.Category == GameFeedCategory.Radio ) {
			offset = 0.3f;
		}
		
		
		if( Mathf.Abs(mDragPosition.x - mCharacterRootTrans.position.x) < offset ) {
			
			return true;
		} else if( mCharacterRootTrans.position.x > 1f && mDragPosition.x > 1f) { 
			
			return true;
		}
		
		return false;
	}
	
	/// <summary>
	/// If the base does not handle back, this returns to the Main scene, so back is always reported
	/// as handled.
	/// </summary>
	public override bool ProcessBackEvent ()
	{
		if( base.ProcessBackEvent()) {
			
			return true;
		}
		EnterGameScene(GameSceneId.Main);
		return true;
	}
	
	protected override bool ProcessButtonClick (IGameUIButtonIdentifier pButton)
	{
		bool processed = true;
		switch( pButton.ButtonId ) {
		// The Scene_Fly button switches to the indoor feed scene; any other button falls through
		// to the base handler.
		case GameButtonId.Scene_Fly:
			EnterGameScene(GameSceneId.FeedIndoor);
			break;
		default:
			processed = false;
			break;
		}
		if( !processed ) {
			processed = base.ProcessButtonClick(pButton);
		}
		return processed;
	}
	
	#endregion
	
	#region GameSceneManager
	
	protected override void InitSceneGestureTypes ()
	{
		base.InitSceneGestureTypes ();
		// Adds these gestures to whatever set the base enabled, using bitwise OR.
		mValidGestureTypes |= TallenorGestureType.Tap |
			TallenorGestureType.Drag | 
				TallenorGestureType.Pinch | 
				TallenorGestureType.Down |
				TallenorGestureType.Up;
	}
	
	protected override bool AllowSceneTouch {
		get {
			return base.AllowSceneTouch;	
		}
	}
	
	/// <summary>
	/// After the base handler declines the tap, this raycasts it and acts on the current
	/// interaction type. It always reports the tap as handled, even when nothing matched.
	/// </summary>
	protected override bool ProcessSceneTapAfterBase (TapGesture pTapGesture)
	{
		if( base.ProcessSceneTapAfterBase(pTapGesture) ) {
			
			return true;
		}
		
		RaycastHit hit;
		FeedTouchObject touchObject = CheckTouchObject(pTapGesture.Position, out hit);
		UnityEngine.Debug.Log("[Feed Scene] Touch Postion : " + touchObject);
		if( CurrentIsInteractionType(FeedInteractType.Nozzle) ) {
			// In nozzle mode, a tap on anything other than the character or nozzle asks the
			// controller to stop; the controller ends the mode itself.
			if( touchObject != FeedTouchObject.Character && touchObject != FeedTouchObject.Nozzle && mNozzleController != null ) {
				mNozzleController.ShouldStopNozzleMode = true;
			}
		} else if( CurrentIsInteractionType(FeedInteractType.Stroke) ) {
			if( touchObject != FeedTouchObject.Character && mStrokeController != null ) {
				mStrokeController.ShouldStopStrokeMode = true;
			}
		} else if( CurrentIsInteractionType(FeedInteractType.Fly) ) {
			// During the tap phase of the flight, taps on the ground or the character speed up the
			// flying animation.
			if( touchObject == FeedTouchObject.Ground || touchObject == FeedTouchObject.Character) {
				OnTappedToAddFlySpeed();
			}
		} else {
			switch( touchObject ) {
			case FeedTouchObject.Ground:
				if( CurrentIsInteractionType(FeedInteractType.Idle) ) {
					
					// Walking starts only from Idle. hit.point is valid because Ground is returned
					// only from a successful raycast.
					StartCoroutine(StartWalkInteraction(hit.point));
				}
				break;
			case FeedTouchObject.GroundTrinket:
				InteractGroundTrinket(hit.collider.gameObject);
				break;
			case FeedTouchObject.Balloon:
				// Read and cleared by the loop in StartBalloonInteraction; a tap when no balloon
				// interaction is running just leaves the flag set.
				mBalloonIsTaped = true;
				break;
			}
		}
		return true;
	}
	
	protected override bool ProcessSceneDragAfterBase (DragGesture pDragGesture)
	{
		if( base.ProcessSceneDragAfterBase(pDragGesture) ) {
			return true;
		}
		
		// While the nozzle controller exists it takes every scene drag that the base does not
		// handle.
		if( mNozzleController != null ) {
			mNozzleController.OnProcessSceneDragNozzle(pDragGesture);
			
			return true;
		}
		
		return false;
	}
	
	protected override bool ProcessScenePinchAfterBase (PinchGesture pPinchGesture)
	{
		if( base.ProcessScenePinchAfterBase(pPinchGesture) ) {
			
			return true;
		}
		
		switch(pPinchGesture.Phase) {
		case ContinuousGesturePhase.Started:
			break;
			
		case ContinuousGesturePhase.Updated:
			break;
			
		case ContinuousGesturePhase.Ended:
			// Only the end of a pinch is reported, and it marks pinch as used for the gesture
			// prompt.
			mGameMainController.GesturePromptGestureUsed(SceneId, TallenorGestureType.Pinch);
			break;
		}
		
		return true;
	}

	#endregion
	
	#region Character FeedInteractType
	
	/// <summary>
	/// Maps a feed category to its interaction type. Categories not listed give None. Fly is not
	/// reachable from here; OnCharacterFeelingChanged starts it directly.
	/// </summary>
	protected override void StartFeedInteraction (GameFeedCategory pCategory, bool pFromDrag)
	{
		FeedInteractType type = FeedInteractType.None;
		switch( pCategory ) {
		case GameFeedCategory.Kiss:
			type = FeedInteractType.Kiss;
			break;
			
		case GameFeedCategory.Heart:
			type = FeedInteractType.Heart;
			break;
			
		case GameFeedCategory.Whistle:
			type = FeedInteractType.Whistle;
			break;
			
		case GameFeedCategory.Balloon:
			type = FeedInteractType.Balloon;
			break;
			
		case GameFeedCategory.Nozzle:
			type = FeedInteractType.Nozzle;
			break;
			
		case GameFeedCategory.Toyball:
			type = FeedInteractType.Toyball;
			break;
			
		case GameFeedCategory.Stroke:
			type = FeedInteractType.Stroke;
			break;
			
		case GameFeedCategory.Radio:
			type = FeedInteractType.Radio;
			break;
			
		default:
			break;
		}
		
		StartCoroutine(CheckAndStartInteraction(type, pCategory, pFromDrag));
	}
	
	private IEnumerator CheckAndStartInteraction(FeedInteractType pInteractType, 
	                                                      GameFeedCategory pCategory,
	                                                      bool pFromDrag) {
		// Requests made while another switch is in progress are dropped, not queued.
		if( mSwitchingCategory ) {
			yield break;
		}
		
		mSwitchingCategory = true;
		// Requesting the interaction that is already current does nothing.
		if( CurrentIsInteractionType(pInteractType) ) {
			mSwitchingCategory = false;
			
			yield break;
		}
		
		// Nozzle and stroke modes are asked to stop, and the coroutine waits until the type
		// returns to Idle. StartInteraction sets Idle once that mode's coroutine returns.
		if( CurrentIsInteractionType(FeedInteractType.Nozzle) ) {
			
			if( mNozzleController != null ) {
				
				mNozzleController.ShouldStopNozzleMode = true;
			}
			while(!CurrentIsInteractionType(FeedInteractType.Idle) ) {
				yield return new WaitForEndOfFrame();
			}
		} else if( CurrentIsInteractionType(FeedInteractType.Stroke) ) {
			
			if( mStrokeController != null ) {
				mStrokeController.ShouldStopStrokeMode = true;
				while(!CurrentIsInteractionType(FeedInteractType.Idle) ) {
					yield return new WaitForEndOfFrame();
				}
			}
		} else if( !CurrentIsInteractionType(FeedInteractType.Idle) ) {
			
			mSwitchingCategory = false;
			
			yield break;
		}
		
		// Walking is stopped and any feed prompt is hidden before the interaction begins.
		mWalkController.StopMove(false);
		if (IsFeedPromptVisible()) {
			StartCoroutine(HideFeedPrompt());
		}
		
		bool allowInteraction = true;
		// The remaining-count check reports through the callback; a false result ends the request
		// before any use is spent.
		yield return StartCoroutine(CheckCategoryRemainingCount(pCategory, GameStoreProductId.SceneLimitation_Feed, delegate (bool pResult) {
			allowInteraction = pResult;	
		}
		));
		
		if( !allowInteraction ) {
			mSwitchingCategory = false;
			
			yield break;
		}
		yield return StartCoroutine(StartInteraction(pInteractType, pCategory, pFromDrag));
		// Cleared only after the whole interaction has finished, so for its full length further
		// requests stop at the guard at the top.
		mSwitchingCategory = false;
	}
	
	private IEnumerator StartInteraction(FeedInteractType pInteractType,
	                                         GameFeedCategory pCategory,
	                                         bool pFromDrag) {
		// The type is set before any waiting, so for the whole interaction, walking included, taps
		// and AllowExecutiveAction see a non-idle state.
		UpdateInteractionType(pInteractType);

		while( mWalkController.IsWalkingStatus ) {
            yield return new WaitForEndOfFrame();
		}
		
		HideFeedCategoryPanel();
		
		bool continueInteraction = true;
		// The nozzle is not checked here because its drags go to the nozzle controller and not to
		// the item-drag path.
		if( pCategory == GameFeedCategory.Nozzle ) {
			
		} else {
			
			// If the interaction began with a drag that is still in progress, this waits for the
			// drag to end. If the item never reached the character (DragIsBreaked false), the
			// interaction is cancelled without spending a use.
			Transform dragingButtonTrans = GetDragButtonTrans(pCategory);
			if( dragingButtonTrans != null ) {
				
				GameFeedDragFrameButton dragingButton = dragingButtonTrans.GetComponent<GameFeedDragFrameButton>();
				
				bool tDragFromButton = false;
				if( dragingButton.IsDragingItem ) {
					
					tDragFromButton = true;
				}
				
				while( dragingButton.IsDragingItem ) {
					
					yield return new WaitForEndOfFrame();
				}
				if( tDragFromButton && !dragingButton.DragIsBreaked ) {
					
					continueInteraction = false;
				}
			}
		}
		if( continueInteraction ) {
			
			// One use of the category is spent just before the interaction plays, and its count on
			// screen is refreshed.
			mData.AddFeedRemainingCount(pCategory, -1);
			UpdateCategroyRemainingCount(pCategory);
			
			switch( pInteractType ) {
			case FeedInteractType.Kiss:
				yield return StartCoroutine(StartKissInteraction());
				break;
				
			case FeedInteractType.Heart:
				yield return StartCoroutine(StartHeartInteraction());
				break;
				
			case FeedInteractType.Whistle:
				yield return StartCoroutine(StartWhistleInteraction());
				break;
				
			case FeedInteractType.Balloon:
				yield return StartCoroutine(StartBalloonInteraction());
				break;
				
			case FeedInteractType.Nozzle:
				yield return StartCoroutine(StartNozzleInteraction(pFromDrag));
				break;
				
			case FeedInteractType.Toyball:
				yield return StartCoroutine(StartToyballInteraction());
				break;
				
			case FeedInteractType.Stroke:
				yield return StartCoroutine(StartStrokeInteraction());
				break;
				
			case FeedInteractType.Fly:
				yield return StartCoroutine(StartFlyInteraction());
				break;
				
			case FeedInteractType.Radio:
				yield return StartCoroutine(StartRadioInteraction());
				break;
			}
		}
		
		// Reached on both completion and cancellation, so the character always ends back at Idle.
		UpdateInteractionType(FeedInteractType.Idle);
	}
	
	/// <summary>
	/// Walks the character to a random point within 3 units of where it stands and waits until it
	/// gets there.
	/// </summary>
	private IEnumerator CharacterAutoRandomWalk() {
		Vector3 targetPos = RandomPosition(mCharacterRootTrans.position, 3f);
		yield return StartCoroutine(mWalkController.WaitForMoveToTarget(targetPos));
	}
	
	/// <summary>
	/// Raycasts from the tap against the camera's culling mask, out to its far clip plane. It
	/// checks a pop effect first, then floor names, then tags, then the character root, so the
	/// first match wins.
	/// </summary>
	private FeedTouchObject CheckTouchObject(Vector3 pScreenPosition, 
	                                                  out RaycastHit pRaycastHit) {
		//	优先取 Popup 的值
		Ray ray = mMainCamera.ScreenPointToRay(pScreenPosition);
		RaycastHit hit;
		if( Physics.Raycast(ray, out hit, mMainCamera.farClipPlane, mMainCamera.cullingMask) ) {
			pRaycastHit = hit;
			GameFeedPopEffect popEffect = hit.collider.gameObject.GetComponent<GameFeedPopEffect>();
			if( popEffect != null ) {
				
				return FeedTouchObject.StrengthPop;
			}
			if( hit.collider.gameObject.name == "feed_floor" || hit.collider.gameObject.name == "Cube") {
				return FeedTouchObject.Ground;
			} else if( hit.collider.gameObject.tag == "Feed_Nozzle" ) {
				
				return FeedTouchObject.Nozzle;
			} else if( hit.collider.gameObject.tag == "Feed_Balloon" ) {
				return FeedTouchObject.Balloon;
			} else if( hit.collider.gameObject.tag == "Feed_GroundTrinket" ) {
				return FeedTouchObject.GroundTrinket;
			} else if( hit.collider.gameObject.transform == mCharacterRootTrans ) {
				return FeedTouchObject.Character;
			}
		}
		// A miss and an unrecognised object both give None and an empty hit, so callers should
		// read the hit only for a matched type.
		pRaycastHit = new RaycastHit();
		return FeedTouchObject.None;
	}

	/// <summary>
	/// Returns the point on the line from start to end that stops pOffsetWithCharacter short of the
	/// end. For example, start (0,0,0), end (0,0,2) and offset 0.6 give rest 1.4 and t 0.7, which
	/// is (0,0,1.4). If the offset is longer than the distance, t is negative and Vector3.Lerp
	/// clamps the result to the start.
	/// </summary>
	private Vector3 GetInteractObjectTargetPosition(Vector3 pStartPostion, 
		                                                Vector3 pEndPosition, 
		                                                float pOffsetWithCharacter = 0.6f ) {
		float distance = Vector3.Distance(pStartPostion, pEndPosition);
		float restDistance = distance - pOffsetWithCharacter;
		return Vector3.Lerp(pStartPostion, pEndPosition, restDistance/distance);
	}
		
	/// <summary>
	/// Optional: returns at once if the prefab is null. Otherwise it plays the particles at the
	/// face offset and waits duration plus startLifetime, so the last particles have died before
	/// the object is removed.
	/// </summary>
	private IEnumerator ShowKissCharacterParticleSystemEffect() {
		if( kissCharacterParticleSystemPrefab == null ) {
			yield break;
		}
		
		Transform kissParticleSystemTrans = AddDynamicChildObject<Transform>(mCharacterRootTrans.gameObject, kissCharacterParticleSystemPrefab);
		kissParticleSystemTrans.localPosition = new Vector3(0f, 0.81f, 0.23f);
		ParticleSystem characterKissParticleSystem = kissParticleSystemTrans.GetComponent<ParticleSystem>();
		characterKissParticleSystem.Play();
		float duration = characterKissParticleSystem.duration + characterKissParticleSystem.startLifetime;
		yield return new WaitForSeconds(duration);
		
		RemoveDynamicChildObject(kissParticleSystemTrans.gameObject);
	}
	
	/// <summary>
	/// Optional in the same way. It plays every child animation and waits for the longest clip
	/// before removing the object.
	/// </summary>
	private IEnumerator ShowHeartCharacterAdditionalAnimEffect() {
		if( heartCharacterAdditionalAnimPrefab == null ) {
			yield break;
		}
		
		Transform heartAdditionalAnimTrans = AddDynamicChildObject<Transform>(mCharacterRootTrans.gameObject, heartCharacterAdditionalAnimPrefab);
		Animation[] heartAdditionalAnimations = heartAdditionalAnimTrans.GetComponentsInChildren<Animation>();
		float duration = 0f;
		foreach( Animation anim in heartAdditionalAnimations) {
			anim.Play();
			duration = Mathf.Max(anim.clip.length, duration);
		}
		yield return new WaitForSeconds(duration);
		
		RemoveDynamicChildObject(heartAdditionalAnimTrans.gameObject);
	}
	
	/// <summary>
	/// 在pCenter为中心, pRadius半径为范围的圆内产生一个随机位置
	/// </summary>
	/// <returns>The position.</returns>
	/// <param name="pCenter">P center.</param>
	/// <param name="pRadius">P radius.</param>
	public Vector3 RandomPosition(Vector3 pCenter, float pRadius) {
		// insideUnitCircle gives an x,z offset of up to pRadius. The y starts as the character's y
		// and then has pCenter added, so the result's y is pCenter.y plus the character's y. For
		// example, center (1,0,2), radius 3, a random value of (0.5,-0.2) and character y 0 give
		// (2.5,0,1.4).
		Vector2 randomVector = UnityEngine.Random.insideUnitCircle * pRadius;
		Vector3 position = new Vector3(randomVector.x, mCharacterRootTrans.position.y, randomVector.y);
		position += pCenter;
		
		return position;
	}
	
	/// <summary>
	/// Actions are allowed only while Idle; pType is not consulted.
	/// </summary>
	protected override bool AllowExecutiveAction(FeedInteractType pType) {
		if( !CurrentIsInteractionType(FeedInteractType.Idle) ) {
			
			return false;
		}
		return true;
	}

	/// <summary>
	/// The camera moves in front of the character. A kiss object then flies from the camera point
	/// to the face, shrinking to 30% over 0.8s, while the shy animation starts without being
	/// awaited. Strength runs for that clip's length. After the clip, the camera takes 1.5s to
	/// return and the temporary objects are removed.
	/// </summary>
	public IEnumerator StartKissInteraction() {
		Vector3 cameraSavedPosition = mMainCamera.transform.position;
		Vector3 cameraTargetPosition = mCharacterRootTrans.position + new Vector3(0f, 1.42f, 2.04f);
		iTween.MoveTo(mMainCamera.gameObject, cameraTargetPosition, 1f);
		CharacterLookAtTarget(cameraTargetPosition, true);
		yield return new WaitForSeconds(1f);
		
		GameObject kissObject = mFoodController.GenerateInteractionObject(mFeedSceneRootTrans.gameObject, GameFeedCategory.Kiss);
		kissObject.transform.position = cameraTargetPosition;
		kissObject.transform.localRotation = Quaternion.Euler(new Vector3(-90f, 0f, 0f));
		Vector3 endPosition = mCharacterRootTrans.position + new Vector3(0f, 1.08f, 0.5f);
		iTween.MoveTo(kissObject, iTween.Hash ("position", endPosition, "time", 0.8f, "easetype", iTween.EaseType.easeInQuad));
		iTween.ScaleTo(kissObject, iTween.Hash("scale", kissObject.transform.localScale * 0.3f, "time", 0.8f, "easetype", iTween.EaseType.easeInQuad));
		StartCoroutine(PlayInteractionAnimationOnce(mData.animCharacterInteractionShyAfterKiss, 1f, true));
		
		PlaySceneAudio(mData.animCharacterKissedAudioData);
		float hasWaitTime = 0.8f;
		yield return new WaitForSeconds(hasWaitTime);
		mBeginInteractAddStrength = true;
		mInteractingAddStrength = true;
		// Strength time is the shy clip length at speed 1, and 0.8s of that has already passed,
		// which is why the wait below is totalTime minus hasWaitTime.
		float totalTime = CalcAnimationClipLength(mData.animCharacterInteractionShyAfterKiss, 1f);
		AddCategoryStrength(GameFeedCategory.Kiss, totalTime);
		
		GameObject kissFaceParent = GameObject.Find("Horse001Scull");
		Transform kissFaceTrans = AddDynamicChildObject<Transform>(kissFaceParent, kissFaceObjectPrefab);
		
		StartCoroutine(ShowKissCharacterParticleSystemEffect());
		
		iTween.FadeTo(kissObject, iTween.Hash("alpha", 0f, "time", 0.5f, "easetype", iTween.EaseType.linear));
		// The earlier tween has finished by now, so the scale is about 0.3 of the original;
		// multiplying by 4 grows the object to about 1.2 of its original size as it fades.
		iTween.ScaleTo(kissObject, iTween.Hash("scale", kissObject.transform.localScale * 4f, "time", 0.5f, "easetype", iTween.EaseType.easeOutQuad));
		yield return new WaitForSeconds(totalTime - hasWaitTime);
		CharacterLookAtTarget(cameraSavedPosition, true);
		iTween.MoveTo(mMainCamera.gameObject, cameraSavedPosition, 1.5f);
		yield return new WaitForSeconds(1.5f);
		
		RemoveDynamicChildObject(kissFaceTrans.gameObject);
		
		mFoodController.DestroyInteractionObject(GameFeedCategory.Kiss);
		mInteractingAddStrength = false;
		mBeginInteractAddStrength = false;
	}
	
	/// <summary>
	/// Same shape as the kiss. The heart starts at the camera and flies to 0.6 short of a point 1
	/// unit above the character. The dizzy animation is awaited, and the camera then takes 2s to
	/// return.
	/// </summary>
	public IEnumerator StartHeartInteraction() {
		Vector3 cameraSavedPosition = mMainCamera.transform.position;
		Vector3 cameraTargetPosition = mCharacterRootTrans.position + new Vector3(0f, 1.64f, 3.7f);
		iTween.MoveTo(mMainCamera.gameObject, cameraTargetPosition, 1f);
		CharacterLookAtTarget(cameraTargetPosition, true);
		yield return new WaitForSeconds(1f);
		
		GameObject loveObject = mFoodController.GenerateInteractionObject(mFeedSceneRootTrans.gameObject, GameFeedCategory.Heart);
		loveObject.transform.position = mMainCamera.transform.position;
		loveObject.transform.localRotation = Quaternion.Euler(new Vector3(-90f, 0f, 0f));
		Vector3 endPosition = GetInteractObjectTargetPosition(loveObject.transform.position, mCharacterRootTrans.position + new Vector3(0f, 1f, 0.25f), 0.6f);
		iTween.MoveTo(loveObject, iTween.Hash ("position", endPosition, "time", 1f, "easetype", iTween.EaseType.easeInQuad));
		yield return new WaitForSeconds(1f);
		
		PlaySceneAudio(mData.animCharacterHeartedAudioData);
		
		StartCoroutine(ShowHeartCharacterAdditionalAnimEffect());
		
		iTween.FadeTo(loveObject, iTween.Hash("alpha", 0f, "time", 0.5f, "easetype", iTween.EaseType.linear));
		iTween.ScaleTo(loveObject, iTween.Hash("scale", loveObject.transform.localScale * 4f, "time", 0.5f, "easetype", iTween.EaseType.easeOutQuad));
		mBeginInteractAddStrength = true;
		mInteractingAddStrength = true;
		float totalTime = CalcAnimationClipLength(mData.animCharacterInteractionDizzyAfterLove, 1f);
		AddCategoryStrength(GameFeedCategory.Heart, totalTime);
		
		yield return StartCoroutine(PlayInteractionAnimationOnce(mData.animCharacterInteractionDizzyAfterLove, 1f, true));
		
		CharacterLookAtTarget(cameraSavedPosition, true);
		iTween.MoveTo(mMainCamera.gameObject, cameraSavedPosition, 2f);
		yield return new WaitForSeconds(2f);
		mFoodController.DestroyInteractionObject(GameFeedCategory.Heart);
		
		mInteractingAddStrength = false;
		mBeginInteractAddStrength = false;
	}
	
	/// <summary>
	/// Audio and camera move start together without waiting. Only the whistle animation is awaited,
	/// and strength runs for exactly its clip length.
	/// </summary>
	public IEnumerator StartWhistleInteraction() {
		
		PlaySceneAudio(mData.animWhistleAudioData);
		
		Vector3 cameraSavedPosition = mMainCamera.transform.position;
		Vector3 cameraTargetPosition = mCharacterRootTrans.position + new Vector3(0.35f, 1.5f, 3.3f);
		iTween.MoveTo(mMainCamera.gameObject, cameraTargetPosition, 1f);
		CharacterLookAtTarget(cameraTargetPosition, true);
		mBeginInteractAddStrength = true;
		mInteractingAddStrength = true;
		float totalTime = CalcAnimationClipLength(mData.animCharacterInteractionWhistle, 1f);
		AddCategoryStrength(GameFeedCategory.Whistle, totalTime);
		yield return StartCoroutine(PlayInteractionAnimationOnce(mData.animCharacterInteractionWhistle, 1f, true));
		mBeginInteractAddStrength = false;
		mInteractingAddStrength = false;
		
		CharacterLookAtTarget(cameraSavedPosition, true);
		iTween.MoveTo(mMainCamera.gameObject, cameraSavedPosition, 2f);
		yield return new WaitForSeconds(2f);
	}
	
	/// <summary>
	/// The balloon is placed beside the character and the character walks up to it. The balloon
	/// animation then plays until either the clip length passes or a tap pops the balloon; a tap
	/// stops strength early and plays the fright animation.
	/// </summary>
	public IEnumerator StartBalloonInteraction() {
		GameObject balloonContainerObject = mFoodController.GenerateInteractionObject(mFeedSceneRootTrans.gameObject, GameFeedCategory.Balloon);
		// Offsets 1.5 units toward the scene centre. For example, x 0.8 gives -0.7 and x -0.4
		// gives 1.1; x exactly 0 counts as not positive and gives 1.5.
		float posX = mCharacterRootTrans.position.x + (mCharacterRootTrans.position.x > 0f ? -1.5f : 1.5f);
		balloonContainerObject.transform.position = new Vector3(posX, mCharacterRootTrans.position.y, 0.5f);
		// The walk stops 1.1 units short of the balloon, using the same shortening as
		// GetInteractObjectTargetPosition.
		Vector3 walkTargetPosition = GetInteractObjectTargetPosition(mCharacterRootTrans.position, balloonContainerObject.transform.position, 1.1f);
		yield return StartCoroutine(mWalkController.WaitForMoveToTarget(walkTargetPosition));
		
		Transform playEffectTrans = AddDynamicChildObject<Transform>(mCharacterRootTrans.gameObject, playBallonEffectPrefab);
		
		// Cleared only after the walk, so taps made before the character arrives are discarded
		// here.
		mBalloonIsTaped = false;
		Vector3 towardFoodDirection = balloonContainerObject.transform.position - mCharacterRootTrans.position;
		Quaternion foodTargetRotation = Quaternion.LookRotation(towardFoodDirection);
		iTween.RotateTo(balloonContainerObject, foodTargetRotation.eulerAngles, 1f);
		
		balloonContainerObject.GetComponent<Animation>().Play();
		StartCoroutine(PlayInteractionAnimationOnce(mData.animCharacterInteractionPlayingBalloon, 1f));
		float animTotalTime = CalcAnimationClipLength(mData.animCharacterInteractionPlayingBalloon, 1f);
		mBeginInteractAddStrength = true;
		mInteractingAddStrength = true;
		
		AddCategoryStrength(GameFeedCategory.Balloon, animTotalTime);
		
		float passedTime = 0f;
		// Time is counted with deltaTime after each end-of-frame wait, so both ways out are
		// checked once a frame.
		while( true ) {
			yield return new WaitForEndOfFrame();
			passedTime += Time.deltaTime;
			if( passedTime >= animTotalTime ) {
				RemoveDynamicChildObject(playEffectTrans.gameObject);
				break ;
			} else if(mBalloonIsTaped) {
				mInteractingAddStrength = false;
				// The tag lookup gives one active tagged object; audio and animation play only if
				// it sits under this balloon's container.
				GameObject balloonAnimObj = GameObject.FindWithTag("Feed_Balloon");
				if( NGUITools.IsChild(balloonContainerObject.transform,balloonAnimObj.transform) ) {
					PlayObjectAudio(balloonAnimObj);
					Animation balloonAnim = balloonAnimObj.GetComponent<Animation>();
					balloonAnim.Play();
				}
				
				RemoveDynamicChildObject(playEffectTrans.gameObject);
				
				mCharacterTrans.GetComponent<AudioSource>().Stop();
				StartCoroutine( PlayInteractionAnimationOnce( mData.animCharacterInteractionBalloonFright, 1f, false) );
				float frightAnimDuration = CalcAnimationClipLength(mData.animCharacterInteractionBalloonFright, 1f);
				float baloonBombedLength = 0.2f;
				// The balloon object is hidden 0.2s into the fright animation, and the rest of
				// that clip is waited out.
				yield return new WaitForSeconds(baloonBombedLength);
				balloonAnimObj.SetActive(false);
				yield return new WaitForSeconds(frightAnimDuration - baloonBombedLength);
				break ;
			}
		}
		
		// The character's animation player is re-enabled and switched before the balloon object is
		// destroyed.
		mCharacterAnimationPlayer.enabled = true;
		mCharacterAnimationPlayer.SwitchAnimation(true);
		
		mBeginInteractAddStrength = false;
		mInteractingAddStrength = false;
		mFoodController.DestroyInteractionObject(GameFeedCategory.Balloon);
	}
	
	public IEnumerator StartToyballInteraction() {
		
		// The character is snapped to the origin, so the camera target and ball position below are
		// measured from there.
		mCharacterRootTrans.position = Vector3.zero;
		
		Vector3 cameraSavedPosition = mMainCamera.transform.position;
		Vector3 cameraTargetPosition = mCharacterRootTrans.position + new Vector3(0f, 1.1f, 4.7f);
		iTween.MoveTo(mMainCamera.gameObject, cameraTargetPosition, 1f);
		
		GameObject toyballObject = mFoodController.GenerateInteractionObject(mFeedSceneRootTrans.gameObject, GameFeedCategory.Toyball);
		// The last touch's screen point, with the character's z as depth, is turned into a world
		// point; only its height is used for where the ball appears above the character.
		Vector3 touchScreenPosition = new Vector3(mLastTouchPosition.x, mLastTouchPosition.y, mCharacterRootTrans.transform.position.z);
		Vector3 touchPosition = mMainCamera.ScreenToWorldPoint(touchScreenPosition);
		Vector3 targetPos = mCharacterRootTrans.transform.position;
		toyballObject.transform.position = new Vector3(targetPos.x, touchPosition.y, targetPos.z);
		iTween.MoveTo(toyballObject, targetPos, 0.5f);
		yield return new WaitForSeconds(0.5f);
		
		CharacterLookAtTarget(cameraTargetPosition, true);
		toyballObject.transform.position = targetPos;
		toyballObject.GetComponent<Animation>().Play();
		
		mBeginInteractAddStrength = true;
		mInteractingAddStrength = true;
		float totalTime = CalcAnimationClipLength(mData.animCharacterInteractionToyball, 1f);
		AddCategoryStrength(GameFeedCategory.Toyball, totalTime);
		float animDuration = CalcAnimationClipLength(mData.animCharacterInteractionToyball, 1f);
		// Five seconds into the toyball animation, background music stops and the toyball audio
		// plays; the rest of the clip is then waited out.
		float delayPlayAudioTime = 5f;
		StartCoroutine(PlayInteractionAnimationOnce(mData.animCharacterInteractionToyball, 1f, true));
		yield return new WaitForSeconds(delayPlayAudioTime);
		mGameMainController.StopBgMusic();
		PlaySceneAudio(mData.animTonyballAudioData);
		yield return new WaitForSeconds(animDuration - delayPlayAudioTime);
		mBeginInteractAddStrength = false;
		mInteractingAddStrength = false;
		// Music resumes when strength stops, and the camera then takes 2s to return before the
		// ball is destroyed.
		mGameMainController.ResumeBgMusic();
		iTween.MoveTo(mMainCamera.gameObject, cameraSavedPosition, 2f);
		yield return new WaitForSeconds(2f);
		mFoodController.DestroyInteractionObject(GameFeedCategory.Toyball);
	}
	
	public IEnumerator StartNozzleInteraction(bool pFromDrag) {
		GameObject nozzleObject = mFoodController.GenerateInteractionObject(mFeedSceneRootTrans.gameObject, GameFeedCategory.Nozzle);
		// Spawned below the floor at y -1; once Nozzle status is set, PlayUpdate turns it toward
		// the character each frame.
		nozzleObject.transform.position = new Vector3(0f, -1f, 0f);
		
		mPlayStatus = PlayStatus.Nozzle;
		
		Vector3 cameraSavedPosition = mMainCamera.transform.position;
		
		mBeginInteractAddStrength = true;
		// Strength is set up for 5 seconds, but whether it is being added at a given moment is
		// switched by the controller's event.
		AddCategoryStrength(GameFeedCategory.Nozzle, 5f);
		
		// 对喷壶控制器(Controller)的逻辑控制
		mNozzleController = gameObject.AddComponent<GameFeedNozzleController>();
		// The controller is added at runtime and given the nozzle object, the particle prefab and
		// a strength callback before it runs.
		if( mNozzleController != null ) {
			mNozzleController.nozzleObject = nozzleObject;
			mNozzleController.nozzleCharacterParticleSystemPrefab = nozzleCharacterParticleSystemPrefab;
			mNozzleController.onFeedStrenthEvent += delegate(bool pAddStrength) {
				mInteractingAddStrength = pAddStrength;
			};
		}
		yield return StartCoroutine(mNozzleController.ProcessNozzle(pFromDrag));
		// The component is destroyed and the field is nulled, so the tap, drag and cleanup paths
		// stop forwarding to it.
		Destroy(mNozzleController);
		mNozzleController = null;
		
		mBeginInteractAddStrength = false;
		mInteractingAddStrength = false;
		// 播放完毕之后, 摄像机自动移动回初始的位置
		mFoodController.DestroyInteractionObject(GameFeedCategory.Nozzle);
		iTween.MoveTo(mMainCamera.gameObject, cameraSavedPosition, 1f);
		yield return new WaitForSeconds(1f);
		
		// PlayUpdate stops aiming the nozzle only once the camera has returned.
		mPlayStatus = PlayStatus.Play;
	}
	
	/// <summary>
	/// The radio drops from the last drag height to 1 unit left of the character. The idle-to-dance
	/// transition is awaited before the radio starts. Music is paused for a fixed 15s strength
	/// period while five dance clips play in order, then dance-to-idle, after which music resumes.
	/// </summary>
	private IEnumerator StartRadioInteraction() {
		CharacterLookAtTarget(mMainCamera.transform.position, true);
		
		GameObject radioObject = mFoodController.GenerateInteractionObject(mFeedSceneRootTrans.gameObject, GameFeedCategory.Radio);
		Vector3 radioTargetPosition = mCharacterRootTrans.position + new Vector3(-1f, 0f, 0f);
		Vector3 radioStartPosition = new Vector3(radioTargetPosition.x, mDragPosition.y, radioTargetPosition.z);
		radioObject.transform.position = radioStartPosition;
		iTween.MoveTo(radioObject, iTween.Hash("position", radioTargetPosition, "time", 1f));
		yield return new WaitForSeconds(1f);
		
		yield return StartCoroutine(PlayInteractionAnimationOnce(mData.animCharacterInteractionIdleToDance, 1f));
		
		Animation radioAnim = radioObject.GetComponent<Animation>();
		radioAnim.Play();
		ParticleSystem particleSystem = radioObject.GetComponentInChildren<ParticleSystem>();
		if( particleSystem != null ) {
			particleSystem.Play();
		}
		
		mGameMainController.StopBgMusic();
		PlaySceneAudio(mData.animRadioDanceAudioData);
		mBeginInteractAddStrength = true;
		mInteractingAddStrength = true;
		AddCategoryStrength(GameFeedCategory.Radio, 15f);
		yield return StartCoroutine(PlayInteractionAnimationOnce(mData.animCharacterInteractionDance1, 1f));
		yield return StartCoroutine(PlayInteractionAnimationOnce(mData.animCharacterInteractionDance2, 1f));
		yield return StartCoroutine(PlayInteractionAnimationOnce(mData.animCharacterInteractionDance1, 1f));
		yield return StartCoroutine(PlayInteractionAnimationOnce(mData.animCharacterInteractionDance4, 1f));
		yield return StartCoroutine(PlayInteractionAnimationOnce(mData.animCharacterInteractionDance3, 1f));
		yield return StartCoroutine(PlayInteractionAnimationOnce(mData.animCharacterInteractionDanceToIdle, 1f, true));
		mGameMainController.ResumeBgMusic();
		mBeginInteractAddStrength = false;
		mInteractingAddStrength = false;
		
		mFoodController.DestroyInteractionObject(GameFeedCategory.Radio);
	}
	
	/// <summary>
	/// True only during the tap phase of the flight; OnTappedToAddFlySpeed ignores taps at any
	/// other time.
	/// </summary>
	private bool mCharacterIsWaitingForFly;
	
	/// <summary>
	/// Speed starts at 0.5, each tap adds 0.3, it decays by 0.1 per second, and it is clamped to
	/// 0.5–3. The tap phase ends once speed passes 2.9. Eight taps reach at most 2.9, minus any
	/// decay, which still passes the loop's &lt;= test, so a ninth tap is needed (3.2, clamped to
	/// 3).
	/// </summary>
	private float mFlyingAnimationCurrentSpeed;
	private float mFlyingAnimationMinSpeed = 0.5f;
	private float mFlyingAnimationMaxSpeed = 3f;
	private float mFlyingAnimationTapAddSpeed = 0.3f;
	private float mFlyingAnimationReduceSpeed = 0.1f;
	
	/// <summary>
	/// Runs after feeling is full. It resets the character and camera, waits for the player to tap
	/// the flight up to speed, and plays a timed sky sequence with a gift pickup. It then restores
	/// the camera, shows the gift popup and switches to the Main scene.
	/// </summary>
	private IEnumerator StartFlyInteraction() {
		// From here PlayUpdate's Fly branch pins the camera to the path object every frame.
		mPlayStatus = PlayStatus.Fly;
		
		// Every pop effect in the scene is destroyed before the flight starts.
		GameFeedPopEffect[] feedPops = FindObjectsOfType<GameFeedPopEffect>();
		foreach( GameFeedPopEffect pop in feedPops ) {
			Destroy(pop.gameObject);
		}
		
		// The camera pose is saved here and restored just before the scene switch at the end.
		Vector3 cameraSavedPosition = mMainCamera.transform.position;
		Quaternion cameraSavedRotation = mMainCamera.transform.rotation;
		
		// The camera viewer stays disabled for the whole flight and is re-enabled only at the end.
		mFeedCameraViewer.enabled = false;
		
		// Any tween still moving the character is stopped before it is reset to the origin with
		// zero rotation.
		iTween.Stop(mCharacterRootTrans.gameObject);
		mCharacterRootTrans.position = Vector3.zero;
		mCharacterRootTrans.localEulerAngles = Vector3.zero;
		// The camera parent's animation clips are played in numbered stages as the flight
		// advances.
		mCameraMoveParentObject.GetComponent<Animation>().Play("home_camera_001_01");
		
		yield return StartCoroutine(PlayInteractionAnimationOnce(mData.animCharacterInteractionIdleToFly, 1f, true));
		
		mCharacterIsWaitingForFly = true;
		mFlyTipsObject.SetActive(true);
		mFlyingAnimationCurrentSpeed = mFlyingAnimationMinSpeed;
		PlayInteractionAnimationLoop(mData.animCharacterInteractionFlying, mFlyingAnimationCurrentSpeed);
		mCameraMoveParentObject.GetComponent<Animation>().Play("home_camera_001_02");
		
		
		
		// The loop has no time limit: it ends only when taps push speed past 2.9, and decay keeps
		// pulling speed back toward the 0.5 floor.
		while(mFlyingAnimationCurrentSpeed <= mFlyingAnimationMaxSpeed - 0.1f) {
			
			yield return new WaitForEndOfFrame();
			mFlyingAnimationCurrentSpeed -= Time.deltaTime * mFlyingAnimationReduceSpeed;
			UpdateFlyingAnimationSpeed();
		}
		
		mFlyTipsObject.SetActive(false);
		mCharacterIsWaitingForFly = false;
		
		PlayCharacterAudio(new TallenorRoleIdleAnimAudioData("5.30", false));
		
		mCameraMoveParentObject.GetComponent<Animation>().Play("home_camera_001_03");
		StartCoroutine(PlayInteractionAnimationOnce(mData.animCharacterInteractionFlyToSky, 1f));
		// The fly-to-sky clip is split around a sound played 0.6s in; the second wait covers the
		// rest of the clip.
		yield return new WaitForSeconds(0.6f);
		PlaySceneAudio(new TallenorRoleIdleAnimAudioData("2.21", false));
		
		float animFlyToSkyDuration = CalcAnimationClipLength(mData.animCharacterInteractionFlyToSky, 1f) ;
		yield return new WaitForSeconds(animFlyToSkyDuration - 0.6f);
		
		mCameraMoveParentObject.GetComponent<Animation>().Play("home_camera_001_04");
		// Once the route animation plays, PlayUpdate moves the character along the route point.
		mCharacterRouteParentObject.GetComponent<Animation>().Play();
		mFlyBalloonObject.SetActive(true);
		
		PlayInteractionAnimationLoop(mData.animCharacterFlySpeed, 1.5f);
		mFlyCharacterParticleSystem = AddDynamicChildObject<ParticleSystem>(mCharacterRootTrans.gameObject, flyCharacterParticleSystemPrefab);
		mFlySpeedLineObject = AddDynamicChildObject<Transform>(mCharacterTrans.parent.gameObject, flySpeedLinePrefab);
		
		PlaySceneAudio(new TallenorRoleIdleAnimAudioData("2.22", true));
		PlaySceneAudio(new TallenorRoleIdleAnimAudioData("3.03", false));
		float skyingAnimClipLength = CalcAnimationClipLength(mData.animCharacterFlySpeed, 1.5f);
		// Timeline for the sky stage: it lasts 17.1s in total, the gift is picked up after 9.3s,
		// and the looping fly animation is reissued once after three clip lengths.
		float flyToGiftTime = 9.3f;
		bool playingSkying1 = true;
		float flyTotalTime = 17.1f;
		float flyPassedTime = 0f;
		bool playedFlyScreenAudio = false;
		bool playedSprintAudio = false;
		
		bool playedFlying1Audio = false;
		
		Transform flyGiftTrans = null;
		while(flyPassedTime < flyTotalTime) {
			
			yield return new WaitForEndOfFrame();
			flyPassedTime += Time.deltaTime;
			if( playingSkying1 && (flyPassedTime > (skyingAnimClipLength * 3f) )) {
				playingSkying1 = false;
				PlayInteractionAnimationLoop(mData.animCharacterFlySpeed, 1.5f);
			}
			// The gift object is deactivated on pickup, so this branch runs at most once; a copy
			// is attached under the object found by name at a fixed pose.
			if(mFlyBalloonGiftObject.activeSelf && (flyPassedTime > flyToGiftTime) ) {
				
				PlaySceneAudio(new TallenorRoleIdleAnimAudioData("4.01", false));
				
				mFlyBalloonObject.GetComponent<Animation>().Play();
				mFlyBalloonGiftObject.SetActive(false);
				GameObject flyGiftParentObject = GameObject.Find("Horse001Jaw");
				flyGiftTrans = AddDynamicChildObject<Transform>(flyGiftParentObject, flyGiftObjectPrefab);
				flyGiftTrans.localPosition = new Vector3(-0.3f, 0.42f, 0f);
				flyGiftTrans.localEulerAngles = new Vector3(62f, 90f, 60f);
			}
			
			// A one-shot sound plays at 2.3s into the sky stage.
			if( !playedFlyScreenAudio && flyPassedTime > 2.3f ) {
				
				playedFlyScreenAudio = true;
				PlaySceneAudio(new TallenorRoleIdleAnimAudioData("2.21", false));
			}
			
			if( !playedFlying1Audio && flyPassedTime > 2.7f ) {
				
				playedFlying1Audio = true;
			}
			
			if( !playedSprintAudio && flyPassedTime > 5.4f ) {
			
				playedSprintAudio = true;
			}
		}
		mFlyBalloonObject.SetActive(false);
		
		// Particles are stopped and the speed line texture animation is halted before the landing
		// animations play.
		mFlyCharacterParticleSystem.Stop();
		GameRaceSpeedLineController speedLineController = mFlySpeedLineObject.GetComponentInChildren<GameRaceSpeedLineController>();
		speedLineController.StartOrStopUvChange(false);
		
		PlaySceneAudio(new TallenorRoleIdleAnimAudioData("2.23", false));
		
		yield return StartCoroutine(PlayInteractionAnimationOnce(mData.animCharacterInteractionSkyToIdle, 1f));
		
		yield return StartCoroutine(PlayInteractionAnimationOnce(new TallenorRoleIdleAnimData("dress_04", null, null), 1f));
		yield return StartCoroutine(PlayInteractionAnimationOnce(new TallenorRoleIdleAnimData("toscreen", null, null), 1f));
		
		StopSceneAudio("2.22");
		
		RemoveDynamicChildObject(mFlySpeedLineObject.gameObject);
		RemoveDynamicChildObject(mFlyCharacterParticleSystem.gameObject);
		// The full-strength effect is removed without waiting, while the gift popup is awaited.
		StartCoroutine(DestroyFullStrengthParticleSystemObject());
		yield return StartCoroutine(ShowFlyGiftPopup());
		// Passes minus MaxStrengthValue as the second argument to the strength controller after
		// the gift is shown.
		mStrengthController.AddStrengthValue(0f, -GameStrengthController.MaxStrengthValue);
		
		// Idle and Play are set here as well, before the camera is restored; StartInteraction sets
		// Idle again once this coroutine returns.
		UpdateInteractionType(FeedInteractType.Idle);
		
		mPlayStatus = PlayStatus.Play;
		
		if( flyGiftTrans != null ) {
			RemoveDynamicChildObject(flyGiftTrans.gameObject);
		}
		
		mMainCamera.transform.position = cameraSavedPosition;
		mMainCamera.transform.rotation = cameraSavedRotation;
		mFeedCameraViewer.enabled = true;
		// The scene switch comes last, after the camera pose and viewer are restored.
		EnterGameScene(GameSceneId.Main);
	}
	
	/// <summary>
	/// Prefabs assigned on the component. The kiss particle and heart animation prefabs are
	/// optional, because their coroutines return early when they are null.
	/// </summary>
	public GameObject nozzleCharacterParticleSystemPrefab;
	public GameObject kissCharacterParticleSystemPrefab;
	public GameObject heartCharacterAdditionalAnimPrefab;
	
	public GameObject kissFaceObjectPrefab;
	public GameObject playBallonEffectPrefab;
	
	/// <summary>
	/// Set by a balloon tap in ProcessSceneTapAfterBase, and cleared by StartBalloonInteraction
	/// once the character reaches the balloon.
	/// </summary>
	private bool mBalloonIsTaped;
	
	/// <summary>
	/// Found by name in InitContent; during the flight, PlayUpdate reads the path and focus objects
	/// every frame.
	/// </summary>
	private GameObject mCameraMoveParentObject;
	private GameObject mCameraMovePathObject;
	private GameObject mCameraMoveFocusObject;
	
	private GameObject mCharacterRouteParentObject;
	private GameObject mCharacterRoutePathObject;
	
	/// <summary>
	/// The balloon is shown only for the sky stage. The gift object is deactivated when picked up,
	/// which stops the pickup branch from running twice.
	/// </summary>
	private GameObject mFlyBalloonObject;
	private GameObject mFlyBalloonGiftObject;
	public	GameObject flyGiftObjectPrefab;
	
	public	GameObject flyCharacterParticleSystemPrefab;
	private ParticleSystem mFlyCharacterParticleSystem;
	
	public	GameObject flySpeedLinePrefab;
	private Transform mFlySpeedLineObject;
	
	public GameObject flyGiftPopupManagerPrefab;
	private GameFeedFlyGiftPopupManager mFlyGiftPopupManager;
	
	/// <summary>
	/// ShowFlyGiftPopup creates this under the UI prompt panel.
	/// </summary>
	public GameObject uiGiftEffectPrefab;
	
	private enum PlayNozzleStatus {
		WaitingForNozzle,
		PlayingNozzle,
		PlayToWaitNozzle
	}
	#endregion
	
	#region Update Progress
	
	/// <summary>
	/// When feeling becomes full during play with no lock, this lights the slider, adds the
	/// full-strength effect once, plays the audio once per fill and requests the Fly interaction.
	/// The request goes through the same switching guard, so it is dropped if a switch is underway.
	/// When feeling is not full, the light goes off and the audio flag resets.
	/// </summary>
	protected override void OnCharacterFeelingChanged ()
	{
		base.OnCharacterFeelingChanged ();
		if( mStrengthController.IsCharacterFeelingFull ) {
			if( mSceneStatus == TallenorSceneManagerBase.SceneStatus.ScenePlay && !SceneIsLocking ) {
				
				ActiveStrengthSliderLightEffect(mFeelingSliderLightEffect, true);
				if( CurrentIsInteractionType(FeedInteractType.Idle) ) {
					
					// The effect is created only if none exists; StartFlyInteraction removes it
					// through DestroyFullStrengthParticleSystemObject.
					if( mfullStrengthEffectTrans == null ) {
						mfullStrengthEffectTrans = AddDynamicChildObject<Transform>(mCharacterRootTrans.gameObject, fullStrengthEffectPrefab);
					}
					if( !mPlayingFeelingFullAnim ) {
						PlaySceneAudio(mData.animFullStrengthAudioData);
						mPlayingFeelingFullAnim = true;
					}
					// Fly is requested with category Non, which StartInteraction still passes to
					// the remaining-count update before running the flight.
					StartCoroutine(CheckAndStartInteraction(FeedInteractType.Fly, GameFeedCategory.Non, false));
				}
			}
		} else {
			ActiveStrengthSliderLightEffect(mFeelingSliderLightEffect, false);
			mPlayingFeelingFullAnim = false;
		}
	}
	
	#endregion
	
	#region Limitation Status
	
	protected override void OnSceneLockMaskProcessFinished (GameButtonId pButtonId)
	{
		base.OnSceneLockMaskProcessFinished (pButtonId);
		// After a successful mini store purchase, every category's remaining count on screen is
		// refreshed.
		if( pButtonId == GameButtonId.Store_Mini_BuySucceed ) {
			UpdateAllCategorysRemainingCount();
		}
	}
	
	protected override void UpdateCategroyRemainingCount(GameFeedCategory pCategory)
	{
		// Stroke's remaining count is never refreshed by this scene; every other category goes to
		// the base update.
		if( pCategory == GameFeedCategory.Stroke) {
			
			return;
		}
		
		base.UpdateCategroyRemainingCount (pCategory);
	}
	
	#endregion
	
	#region Fly Interaction
	
	/// <summary>
	/// Ignored outside the tap phase of the flight; otherwise each tap adds 0.3 to the speed.
	/// </summary>
	private void OnTappedToAddFlySpeed() {
		if( !mCharacterIsWaitingForFly ) {
			return ;
		}
		if( mFlyingAnimationCurrentSpeed > mFlyingAnimationMaxSpeed ) {
			
			return ;
		}
		mFlyingAnimationCurrentSpeed += mFlyingAnimationTapAddSpeed;
		UpdateFlyingAnimationSpeed();
	}
	
	/// <summary>
	/// Clamps speed to 0.5–3 and writes it straight to the flying clip's AnimationState, so the
	/// change shows on the next frame.
	/// </summary>
	private void UpdateFlyingAnimationSpeed() {
		mFlyingAnimationCurrentSpeed = Mathf.Clamp(mFlyingAnimationCurrentSpeed, mFlyingAnimationMinSpeed, mFlyingAnimationMaxSpeed);
		mCharacterTrans.GetComponent<Animation>()[mData.animCharacterInteractionFlying.AnimName].speed = mFlyingAnimationCurrentSpeed;
	}
	
	/// <summary>
	/// Shows the gift effect on the UI prompt panel, adds one gift to the saved count, and waits
	/// until the effect reports it has hidden.
	/// </summary>
	private IEnumerator ShowFlyGiftPopup() {
		
		GameObject giftEffectObj = TallenorGlobalDefs.AddChild(mUiPromptPanel, null, uiGiftEffectPrefab);
		giftEffectObj.transform.localPosition = Vector3.zero;
		GameFeedGiftEffect giftEffect = giftEffectObj.GetComponent<GameFeedGiftEffect>();
		giftEffect.GiftCategory = GameFeedCategory.Gift;
		mData.AddFeedGiftCount(1);
		// Play status is restored before waiting, so PlayUpdate stops driving the flight camera
		// while the popup is shown.
		mPlayStatus = PlayStatus.Play;
		
		while(!giftEffect.IsGiftEffectHide) {
			yield return new WaitForEndOfFrame();
		}
	}
	
	#endregion
}
