/*
 * Marks its object with a ShowerColliderType value that is set in the inspector.
 */
using UnityEngine;

public class GameShowerColliderData : MonoBehaviour {

    /// <summary>
    /// 美容工具类型
    /// </summary>
    public ShowerColliderType selfShowerColliderType;
	// Use this for initialization
	void Start () {
	
	}
}
