/*
 * Inspector data for an indoor item (target scene, move position, open and close clip names) plus
 * an opening flag cleared at Start.
 */
using UnityEngine;
using TallenorCommon.GlobalCommon;

public class GameIndoorSceneItemData : MonoBehaviour 
{
	public GameSceneId		sceneId;
	
	public Vector3			moveTargetPosition;

	public string			animOpenName;
	public string			animCloseName;

	void Start () 
	{
		IsOpening = false;
	}
	
	void Update () 
	{
	
	}

	public bool IsOpening
	{
		get;
		set;
	}
}
