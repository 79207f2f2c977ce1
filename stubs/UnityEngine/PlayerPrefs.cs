// Stand-in for UnityEngine.PlayerPrefs (Unity engine): typed key/value pairs kept in PlayerPrefs.txt under persistentDataPath.
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;

namespace UnityEngine
{
    /// <summary>
    /// Keeps entries in a text file, where Unity uses a store for each platform, such as the
    /// Windows registry. It also lacks Unity's GetString, SetString, DeleteKey and DeleteAll.
    /// </summary>
    public static class PlayerPrefs
    {
        // one entry per line: key <tab> type (i or f) <tab> value, with \, tab and newlines escaped
        private static Dictionary<string, KeyValuePair<char, string>> mEntries;
        private static string mLoadedPath;

        private static string FilePath
        {
            get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.txt"); }
        }

        public static bool HasKey(string pKey)
        {
            return Entries.ContainsKey(pKey);
        }

        public static int GetInt(string pKey)
        {
            return GetInt(pKey, 0);
        }

        public static int GetInt(string pKey, int pDefault)
        {
            string tValue = Read(pKey, 'i');
            return tValue == null ? pDefault : int.Parse(tValue, CultureInfo.InvariantCulture);
        }

        public static float GetFloat(string pKey)
        {
            return GetFloat(pKey, 0f);
        }

        public static float GetFloat(string pKey, float pDefault)
        {
            string tValue = Read(pKey, 'f');
            return tValue == null ? pDefault : float.Parse(tValue, CultureInfo.InvariantCulture);
        }

        public static void SetInt(string pKey, int pValue)
        {
            Write(pKey, 'i', pValue.ToString(CultureInfo.InvariantCulture));
        }

        public static void SetFloat(string pKey, float pValue)
        {
            Write(pKey, 'f', pValue.ToString("R", CultureInfo.InvariantCulture));
        }

        public static void Save()
        {
            StringBuilder tText = new StringBuilder();
            foreach (KeyValuePair<string, KeyValuePair<char, string>> tEntry in Entries)
            {
                tText.Append(Escape(tEntry.Key)).Append('\t').Append(tEntry.Value.Key).Append('\t').Append(Escape(tEntry.Value.Value)).Append('\n');
            }
            File.WriteAllText(FilePath, tText.ToString());
        }

        private static Dictionary<string, KeyValuePair<char, string>> Entries
        {
            get
            {
                // loaded on first use, and again when the data folder changes
                if (mEntries == null || mLoadedPath != FilePath)
                {
                    mLoadedPath = FilePath;
                    mEntries = new Dictionary<string, KeyValuePair<char, string>>();
                    if (File.Exists(FilePath))
                    {
                        foreach (string tLine in File.ReadAllLines(FilePath))
                        {
                            string[] tParts = tLine.Split('\t');
                            if (tParts.Length == 3 && tParts[1].Length == 1)
                            {
                                mEntries[Unescape(tParts[0])] = new KeyValuePair<char, string>(tParts[1][0], Unescape(tParts[2]));
                            }
                        }
                    }
                }
                return mEntries;
            }
        }

        private static string Read(string pKey, char pType)
        {
            KeyValuePair<char, string> tEntry;
            return Entries.TryGetValue(pKey, out tEntry) && tEntry.Key == pType ? tEntry.Value : null;
        }

        private static void Write(string pKey, char pType, string pValue)
        {
            Entries[pKey] = new KeyValuePair<char, string>(pType, pValue);
            // Every SetInt or SetFloat rewrites the whole file at once, whereas Unity holds
            // changes in memory until Save is called or the application quits.
            Save();
        }

        private static string Escape(string pText)
        {
            return pText.Replace("\\", "\\\\").Replace("\t", "\\t").Replace("\n", "\\n").Replace("\r", "\\r");
        }

        private static string Unescape(string pText)
        {
            StringBuilder tResult = new StringBuilder();
            for (int i = 0; i < pText.Length; i++)
            {
                char tChar = pText[i];
                if (tChar == '\\' && i + 1 < pText.Length)
                {
                    char tNext = pText[++i];
                    tChar = tNext == 't' ? '\t' : (tNext == 'n' ? '\n' : (tNext == 'r' ? '\r' : tNext));
                }
                tResult.Append(tChar);
            }
            return tResult.ToString();
        }
    }
}
