/*
 * Spawns copies of targetBubblePrefab at random points on the y=0 plane inside targetCreatArea,
 * parented to this object. Update emits one each time the scheduled time passes when creatOnAwake
 * is set, and on every W key press. Each copy gets a random move speed, scale and lifetime.
 */
using UnityEngine;

public class GameBubbleEmitController : MonoBehaviour {


	public GameObject targetBubblePrefab;//需要发射的gameObject
	/// <summary>
	/// Holds the absolute Time.time of the next timed emit, not an interval; starting at 0 makes
	/// the first Update emit at once.
	/// </summary>
	private float mNextEmitTime=0;//每次发射的间隔，随机数
	private float mLifeTime;//target的生命周期
	private float targetScale;
	/// <summary>
	/// 指定一个范围
    /// x最小x
    /// y最大x
    /// z最小z
    /// w最大z
    /// x，y代表left和right
	/// z，w代表bottom和top
	/// </summary>
	public Vector4 targetCreatArea;

	/// <summary>
	/// 是否创建对象 awake
	/// </summary>
	public bool creatOnAwake=true;
	public float minDuration=1;//最小间隔
	public float maxDuration=2;//最大间隔

	public float minLifeTime=5;//最小的生命周期
	public float maxLifeTime=8;//最大的生命周期

	public float minTargetScale=0.1f;//最小的target尺寸
	public float maxTargetScale=0.3f;//最大的target尺寸

	public float minTargetMoveSpeed=0.3f;//最小的target的移动速度
	public float maxTargetMoveSpeed=0.8f;//最大的target的移动速度
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {

		if (creatOnAwake) 
		{
			if (mNextEmitTime < Time.time) 
			{
				// Example: with min 1 and max 2 at Time.time 10, the next emit falls between 11
				// and 12 seconds.
				mNextEmitTime = Random.Range (minDuration, maxDuration)+Time.time;
				EmitBubble ();
			}
		} 
		if(Input.GetKeyDown(KeyCode.W))
		{
			EmitBubble();
		}
	}

	void EmitBubble()
	{
		//在一个指定为2d区域，创建需要的game Object
		float left = Random.Range (targetCreatArea.x, targetCreatArea.y);
		float forward=Random.Range(targetCreatArea.z,targetCreatArea.w);

		Vector3 bubblePos = new Vector3 (left,0,forward);
		var bubbleObj=Instantiate(targetBubblePrefab,bubblePos,Quaternion.identity) as GameObject;
		bubbleObj.transform.parent=this.transform;


		//设定目标并移动的速度，这里只用了 GameObjectLookAtMainCamera
		GameObjectLookAtMainCamera moveCamera=bubbleObj.GetComponent<GameObjectLookAtMainCamera>();
		moveCamera.mMoveSpeed=Random.Range(minTargetMoveSpeed,maxTargetMoveSpeed);

		//size
		targetScale=Random.Range(minTargetScale,maxTargetScale);
		bubbleObj.transform.localScale=Vector3.one*targetScale;

		//生命周期，消失时间
		mLifeTime=Random.Range(minLifeTime,maxLifeTime);
		// A delayed destroy removes the bubble later, so no list of live bubbles is kept.
		Destroy(bubbleObj,mLifeTime);

	}

}
