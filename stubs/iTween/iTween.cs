// Stand-in for the iTween tweening library (Unity plug-in): each call adds an iTween component to the target that moves its position
// (or along "path"), scale, rotation, renderer colour/alpha or a plain value over "time" (or at "speed") after "delay" in Update,
// eased, and calls "onupdate"/"oncomplete" on their targets by SendMessage. Hash keys match ignoring case; the default ease is linear.
// Start values are taken at the call; a new move/scale/rotate/colour tween replaces the running one of the same kind on the object.
using System;
using System.Collections;
using UnityEngine;

public class iTween : MonoBehaviour
{
    /// <summary>
    /// Only these ease types can be chosen here, while iTween's own enum offers more of them.
    /// </summary>
    public enum EaseType
    {
        linear,
        easeInQuad,
        easeOutQuad,
        easeInOutQuad,
        easeInCubic,
        easeOutCubic,
        easeOutQuart,
        easeInQuint,
        easeInBack,
        easeOutBack,
        easeOutElastic
    }

    private enum TweenKind
    {
        Move,
        Scale,
        Rotate,
        Color,
        Fade,
        Value
    }

    private TweenKind mKind;
    private Hashtable mArgs;
    private Vector4 mFrom;
    private Vector4 mTo;
    private Vector3[] mPath;
    private bool mIsLocal;
    private bool mIsStopped;
    private float mElapsed;
    private float mDelay;
    private float mDuration;

    public static Hashtable Hash(params object[] pArgs)
    {
        Hashtable tHash = new Hashtable(StringComparer.OrdinalIgnoreCase);
        for (int tIndex = 0; tIndex + 1 < pArgs.Length; tIndex += 2)
        {
            tHash[pArgs[tIndex]] = pArgs[tIndex + 1];
        }
        return tHash;
    }

    public static void MoveTo(GameObject pTarget, Vector3 pPosition, float pTime)
    {
        MoveTo(pTarget, Hash("position", pPosition, "time", pTime));
    }

    public static void MoveTo(GameObject pTarget, Hashtable pArgs)
    {
        Transform tTrans = pTarget.transform;
        Vector3 tFrom = IsLocal(pArgs) ? tTrans.localPosition : tTrans.position;
        Vector3 tTo = pArgs.Contains("position") ? (Vector3)pArgs["position"] : tFrom;
        tTo.x = pArgs.Contains("x") ? Convert.ToSingle(pArgs["x"]) : tTo.x;
        tTo.y = pArgs.Contains("y") ? Convert.ToSingle(pArgs["y"]) : tTo.y;
        tTo.z = pArgs.Contains("z") ? Convert.ToSingle(pArgs["z"]) : tTo.z;
        Launch(pTarget, pArgs, TweenKind.Move, tFrom, tTo).mPath = pArgs["path"] as Vector3[];
    }

    public static void ScaleTo(GameObject pTarget, Vector3 pScale, float pTime)
    {
        ScaleTo(pTarget, Hash("scale", pScale, "time", pTime));
    }

    public static void ScaleTo(GameObject pTarget, Hashtable pArgs)
    {
        Launch(pTarget, pArgs, TweenKind.Scale, pTarget.transform.localScale, (Vector3)pArgs["scale"]);
    }

    public static void ScaleFrom(GameObject pTarget, Hashtable pArgs)
    {
        Vector3 tTo = pTarget.transform.localScale;
        pTarget.transform.localScale = (Vector3)pArgs["scale"];
        Launch(pTarget, pArgs, TweenKind.Scale, pTarget.transform.localScale, tTo);
    }

    public static void RotateTo(GameObject pTarget, Vector3 pRotation, float pTime)
    {
        RotateTo(pTarget, Hash("rotation", pRotation, "time", pTime));
    }

    public static void RotateTo(GameObject pTarget, Hashtable pArgs)
    {
        Vector3 tFrom = GetEuler(pTarget, pArgs);
        Launch(pTarget, pArgs, TweenKind.Rotate, tFrom, ShortestEuler(tFrom, (Vector3)pArgs["rotation"]));
    }

    public static void RotateFrom(GameObject pTarget, Hashtable pArgs)
    {
        Vector3 tTo = GetEuler(pTarget, pArgs);
        Vector3 tFrom = ShortestEuler(tTo, (Vector3)pArgs["rotation"]);
        if (IsLocal(pArgs))
        {
            pTarget.transform.localEulerAngles = tFrom;
        }
        else
        {
            pTarget.transform.eulerAngles = tFrom;
        }
        Launch(pTarget, pArgs, TweenKind.Rotate, tFrom, tTo);
    }

    public static void RotateAdd(GameObject pTarget, Hashtable pArgs)
    {
        Vector3 tFrom = GetEuler(pTarget, pArgs);
        Vector3 tAmount = (Vector3)pArgs["amount"];
        Launch(pTarget, pArgs, TweenKind.Rotate, tFrom, new Vector3(tFrom.x + tAmount.x, tFrom.y + tAmount.y, tFrom.z + tAmount.z));
    }

