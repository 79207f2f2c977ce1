/*
 * Gives a UI button's id, so the scene managers can route a click by GameButtonId whatever kind of
 * button raised it.
 */
public interface IGameUIButtonIdentifier
{
    GameButtonId ButtonId { get; }
}
