using UnityEngine;

public class RotateTransform : MonoBehaviour {

	public Vector3 rotateAxis;
	public float rotateSpeed = 60f;
	public Space targetSpace = Space.Self;
	
	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		transform.Rotate(rotateAxis * Time.deltaTime * rotateSpeed, targetSpace);
	}
}
