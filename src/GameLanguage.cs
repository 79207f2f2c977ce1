// The languages GamePluginManager picks a text table for; English (0) until InitLanguage runs.
public enum GameLanguage
{
    English = 0,
    ChineseSimplified,
    ChineseTraditional,
    Japanese,
    Korean,
    Russia,
}
