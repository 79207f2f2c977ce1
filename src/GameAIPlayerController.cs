/*
 * Moves one computer-controlled racer along the track's path points. Each FixedUpdate advances it
 * by a speed that eases toward a target re-rolled every second, and places it on the ground found
 * by a vertical line cast. The race scene must call InitStoogeTrans, InitShadow and InitStoogeUi
 * before SetAiStart, which starts three coroutines: speed rerolls, waypoint counting and
 * progress-bar updates. Obstacle and interaction messages start jumps, crouches or the end-of-race
 * slowdown. The IsJumpUp and IsInteractionJumpUp flags are shared with the movement code: while
 * either is set, ground snapping and speed rerolls pause.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using TallenorCommon.GlobalCommon;

public  class GameAIPlayerController: MonoBehaviour
{
	private GameRaceSceneManager mRaceController;
	private GameSceneContentInteractionJump mCurInteractionJump;
	private Transform mStoogeRotateTrans;
	private Transform mStoogeRootTrans;
	private int mStoogeIndex;
	
	private	Transform mDistancePointTrans;
	private float mPointUiMoveSpeed;
	private float mPointUiBgLimitWith;
	
	private float mTempSpeed;
	private bool mIsCanMove = false;
	private GameTrackPoints mTrackDatas;
	private ObjOnPathData mPathData;
	private int mCurTrackIndex;
	/// <summary>
	/// Current speed handed to the track each physics step; it eases toward mAiTempSpeed at a rate
	/// set by mAiMoveAccelation.
	/// </summary>
	private float mAiMoveSpeed = 0.7f;
	/// <summary>
	/// Height the root is placed at, written either by the ground line cast or by the interaction
	/// jump tweens.
	/// </summary>
	private float mContactPointY;
	private float mAiTempSpeed = 0.7f;
	/// <summary>
	/// Lerp rate multiplier: 5 at start, 25 from the first interaction jump on, 1.2 during the
	/// end-of-race slowdown.
	/// </summary>
	private float mAiMoveAccelation = 5f;
	
	private GameAnimPlayerController mStoogeAnimFlowController;
	
	private TallenorSceneObjectShadow mStoogeShow;
	
	private bool IsInteractionJumpUp {set;get;}
	private bool IsJumpUp {set;get;}
	private bool IsGameOver {set;get;}
	private bool IsJumpLimit {set;get;}
	private bool IsCollide {set;get;}
	/// <summary>
	/// 0 plays the win animation at the end line; any other value plays the lose animation.
	/// </summary>
	public int mRankingvalue;
	public float mAnimationSpeed = 1f;
	
	void Start()
	{
		if(GameRaceSceneManager.SharedRaceController != null)
		{
			mRaceController = GameRaceSceneManager.SharedRaceController;
		}
		
		// A scene object named Race_Pony_Points carrying GameTrackPoints must exist, or Find
		// returns null and this line throws.
		mTrackDatas = GameObject.Find("Race_Pony_Points").GetComponent<GameTrackPoints>();
	}
	
	void FixedUpdate()
	{
		if(mIsCanMove)
		{
			SetStoogeRootTransform();
			if(!IsCollide)
			{
				// Example with fixedDeltaTime 0.02 and acceleration 5: the factor is 0.1, so speed
				// 0.7 heading for 1.7 becomes 0.8 in one step. This is skipped while IsCollide is
				// set, so the 0.5 set by CollideWithPlayer holds for its half second.
				mAiMoveSpeed = Mathf.Lerp(mAiMoveSpeed, mAiTempSpeed, Time.deltaTime * mAiMoveAccelation);
			}
			// Run playback is 1.1 times move speed, so speed 1.7 plays the run clip at 1.87.
			mStoogeAnimFlowController.SetCharacterAnimSpeed(GameCharacterAnimType.Race_Run, mAiMoveSpeed * 1.1f); 
		}
	}
	
	/// <summary>
	/// Needs InitStoogeTrans for the animation controller and InitStoogeUi for the marker that
	/// CheckCrossedDistance moves.
	/// </summary>
	public void SetAiStart()
	{
		mIsCanMove = true;
		mStoogeAnimFlowController.PlayCharacterAnim(GameCharacterAnimType.Race_Run, WrapMode.Loop);
		StartCoroutine(RandomMoveSpeed());
		StartCoroutine(PonyAutoFindWay());
		StartCoroutine(CheckCrossedDistance());
		
	}
	
	public void SetAiEnd()
	{
		// RandomMoveSpeed exits at its next loop check, but CheckCrossedDistance keeps running
		// until IsGameOver is set.
		mIsCanMove = false;
	}
	
	/// <summary>
	/// Hop over a low obstacle. The body's local y tweens up to 1.6 and back down to -0.7 over 0.3
	/// s each. The shadow meanwhile shrinks to (1,2,1) and returns to the (3,5,3) that InitShadow
	/// sets. IsJumpUp holds off ground snapping and speed rerolls for the 0.6 s.
	/// </summary>
	IEnumerator AiJumpProgress()
	{
		IsJumpUp = true;
		iTween.ScaleTo(mStoogeShow.gameObject,iTween.Hash("scale",new Vector3(1f,2f,1f),"time",0.3f,"easetype",iTween.EaseType.easeOutQuad));
		iTween.MoveTo(gameObject,iTween.Hash("y",1.6f,"islocal",true,"time",0.3f,"easetype",iTween.EaseType.easeOutQuad));
		yield return new WaitForSeconds(0.3f);
		iTween.ScaleTo(mStoogeShow.gameObject, iTween.Hash("scale",new Vector3(3f,5f,3f),"time",0.3f,"easetype",iTween.EaseType.easeInQuad));
		iTween.MoveTo(gameObject,iTween.Hash("y",-0.7f,"islocal",true,"time",0.3f,"easetype",iTween.EaseType.easeInQuad));
		yield return new WaitForSeconds(0.3f);
		IsJumpUp = false;
	}
	
	IEnumerator AiCrouchProgress()
	{
		mStoogeAnimFlowController.PlayCharacterAnim(GameCharacterAnimType.Race_Crouch, WrapMode.Once);
		// Waits 0.767 s, then resumes the looping run.
		yield return new WaitForSeconds(0.767f);
		mStoogeAnimFlowController.PlayCharacterAnim(GameCharacterAnimType.Race_Run, WrapMode.Loop);
	}
	
	IEnumerator RandomMoveSpeed()
	{
		while(mIsCanMove)
		{
			// While any flag is set, only one frame passes per loop, so the current target speed
			// is kept through jumps and after game over. Otherwise a new target between 1.6 and
			// 1.82 is held for one second.
			if(!IsInteractionJumpUp && !IsJumpUp && !IsGameOver)
			{
				mAiTempSpeed = Random.Range(1.6f,1.82f);
				yield return new WaitForSeconds(1f);
			}
			yield return new WaitForEndOfFrame();
		}
		
	}
	
	/// <summary>
	/// Hides the shadow and pins both current and target speed to the jump's pass speed, so no
	/// easing happens on entry. The Race_Jump clip plays at 0.3 speed. When mIsLimitUse is set, no
	/// height tween runs and the shadow stays hidden until a JumpLimitResum message calls
	/// InteractionFallProgress.
	/// </summary>
	public void InteractionJumpActive(GameSceneContentInteractionJump pJump)
	{
		mCurInteractionJump = pJump;
		mStoogeShow.gameObject.SetActive(false);
		
		mAiMoveAccelation = 25f;
		mAiTempSpeed = mCurInteractionJump.mPassSpeed;
		mAiMoveSpeed = mCurInteractionJump.mPassSpeed;
		mStoogeAnimFlowController.SetCharacterAnimSpeed(GameCharacterAnimType.Race_Jump,0.3f);
		mStoogeAnimFlowController.PlayCharacterAnim(GameCharacterAnimType.Race_Jump, WrapMode.Once);
		
		if(pJump.mIsLimitUse)
		{
			return;
		}
		
		IsInteractionJumpUp = true;
		
		// iTween reports each value to OnItweenJumpHeihtValue and then calls
		// InteractionJumpUpProgress; both are found by method name, so renaming either breaks the
		// chain.
		iTween.ValueTo(gameObject, iTween.Hash("from",mContactPointY,
												"to",mCurInteractionJump.mJumpTopPosY,
												"easetype",iTween.EaseType.easeOutQuad, 
												"speed",30f, 
												"onupdate","OnItweenJumpHeihtValue", 
												"oncomplete","InteractionJumpUpProgress"));
			
	}
	
	private void InteractionJumpUpProgress()
	{
		// Second leg, from the top height to the landing height, finishing in
		// InteractionFallProgress.
		iTween.ValueTo(gameObject, iTween.Hash("from",mCurInteractionJump.mJumpTopPosY,
												"to",mCurInteractionJump.mJumpFallPosY,
												"easetype",iTween.EaseType.easeInQuad, 
												"speed",30f, 
												"onupdate","OnItweenJumpHeihtValue", 
												"oncomplete","InteractionFallProgress"));
		
	}
	
	private void InteractionFallProgress()
	{
		// Restores ground snapping and the shadow, returns to the run loop and resets Race_Jump
		// speed from 0.3 to 1.
		IsInteractionJumpUp = false;
		mStoogeShow.gameObject.SetActive(true);
		IsJumpUp = false;
		mStoogeAnimFlowController.PlayCharacterAnim(GameCharacterAnimType.Race_Run, WrapMode.Loop);
		mStoogeAnimFlowController.SetCharacterAnimSpeed(GameCharacterAnimType.Race_Jump, 1f);
		
	}
	
	private void OnItweenJumpHeihtValue(float pValue)
	{
		mContactPointY = pValue;
		mContactPointY = Mathf.Clamp(mContactPointY, 0f, 100f);
	}
	
	private void GameOverProgress()
	{
		IsGameOver = true;
		StartCoroutine(GameOverEffect());
	}
	
	/// <summary>
	/// Target speed becomes 0 with a slow rate of 1.2. At 0.02 s per step, speed falls by about
	/// 2.4% per step, so from 1.7 it takes about 43 steps to reach 0.6, and only then does movement
	/// stop.
	/// </summary>
	private IEnumerator GameOverEffect()
	{
		mAiMoveAccelation = 1.2f;
		mAiTempSpeed = 0;
		
		while(mAiMoveSpeed > 0.6f)
		{
			yield return new WaitForFixedUpdate();
		}
		
		mIsCanMove = false;
		
		if(mRankingvalue == 0)
		{
			// Common_Idle as the follow-up type makes the animation helper stop after this one
			// clip.
			mStoogeAnimFlowController.PlayCharacterAnimsQueue(GameCharacterAnimType.Race_Win, 
																GameCharacterAnimType.Common_Idle,
																true,
																AnimListPlayMode.RandomList);
		}
		else
		{
			mStoogeAnimFlowController.PlayCharacterAnimsQueue(GameCharacterAnimType.Race_Lose, 
																GameCharacterAnimType.Common_Idle,
																true,
																AnimListPlayMode.RandomList);
		}
	}
	
	public void GetObstacleMessage(GameObstacleType pType)
	{
		// Obstacle types other than the two vines are ignored here.
		switch(pType)
		{
		case GameObstacleType.BottomVine:
			StartCoroutine(AiJumpProgress());
			break;
		
		case GameObstacleType.MiddleVine:
			StartCoroutine(AiCrouchProgress());
			break;
		
		
		}
	}
	
	public void GetInteractionMessage(GameInteractionType pType)
	{
		switch(pType)
		{
		case GameInteractionType.JumpLimitResum:
			InteractionFallProgress();
			break;
		
		case GameInteractionType.EndLine:
			GameOverProgress();
			break;
		}
	}
	
	

	
	public void InitStoogeTrans(Transform pRotateParentTrans,
								Transform pChanracterRootTrans,
								GameAnimPlayerController pController,
								int pIndex)
	{
		mStoogeRotateTrans = pRotateParentTrans;
		mStoogeRootTrans = pChanracterRootTrans;
		mStoogeAnimFlowController = pController;
		mStoogeAnimFlowController.InitAnimationCompoment(transform);
		mStoogeIndex = pIndex;
		
		// A fresh ObjOnPathData makes track progress start from the beginning.
		mPathData = new ObjOnPathData();
		
		mStoogeAnimFlowController.PlayCharacterAnim(GameCharacterAnimType.Common_Idle, WrapMode.Loop);
	}
	
	public void InitStoogeUi(float pSpeed, float pWith)
	{
		// Index 2 looks up "Sprite_other_2"; that object must exist in the scene.
		string sliderName = "Sprite_other_"+mStoogeIndex.ToString();
		mDistancePointTrans = GameObject.Find(sliderName).transform;
		mPointUiMoveSpeed = pSpeed;
		mPointUiBgLimitWith = pWith;
	}
	
	public void InitShadow()
	{
		mStoogeShow = transform.GetComponentInChildren<TallenorSceneObjectShadow>();
		// InitStoogeTrans must run first, because the shadow is reparented under
		// mStoogeRotateTrans.
		mStoogeShow.transform.parent = mStoogeRotateTrans;
		mStoogeShow.transform.localPosition = new Vector3(0f,-0.7f,0f);
		mStoogeShow.transform.localScale = new Vector3(3f,5f,3f);
	}
	
	
	/// //////////////////auto find way private function//////////////////
	
	
	private void SetStoogeRootTransform()
	{
		// The track advances the path state by the current speed. The returned midpoint's y
		// component holds world z.
		mPathData = mTrackDatas.SetNextMidPointandRotationNew(mPathData,mAiMoveSpeed);
		
		mStoogeRootTrans.localEulerAngles = new Vector3(0,mPathData.mCurrentAngle,0);
		
		float cenX = mPathData.mCurrentMidPoint.x;
		float cenZ = mPathData.mCurrentMidPoint.y;
		if(!IsInteractionJumpUp && !IsJumpUp)
		{
			RaycastHit tHit = new RaycastHit();
			Vector3 tStart = new Vector3(mStoogeRootTrans.position.x, 80, mStoogeRootTrans.position.z);
			Vector3 tEnd = new Vector3(mStoogeRootTrans.position.x, -80, mStoogeRootTrans.position.z);
			// The cast runs from y 80 to y -80 and only hits layer 12. On a miss the previous
			// height is kept.
			if (Physics.Linecast(tStart, tEnd, out tHit, 1 << 12))
			{
				mContactPointY = tHit.point.y + 0.01f;
			}
		}
		// The root is always placed at this height. During jumps the height comes from the tweens
		// instead of the ground.
		mStoogeRootTrans.position = new Vector3(cenX,mContactPointY,cenZ);
	}
	
	
	IEnumerator PonyAutoFindWay()
	{
		mCurTrackIndex = 0;
		int tPointCount = mTrackDatas.mPathPoints.Length;
		if(!mIsCanMove)
		{
			mIsCanMove = true;
		}
		
		// Waits until the next path point is passed, one point at a time, until the last one is
		// reached.
		while(mCurTrackIndex < tPointCount - 1)
		{
			yield return StartCoroutine(CheckRemainingDistance(mCurTrackIndex));
			yield return new WaitForFixedUpdate();
		}
	}
	
	IEnumerator CheckRemainingDistance (int pPointIndex) 
	{
		
		Vector3 pCurPointPos = mTrackDatas.mPathPoints[pPointIndex + 1];
		// Progress runs toward decreasing z, so the point counts as passed once this racer's z is
		// at or below the point's z.
		float pDistance = transform.position.z - pCurPointPos.z;
		while(pDistance > 0)
		{
			yield return new WaitForFixedUpdate();
			pDistance = transform.position.z - pCurPointPos.z;
		}
		mCurTrackIndex++;
		
	}
	
	IEnumerator CheckCrossedDistance()
	{
		while(!IsGameOver)
		{
			float pFromValue = mDistancePointTrans.localPosition.x;
			// Float division: index 82 with a width of 300 gives 82/164*300 = 150. The result is
			// clamped to the range 0 to width.
			float pDisPercent = mCurTrackIndex / 164f * mPointUiBgLimitWith;
		
			pDisPercent = Mathf.Clamp(pDisPercent,0,mPointUiBgLimitWith);
			// Every 0.2 s a new speed-based tween starts from the marker's current x.
			iTween.ValueTo(gameObject, iTween.Hash("from",pFromValue,
													"to",pDisPercent, 
													"speed",mPointUiMoveSpeed, 
													"onupdate","SetSliderValue"));
		
		yield return new WaitForSeconds(0.2f);
		}
	}
	
	private void SetSliderValue(float pValue)
	{
		float tY = mDistancePointTrans.localPosition.y;
		mDistancePointTrans.localPosition = new Vector3(pValue,tY,0);
	}
	
	////////////////////collider check////////////
	
	private void OnTriggerEnter(Collider pCollider)
	{
		if(pCollider.tag != "Player")
		{
			return;
		}
		
		// Progress runs toward decreasing z, so a larger z means this racer trails the player. It
		// then slows itself; otherwise it reports itself to the race controller as an obstacle.
		if(transform.position.z > pCollider.transform.position.z)
		{
			StartCoroutine(CollideWithPlayer());
		}
		else{
			mRaceController.GetObstacleMessage(GameObstacleType.AiPlayer);
		}
	}
	
	private IEnumerator CollideWithPlayer()
	{
		IsCollide = true;
		// Speed drops to 0.5, and FixedUpdate leaves it there until IsCollide clears.
		mAiMoveSpeed = 0.5f;
		yield return new WaitForSeconds(0.5f);
		IsCollide = false;
	}
	
	
}
