// Stand-in for NGUI's controls (Unity plug-in): UIProgressBar/UISlider hold a 0..1 value, UIGrid lays out its children, UIDragDropItem follows a drag, buttons and sounds only hold their settings.
using System.Collections.Generic;
using UnityEngine;

public class UIWidgetContainer : MonoBehaviour
{
}

public class UIProgressBar : UIWidgetContainer
{
    public List<EventDelegate> onChange = new List<EventDelegate>();

    private float mValue = 1f;

    public float value
    {
        get { return mValue; }
        set
        {
            float tValue = Mathf.Clamp01(value);
            if (tValue != mValue)
            {
                mValue = tValue;
                EventDelegate.Execute(onChange);
            }
        }
    }
}

public class UISlider : UIProgressBar
{
}

public class UIGrid : UIWidgetContainer
{
    public enum Arrangement
    {
        Horizontal,
        Vertical,
    }

    public enum Sorting
    {
        None,
        Alphabetic,
    }

    public Arrangement arrangement = Arrangement.Horizontal;
    public Sorting sorting = Sorting.None;
    public int maxPerLine;
    public float cellWidth = 200f;
    public float cellHeight = 200f;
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

    // Places the active children cell by cell from the grid's origin, wrapping after maxPerLine.
    public void Reposition()
    {
        List<Transform> tChildren = new List<Transform>();
        for (int i = 0; i < transform.childCount; i++)
        {
            Transform tChild = transform.GetChild(i);
            if (tChild.gameObject.activeSelf)
            {
                tChildren.Add(tChild);
            }
        }
        if (sorting == Sorting.Alphabetic)
        {
            tChildren.Sort((tA, tB) => string.CompareOrdinal(tA.name, tB.name));
        }
        int tLine = 0;
        int tCell = 0;
        foreach (Transform tChild in tChildren)
        {
            float tZ = tChild.localPosition.z;
            tChild.localPosition = (arrangement == Arrangement.Horizontal)
                ? new Vector3(cellWidth * tCell, -cellHeight * tLine, tZ)
                : new Vector3(cellWidth * tLine, -cellHeight * tCell, tZ);
            if (++tCell >= maxPerLine && maxPerLine > 0)
            {
                tCell = 0;
                ++tLine;
            }
        }
    }
}

public class UIButtonColor : UIWidgetContainer
{
}

public class UIButton : UIButtonColor
{
}

public class UIButtonScale : MonoBehaviour
{
}

// Plays nothing: the clip and volume are only held.
public class UIPlaySound : MonoBehaviour
{
    public AudioClip audioClip;
    public float volume = 1f;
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
