using UnityEngine;

/// <summary>
/// Screen capture of a scene; the hospital and the race only hold an empty reference to it.
/// </summary>
public class GameScreenshotCapture : MonoBehaviour
{
}
