using UnityEngine;
using System.Collections;

/// <summary>
/// The race speed lines: scrolls its renderer's texture offset at the set speed while started,
/// in the colour chosen from useColors (0 = sprint, 1 = max speed).
/// </summary>
public class GameRaceSpeedLineController : MonoBehaviour
{
	public Color[] useColors = new Color[] { Color.white, Color.yellow };
	public float uvChangeSpeed = 1f;

	private bool mShouldChangeUV = false;

	public void StartOrStopUvChange(bool pStart)
	{
		mShouldChangeUV = pStart;
	}

	public void SetUvChangeSpeed(float pSpeed)
	{
		uvChangeSpeed = pSpeed;
	}

	public void SetCurUseColor(int pIndex)
	{
		GetComponent<Renderer>().material.color = useColors[pIndex];
	}

	void Update()
	{
		if (!mShouldChangeUV)
		{
			return;
		}
		Renderer tRenderer = GetComponent<Renderer>();
		Vector2 tTextureOffset = tRenderer.material.mainTextureOffset;
		float tOffsetY = tTextureOffset.y - Time.deltaTime * uvChangeSpeed;
		if (tOffsetY < 0)
		{
			tOffsetY += 1;
		}
		tRenderer.material.mainTextureOffset = new Vector2(tTextureOffset.x, tOffsetY);
	}
}
