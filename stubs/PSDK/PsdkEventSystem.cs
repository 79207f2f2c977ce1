// Stand-in for the ads/analytics SDK's PsdkEventSystem (Unity plug-in): the SDK events the callers subscribe to.
using System;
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
            if (onRewardedAdDidClosedWithResultEvent != null)
            {
                onRewardedAdDidClosedWithResultEvent(pShouldReward);
            }
        }
    }
}
