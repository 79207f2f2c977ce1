// Stand-in for FingerGestures' gesture recognizers and finger detectors (Unity plug-in): they hold their settings and read no touches;
// a caller feeds the tap, drag and pinch recognizers instead, and each call builds the gesture and raises OnGesture at once:
//   TapRecognizer.RaiseTap(position, selection)
//   DragRecognizer.RaiseDrag(phase, position, deltaMove, selection)   (StartPosition is kept from the Started call)
//   PinchRecognizer.RaisePinch(phase, position, delta, selection)
// The selection is whatever the caller passes (null when nothing is picked).
using System;
using UnityEngine;

public class GestureRecognizer : MonoBehaviour
{
    public bool UseSendMessage = true;
    public bool IsExclusive;
    private int mRequiredFingerCount = 1;

    public int RequiredFingerCount
    {
        get { return mRequiredFingerCount; }
        set { mRequiredFingerCount = value; }
    }
}

public class GestureRecognizerTS<T> : GestureRecognizer where T : Gesture, new()
{
    public event Action<T> OnGesture;
    private T mCurrentGesture;

    protected T Raise(T pGesture, Vector2 pPosition, GameObject pSelection)
    {
        pGesture.Position = pPosition;
        pGesture.Selection = pSelection;
        if (OnGesture != null)
        {
            OnGesture(pGesture);
        }
        return pGesture;
    }

    protected T RaiseNew(Vector2 pPosition, GameObject pSelection)
    {
        return Raise(new T { StartPosition = pPosition }, pPosition, pSelection);
    }

    // A continuous gesture keeps one record from Started to Ended.
    protected T Continue(ContinuousGesturePhase pPhase, Vector2 pPosition)
    {
        if (pPhase == ContinuousGesturePhase.Started || mCurrentGesture == null)
        {
            mCurrentGesture = new T { StartPosition = pPosition };
        }
        (mCurrentGesture as ContinuousGesture).Phase = pPhase;
        return mCurrentGesture;
    }
}

public class TapRecognizer : GestureRecognizerTS<TapGesture>
{
    public TapGesture RaiseTap(Vector2 pPosition, GameObject pSelection)
    {
        return RaiseNew(pPosition, pSelection);
    }
}

public class SwipeRecognizer : GestureRecognizer
{
}

public class LongPressRecognizer : GestureRecognizer
{
}

public class DragRecognizer : GestureRecognizerTS<DragGesture>
{
    public DragGesture RaiseDrag(ContinuousGesturePhase pPhase, Vector2 pPosition, Vector2 pDeltaMove, GameObject pSelection)
    {
        DragGesture tGesture = Continue(pPhase, pPosition);
        tGesture.DeltaMove = pDeltaMove;
        return Raise(tGesture, pPosition, pSelection);
    }
}

public class PinchRecognizer : GestureRecognizerTS<PinchGesture>
{
    public PinchGesture RaisePinch(ContinuousGesturePhase pPhase, Vector2 pPosition, float pDelta, GameObject pSelection)
    {
        PinchGesture tGesture = Continue(pPhase, pPosition);
        tGesture.Delta = pDelta;
        return Raise(tGesture, pPosition, pSelection);
    }
}

public class FingerDownDetector : MonoBehaviour
{
}

public class FingerUpDetector : MonoBehaviour
{
    public bool UseSendMessage = true;
}
