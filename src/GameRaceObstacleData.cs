using UnityEngine;
using System.Collections;

/// <summary>
/// A race coin: spins round its Y axis, each coin of a group starting at its own angle.
/// </summary>
public class GameRaceObstacleData : MonoBehaviour
{
	public float rotateSpeed = 180f;
	public float startAngleStep = 30f;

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
}
