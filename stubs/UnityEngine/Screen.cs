// Stand-in for UnityEngine.Screen (Unity engine): a 1280 x 720 screen whose size a caller may set.
namespace UnityEngine
{
    public static class Screen
    {
        public static int width { get; set; }
        public static int height { get; set; }

        static Screen()
        {
            ResetScreen();
        }

        internal static void ResetScreen()
        {
            width = 1280;
            height = 720;
        }
    }
}
