// Stand-in for NGUI's Localization (Unity plug-in): a "key = value" text table loaded from Resources by language name; keys come back unchanged when no table or entry exists.
using System.Collections.Generic;
using UnityEngine;

public static class Localization
{
    public static bool localizationHasBeenSet;

    private static string mLanguage;
    private static Dictionary<string, string> mTable = new Dictionary<string, string>();

    // Setting it loads the TextAsset of that name from Resources, when there is one.
    public static string language
    {
        get { return mLanguage; }
        set
        {
            mLanguage = value;
            mTable.Clear();
            TextAsset tAsset = Resources.Load(value) as TextAsset;
            if (tAsset == null || tAsset.text == null)
            {
                return;
            }
            foreach (string tLine in tAsset.text.Split('\n'))
            {
                int tIndex = tLine.IndexOf('=');
                if (tIndex > 0)
                {
                    mTable[tLine.Substring(0, tIndex).Trim()] = tLine.Substring(tIndex + 1).Trim();
                }
            }
        }
    }

    public static string Get(string pKey)
    {
        string tValue;
        return (pKey != null && mTable.TryGetValue(pKey, out tValue)) ? tValue : pKey;
    }
}
