// Stand-in for NGUI's widgets (Unity plug-in): UIRect, UIWidget, UIBasicSprite, UISprite, UITexture, UILabel, UIPanel, UIAtlas hold their values; nothing is drawn.
using UnityEngine;

public class UIRect : MonoBehaviour
{
    private float mAlpha = 1f;

    public virtual float alpha
    {
        get { return mAlpha; }
        set { mAlpha = value; }
    }
}

public class UIWidget : UIRect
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

    public override float alpha
    {
        get { return mColor.a; }
        set { mColor.a = value; }
    }

    public virtual Texture mainTexture
    {
        get { return mTexture; }
        set { mTexture = value; }
    }

    public virtual void MakePixelPerfect()
    {
    }

    public void MarkAsChanged()
    {
    }
}

public class UIBasicSprite : UIWidget
{
    private float mFillAmount = 1f;

    public float fillAmount
    {
        get { return mFillAmount; }
        set { mFillAmount = Mathf.Clamp01(value); }
    }
}

public class UISprite : UIBasicSprite
{
    public UIAtlas atlas;
    public string spriteName;
}

public class UITexture : UIBasicSprite
{
    public Rect uvRect = new Rect(0f, 0f, 1f, 1f);
}

public class UILabel : UIWidget
{
    public string text = "";
    public int fontSize = 16;
}

public class UIPanel : UIRect
{
    public Vector2 clipOffset;
}

public class UIAtlas : MonoBehaviour
{
    public Material spriteMaterial;
}
