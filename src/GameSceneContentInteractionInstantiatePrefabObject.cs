/*
 * Spawns one randomly chosen prefab from Resources under the trigger area when the interaction
 * runs, and destroys it after objectDuration seconds. The coroutine ends as soon as the object is
 * spawned, so the interaction finishes without waiting out the object's lifetime.
 */
using UnityEngine;
using System;
using System.Collections;

using TallenorCommon.GlobalCommon;

public class GameSceneContentInteractionInstantiatePrefabObject : GameSceneContentInteraction
{
	#region Game object editor properties
	// The effect game object management
	public string[] objectResNames;

	public float objectDuration = 5;
	#endregion

	#region Abstract Method
	
	protected override IEnumerator ProcessInteraction()
	{
		if(objectResNames == null || objectResNames.Length <= 0)
		{
			yield break;
		}

		// The int overload of Random.Range excludes the upper bound, so three names give an index
		// of 0, 1 or 2.
		string resName = objectResNames[UnityEngine.Random.Range(0, objectResNames.Length)];

		GameObject obj = Instantiate(Resources.Load(resName, typeof(GameObject))) as GameObject;

		if(obj != null)
		{
			Transform objectTrans = obj.transform;
			
			// The local pose is saved before reparenting, because assigning parent keeps the world
			// pose and rewrites the local values; restoring it places the object relative to the
			// trigger area.
			Vector3 pos = objectTrans.localPosition;
			Quaternion rotation = objectTrans.localRotation;
			Vector3 scale = objectTrans.localScale;
			
			objectTrans.parent = triggerArea.transform;
			
			objectTrans.localPosition = pos;
			objectTrans.localRotation = rotation;
			objectTrans.localScale = scale;

			Destroy(obj, objectDuration);
		}
	}
	#endregion
}
