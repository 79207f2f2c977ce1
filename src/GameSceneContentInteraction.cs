using UnityEngine;
using System;
using System.Collections;

/// <summary>
/// Game scene content interaction abstract class.
/// </summary>
public abstract class GameSceneContentInteraction : MonoBehaviour
{
	#region Game object editor properties

	// How to trigger this interaction
	public GameSceneInteractTriggerType triggerType = GameSceneInteractTriggerType.InArea;

	public Transform targetTrans;
	public Transform targetChildTrans;

	// The target relative position to the trigger area
	// Only works when triggerType is Location
	public Vector3 triggerRelativePosition = Vector3.zero;
	
	// The action trigger area collider 
	public GameSceneContentInteractionArea triggerArea;
	
	#endregion

	#region Private data member

	private bool mIsInTriggerArea;
	
	private bool mIsProcessing;
	private bool mWasTriggerLocationReached;
	
	protected bool mWantInterrputed;

	protected bool mIsInterrupted;
	
	public Action<GameSceneContentInteraction, bool> onInteractionFinished;

	#endregion

	#region Properties

	public bool IsTriggerLocationReached
	{
		get{
			if((triggerType & GameSceneInteractTriggerType.InArea) == GameSceneInteractTriggerType.InArea)
			{
				return mIsInTriggerArea;
			}
			else
			{
				return targetTrans.position == triggerArea.transform.TransformPoint(triggerRelativePosition);
			}
		}
	}
	
	public virtual Vector3 TargetTriggerPosition
	{
		get{
			// The position this content marked to trigger action
			if((triggerType & GameSceneInteractTriggerType.ReachLocation) == GameSceneInteractTriggerType.ReachLocation)
			{
				return triggerArea.transform.TransformPoint(triggerRelativePosition);
			}
			else
			{
				return triggerArea.transform.position;
			}
		}
	}

	#endregion

	#region Public method

	public void TriggerInteraction()
	{
		StartCoroutine(LaunchInteraction());
	}

	public void InterruptInteraction()
	{
		if(mIsProcessing && !mWantInterrputed && !mIsInterrupted)
		{
			mWantInterrputed = true;
		}
	}
	#endregion

	#region Abstract Method
	
	protected abstract IEnumerator ProcessInteraction();
	#endregion

	#region Virtual Method
	
	// Starts the interaction when its trigger location becomes reached (the pony enters the area or arrives at the location).
	void Update()
	{
		bool tIsReached = IsTriggerLocationReached;
		if(tIsReached && !mWasTriggerLocationReached && !mIsProcessing)
		{
			TriggerInteraction();
		}
		mWasTriggerLocationReached = tIsReached;
	}
	
	private IEnumerator LaunchInteraction()
	{
		mIsInterrupted = false;		
		mIsProcessing = true;		
		yield return StartCoroutine(ProcessInteraction());		
		mIsProcessing = false;
		
		if(onInteractionFinished != null)
		{
			onInteractionFinished(this, mIsInterrupted);
		}
	}
	
	public virtual void OnTriggerAreaEnter()
	{
		mIsInTriggerArea = true;
	}
	
	public virtual void OnTriggerAreaExit()
	{
		mIsInTriggerArea = false;
	}
	
	public virtual void CleanRes()
	{
		
	}
	#endregion
}
