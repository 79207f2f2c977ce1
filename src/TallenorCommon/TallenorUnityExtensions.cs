// Framework: extension forms of TallenorGlobalDefs helpers on engine types (global namespace, so every script sees them).
using UnityEngine;
using TallenorCommon.GlobalCommon;

public static class TallenorUnityExtensions
{
    public static GameObject AddChild(this GameObject pParent, string pName, GameObject prefab)
    {
        return TallenorGlobalDefs.AddChild(pParent, pName, prefab);
    }

    public static Vector3 GetWorldPos(this Camera pCamera, Vector3 pScreenPos, float pWorldZ)
    {
        return TallenorGlobalDefs.GetWorldPos(pCamera, pScreenPos, pWorldZ);
    }
}
