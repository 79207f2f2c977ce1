// The body region a shower tool's ray hit; None when nothing was hit.
public enum ShowerColliderType
{
    None = 0,
    Body,
    Hair,
    LeafType,
}
