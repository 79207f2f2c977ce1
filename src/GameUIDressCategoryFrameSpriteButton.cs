/*
 * A placeholder category button left in the feed category grids of the UI prefab; the feed scene
 * finds these and destroys them before it builds its own buttons.
 */
using TallenorCommon.GlobalCommon;

public class GameUIDressCategoryFrameSpriteButton : TallenorUIWidget<TallenorUISpriteButtonData>
{
}
