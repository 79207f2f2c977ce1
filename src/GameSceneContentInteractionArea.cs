/*
 * Forwards Unity trigger events on this collider to its content interaction; enter and exit pass
 * through only when the colliding transform is the interaction's targetTrans, so other colliders
 * never change its in-area flag.
 */
using UnityEngine;

public class GameSceneContentInteractionArea : MonoBehaviour
{
	#region Game object editor properties

	// The scene content to interact
	public GameSceneContentInteraction contentInteraction;
	
	#endregion

	#region Internal methods

	void OnTriggerEnter(Collider pCollider)
	{
		if(contentInteraction == null)
		{
			return;
		}
		
		if(pCollider.transform != contentInteraction.targetTrans)
		{
			return;
		}
		
		contentInteraction.OnTriggerAreaEnter();
	}
	
	void OnTriggerExit(Collider pCollider)
	{
		if(contentInteraction == null)
		{
			return;
		}
		
		if(pCollider.transform != contentInteraction.targetTrans)
		{
			return;
		}
		
		contentInteraction.OnTriggerAreaExit();
	}

	#endregion
}
