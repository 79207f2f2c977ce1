// Stand-in for the ads/analytics SDK's PSDKMgr (Unity plug-in): sets up at once, has a plain ad for each location and a rewarded video (none when a test sets HasAds off, refused when it sets RefusesRewardedAd), logs analytics, handles no back key.
using System.Collections.Generic;
using UnityEngine;

namespace TabTale.Plugins.PSDK
{
    public class PSDKMgr : IPsdkAnalytics, IPsdkAppLifeCycleManager, IPsdkAppsFlyer, IPsdkLocationManagerService, IPsdkRewardedAds
    {
        static readonly PSDKMgr mInstance = new PSDKMgr();

        /// <summary>Every analytics call, in order, as "LogEvent name {key=value, ...}" and the like.</summary>
        public static readonly List<string> AnalyticsLog = new List<string>();

        /// <summary>Whether every location and the rewarded video are ready; only tests set it off, for the "no ad" branches.</summary>
        public static bool HasAds
        {
            get { return mHasAds; }
            set { mHasAds = value; }
        }

        static bool mHasAds = true;

        /// <summary>Whether ShowAd refuses a ready rewarded video, answering false with no event; only tests set it on.</summary>
        public static bool RefusesRewardedAd
        {
            get { return mRefusesRewardedAd; }
            set { mRefusesRewardedAd = value; }
        }

        static bool mRefusesRewardedAd = false;

        public static PSDKMgr Instance
        {
            get { return mInstance; }
        }

        public bool Setup(string pConfigJson, string pLanguage)
        {
            Debug.Log("PSDK: Setup" + (mHasAds ? string.Empty : " (no ads)"));
            PsdkSingleton<PsdkEventSystem>.Instance.RaisePsdkReady();
            return true;
        }

        public void AppIsReady()
        {
            Debug.Log("PSDK: AppIsReady");
        }

        public bool OnBackPressed()
        {
            return false;
        }

        public IPsdkAnalytics GetAnalyticsService() { return this; }
        public IPsdkAppLifeCycleManager GetAppLifecycleManager() { return this; }
        public IPsdkAppsFlyer GetAppsFlyerService() { return this; }
        public IPsdkLocationManagerService GetLocationManagerService() { return this; }
        public IPsdkRewardedAds GetRewardedAdsService() { return this; }

        public void SetConfigParams(long pSessionTimeout, long pRestartTimeout, long pResumeTimeout)
        {
        }

        public bool IsLocationReady(string pLocation)
        {
            return mHasAds;
        }

        public void ReportLocation(string pLocation)
        {
            Debug.Log("PSDK: ReportLocation " + pLocation);
        }

        /// <summary>Raises onShownEvent, then onClosedEvent on the next frame; with no ad answers 0 and raises onLocationFailedEvent.</summary>
        public long Show(string pLocation)
        {
            if (mHasAds)
            {
                Debug.Log("PSDK: Show " + pLocation);
                PsdkSingleton<PsdkEventSystem>.Instance.PlayLocation(pLocation);
                return 1;
            }
            Debug.Log("PSDK: Show " + pLocation + " failed: no ad");
            PsdkSingleton<PsdkEventSystem>.Instance.RaiseLocationFailed(pLocation, "no ad");
            return 0;
        }

        public bool IsAdReady()
        {
            return mHasAds;
        }

        public bool IsAdPlaying()
        {
            return PsdkSingleton<PsdkEventSystem>.Instance.mIsRewardedAdPlaying;
        }

        /// <summary>Raises onRewardedAdWillShowEvent, then closes the video as watched on the next frame; with no ad closes it unwatched and answers false; refused answers false.</summary>
        public bool ShowAd()
        {
            if (mRefusesRewardedAd)
            {
                Debug.Log("PSDK: ShowAd refused");
                return false;
            }
            if (mHasAds)
            {
                Debug.Log("PSDK: ShowAd");
                PsdkSingleton<PsdkEventSystem>.Instance.PlayRewardedAd();
                return true;
            }
            Debug.Log("PSDK: ShowAd failed: no ad");
            PsdkSingleton<PsdkEventSystem>.Instance.RaiseRewardedAdClosed(false);
            return false;
        }

        public void LogEvent(string pEvent)
        {
            Record("LogEvent " + pEvent);
        }

        public void LogEvent(string pEvent, IDictionary<string, string> pParams)
        {
            Record("LogEvent " + pEvent + Format(pParams));
        }

        public void LogEvent(string pEvent, IDictionary<string, string> pParams, bool pTimed)
        {
            Record("LogEvent " + pEvent + Format(pParams) + (pTimed ? " timed" : string.Empty));
        }

        public void LogEvent(long pCount, string pEvent, IDictionary<string, object> pParams)
        {
            Record("LogEvent " + pEvent + Format(pParams) + " x" + pCount);
        }

        public void EndLogEvent(string pEvent, IDictionary<string, string> pParams)
        {
            Record("EndLogEvent " + pEvent + Format(pParams));
        }

        public void EndLogEvent(string pEvent, IDictionary<string, object> pParams)
        {
            Record("EndLogEvent " + pEvent + Format(pParams));
        }

        public void ReportPurchase(string pPrice, string pCurrency, string pProductId)
        {
            Record("ReportPurchase " + pProductId + " " + pPrice + " " + pCurrency);
        }

        static string Format<T>(IDictionary<string, T> pParams)
        {
            if (pParams == null)
            {
                return string.Empty;
            }
            List<string> tPairs = new List<string>();
            foreach (KeyValuePair<string, T> tPair in pParams)
            {
                tPairs.Add(tPair.Key + "=" + tPair.Value);
            }
            return " {" + string.Join(", ", tPairs) + "}";
        }

        static void Record(string pEntry)
        {
            AnalyticsLog.Add(pEntry);
            Debug.Log("PSDK analytics: " + pEntry);
        }
    }
}
