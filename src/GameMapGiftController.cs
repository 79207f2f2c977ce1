/*
 * Shows the map gift only while gifts remain. With none left, the object is deactivated at Start;
 * otherwise a coroutine plays its Animation at random 2 to 4 second intervals whenever
 * NeedPlayAnimation is set by another script.
 */
using UnityEngine;
using System.Collections;

/************************************************************
 * 地图允许Gift显示逻辑
 * 
 * 文件说明：有剩余礼物时显示地图上的礼物并定时播放动画
 ***********************************************************/

public class GameMapGiftController : MonoBehaviour {
	
	//++控制动画结束的bool值
	private bool mActiveAnimation = false;

	private void Start () {
		
		int hLeftCount = GameData.SharedData.FeedRemainingCount (GameFeedCategory.Gift);
		if (hLeftCount <= 0)
		{
		gameObject.SetActive (false);
		return;
		}

		mActiveAnimation = true;
		StartCoroutine (PlayAnimation ());
	}
	
	public bool NeedPlayAnimation{get ; set;}

	private IEnumerator PlayAnimation()
	{
		float hNextPlayTime = 0;

			while(mActiveAnimation)
			{
				if(NeedPlayAnimation && hNextPlayTime < Time.time)
				{
					// A new delay is drawn after each play. For example, a play at 10 s with a
					// draw of 3.2 allows the next play at 13.2 s or later.
					hNextPlayTime = Time.time + Random.Range(2f, 4f);
					GetComponent<Animation>().Play ();
				}

				yield return new WaitForEndOfFrame ();

			}


	}
}
