// Stand-in for FingerGestures' gesture records (Unity plug-in): plain data filled by the recognizers' Raise methods.
using UnityEngine;

public enum ContinuousGesturePhase
{
    Started = 1,
    Updated = 2,
    Ended = 3
}

public class Gesture
{
    public Vector2 Position { get; set; }
    public Vector2 StartPosition { get; set; }
    public GameObject Selection { get; set; }
}

public class ContinuousGesture : Gesture
{
    public ContinuousGesturePhase Phase { get; set; }
}

public class TapGesture : Gesture
{
}

public class DragGesture : ContinuousGesture
{
    public Vector2 DeltaMove;
}

public class PinchGesture : ContinuousGesture
{
    public float Delta { get; set; }
}