    public static void ColorTo(GameObject pTarget, Color pColor, float pTime)
    {
        Launch(pTarget, Hash("time", pTime), TweenKind.Color, CurrentColor(pTarget), pColor);
    }

    public static void FadeTo(GameObject pTarget, float pAlpha, float pTime)
    {
        FadeTo(pTarget, Hash("alpha", pAlpha, "time", pTime));
    }

    public static void FadeTo(GameObject pTarget, Hashtable pArgs)
    {
        Launch(pTarget, pArgs, TweenKind.Fade, new Vector4(CurrentColor(pTarget).a, 0f, 0f, 0f), ToVector4(pArgs["alpha"]));
    }

    public static void ValueTo(GameObject pTarget, Hashtable pArgs)
    {
        Launch(pTarget, pArgs, TweenKind.Value, ToVector4(pArgs["from"]), ToVector4(pArgs["to"]));
    }

    public static void Stop(GameObject pTarget)
    {
        foreach (iTween tTween in pTarget.GetComponents<iTween>())
        {
            tTween.mIsStopped = true;
            Destroy(tTween);
        }
    }

    // Editor gizmo helpers: nothing is drawn here.
    public static void DrawLine(Vector3[] pLine, Color pColor)
    {
    }

    public static void DrawPath(Vector3[] pPath, Color pColor)
    {
    }

    public static void DrawPath(Transform[] pPath, Color pColor)
    {
    }

    private static iTween Launch(GameObject pTarget, Hashtable pArgs, TweenKind pKind, Vector4 pFrom, Vector4 pTo)
    {
        if (pKind != TweenKind.Value)
        {
            foreach (iTween tOld in pTarget.GetComponents<iTween>())
            {
                if (tOld.mKind == pKind && !tOld.mIsStopped)
                {
                    tOld.mIsStopped = true;
                    Destroy(tOld);
                }
            }
        }
        iTween tTween = pTarget.AddComponent<iTween>();
        tTween.mKind = pKind;
        tTween.mArgs = pArgs;
        tTween.mFrom = pFrom;
        tTween.mTo = pTo;
        tTween.mIsLocal = IsLocal(pArgs);
        tTween.mDelay = pArgs.Contains("delay") ? Convert.ToSingle(pArgs["delay"]) : 0f;
        Vector4 tSpan = new Vector4(pTo.x - pFrom.x, pTo.y - pFrom.y, pTo.z - pFrom.z, pTo.w - pFrom.w);
        float tDistance = Mathf.Sqrt(tSpan.x * tSpan.x + tSpan.y * tSpan.y + tSpan.z * tSpan.z + tSpan.w * tSpan.w);
        tTween.mDuration = pArgs.Contains("time") ? Convert.ToSingle(pArgs["time"])
            : pArgs.Contains("speed") ? tDistance / Convert.ToSingle(pArgs["speed"]) : 1f;
        return tTween;
    }

    private void Update()
    {
        if (mIsStopped)
        {
            return;
        }
        mElapsed += mArgs["ignoretimescale"] is bool && (bool)mArgs["ignoretimescale"] ? Time.unscaledDeltaTime : Time.deltaTime;
        // No onstart call is made when the delay runs out, unlike iTween, which calls onstart as
        // the tween starts.
        if (mElapsed < mDelay)
        {
            return;
        }
        float tRun = mElapsed - mDelay;
        float tPercent = tRun + 0.0001f >= mDuration ? 1f : tRun / mDuration;
        // iTween falls back to easeOutExpo, a type this enum lacks, where this stub falls back to
        // linear.
        Apply(Ease(mArgs["easetype"] is EaseType ? (EaseType)mArgs["easetype"] : EaseType.linear, tPercent));
        if (tPercent < 1f)
        {
            return;
        }
        // Every tween ends after one run because a looptype key is never read, whereas iTween can
        // repeat the tween or ping-pong it.
        mIsStopped = true;
        Destroy(this);
        Call("oncomplete", mArgs["oncompleteparams"]);
    }

