// Framework: shared helpers (adding prefab children, screen-to-world picking, UV fitting, asset cleaning) and global settings.
using System;
using System.Collections;
using UnityEngine;

namespace TallenorCommon.GlobalCommon
{
    public class TallenorGlobalDefs
    {
        public const string ResourceName_TextureWhite = "common_texture_white";

        private static bool mSettingsMusicIsOn = true;
        private static TallenorGlobalHelper mShareGlobalHelper;

        public static bool Settings_MusicIsOn
        {
            get { return mSettingsMusicIsOn; }
            set { mSettingsMusicIsOn = value; }
        }

        // A MonoBehaviour that lives across levels, to run coroutines for objects that are not scripts.
        public static MonoBehaviour ShareGlobalHelper
        {
            get
            {
                if (mShareGlobalHelper == null)
                {
                    GameObject tObject = new GameObject("TallenorGlobalHelper");
                    UnityEngine.Object.DontDestroyOnLoad(tObject);
                    mShareGlobalHelper = tObject.AddComponent<TallenorGlobalHelper>();
                }
                return mShareGlobalHelper;
            }
        }

        public static GameObject AddChild(GameObject pParent, GameObject prefab)
        {
            return AddChild(pParent, null, prefab);
        }

        // An instance of the prefab under the parent, keeping the prefab's local placement and taking the parent's layer; null without a prefab.
        public static GameObject AddChild(GameObject pParent, string pName = null, GameObject prefab = null)
        {
            if (prefab == null)
            {
                return null;
            }

            GameObject tChild = UnityEngine.Object.Instantiate(prefab);
            if (pName != null)
            {
                tChild.name = pName;
            }
            if (pParent != null)
            {
                tChild.transform.SetParent(pParent.transform, false);
                tChild.layer = pParent.layer;
            }
            return tChild;
        }

        public static IEnumerator CleanUnusedAssets()
        {
            yield return Resources.UnloadUnusedAssets();
            GC.Collect();
        }

        // Sets the uvRect so the texture fills the widget at its own aspect ratio, cropped at the centre;
        // with pKeepWholeTexture the widget's height follows the texture instead and nothing is cropped.
        public static void NormalizeUITextureUVRect(UITexture pUITexture, bool pKeepWholeTexture)
        {
            Texture tTexture = pUITexture.mainTexture;
            if (tTexture == null || tTexture.width <= 0 || tTexture.height <= 0 || pUITexture.width <= 0 || pUITexture.height <= 0)
            {
                return;
            }

            float tRatio = ((float)pUITexture.width / pUITexture.height) / ((float)tTexture.width / tTexture.height);
            if (pKeepWholeTexture)
            {
                pUITexture.height = Mathf.RoundToInt(pUITexture.height * tRatio);
                pUITexture.uvRect = new Rect(0f, 0f, 1f, 1f);
            }
            else if (tRatio < 1f)
            {
                pUITexture.uvRect = new Rect((1f - tRatio) / 2f, 0f, tRatio, 1f);
            }
            else
            {
                pUITexture.uvRect = new Rect(0f, (1f - 1f / tRatio) / 2f, 1f, 1f / tRatio);
            }
        }

        public static T FindInParents<T>(GameObject pObject) where T : Component
        {
            for (Transform tTrans = pObject != null ? pObject.transform : null; tTrans != null; tTrans = tTrans.parent)
            {
                T tComponent = tTrans.GetComponent<T>();
                if (tComponent != null)
                {
                    return tComponent;
                }
            }
            return null;
        }

        // The world point under a screen point on the plane z = pWorldZ.
        public static Vector3 GetWorldPos(Camera pCamera, Vector3 pScreenPos, float pWorldZ)
        {
            return RayPointAtZ(pCamera.ScreenPointToRay(pScreenPos), pWorldZ);
        }

        public static Vector3 GetWorldPosFromViewport(Camera pCamera, Vector3 pViewportPos, float pWorldZ)
        {
            return RayPointAtZ(pCamera.ViewportPointToRay(pViewportPos), pWorldZ);
        }

        private static Vector3 RayPointAtZ(Ray pRay, float pWorldZ)
        {
            if (Mathf.Approximately(pRay.direction.z, 0f))
            {
                return new Vector3(pRay.origin.x, pRay.origin.y, pWorldZ);
            }
            return pRay.origin + pRay.direction * ((pWorldZ - pRay.origin.z) / pRay.direction.z);
        }

        public static GameObject PickObject(Camera pCamera, Vector2 pScreenPos, int pLayerMask)
        {
            RaycastHit tHit;
            if (Physics.Raycast(pCamera.ScreenPointToRay(pScreenPos), out tHit, pCamera.farClipPlane, pLayerMask))
            {
                return tHit.collider.gameObject;
            }
            return null;
        }

        // The same angle in (-180, 180].
        public static float WrapAngle(float pAngle)
        {
            pAngle %= 360f;
            if (pAngle > 180f)
            {
                pAngle -= 360f;
            }
            else if (pAngle <= -180f)
            {
                pAngle += 360f;
            }
            return pAngle;
        }
    }
}
