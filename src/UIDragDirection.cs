// The direction a tool drag has taken: None until the pointer has moved far enough.
public enum UIDragDirection
{
    None = 0,
    Horizontal,
}
