/*
 * Shows gesture hint icons. Inspector types are paired by index with icon transforms, the
 * requested types are switched on, and the visible icons slide into a left-to-right row. Hiding
 * one icon closes the gap by re-laying out the rest.
 */
using UnityEngine;
using System.Collections;
using TallenorCommon.SceneManagement;
using System.Collections.Generic;

public class GameGesturePanel : MonoBehaviour 
{
	public TallenorGestureType[]					gestureTypes;
	public Transform[]							gestureIconTranses;
	public float								gestureIconSpacing = 110f;

	private Dictionary<TallenorGestureType, Transform>	mGestureIconMaps;

	/// <summary>
	/// Every icon is hidden first, so a null or empty array leaves none shown and skips the layout.
	/// </summary>
	public void ResetShowedGestureTypes(TallenorGestureType[] pGestureTypes)
	{
		foreach (Transform icon in gestureIconTranses)
		{
			icon.gameObject.SetActive(false);
		}

		if (pGestureTypes == null || pGestureTypes.Length <= 0)
		{
			return;
		}

		foreach (TallenorGestureType type in pGestureTypes)
		{
			if (GestureIconMaps.ContainsKey(type))
			{
				GestureIconMaps[type].gameObject.SetActive(true);
			}
		}
		
		ResetGestureIconPositions();
	}

	public void HideGestureIcon(TallenorGestureType pGestureType)
	{
		if (!GestureIconMaps.ContainsKey(pGestureType)) return;
		if (!GestureIconMaps[pGestureType].gameObject.activeInHierarchy) return;

		GestureIconMaps[pGestureType].gameObject.SetActive(false);

		ResetGestureIconPositions();
	}

	private Dictionary<TallenorGestureType, Transform> GestureIconMaps
	{
		get 
		{
			if (mGestureIconMaps == null)
			{
				// Pairs entries only up to the shorter array, so extra entries in either array
				// never get an icon.
				int	length = gestureTypes.Length <= gestureIconTranses.Length ? gestureTypes.Length : gestureIconTranses.Length;
				mGestureIconMaps = new Dictionary<TallenorGestureType, Transform>(length);

				for (int i = 0; i < length; i++)
				{
					mGestureIconMaps.Add(gestureTypes[i], gestureIconTranses[i]);
				}
			}

			return mGestureIconMaps;
		}
	}

	private void ResetGestureIconPositions()
	{
		Vector3	pos = Vector3.zero;
		
		// Row order follows gestureIconTranses, not the requested order; for example two visible
		// icons with a spacing of 110 end at x 0 and x 110.
		foreach (Transform icon in gestureIconTranses)
		{
			if (!icon.gameObject.activeInHierarchy) continue;

			StartCoroutine(MoveGestureIcon(icon, pos));

			pos.x += gestureIconSpacing;
		}
	}

	private IEnumerator MoveGestureIcon(Transform pGestureIconTrans, Vector3 pPos)
	{
		float duration = 1f;
		float time = 0f;

		// Each frame lerps from the current position with a growing fraction, so the icon eases in
		// and is placed exactly on the target after at most 1 second.
		while (time < duration && pGestureIconTrans.localPosition != pPos)
		{
			yield return new WaitForEndOfFrame();
			time += Time.deltaTime;
			pGestureIconTrans.localPosition = Vector3.Lerp(pGestureIconTrans.localPosition, pPos, time / duration);
		}

		pGestureIconTrans.localPosition = pPos;
	}
}
