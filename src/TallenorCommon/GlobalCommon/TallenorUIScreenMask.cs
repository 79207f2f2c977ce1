// Framework: the full-screen mask over the game; it fades its colour (shown on the NGUI widget on its object) and blocks touches with its collider.
using System.Collections;
using UnityEngine;

namespace TallenorCommon.GlobalCommon
{
    public class TallenorUIScreenMask : MonoBehaviour
    {
        private Color mMaskColor = Color.clear;

        void Awake()
        {
            UIWidget tWidget = GetComponent<UIWidget>();
            if (tWidget != null)
            {
                mMaskColor = tWidget.color;
            }
        }

        public Color MaskColor
        {
            get { return mMaskColor; }
            set
            {
                mMaskColor = value;
                UIWidget tWidget = GetComponent<UIWidget>();
                if (tWidget != null)
                {
                    tWidget.color = value;
                }
            }
        }

        public bool ColliderEnabled
        {
            get
            {
                Collider tCollider = GetComponent<Collider>();
                return tCollider != null && tCollider.enabled;
            }
            set
            {
                Collider tCollider = GetComponent<Collider>();
                if (tCollider != null)
                {
                    tCollider.enabled = value;
                }
            }
        }

        // Fades from the current colour to pToColor over pDuration seconds of real time, ending on it.
        public IEnumerator FadeMask(Color pToColor, float pDuration)
        {
            Color tFromColor = mMaskColor;
            float tStartTime = RealTime.time;
            while (RealTime.time - tStartTime < pDuration)
            {
                MaskColor = Color.Lerp(tFromColor, pToColor, (RealTime.time - tStartTime) / pDuration);
                yield return null;
            }
            MaskColor = pToColor;
        }
    }
}
