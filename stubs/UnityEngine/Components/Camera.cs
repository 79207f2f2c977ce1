// Stand-in for Unity's Camera: holds its settings and does the perspective/orthographic screen, viewport and world maths from its transform and Screen size; renders nothing.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        public bool orthographic { get; set; }
        public float orthographicSize { get; set; } = 5f;
        public float nearClipPlane { get; set; } = 0.3f;
        public float farClipPlane { get; set; } = 1000f;
        public int cullingMask { get; set; } = -1;
        public float depth { get; set; }

        // The first enabled camera tagged MainCamera, else the first enabled camera.
        public static Camera main
        {
            get
            {
                Camera[] tCameras = allCameras;
                foreach (Camera tCamera in tCameras)
                {
                    if (tCamera.gameObject.tag == "MainCamera")
                    {
                        return tCamera;
                    }
                }
                // With no enabled camera tagged MainCamera, this stub returns the first enabled
                // camera, unlike Unity, which returns null.
                return tCameras.Length > 0 ? tCameras[0] : null;
            }
        }

        public static Camera[] allCameras
        {
            get
            {
                List<Camera> tCameras = new List<Camera>();
                foreach (Camera tCamera in FindObjectsOfType<Camera>())
                {
                    if (tCamera.enabled && tCamera.gameObject.activeInHierarchy)
                    {
                        tCameras.Add(tCamera);
                    }
                }
                return tCameras.ToArray();
            }
        }

        public Vector3 WorldToScreenPoint(Vector3 pPosition)
        {
            Vector3 tViewport = WorldToViewportPoint(pPosition);
            // Scales by the whole Screen here, while Unity scales by the camera's own pixel rect.
            return new Vector3(tViewport.x * Screen.width, tViewport.y * Screen.height, tViewport.z);
        }

        public Vector3 ScreenToWorldPoint(Vector3 pPosition)
        {
            return ViewportToWorldPoint(new Vector3(pPosition.x / Screen.width, pPosition.y / Screen.height, pPosition.z));
        }

        public Ray ScreenPointToRay(Vector3 pPosition)
        {
            return ViewportPointToRay(new Vector3(pPosition.x / Screen.width, pPosition.y / Screen.height, 0f));
        }

        // x and y run 0..1 across the screen from the bottom left; z is the distance along the camera's forward axis.
        public Vector3 WorldToViewportPoint(Vector3 pPosition)
        {
            Vector3 tRight, tUp, tForward;
            GetAxes(out tRight, out tUp, out tForward);
            Vector3 tOffset = pPosition - transform.position;
            float tDepth = Vector3.Dot(tOffset, tForward);
            float tHalfHeight = HalfHeightAt(tDepth);
            return new Vector3(
                0.5f + Vector3.Dot(tOffset, tRight) / (tHalfHeight * Aspect) * 0.5f,
                0.5f + Vector3.Dot(tOffset, tUp) / tHalfHeight * 0.5f,
                tDepth);
        }

        public Vector3 ViewportToWorldPoint(Vector3 pPosition)
        {
            Vector3 tRight, tUp, tForward;
            GetAxes(out tRight, out tUp, out tForward);
            float tHalfHeight = HalfHeightAt(pPosition.z);
            return transform.position
                + tRight * ((pPosition.x * 2f - 1f) * tHalfHeight * Aspect)
                + tUp * ((pPosition.y * 2f - 1f) * tHalfHeight)
                + tForward * pPosition.z;
        }

        // Starts on the near plane; points along the view line (orthographic: along forward).
        public Ray ViewportPointToRay(Vector3 pPosition)
        {
            Vector3 tOrigin = ViewportToWorldPoint(new Vector3(pPosition.x, pPosition.y, nearClipPlane));
            return new Ray(tOrigin, orthographic ? transform.forward : tOrigin - transform.position);
        }

        private float Aspect
        {
            get { return Screen.height > 0 ? (float)Screen.width / Screen.height : 1f; }
        }

        // Perspective cameras have Unity's default 60 degree field of view.
        private float HalfHeightAt(float pDepth)
        {
            // The field of view is fixed at 60 degrees here, while Unity's Camera reads it from
            // its fieldOfView property.
            return orthographic ? orthographicSize : pDepth * (float)System.Math.Tan(60.0 * System.Math.PI / 360.0);
        }

        private void GetAxes(out Vector3 pRight, out Vector3 pUp, out Vector3 pForward)
        {
            pForward = transform.forward;
            pUp = transform.up;
            pRight = transform.right;
        }
    }
}
