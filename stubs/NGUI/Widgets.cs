// Stand-in for NGUI's widgets (Unity plug-in): UIWidget, UISprite, UITexture, UILabel, UIPanel, UIAtlas hold their values; nothing is drawn.
using UnityEngine;

public class UIWidget : MonoBehaviour
{
    private Color mColor = Color.white;
    private Texture mTexture;

    public int depth;
    public int width = 100;
    public int height = 100;

    public Color color
    {
        get { return mColor; }
        set { mColor = value; }
    }

    public float alpha
    {
        get { return mColor.a; }
        set { mColor.a = value; }
    }

    public Texture mainTexture
    {
        get { return mTexture; }
        set { mTexture = value; }
    }

    /// <summary>
    /// Changes nothing in this stub, whereas NGUI resizes the widget to match its texture's pixel
    /// size.
    /// </summary>
    public void MakePixelPerfect()
    {
    }
}

public class UISprite : UIWidget
{
    private float mFillAmount = 1f;

    public UIAtlas atlas;
    public string spriteName;

    public float fillAmount
    {
        get { return mFillAmount; }
        set { mFillAmount = Mathf.Clamp01(value); }
    }
}

public class UITexture : UIWidget
{
    public Rect uvRect = new Rect(0f, 0f, 1f, 1f);
}

public class UILabel : UIWidget
{
    public string text = "";
    public int fontSize = 16;
}

public class UIPanel : MonoBehaviour
{
    public Vector2 clipOffset;
}

public class UIAtlas : MonoBehaviour
{
    public Material spriteMaterial;
}
