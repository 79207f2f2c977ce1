/*
 * Scrolls the renderer's main texture horizontally for a time window. A coroutine started in Start
 * waits delayTime seconds, enables scrolling for playTime seconds, then disables it. While
 * scrolling is enabled, Update shifts the offset each frame.
 */
using UnityEngine;
using System.Collections;

public class GameUVAnimationEffect : MonoBehaviour {

	public float delayTime = 0;
	private bool mShouldChangeUV = false;
	public float uvChangeSpeed = 1;
	public float playTime = 1;

	// Use this for initialization
	void Start () {
		StartCoroutine (StartChangeUV ());
	}
	
	// Update is called once per frame
	void Update () {
		if (mShouldChangeUV) {
			UpdateUvEffect ();
		}
	}
	
	private IEnumerator StartChangeUV()
	{
		if (delayTime > 0) {
			yield return new WaitForSeconds (delayTime);
		}
		
		mShouldChangeUV = true;
		
		if (playTime > 0) {
			yield return new WaitForSeconds (playTime);
		}
		
		mShouldChangeUV = false;
	}
	
	private void UpdateUvEffect()
	{
		Vector2 textureOffset = GetComponent<Renderer> ().material.mainTextureOffset;
		float originTextureOffsetX = textureOffset.x;
		float newTextureOffsetX = originTextureOffsetX - Time.deltaTime * uvChangeSpeed;
		if (newTextureOffsetX < 0) {
			// Wraps below 0 back to 1; for example, 0.02 minus 0.05 becomes 1 rather than -0.03.
			newTextureOffsetX = 1;
		}
		textureOffset.x = newTextureOffsetX;
		GetComponent<Renderer> ().material.mainTextureOffset = textureOffset;
	}

}
