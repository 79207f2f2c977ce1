/*
 * Walks the scene character toward a target point through a state machine run in Update.
 * MoveToTarget clamps the target and queues StartMove. StartMove picks walk or run and the
 * direction, Moving steps the root's CharacterController each frame, and MoveEnd or MoveBreak hand
 * control back to the idle animation player. The root transform is moved and turned, while the
 * character transform holds the animation player. Hitting anything other than the floor or food
 * ends the move where the character stands.
 */
using UnityEngine;
using System.Collections;
using TallenorCommon.GlobalCommon;

public class GameWalkController : MonoBehaviour
{

	/// <summary>
	/// Idle is the only state in which IsWalkingStatus is false; every state except Moving lasts a
	/// single frame.
	/// </summary>
	private enum MoveStatus
	{
		Idle,
		StartMove,
		Moving,
		MoveEnd,
		MoveBreak
	}
	
	public GameCharacterWalkAnimData animData;
	
	public float walkSpeed = 0.95f;
	public float runSpeed = 2f;
	
	// self animation system
	private Transform mCharacterRootTrans;
	private Transform mCharacterTrans;
	private TallenorRoleIdleAnimationPlayer mCharacterAnimationPlayer;
	private float mAnimWalkToIdleDuration;
	private float mAnimRunToIdleDuration;
	private bool mIsMoving;
	private float mMoveTotalTime = 0;
	private float mPassedTime = 0;
	
	/// <summary>
	/// Kept at the root's height so movement stays horizontal; a collision overwrites it with the
	/// current position.
	/// </summary>
	private Vector3 mTargetPosition = Vector3.zero;
	private Vector3 mMoveDirection;
	
	private TallenorRoleIdleAnimData mAnimMove;
	private float mMoveSpeed;
	
	private CharacterController mCharacterController;
	/// <summary>
	/// Set by OnControllerColliderHit during Move and read in the same frame's Moving step.
	/// </summary>
	private bool mColliderHit = false;
	private GameObject mBoundColliderObject;
	
	private MoveStatus mMoveStatus = MoveStatus.Idle;
	
	// Use this for initialization
	void Start ()
	{
		if (mCharacterRootTrans == null) {
			mCharacterRootTrans = GameMainController.SharedController.SceneCharacterRootTrans;
		}
		if (mCharacterTrans == null) {
			mCharacterTrans = GameMainController.SharedController.SceneCharacterTrans;
		}
		
		if (mCharacterAnimationPlayer == null) {
			mCharacterAnimationPlayer = mCharacterTrans.GetComponent<TallenorRoleIdleAnimationPlayer> ();
		}
		
		mCharacterController = mCharacterRootTrans.GetComponent<CharacterController> ();
		
		// MoveToTarget uses this object's z as a limit, so an object with this tag must exist in
		// the scene.
		mBoundColliderObject = GameObject.FindWithTag ("Feed_Bound");
	}
	
