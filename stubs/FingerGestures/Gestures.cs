// Stand-in for FingerGestures' gesture and finger event records (Unity plug-in): plain data filled by the recognizers' Raise methods.
using UnityEngine;

public enum ContinuousGesturePhase
{
    None,
    Started,
    Updated,
    Ended
}

public class Gesture
{
    public Vector2 Position { get; set; }
    public Vector2 StartPosition { get; set; }
    public GameObject Selection { get; set; }
}

public class DiscreteGesture : Gesture
{
}

public class ContinuousGesture : Gesture
{
    public ContinuousGesturePhase Phase { get; set; }
}

public class TapGesture : DiscreteGesture
{
}

public class SwipeGesture : DiscreteGesture
{
}

public class LongPressGesture : DiscreteGesture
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

public class FingerEvent
{
    public Vector2 Position { get; set; }
    public GameObject Selection { get; set; }
}

public class FingerDownEvent : FingerEvent
{
}

public class FingerUpEvent : FingerEvent
{
}
