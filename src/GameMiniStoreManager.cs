/*
 * The mini store popup (Resources prefab "common_mini_store"). It offers the one product named by
 * singleStoreProductId, with its price on the buy button, and ends in one of four ways: bought,
 * purchase failed, the full store asked for, or closed. It reports the end through
 * onMiniStoreFinished and destroys itself.
 */
using UnityEngine;
using System.Collections;
using TallenorCommon.GlobalCommon;

public class GameMiniStoreManager : MonoBehaviour
{
    public enum FinishedState
    {
        EnterStore,
        BuySuccessful,
        Closed,
        BuyFailed,
    }

    public delegate void OnMiniStoreFinished(FinishedState pState);

    public OnMiniStoreFinished onMiniStoreFinished;

    // Set by the opener right after Instantiate, so it is read from Start on.
    public GameStoreProductId singleStoreProductId;

    private TallenorStoreProductItemData mProductData;
    private bool mMiniStoreIsProcessing = false;

    // True while a purchase runs; the popup then takes no clicks and no back key.
    public bool MiniStoreIsProcessing
    {
        get { return mMiniStoreIsProcessing; }
    }

    void Start()
    {
        string tBundleId = GamePluginManager.ShareManager.StoreProductBundleIdentifier(singleStoreProductId);
        mProductData = GameData.SharedData.StoreProductDatas.Find(pData => pData.BundleId == tBundleId);

        foreach (GameUISpriteIDButton tButton in GameUISpriteIDButton.ListenAll(gameObject, OnSpriteButtonClicked))
        {
            if (tButton.buttonId == GameButtonId.Store_Preview_Buy)
            {
                tButton.GetComponentInChildren<UILabel>().text = mProductData.CurrencySymbol + mProductData.Price;
            }
        }
    }

    private void OnSpriteButtonClicked(TallenorUIWidget<TallenorUISpriteButtonData> pButton)
    {
        if (mMiniStoreIsProcessing)
        {
            return;
        }

        switch (((GameUISpriteIDButton)pButton).buttonId)
        {
            case GameButtonId.Store_Preview_Buy:
                StartCoroutine(PurchaseProduct());
                break;
            case GameButtonId.Store_Shop:
                Finish(FinishedState.EnterStore);
                break;
            case GameButtonId.Store_Close:
                Finish(FinishedState.Closed);
                break;
        }
    }

    private IEnumerator PurchaseProduct()
    {
        mMiniStoreIsProcessing = true;
        yield return StartCoroutine(GamePluginManager.ShareManager.StoreKitPurchaseProduct(mProductData.BundleId));
        mMiniStoreIsProcessing = false;

        Finish(mProductData.IsContentsObtained ? FinishedState.BuySuccessful : FinishedState.BuyFailed);
    }

    private void Finish(FinishedState pState)
    {
        if (onMiniStoreFinished != null)
        {
            onMiniStoreFinished(pState);
        }
        Destroy(gameObject);
    }

    public void ProcessBackEvent()
    {
        if (!mMiniStoreIsProcessing)
        {
            Finish(FinishedState.Closed);
        }
    }
}
