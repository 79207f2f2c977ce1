// When a scene content interaction fires; flags, each a bit of its own, tested with &.
using System;

[Flags]
public enum GameSceneInteractTriggerType
{
    InArea = 1,
    ReachLocation = 2,
}
