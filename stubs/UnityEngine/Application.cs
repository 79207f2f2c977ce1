// Stand-in for UnityEngine.Application (Unity engine): an Android player; level loads are recorded, nothing is loaded; links are logged.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public static class Application
    {
        public static readonly List<string> LoadedLevels = new List<string>();
        private static string sLoadedLevelName = "";
        private static bool sQuitRequested;
        private static SystemLanguage sSystemLanguage = SystemLanguage.English;

        public static RuntimePlatform platform { get { return RuntimePlatform.Android; } }
        public static bool isEditor { get { return false; } }
        public static bool isLoadingLevel { get { return false; } }
        public static string loadedLevelName { get { return sLoadedLevelName; } }
        public static bool QuitRequested { get { return sQuitRequested; } }
        public static SystemLanguage systemLanguage { get { return sSystemLanguage; } }
        public static string version { get { return "1.0"; } }

        public static string persistentDataPath
        {
            get
            {
                string tPath = Environment.GetEnvironmentVariable("PONY_DATA_DIR");
                if (string.IsNullOrEmpty(tPath))
                {
                    tPath = Path.Combine(Path.GetTempPath(), "pony-game-data");
                }
                Directory.CreateDirectory(tPath);
                return tPath;
            }
        }

        public static string dataPath
        {
            get { return AppContext.BaseDirectory.TrimEnd('/', '\\'); }
        }

        public static string streamingAssetsPath
        {
            get { return Path.Combine(dataPath, "StreamingAssets"); }
        }

        public static void LoadLevel(string pName)
        {
            sLoadedLevelName = pName;
            LoadedLevels.Add(pName);
            Debug.Log("LoadLevel: " + pName);
        }

        public static AsyncOperation LoadLevelAsync(string pName)
        {
            LoadLevel(pName);
            return new AsyncOperation();
        }

        public static void LoadLevelAdditive(string pName)
        {
            LoadLevel(pName);
        }

        public static AsyncOperation LoadLevelAdditiveAsync(string pName)
        {
            LoadLevel(pName);
            return new AsyncOperation();
        }

        public static void Quit()
        {
            sQuitRequested = true;
            Debug.Log("Application.Quit");
        }

        public static void OpenURL(string pUrl)
        {
            Debug.Log("OpenURL: " + pUrl);
        }

        internal static void ResetApplication()
        {
            LoadedLevels.Clear();
            sLoadedLevelName = "";
            sQuitRequested = false;
            sSystemLanguage = SystemLanguage.English;
        }

        // The device language, set by the caller as the device's settings would.
        public static void SetSystemLanguage(SystemLanguage pLanguage)
        {
            sSystemLanguage = pLanguage;
        }
    }
}
