// Stand-in for UnityEngine's enums (Unity engine): KeyCode, RuntimePlatform, SystemLanguage, Space, SendMessageOptions, AndroidActivityIndicatorStyle.
namespace UnityEngine
{
    /// <summary>
    /// Holds only a few of Unity's KeyCode members; most keys, such as digits and arrows, are
    /// absent.
    /// </summary>
    public enum KeyCode
    {
        Escape = 27,
        A = 97,
        D = 100,
        E = 101,
        H = 104,
        J = 106,
        K = 107,
        Q = 113,
        R = 114,
        S = 115,
        U = 117,
        W = 119,
    }

    public enum RuntimePlatform
    {
        IPhonePlayer = 8,
        Android = 11,
    }

    public enum SystemLanguage
    {
        Chinese = 6,
        English = 10,
        German = 15,
        Japanese = 22,
        Korean = 23,
        Russian = 30,
        ChineseSimplified = 40,
        ChineseTraditional = 41,
    }

    public enum Space
    {
        World = 0,
        Self = 1,
    }

    public enum SendMessageOptions
    {
        RequireReceiver = 0,
        DontRequireReceiver = 1,
    }

    public enum AndroidActivityIndicatorStyle
    {
        Small = 2,
    }
}
