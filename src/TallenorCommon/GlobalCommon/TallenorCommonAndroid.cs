// Framework: Android native facts; the locale string ("en_US", "zh_CN", ...) of the device language.
using UnityEngine;

namespace TallenorCommon.GlobalCommon
{
    public static class TallenorCommonAndroid
    {
        public static string GetCurrentLanguage()
        {
            // Plain Chinese counts as simplified. Every language not listed, English included,
            // falls back to "en_US"; for example, SystemLanguage.German gives "en_US" and
            // ChineseTraditional gives "zh_TW".
            switch (Application.systemLanguage)
            {
                case SystemLanguage.Chinese:
                case SystemLanguage.ChineseSimplified:
                    return "zh_CN";
                case SystemLanguage.ChineseTraditional:
                    return "zh_TW";
                case SystemLanguage.Japanese:
                    return "ja_JP";
                case SystemLanguage.Korean:
                    return "ko_KR";
                case SystemLanguage.Russian:
                    return "ru_RU";
                default:
                    return "en_US";
            }
        }
    }
}
