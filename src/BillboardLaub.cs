/*
 * Turns this object to face the main camera around the vertical axis only, and hides its renderer
 * while it is behind the camera.
 */
using UnityEngine;

public class BillboardLaub : MonoBehaviour 
{
    private Transform mainCamTransform;
    private Transform cachedTransform;

    private void Start()
    {
        mainCamTransform = Camera.main.transform;
        cachedTransform = transform;
    }

    private void Update()
    {
        Vector3 pos = mainCamTransform.InverseTransformPoint(cachedTransform.position);
		
        // pos is in camera space, so z >= 0 means the object is in front of or level with the
        // camera.
        if (pos.z >= 0f)
        {
            Vector3 dir = mainCamTransform.position - cachedTransform.position;
            // Zeroing x and z keeps only the height difference, so the look target is the camera's
            // position brought level with the object. For example, an object at (0,0,0) and a
            // camera at (3,5,4) give dir (0,5,0) and target (3,0,4).
            dir.x = dir.z = 0f;
            cachedTransform.LookAt(mainCamTransform.position - dir);
            GetComponent<Renderer>().enabled = true;
        }
        else
        {
            GetComponent<Renderer>().enabled = false;
        }
    }   
}