    private void Apply(float pEased)
    {
        Vector4 tValue = new Vector4(mFrom.x + (mTo.x - mFrom.x) * pEased, mFrom.y + (mTo.y - mFrom.y) * pEased,
            mFrom.z + (mTo.z - mFrom.z) * pEased, mFrom.w + (mTo.w - mFrom.w) * pEased);
        object tUpdateParam = null;
        switch (mKind)
        {
            case TweenKind.Move:
                // This stub follows a path as straight segments at even speed over its total
                // length, whereas iTween curves through the points along a spline.
                Vector3 tPosition = mPath != null ? PointOnPath(mPath, pEased) : (Vector3)tValue;
                if (mIsLocal)
                {
                    transform.localPosition = tPosition;
                }
                else
                {
                    transform.position = tPosition;
                }
                break;
            case TweenKind.Scale:
                transform.localScale = tValue;
                break;
            case TweenKind.Rotate:
                if (mIsLocal)
                {
                    transform.localEulerAngles = tValue;
                }
                else
                {
                    transform.eulerAngles = tValue;
                }
                break;
            case TweenKind.Color:
            case TweenKind.Fade:
                foreach (Renderer tRenderer in GetComponentsInChildren<Renderer>())
                {
                    Color tColor = tValue;
                    if (mKind == TweenKind.Fade)
                    {
                        tColor = tRenderer.material.color;
                        tColor.a = tValue.x;
                    }
                    tRenderer.material.color = tColor;
                }
                break;
            default:
                object tFrom = mArgs["from"];
                tUpdateParam = tFrom is Vector3 ? (Vector3)tValue : tFrom is Color ? (Color)tValue : (object)tValue.x;
                break;
        }
        Call("onupdate", tUpdateParam);
    }

    private void Call(string pKey, object pParam)
    {
        string tMethodName = mArgs[pKey] as string;
        if (tMethodName == null)
        {
            return;
        }
        GameObject tTarget = mArgs[pKey + "target"] as GameObject;
        (tTarget != null ? tTarget : gameObject).SendMessage(tMethodName, pParam, SendMessageOptions.DontRequireReceiver);
    }

    private static float Ease(EaseType pType, float pT)
    {
        float tU = pT - 1f;
        switch (pType)
        {
            case EaseType.easeInQuad: return pT * pT;
            case EaseType.easeOutQuad: return pT * (2f - pT);
            case EaseType.easeInOutQuad: return pT < 0.5f ? 2f * pT * pT : 1f - 2f * tU * tU;
            case EaseType.easeInCubic: return pT * pT * pT;
            case EaseType.easeOutCubic: return 1f + tU * tU * tU;
            case EaseType.easeOutQuart: return 1f - tU * tU * tU * tU;
            case EaseType.easeInQuint: return pT * pT * pT * pT * pT;
            case EaseType.easeInBack: return pT * pT * (2.70158f * pT - 1.70158f);
            case EaseType.easeOutBack: return 1f + tU * tU * (2.70158f * tU + 1.70158f);
            case EaseType.easeOutElastic:
                return pT <= 0f || pT >= 1f ? pT : Mathf.Pow(2f, -10f * pT) * Mathf.Sin((pT * 10f - 0.75f) * Mathf.PI * 2f / 3f) + 1f;
            default: return pT;
        }
    }

    private static bool IsLocal(Hashtable pArgs)
    {
        return true.Equals(pArgs["islocal"]) || true.Equals(pArgs["local"]);
    }

    private static Vector3 GetEuler(GameObject pTarget, Hashtable pArgs)
    {
        return IsLocal(pArgs) ? pTarget.transform.localEulerAngles : pTarget.transform.eulerAngles;
    }

    // Turns each angle of pTo by the shorter way round from pFrom.
    private static Vector3 ShortestEuler(Vector3 pFrom, Vector3 pTo)
    {
        return new Vector3(ShortestAngle(pFrom.x, pTo.x), ShortestAngle(pFrom.y, pTo.y), ShortestAngle(pFrom.z, pTo.z));
    }

    private static float ShortestAngle(float pFrom, float pTo)
    {
        return pFrom + ((pTo - pFrom) % 360f + 540f) % 360f - 180f;
    }

    private static Color CurrentColor(GameObject pTarget)
    {
        Renderer tRenderer = pTarget.GetComponentInChildren<Renderer>();
        return tRenderer != null ? tRenderer.material.color : Color.white;
    }

    private static Vector4 ToVector4(object pValue)
    {
        if (pValue is Vector3)
        {
            return (Vector3)pValue;
        }
        if (pValue is Color)
        {
            return (Color)pValue;
        }
        return new Vector4(Convert.ToSingle(pValue), 0f, 0f, 0f);
    }

    private static Vector3 PointOnPath(Vector3[] pPath, float pPercent)
    {
        float tLength = 0f;
        for (int tIndex = 1; tIndex < pPath.Length; tIndex++)
        {
            tLength += Vector3.Distance(pPath[tIndex - 1], pPath[tIndex]);
        }
        float tLeft = tLength * pPercent;
        for (int tIndex = 1; tIndex < pPath.Length; tIndex++)
        {
            float tSegment = Vector3.Distance(pPath[tIndex - 1], pPath[tIndex]);
            if (tLeft <= tSegment || tIndex == pPath.Length - 1)
            {
                return Vector3.Lerp(pPath[tIndex - 1], pPath[tIndex], tSegment > 0f ? tLeft / tSegment : 1f);
            }
            tLeft -= tSegment;
        }
        return pPath[0];
    }
}
