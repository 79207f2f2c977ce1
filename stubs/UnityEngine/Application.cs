// Stand-in for UnityEngine.Application (Unity engine): an Android player; a level load, done at the end of the frame, destroys the
// root objects not marked DontDestroyOnLoad and builds the level asset registered under the level's name; links are logged.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public static class Application
    {
        public static readonly List<string> LoadedLevels = new List<string>();
        private static string mLevelToLoad;
        private static SystemLanguage mSystemLanguage = SystemLanguage.English;

        public static RuntimePlatform platform { get { return RuntimePlatform.Android; } }
        public static bool isLoadingLevel { get { return mLevelToLoad != null; } }
        public static SystemLanguage systemLanguage { get { return mSystemLanguage; } }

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
            mLevelToLoad = pName;
            LoadedLevels.Add(pName);
            Debug.Log("LoadLevel: " + pName);
        }

        // Completes the level load at the end of the frame: the root objects not marked DontDestroyOnLoad are destroyed,
        // then the level asset registered under the level's name (a GameObject) is built as a root object of the new level.
        internal static void CompleteLevelLoad()
        {
            if (mLevelToLoad == null)
            {
                return;
            }
            string tLevelName = mLevelToLoad;
            mLevelToLoad = null;
            foreach (GameObject tObject in EngineLoop.mObjects.ToArray())
            {
                if (tObject.mTransform.mParent == null && !tObject.mIsDestroyed && !tObject.mIsAsset && !tObject.mDontDestroyOnLoad)
                {
                    EngineLoop.DestroyNow(tObject);
                }
            }
            GameObject tLevel = Resources.LevelAsset(tLevelName);
            if (tLevel != null)
            {
                Object.Instantiate(tLevel).name = tLevel.name;
            }
        }

        public static void Quit()
        {
            Debug.Log("Application.Quit");
        }

        public static void OpenURL(string pUrl)
        {
            Debug.Log("OpenURL: " + pUrl);
        }

        internal static void ResetApplication()
        {
            LoadedLevels.Clear();
            mLevelToLoad = null;
            mSystemLanguage = SystemLanguage.English;
        }

        // The device language, set by the caller as the device's settings would.
        public static void SetSystemLanguage(SystemLanguage pLanguage)
        {
            mSystemLanguage = pLanguage;
        }
    }
}
