// Framework: the script behind TallenorGlobalDefs.ShareGlobalHelper; it only runs coroutines.
using UnityEngine;

namespace TallenorCommon.GlobalCommon
{
    public class TallenorGlobalHelper : MonoBehaviour
    {
    }
}
