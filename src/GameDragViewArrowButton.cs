/*
 * An arrow button of the two-page feed category view. A click, or Move, slides the view to this
 * arrow's page (targetPos), as its base GameScrollViewArrawController does on a click.
 */
public class GameDragViewArrowButton : GameScrollViewArrawController
{
    public void Move()
    {
        MoveToolMenu(targetPos);
    }
}
