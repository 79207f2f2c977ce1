/*
 * Plays a one-shot burst when the object starts: two wind transforms grow or shrink from a start
 * scale to an end scale while fading out, and two light transforms spin by a fixed Euler amount
 * while fading out. Start launches both as separate coroutines so they run side by side, each with
 * its own inspector-set duration.
 */
using UnityEngine;
using System.Collections;

public class GameFeedFullStrengthEffect : MonoBehaviour 
{
	#region Game object editor properties

	public Transform wind01;
	public float wind01FromScale;
	public float wind01ToScale;

	public Transform wind02;
	public float wind02FromScale;
	public float wind02ToScale;
	public float windTweenerTime;

	public Transform light01;
	public Vector3 light01AddEluerAngles;

	public Transform light02;
	public Vector3 light02AddEluerAngles;

	public float lightTweenerTime;

	#endregion

	#region Unity 3d methods

	// Use this for initialization
	void Start () 
	{
		StartCoroutine(PlayWindEffect());
		StartCoroutine(PlayLightEffect());
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	#endregion

	#region Private methods

	private IEnumerator PlayWindEffect()
	{
		// Setting the scale first makes each run begin at wind01FromScale whatever the prefab's
		// own scale is; the factor is uniform, so 0.5 gives (0.5, 0.5, 0.5).
		wind01.localScale = Vector3.one * wind01FromScale;
		iTween.ScaleTo(wind01.gameObject, Vector3.one * wind01ToScale, windTweenerTime);
		iTween.FadeTo(wind01.gameObject, 0, windTweenerTime);

		wind02.localScale = Vector3.one * wind02FromScale;
		iTween.ScaleTo(wind02.gameObject, Vector3.one * wind02ToScale, windTweenerTime);
		iTween.FadeTo(wind02.gameObject, 0, windTweenerTime);

		yield return new WaitForSeconds(windTweenerTime);
	}

	private IEnumerator PlayLightEffect()
	{
		// RotateAdd with a linear ease turns at a constant rate, adding the Euler amount on top of
		// the current rotation rather than rotating to a fixed angle.
		iTween.RotateAdd(light01.gameObject, iTween.Hash("amount", light01AddEluerAngles, "time", lightTweenerTime, "easetype", iTween.EaseType.linear));
		iTween.FadeTo(light01.gameObject, 0, lightTweenerTime);

		iTween.RotateAdd(light02.gameObject, iTween.Hash("amount", light02AddEluerAngles, "time", lightTweenerTime, "easetype", iTween.EaseType.linear));
		iTween.FadeTo(light02.gameObject, 0, lightTweenerTime);

		yield return new WaitForSeconds(lightTweenerTime);
	}
	#endregion
}
