using UnityEngine;

public class PerfumeTest : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {

		if (Input.GetMouseButton(0))
		{
			GetComponent<ParticleSystem>().Play();
		}
	
	}

}
