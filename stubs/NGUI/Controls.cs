// Stand-in for NGUI's controls (Unity plug-in): UIProgressBar/UISlider hold a 0..1 value, UIGrid lays out its children, UIDragDropItem follows a drag, buttons and sounds are only switched on and off.
using UnityEngine;

public class UIProgressBar : MonoBehaviour
{
    private float mValue = 1f;

    public float value
    {
        get { return mValue; }
        set { mValue = Mathf.Clamp01(value); }
    }
}

public class UISlider : UIProgressBar
{
}

public class UIGrid : MonoBehaviour
{
    public bool repositionNow;

    void Start()
    {
        Reposition();
    }

    void Update()
    {
        if (repositionNow)
        {
            repositionNow = false;
            Reposition();
        }
    }

    // Places the active children in one row from the grid's origin, a 200-wide cell each.
    private void Reposition()
    {
        int tCell = 0;
        for (int i = 0; i < transform.childCount; i++)
        {
            Transform tChild = transform.GetChild(i);
            if (tChild.gameObject.activeSelf)
            {
                tChild.localPosition = new Vector3(200f * tCell++, 0f, tChild.localPosition.z);
            }
        }
    }
}

public class UIButton : MonoBehaviour
{
}

public class UIButtonScale : MonoBehaviour
{
}

// Plays nothing: it is only switched on and off.
public class UIPlaySound : MonoBehaviour
{
}

public class UIDragScrollView : MonoBehaviour
{
}

public class UIDragDropItem : MonoBehaviour
{
    private bool mIsDragging;

    void OnDragStart()
    {
        mIsDragging = enabled;
    }

    // While enabled, the item follows the drag: the delta is in pixels, a local unit under the UI root.
    void OnDrag(Vector2 pDelta)
    {
        if (mIsDragging && enabled)
        {
            transform.localPosition += new Vector3(pDelta.x, pDelta.y, 0f);
        }
    }

    void OnDragEnd()
    {
        mIsDragging = false;
    }

    // Ends the drag: the item stays where it is.
    public void StopDragging(GameObject pGo)
    {
        mIsDragging = false;
    }
}

// Stand-in for NGUI's example script ExampleDragDropItem: a UIDragDropItem with nothing more.
public class ExampleDragDropItem : UIDragDropItem
{
}

// Stand-in for NGUI's example script WindowAutoYaw: only switched on and off; it turns nothing.
public class WindowAutoYaw : MonoBehaviour
{
}
