// Framework: plays a UI panel's appear (scale up) and disappear (scale down) over a real-time duration and reports each end.
using System;
using System.Collections;
using UnityEngine;

namespace TallenorCommon.GlobalCommon
{
    public class TallenorUITransitionPlayer : MonoBehaviour
    {
        public float duration = 0.3f;
        /// <summary>
        /// A disappear ends at this scale, and an appear from the hidden state starts from it.
        /// </summary>
        public Vector3 hiddenScale = new Vector3(0.01f, 0.01f, 0.01f);

        public event Action<TallenorUITransitionPlayer> onUIAppeared;
        public event Action<TallenorUITransitionPlayer> onUIDisappeared;

        /// <summary>
        /// The first Play records the transform's current scale here. Every later appear goes back
        /// to that recorded scale.
        /// </summary>
        private Vector3 mShownScale;
        private bool mShownScaleRecorded;
        private bool mIsShown;

        public void Appear()
        {
            // Activates the object first, because Play only runs the coroutine on an object active
            // in the hierarchy.
            gameObject.SetActive(true);
            Play(true);
        }

        public void Disappear()
        {
            // Leaves the object active at hiddenScale.
            Play(false);
        }

        private void Play(bool pAppear)
        {
            if (!mShownScaleRecorded)
            {
                mShownScaleRecorded = true;
                mShownScale = transform.localScale;
            }
            // Only an appear from the hidden state jumps to hiddenScale first. An appear that cuts
            // into a disappear grows from the current scale.
            if (pAppear && !mIsShown)
            {
                transform.localScale = hiddenScale;
            }
            mIsShown = pAppear;

            // Stops a transition still running, so the newer direction wins and the stopped one
            // never raises its event.
            StopAllCoroutines();
            if (gameObject.activeInHierarchy)
            {
                StartCoroutine(Transition(pAppear));
            }
            else
            {
                // An inactive object can't run a coroutine, so it jumps to the end scale and
                // reports at once.
                Finish(pAppear);
            }
        }

        private IEnumerator Transition(bool pAppear)
        {
            Vector3 tFromScale = transform.localScale;
            Vector3 tToScale = pAppear ? mShownScale : hiddenScale;
            float tStartTime = RealTime.time;
            while (RealTime.time - tStartTime < duration)
            {
                // With duration 0.3, after 0.15 seconds of real time the scale is halfway between
                // the two.
                transform.localScale = Vector3.Lerp(tFromScale, tToScale, (RealTime.time - tStartTime) / duration);
                yield return null;
            }
            Finish(pAppear);
        }

        private void Finish(bool pAppear)
        {
            // The loop can end before the fraction reaches 1, so the exact end scale is set here.
            transform.localScale = pAppear ? mShownScale : hiddenScale;

            Action<TallenorUITransitionPlayer> tHandler = pAppear ? onUIAppeared : onUIDisappeared;
            if (tHandler != null)
            {
                tHandler(this);
            }
        }
    }
}
