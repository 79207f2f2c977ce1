// The feeding set a feed scene shows: Fish (the default) is the indoor food set, Toy the park's toys.
public enum GameFeedMainCategory
{
    Fish = 0,
    Toy = 1,
}
