// Stand-in for UnityEngine.Handheld (Unity engine): the device activity spinner; only logged.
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
    }
}
