/*
 * Plays a random clip from mTargetAnimNames and picks the next only after the current clip's
 * length has passed, so clips run back to back.
 */
using UnityEngine;

public class GameSimpleAnimPlayer : MonoBehaviour 
{
	//++当前的动画名字
	public string[] mTargetAnimNames;
	//++记录动画播放的时间限制
	private float mNextPlayTime;
	
	void Start () {
	
	}
	
	/// <summary>
	/// mNextPlayTime starts at 0, so a clip starts on the first frame. The name list must be
	/// non-empty, and each name must be a clip on the Animation.
	/// </summary>
	void Update () 
	{
		//--修改当前的时长
		if(mNextPlayTime < Time.time)
		{
			//--随机一个动画播放
			int hRandom = Random.Range(0 , mTargetAnimNames.Length );
			//--获取animation动画播放的时长
			float hDuratin = gameObject.GetComponent<Animation>().GetClip(mTargetAnimNames[hRandom]).length;
			//--播放动画
			gameObject.GetComponent<Animation>().Play(mTargetAnimNames[hRandom]);
			
			//--设置下次播放的时长
			mNextPlayTime = Time.time + hDuratin;
		}
	}
}