	// Update is called once per frame
	void Update ()
	{
		switch (mMoveStatus) {
		case MoveStatus.Idle:
			break;
		case MoveStatus.StartMove:
			mAnimMove = animData.animCharacterWalk;
			mMoveSpeed = walkSpeed;

			float distance = Vector3.Distance(mCharacterRootTrans.position, mTargetPosition);
			// Targets within 0.01 units go straight to Idle without playing any animation.
			if (distance < 0.01f) {
				mMoveStatus = MoveStatus.Idle;
				break;
			}

			mMoveTotalTime = distance / walkSpeed;
			// The character walks when the trip takes at most 6 seconds. For example, 7 units at
			// 0.95 takes about 7.4 seconds, so it runs at 2 instead and takes 3.5 seconds.
			if (mMoveTotalTime > 6f) {
				mAnimMove = animData.animCharacterRun;
				mMoveSpeed = runSpeed;
				mMoveTotalTime = distance / runSpeed;
			}
			
			mMoveDirection = mTargetPosition - mCharacterRootTrans.position;
			mMoveDirection.Normalize ();
			
			GameGlobalDefs.PlayCharacterAnimationLoop (mAnimMove, 1f);
			
			mColliderHit = false;
			
			mMoveStatus = MoveStatus.Moving;
			break;
		case MoveStatus.Moving:
			mCharacterController.Move (mMoveDirection * Time.deltaTime * mMoveSpeed);
			
			// The move ends within about 0.03 units of the target (0.001 squared), or once the
			// target lies behind the move direction, so a one-frame overshoot still stops.
			if (Vector3.SqrMagnitude(mTargetPosition - mCharacterRootTrans.position) < 0.001f || Vector3.Dot(mTargetPosition - mCharacterRootTrans.position, mMoveDirection) < 0f) {
				mMoveStatus = MoveStatus.MoveEnd;
			}
			
			if (mColliderHit) {
				mMoveStatus = MoveStatus.MoveEnd;
			}
			break;
		case MoveStatus.MoveEnd:
			if (! mColliderHit) {
				// Snaps to the target only when nothing was hit; after a hit the character stays
				// where the collision left it.
				mCharacterRootTrans.position = mTargetPosition;
			}
			
			mCharacterAnimationPlayer.enabled = true;
			mCharacterAnimationPlayer.SwitchAnimation (true);
			
			mColliderHit = false;
				
			mMoveStatus = MoveStatus.Idle;
			break;
		case MoveStatus.MoveBreak:
			mCharacterAnimationPlayer.enabled = true;
			mCharacterAnimationPlayer.SwitchAnimation (true);
			
			mColliderHit = false;
				
			mMoveStatus = MoveStatus.Idle;
			break;
		}
	}
	
	public void MoveToTarget(Vector3 pTarget)
	{
		mTargetPosition = pTarget;
		mTargetPosition.y = mCharacterRootTrans.position.y;
		
		// Clamps z to at least one controller radius short of the bound object; with the bound at
		// z 5 and radius 0.3, z is capped at 4.7.
		mTargetPosition.z = Mathf.Min (mTargetPosition.z, mBoundColliderObject.transform.position.z - mCharacterController.radius);
		
		CharacterLookAtTarget (mTargetPosition);
		
		mMoveStatus = MoveStatus.StartMove;
	}
	
	public IEnumerator WaitForMoveToTarget(Vector3 pTarget)
	{
		MoveToTarget (pTarget);
		while (IsWalkingStatus) {
			yield return new WaitForEndOfFrame();
		}
	}
	
	public void StopMove(bool pStopUpdates = false)
	{
		if (! IsWalkingStatus) {
			return;
		}
		
		if (pStopUpdates) {
			// Going straight to Idle skips MoveBreak, so the idle animation player is not
			// re-enabled or switched.
			mMoveStatus = MoveStatus.Idle;
		} else {
			mMoveStatus = MoveStatus.MoveBreak;
		}
	}
	
	public bool IsWalkingStatus{
		get { return mMoveStatus != MoveStatus.Idle;}
	}
	
	#region Private Methods
	
	private void CharacterLookAtTarget (Vector3 pTarget, bool pKeepY = true)
	{ 

		Vector3 lookVector = pTarget - mCharacterTrans.position; 
		
		if (pKeepY) {
			lookVector.y = 0;
		}
		
		// A target at the character's position, or straight above or below it, leaves the rotation
		// unchanged.
		if (lookVector.sqrMagnitude < 0.001f) { 
			return;
		}
		
		lookVector.Normalize (); 
		Quaternion lookRot = Quaternion.LookRotation (lookVector);
		
		// Turns the root at 120 degrees per second while movement proceeds at the same time.
		iTween.RotateTo (mCharacterRootTrans.gameObject, iTween.Hash ("rotation", lookRot.eulerAngles, "speed",120f));
	}
	
	private void OnControllerColliderHit (ControllerColliderHit hit)
	{ 
		// The floor and food objects are ignored so that touching them does not end the move.
		if (hit.collider.name != "feed_floor" && hit.collider.tag != "FeedIndoor_Food") {
			mColliderHit = true;
			mTargetPosition = mCharacterRootTrans.position;
		} 
	}
	
	#endregion
}
