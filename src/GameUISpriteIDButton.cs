/*
 * An NGUI sprite button that carries a GameButtonId. The framework widget raises onWidgetClicked
 * and onWidgetPressed; the listeners route the click by buttonId.
 */
using System;
using TallenorCommon.GlobalCommon;
using UnityEngine;

public class GameUISpriteIDButton : TallenorUIWidget<TallenorUISpriteButtonData>, IGameUIButtonIdentifier
{
    public GameButtonId buttonId;

    public GameButtonId ButtonId
    {
        get { return buttonId; }
    }

    // For the popups: hooks pClicked to every id button under pRoot, shows their presses and lets
    // their click sounds play only while the music is on.
    public static GameUISpriteIDButton[] ListenAll(GameObject pRoot, Action<TallenorUIWidget<TallenorUISpriteButtonData>> pClicked)
    {
        GameUISpriteIDButton[] tButtons = pRoot.GetComponentsInChildren<GameUISpriteIDButton>();
        foreach (GameUISpriteIDButton tButton in tButtons)
        {
            tButton.onWidgetClicked += pClicked;
            tButton.onWidgetPressed += OnPopupButtonPressed;

            UIPlaySound tButtonSound = tButton.GetComponent<UIPlaySound>();
            if (tButtonSound != null)
            {
                tButtonSound.enabled = GameMainController.SharedController.MusicIsOn;
            }
        }
        return tButtons;
    }

    private static void OnPopupButtonPressed(TallenorUIWidget<TallenorUISpriteButtonData> pButton, bool pIsDown)
    {
        pButton.Pressed = pIsDown;
    }
}
