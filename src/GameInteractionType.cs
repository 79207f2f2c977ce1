// Race track triggers: the jump limit, its release and the end line.
public enum GameInteractionType
{
    None = 0,
    JumpLimit,
    JumpLimitResum,
    EndLine,
}
