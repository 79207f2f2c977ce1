// Framework: device facts and platform services (device tier read from the screen's long side, resources, URLs).
using UnityEngine;

namespace TallenorCommon.GlobalCommon
{
    public static class TallenorPlatformSpecialSettings
    {
        public const string DefaultImageFormat = "png";
        public const string LocalPathProtocalHeader = "file://";

        private static int ScreenLongSide
        {
            get { return Mathf.Max(Screen.width, Screen.height); }
        }

        // 720p-class screens and smaller.
        public static bool IsLowEndDevice
        {
            get { return ScreenLongSide <= 1280; }
        }

        public static bool IsHighEndDevice
        {
            get { return ScreenLongSide >= 1920; }
        }

        public static bool IsHighResolutionDevice
        {
            get { return ScreenLongSide >= 2048; }
        }

        public static bool IsLowResolutionDevice
        {
            get { return ScreenLongSide < 1024; }
        }

        // The resource under its name; this build ships one variant for every screen.
        public static T LoadResourceMatchDevice<T>(string pResourceName) where T : Object
        {
            return Resources.Load(pResourceName, typeof(T)) as T;
        }

        public static void OpenUrl(string pUrl, bool pInApp)
        {
            Application.OpenURL(pUrl);
        }
    }
}
