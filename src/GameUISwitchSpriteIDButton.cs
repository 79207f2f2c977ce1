/*
 * An NGUI on/off sprite button that carries a GameButtonId, such as the music toggle on the cover
 * page. IsOn shows the state by switching the button's sprite to onSpriteName or offSpriteName.
 */
using TallenorCommon.GlobalCommon;

public class GameUISwitchSpriteIDButton : TallenorUIWidget<TallenorUISwitchSpriteButtonData>, IGameUIButtonIdentifier
{
    public GameButtonId buttonId;
    public string onSpriteName;
    public string offSpriteName;

    public GameButtonId ButtonId
    {
        get { return buttonId; }
    }

    public bool IsOn
    {
        set { GetComponentInChildren<UISprite>().spriteName = value ? onSpriteName : offSpriteName; }
    }
}
