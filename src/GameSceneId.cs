// The game's scenes. Non (0) means "no scene", so a field that is never set names none; saved
// records hold these values.
public enum GameSceneId
{
    Non = 0,
    Main,
    Dressup,
    FeedIndoor,
    FeedOutdoor,
    Race,
    Hospital,
    Shower,
    Photo,
    Store,
}
