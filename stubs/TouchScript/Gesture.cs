// Stand-in for TouchScript's gesture base (Unity plug-in): an empty placeholder so the namespace TouchScript.Gestures exists.
namespace TouchScript.Gestures
{
    public class Gesture : UnityEngine.MonoBehaviour
    {
    }
}
