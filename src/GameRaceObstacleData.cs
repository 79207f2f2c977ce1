using UnityEngine;
using System.Collections;

/// <summary>
/// A race track object: a coin spins round its Y axis, each coin of a group starting at its own angle.
/// When the pony (or, for a coin, the magnet's collider) runs into it, it reports its obstacle type
/// (GameSceneContentInteractionDatas.obstacleType), or its interactionType when it has one, to the race;
/// a rival's look-ahead collider (tag AIPlayerRoot) gets the same messages for that rival.
/// </summary>
public class GameRaceObstacleData : MonoBehaviour
{
	public float rotateSpeed = 180f;
	public float startAngleStep = 30f;
	public GameInteractionType interactionType = GameInteractionType.None;

	private bool mIsRotating = false;

	public void StartCoinAnimation(int pIndex)
	{
		transform.localEulerAngles = new Vector3(0f, pIndex * startAngleStep, 0f);
		mIsRotating = true;
	}

	void Update()
	{
		if (mIsRotating)
		{
			transform.Rotate(0f, rotateSpeed * Time.deltaTime, 0f);
		}
	}

	void OnTriggerEnter(Collider pCollider)
	{
		GameSceneContentInteractionDatas tDatas = GetComponent<GameSceneContentInteractionDatas>();
		GameObstacleType tType = (tDatas != null) ? tDatas.obstacleType : GameObstacleType.None;
		if (pCollider.tag == "AIPlayerRoot")
		{
			GameAIPlayerController tAIController = pCollider.GetComponentInChildren<GameAIPlayerController>();
			tAIController.GetObstacleMessage(tType);
			tAIController.GetInteractionMessage(interactionType);
			return;
		}
		if (pCollider.tag != "Player" && !(tType == GameObstacleType.Coin && pCollider.tag == "MagnetCollider"))
		{
			return;
		}
		if (interactionType != GameInteractionType.None)
		{
			GameRaceSceneManager.SharedRaceController.GetInteractionMessage(interactionType);
			return;
		}
		GameRaceSceneManager.SharedRaceController.GetObstacleMessage(tType, gameObject);
		if (tType == GameObstacleType.Coin)
		{
			gameObject.SetActive(false);
		}
	}
}
