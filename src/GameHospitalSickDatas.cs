/*
 * Marks a scene object as a target of one GameHospitalSickType; the tool controllers read
 * mSickType after their raycasts hit it. In Start it can place itself so that a fixed main-camera
 * world point appears at the same screen spot under its parent UI camera. It can also pick a
 * random sprite for its first UISprite according to hospitalType.
 */
using UnityEngine;

/// <summary>
/// Game hospital sick datas.
/// </summary>
public class GameHospitalSickDatas : MonoBehaviour {
	public GameHospitalSickType mSickType;
	// is need init position
	public bool isNeedInitPosition = false;
	/// <summary>
	/// World point seen through the main camera; ResetTransPosition uses it to place this object.
	/// </summary>
	public Vector3 mWoldPointVec = new Vector3(0, 0, 0);
	// is need reset child sprite
	public bool isNeedRandomChildSprite = false;
	public HospitalRandomType hospitalType;
	/// <summary>
	/// Stores the index chosen by the Thorn and Wound cases; the Blot and WoundPlast cases keep
	/// their index local.
	/// </summary>
	public int mThornIndex = 0;
	public GameObject targetUISpriteObj;
	public UISprite targetEffectSprite
	{
		get;
		set;
	}
	public ParticleSystem targetEffectParticle;

	private void Start ()
	{
		if (targetUISpriteObj != null)
		{
			// targetEffectSprite stays null when no targetUISpriteObj is assigned.
			targetEffectSprite = targetUISpriteObj.GetComponent<UISprite>();
		}
		if (isNeedInitPosition)
		{
			ResetTransPosition();
		}
		if (isNeedRandomChildSprite)
		{
			ResetChildSprite();
		}
	}

	/// <summary>
	/// Resets the trans position.
	/// </summary>
	private void ResetTransPosition ()
	{
		// Projects the point to screen pixels, drops the depth, unprojects it through the parent
		// UI camera, and zeroes z again. Example: a screen point (400,300,z) lands at the UI world
		// point under (400,300) with z 0.
		Vector3 tempScreenPos = Camera.main.WorldToScreenPoint(mWoldPointVec);
		tempScreenPos = new Vector3(tempScreenPos.x, tempScreenPos.y, 0f);
		Camera uiCamera = transform.GetComponentInParent<Camera>();
		tempScreenPos = uiCamera.ScreenToWorldPoint(tempScreenPos);
		tempScreenPos = new Vector3(tempScreenPos.x, tempScreenPos.y, 0f);
		transform.position = tempScreenPos;
	}

	/// <summary>
	/// Resets the state of the child.
	/// </summary>
	private void ResetChildSprite ()
	{
		string[] spriteStrArray;
		int pRandomIndex = 0;
		switch (hospitalType)
		{
		case HospitalRandomType.ThronType:
			spriteStrArray = new string[]{ "Hospital_Thorn_2", "Hospital_Thorn_1" };
			// The integer Random.Range excludes its upper bound, so this yields 0 or 1.
			mThornIndex = Random.Range(0, spriteStrArray.Length);
			// GetComponentInChildren also checks this object itself before its children.
			UISprite pChildSprite0 = gameObject.GetComponentInChildren<UISprite>();
			pChildSprite0.spriteName = spriteStrArray[mThornIndex];
			pChildSprite0.MakePixelPerfect();
			// The x offset is 9 × index + 6, so index 0 sits at 6 and index 1 at 15.
			pChildSprite0.transform.localPosition = new Vector3(9 * mThornIndex + 6, 0f, 0f);
			break;
		case HospitalRandomType.BlotType:
			spriteStrArray = new string[3];
			for (int i = 0; i < 3; i++)
			{
				// Builds names with suffixes 1 to 3; the WoundPlast case below uses suffixes 0 to
				// 6.
				spriteStrArray[i] = "Hospital_Blot_" + (i + 1).ToString();
			}
			pRandomIndex = Random.Range(0, spriteStrArray.Length);
			UISprite pChildSprite1 = gameObject.GetComponentInChildren<UISprite>();
			pChildSprite1.spriteName = spriteStrArray[pRandomIndex];
			pChildSprite1.MakePixelPerfect();
			break;
		case HospitalRandomType.WoundPlastType:
			spriteStrArray = new string[7];
			for (int i = 0; i < 7; i++)
			{
				spriteStrArray[i] = "Hospital_woundplast_" + i.ToString();
			}
			pRandomIndex = Random.Range(0, spriteStrArray.Length);
			UISprite pChildSprite2 = gameObject.GetComponentInChildren<UISprite>();
			pChildSprite2.spriteName = spriteStrArray[pRandomIndex];
			pChildSprite2.MakePixelPerfect();
			break;
		case HospitalRandomType.WoundType:
			spriteStrArray = new string[]{"Hospital_hurt_0", "Hospital_hurt_1"};
			mThornIndex = Random.Range(0, spriteStrArray.Length);
			UISprite pChildSprite3 = gameObject.GetComponentInChildren<UISprite>();
			pChildSprite3.spriteName = spriteStrArray[mThornIndex];
			pChildSprite3.MakePixelPerfect();
			break;
		default:
			break;
		}
	}
}
