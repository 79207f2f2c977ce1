// Stand-in for NGUI's helpers (Unity plug-in): NGUITools, NGUIMath, NGUIDebug, RealTime.
using UnityEngine;

public static class NGUITools
{
    // The camera that draws pLayer: the main camera when it does, else the first camera found that does.
    public static Camera FindCameraForLayer(int pLayer)
    {
        int tMask = 1 << pLayer;
        Camera tCamera = Camera.main;
        if (tCamera != null && (tCamera.cullingMask & tMask) != 0)
        {
            return tCamera;
        }
        foreach (Camera tFound in Object.FindObjectsOfType<Camera>())
        {
            if ((tFound.cullingMask & tMask) != 0)
            {
                return tFound;
            }
        }
        return null;
    }

    // True when pChild is pParent or lies below it.
    public static bool IsChild(Transform pParent, Transform pChild)
    {
        if (pParent == null)
        {
            return false;
        }
        for (Transform tTrans = pChild; tTrans != null; tTrans = tTrans.parent)
        {
            if (tTrans == pParent)
            {
                return true;
            }
        }
        return false;
    }

    // Plays nothing; there is no audio output.
    public static AudioSource PlaySound(AudioClip pClip)
    {
        return null;
    }
}

public static class NGUIMath
{
    // The point in the UI camera's world that lies on screen where pWorldPos shows through pWorldCam.
    public static Vector3 WorldToLocalPoint(Vector3 pWorldPos, Camera pWorldCam, Camera pUiCam)
    {
        Vector3 tViewPos = pWorldCam.WorldToViewportPoint(pWorldPos);
        return pUiCam.ViewportToWorldPoint(tViewPos);
    }
}

public class NGUIDebug : MonoBehaviour
{
    // Nothing is shown on screen, so there is nothing to clear.
    public static void Clear()
    {
    }
}

public class RealTime : MonoBehaviour
{
    public static float time
    {
        get { return Time.unscaledTime; }
    }

    public static float deltaTime
    {
        get { return Time.unscaledDeltaTime; }
    }
}
