using UnityEngine;
using System.Collections;

/// <summary>
/// Keeps the feed scene's camera looking at the pony (focus + offset); the camera's yaw stays
/// within the range that the scene sets.
/// </summary>
public class GameFeedCameraViewer : MonoBehaviour
{
	public Transform focusTrans = null;
	public Vector3 offset = Vector3.zero;

	private float mMinEulerAngleY = 0f;
	private float mMaxEulerAngleY = 360f;

	public void SetEulerAngleYRange(float pMin, float pMax)
	{
		mMinEulerAngleY = pMin;
		mMaxEulerAngleY = pMax;
	}

	void LateUpdate()
	{
		if (focusTrans == null)
		{
			return;
		}
		transform.LookAt(focusTrans.position + offset);
		Vector3 tAngles = transform.eulerAngles;
		tAngles.y = Mathf.Clamp(tAngles.y, mMinEulerAngleY, mMaxEulerAngleY);
		transform.eulerAngles = tAngles;
	}
}
