// Framework: marks a character's blob shadow object, which scenes find, move and show or hide.
using UnityEngine;

namespace TallenorCommon.GlobalCommon
{
    public class TallenorSceneObjectShadow : MonoBehaviour
    {
    }
}
