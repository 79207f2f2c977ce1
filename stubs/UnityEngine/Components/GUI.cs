// Stand-in for Unity's immediate-mode GUI (GUI, GUISkin, GUIStyle, TextAnchor) and Gizmos: hold the values set; draw nothing.
namespace UnityEngine
{
    public enum TextAnchor
    {
        /// <summary>
        /// Only MiddleCenter of Unity's nine anchors is defined here, with Unity's value of 4.
        /// </summary>
        MiddleCenter = 4
    }

    public class GUIStyle
    {
        public GUIStyle()
        {
        }

        public GUIStyle(GUIStyle pOther)
        {
            alignment = pOther.alignment;
            fontSize = pOther.fontSize;
        }

        public TextAnchor alignment { get; set; }
        public int fontSize { get; set; }
    }

    public class GUISkin : Object
    {
        public GUIStyle label { get; set; } = new GUIStyle();
    }

    public class GUI
    {
        private static GUISkin mSkin;

        public static Color color { get; set; } = Color.white;

        public static GUISkin skin
        {
            get { return mSkin ?? (mSkin = new GUISkin()); }
            set { mSkin = value; }
        }

        public static void DrawTexture(Rect pPosition, Texture pImage)
        {
        }

        public static void Label(Rect pPosition, string pText, GUIStyle pStyle)
        {
        }
    }

    public class Gizmos
    {
        public static Color color { get; set; } = Color.white;

        public static void DrawLine(Vector3 pFrom, Vector3 pTo)
        {
        }

        public static void DrawSphere(Vector3 pCenter, float pRadius)
        {
        }
    }
}
