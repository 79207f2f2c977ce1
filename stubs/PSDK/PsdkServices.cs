// Stand-in for the ads/analytics SDK's service interfaces (Unity plug-in): the services the callers fetch from PSDKMgr.
using System.Collections.Generic;

namespace TabTale.Plugins.PSDK
{
    public enum AppLifeCycleResumeState
    {
        Resume
    }

    public interface IPsdkAnalytics
    {
        void LogEvent(string pEvent);
        void LogEvent(string pEvent, IDictionary<string, string> pParams);
        void LogEvent(string pEvent, IDictionary<string, string> pParams, bool pTimed);
        void LogEvent(long pCount, string pEvent, IDictionary<string, object> pParams);
        void EndLogEvent(string pEvent, IDictionary<string, string> pParams);
        void EndLogEvent(string pEvent, IDictionary<string, object> pParams);
        void ReportPurchase(string pPrice, string pCurrency, string pProductId);
    }

    public interface IPsdkAppLifeCycleManager
    {
        void SetConfigParams(long pSessionTimeout, long pRestartTimeout, long pResumeTimeout);
    }

    public interface IPsdkAppsFlyer
    {
    }

    public interface IPsdkLocationManagerService
    {
        bool IsLocationReady(string pLocation);
        void ReportLocation(string pLocation);
        long Show(string pLocation);
    }

    public interface IPsdkRewardedAds
    {
        bool IsAdReady();
        bool IsAdPlaying();
        bool ShowAd();
    }
}
