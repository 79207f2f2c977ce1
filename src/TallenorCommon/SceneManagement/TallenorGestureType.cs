// Framework: the kinds of touch gesture a scene accepts (flags of a scene's valid-gesture mask).
using System;

namespace TallenorCommon.SceneManagement
{
    [Flags]
    public enum TallenorGestureType
    {
        None = 0,
        Tap = 1,
        Drag = 2,
        Pinch = 4,
        Down = 8,
        Up = 16
    }
}
