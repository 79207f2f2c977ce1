// Stand-in for FingerGestures' FingerGestures component (Unity plug-in): marks the object that carries the recognizers; reads no touches.
using UnityEngine;

public class FingerGestures : MonoBehaviour
{
}
