// Stand-in for UnityEngine.SystemInfo (Unity engine): fixed device facts of an Android device, whose OS a caller may set.
namespace UnityEngine
{
    public static class SystemInfo
    {
        public static string deviceModel { get { return "Stand-in Device"; } }
        public static string operatingSystem { get; set; }

        static SystemInfo()
        {
            ResetSystemInfo();
        }

        internal static void ResetSystemInfo()
        {
            operatingSystem = "Android OS 5.1.1 / API-22";
        }
    }
}
