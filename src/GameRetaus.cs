/*
 * The "rate us" popup (Resources prefab "common_retaus"), shown on the map after the park or the
 * race. Rating opens the game's store page; feedback is logged; close buttons and the back key
 * dismiss it. Any answer raises onRetausProcessFinished and destroys the popup.
 */
using UnityEngine;
using TallenorCommon.GlobalCommon;

public class GameRetaus : MonoBehaviour
{
    public delegate void OnRetausProcessFinished();

    public OnRetausProcessFinished onRetausProcessFinished;

    void Start()
    {
        GameUISpriteIDButton.ListenAll(gameObject, OnSpriteButtonClicked);
    }

    private void OnSpriteButtonClicked(TallenorUIWidget<TallenorUISpriteButtonData> pButton)
    {
        switch (((GameUISpriteIDButton)pButton).buttonId)
        {
            case GameButtonId.Gutaus_Point:
            case GameButtonId.Gutaus_GoGutaus:
                TallenorPlatformSpecialSettings.OpenUrl(GamePluginManager.ShareManager.appLinkUrl, false);
                Finish();
                break;
            case GameButtonId.Gutaus_FeedBack:
                Debug.Log("GameRetaus->feedback");
                Finish();
                break;
            case GameButtonId.Gutaus_Close:
            case GameButtonId.FeedBack_Close:
                Finish();
                break;
        }
    }

    public void ProcessBackEvent()
    {
        Finish();
    }

    private void Finish()
    {
        if (onRetausProcessFinished != null)
        {
            onRetausProcessFinished();
        }
        Destroy(gameObject);
    }
}
