/*
 * Spins the object about the world up axis every frame while iTween shrinks it to zero scale over
 * showTimes seconds, then destroys it.
 */
using UnityEngine;
using System.Collections;

public class GameScaleEffect : MonoBehaviour {
	public float speed = 270.0f;
	public float showTimes = 1.0f;
	
	// Use this for initialization
	void Start ()
	{
		StartCoroutine(AutoDisappear());
	}
	
	// Update is called once per frame
	void Update ()
	{
		transform.Rotate (Vector3.up, Time.deltaTime * speed, Space.World);
	}
	
	private IEnumerator AutoDisappear()
	{
		iTween.ScaleTo(gameObject, iTween.Hash("scale", Vector3.zero, "time", showTimes, "easetype", iTween.EaseType.easeOutCubic));

		// Waiting the same showTimes as the tween lets the shrink finish before the object is
		// destroyed.
		yield return new WaitForSeconds (showTimes);
		Destroy(gameObject);
	}
}
