// What a race track object is: vines to jump or crouch, coins, props and tips; None is an empty slot.
public enum GameObstacleType
{
    None = 0,
    BottomVine,
    MiddleVine,
    Coin,
    Shield,
    Fly,
    Magnet,
    AiPlayer,
    TipLeft,
    TipRight,
    TipUp,
    TipGetStar,
}
