// Stand-in for UnityEngine.Handheld (Unity engine): the device activity spinner and movie player; only logged.
namespace UnityEngine
{
    public static class Handheld
    {
        public static void SetActivityIndicatorStyle(AndroidActivityIndicatorStyle pStyle)
        {
            Debug.Log("Handheld.SetActivityIndicatorStyle: " + pStyle);
        }

        public static void StartActivityIndicator()
        {
            Debug.Log("Handheld.StartActivityIndicator");
        }

        public static void StopActivityIndicator()
        {
            Debug.Log("Handheld.StopActivityIndicator");
        }

        public static void PlayFullScreenMovie(string pPath)
        {
            Debug.Log("Handheld.PlayFullScreenMovie: " + pPath);
        }
    }
}
