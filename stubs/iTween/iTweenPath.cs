// Stand-in for iTween's iTweenPath component (Unity plug-in, editor path helper): only named as a field type; holds nothing.
using UnityEngine;

public class iTweenPath : MonoBehaviour
{
}
