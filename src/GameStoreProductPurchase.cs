/*
 * The store's purchase popup (the store scene's storeProductPurchaseObjectPrefab). For a preview it
 * shows the chosen product's price on its buy button and waits: buy runs the purchase, close or
 * the back key drops it. A restore runs the plug-in's restore. Either way it then raises
 * onProcessFinished and destroys itself.
 */
using UnityEngine;
using System.Collections;
using TallenorCommon.GlobalCommon;

public class GameStoreProductPurchase : MonoBehaviour
{
    public delegate void OnProcessFinished();

    public OnProcessFinished onProcessFinished;

    // The button the preview was answered with; None while it waits.
    private GameButtonId mClickedButtonId = GameButtonId.None;

    public IEnumerator ProcessPreviewPurchase(TallenorStoreProductItemData pProductData)
    {
        foreach (GameUISpriteIDButton tButton in GameUISpriteIDButton.ListenAll(gameObject, OnSpriteButtonClicked))
        {
            if (tButton.buttonId == GameButtonId.Store_Preview_Buy)
            {
                tButton.GetComponentInChildren<UILabel>().text = pProductData.CurrencySymbol + pProductData.Price;
            }
        }

        while (mClickedButtonId == GameButtonId.None)
        {
            yield return new WaitForEndOfFrame();
        }

        if (mClickedButtonId == GameButtonId.Store_Preview_Buy)
        {
            yield return StartCoroutine(GamePluginManager.ShareManager.StoreKitPurchaseProduct(pProductData.BundleId));
        }

        Finish();
    }

    public IEnumerator ProcessRestore()
    {
        yield return StartCoroutine(GamePluginManager.ShareManager.StoreKitRestore());

        Finish();
    }

    public void ProcessBackEvent()
    {
        if (mClickedButtonId == GameButtonId.None)
        {
            mClickedButtonId = GameButtonId.Store_Close;
        }
    }

    private void OnSpriteButtonClicked(TallenorUIWidget<TallenorUISpriteButtonData> pButton)
    {
        GameButtonId tButtonId = ((GameUISpriteIDButton)pButton).buttonId;
        if (mClickedButtonId == GameButtonId.None && (tButtonId == GameButtonId.Store_Preview_Buy || tButtonId == GameButtonId.Store_Close))
        {
            mClickedButtonId = tButtonId;
        }
    }

    private void Finish()
    {
        if (onProcessFinished != null)
        {
            onProcessFinished();
        }
        Destroy(gameObject);
    }
}
