// Stand-in for Unity Standard Assets' AntialiasingAsPostEffect image effect: a plain component; it renders nothing.
using UnityEngine;

public class AntialiasingAsPostEffect : MonoBehaviour
{
}
