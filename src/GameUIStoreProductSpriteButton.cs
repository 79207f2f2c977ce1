/*
 * One product button of the store: it keeps its product row and shows the price, the currency
 * symbol followed by the price, on its label.
 */
using TallenorCommon.GlobalCommon;

public class GameUIStoreProductSpriteButton : TallenorUIWidget<TallenorUISpriteButtonData>
{
    private TallenorStoreProductItemData mStoreProductData;

    public TallenorStoreProductItemData StoreProductData
    {
        get { return mStoreProductData; }
        set
        {
            mStoreProductData = value;
            UpdatePriceLabel();
        }
    }

    // The atlas of every sprite in the button.
    public UIAtlas UiAtlas
    {
        set
        {
            foreach (UISprite tSprite in GetComponentsInChildren<UISprite>())
            {
                tSprite.atlas = value;
            }
        }
    }

    // Lifts every widget of the button by the value, keeping their order inside the button.
    public int Depth
    {
        set
        {
            foreach (UIWidget tWidget in GetComponentsInChildren<UIWidget>())
            {
                tWidget.depth += value;
            }
        }
    }

    public void UpdatePriceLabel()
    {
        GetComponentInChildren<UILabel>().text = mStoreProductData.CurrencySymbol + mStoreProductData.Price;
    }
}
