// Framework: base of the game's NGUI buttons; it raises onWidgetClicked / onWidgetPressed from NGUI's OnClick / OnPress and shows the pressed state by shrinking.
using System;
using UnityEngine;

namespace TallenorCommon.GlobalCommon
{
    public abstract class TallenorUIWidget<TData> : MonoBehaviour
    {
        public float pressedScale = 0.9f;

        public event Action<TallenorUIWidget<TData>> onWidgetClicked;
        public event Action<TallenorUIWidget<TData>, bool> onWidgetPressed;

        private bool mPressed;
        private Vector3 mReleasedScale;

        /// <summary>
        /// Setting true stores the current scale and multiplies it by pressedScale, so 1 becomes
        /// 0.9. Setting false restores the stored scale.
        /// </summary>
        public bool Pressed
        {
            get { return mPressed; }
            set
            {
                // Ignoring a repeated value stops a second press from shrinking again, from 0.9 to
                // 0.81, or from overwriting the stored scale.
                if (mPressed == value)
                {
                    return;
                }
                if (value)
                {
                    mReleasedScale = transform.localScale;
                }
                mPressed = value;
                transform.localScale = value ? mReleasedScale * pressedScale : mReleasedScale;
            }
        }

        /// <summary>
        /// NGUI sends OnClick and OnPress as messages, which is why these handlers can be private.
        /// They only forward to listeners and do not change Pressed.
        /// </summary>
        private void OnClick()
        {
            if (onWidgetClicked != null)
            {
                onWidgetClicked(this);
            }
        }

        private void OnPress(bool pIsDown)
        {
            if (onWidgetPressed != null)
            {
                onWidgetPressed(this, pIsDown);
            }
        }
    }
}
