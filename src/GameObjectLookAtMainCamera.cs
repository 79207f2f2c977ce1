/*
 * Drifts an object upward at mMoveSpeed while turning it smoothly to face a camera, which is the
 * main camera when none is assigned. GetTapMessage spawns an explosion at the object's position,
 * removes it after one second, and hides the object.
 */
using UnityEngine;

public class GameObjectLookAtMainCamera : MonoBehaviour
{

    public Transform mCameraTrans;
    public float mLookAtSpeed = 20f;

    public GameObject selfExplosionPrefab;

    public float mMoveSpeed
    {
        get;
        set;
    }

    void Start()
    {
        if (mCameraTrans != null)
        {
            return;
        }

        mCameraTrans = Camera.main.transform;

    }

    void Update()
    {
        transform.Translate(Vector3.up * mMoveSpeed * Time.deltaTime);
        Vector3 vec = mCameraTrans.transform.position - transform.position;
        float sqrDistance = vec.sqrMagnitude;
        // Skips turning within 0.1 units of the camera, where the direction vector is too short to
        // give a usable look rotation.
        if (sqrDistance > 0.01f)
        {
            Quaternion destinationQuaternion =  Quaternion.LookRotation(vec);               
            // Clamp01 caps the blend at 1, so at speed 20 any frame of 0.05 s or longer snaps
            // straight to facing the camera.
            transform.rotation =
            Quaternion.Slerp(transform.rotation, destinationQuaternion,
                 Mathf.Clamp01(mLookAtSpeed * Time.deltaTime));
        }
    }

    public void GetTapMessage()
    {
        GameObject newExplosion = Instantiate(selfExplosionPrefab, transform.position, Quaternion.identity) as GameObject;
        newExplosion.GetComponent<ParticleSystem>().Play();
        Destroy(newExplosion, 1f);
        gameObject.SetActive(false);
    }
}
