// Stand-in for the ads/analytics SDK's PsdkEventSystem (Unity plug-in): the SDK events the callers subscribe to; a shown ad closes on the next frame.
using System;
using System.Collections;
using UnityEngine;

namespace TabTale.Plugins.PSDK
{
    public class PsdkEventSystem : PsdkSingleton<PsdkEventSystem>
    {
        public event Action onRewardedAdWillShowEvent;
        public event Action onRewardedAdIsNotReadyEvent;
        public event Action onRewardedAdIsReadyEvent;
        public event Action<bool> onRewardedAdDidClosedWithResultEvent;
        public event Action<AudioClip> onPlaySoundEvent;
        public event Action onStartAnimationEndedEvent;
        public event Action onPsdkReady;
        public event Action<bool> pauseGameMusicEvent;
        public event Action<string, long> onLocationLoadedEvent;
        public event Action<string, string> onLocationFailedEvent;
        public event Action<string, long> onShownEvent;
        public event Action<string, long> onClosedEvent;
        public event Action onConfigurationLoadedEvent;
        public event Action<AppLifeCycleResumeState> onResumeEvent;

        internal bool mIsRewardedAdPlaying;

        internal void RaisePsdkReady()
        {
            if (onPsdkReady != null)
            {
                onPsdkReady();
            }
        }

        internal void RaiseLocationFailed(string pLocation, string pMessage)
        {
            if (onLocationFailedEvent != null)
            {
                onLocationFailedEvent(pLocation, pMessage);
            }
        }

        internal void RaiseRewardedAdClosed(bool pShouldReward)
        {
            mIsRewardedAdPlaying = false;
            if (onRewardedAdDidClosedWithResultEvent != null)
            {
                onRewardedAdDidClosedWithResultEvent(pShouldReward);
            }
        }

        // Raises onShownEvent now and onClosedEvent on the next frame.
        internal void PlayLocation(string pLocation)
        {
            if (onShownEvent != null)
            {
                onShownEvent(pLocation, 0);
            }
            StartCoroutine(CloseLocation(pLocation));
        }

        private IEnumerator CloseLocation(string pLocation)
        {
            yield return null;
            Debug.Log("PSDK: closed " + pLocation);
            if (onClosedEvent != null)
            {
                onClosedEvent(pLocation, 0);
            }
        }

        // Raises onRewardedAdWillShowEvent now and, on the next frame, closes the video as watched.
        internal void PlayRewardedAd()
        {
            mIsRewardedAdPlaying = true;
            if (onRewardedAdWillShowEvent != null)
            {
                onRewardedAdWillShowEvent();
            }
            StartCoroutine(CloseRewardedAd());
        }

        /// <summary>
        /// Always reports the video as watched one frame after it starts. The real SDK reports the
        /// result of an actual playback, which can end unwatched and then passes false.
        /// </summary>
        private IEnumerator CloseRewardedAd()
        {
            yield return null;
            Debug.Log("PSDK: rewarded ad watched");
            RaiseRewardedAdClosed(true);
        }

        // The app comes back from a pause: the SDK raises its resume event.
        void OnApplicationPause(bool pPause)
        {
            if (!pPause && onResumeEvent != null)
            {
                onResumeEvent(AppLifeCycleResumeState.Resume);
            }
        }
    }
}
