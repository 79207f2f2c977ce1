// Stand-in for NGUI's event parts (Unity plug-in): EventDelegate lists, UIEventListener and UICamera; touches come from callers through UICamera.Notify, no raycast is made; none arrives while the NGUI cameras take no input.
using System.Collections.Generic;
using UnityEngine;

public class EventDelegate
{
    public delegate void Callback();

    private Callback mCallback;

    public EventDelegate(Callback pCallback)
    {
        mCallback = pCallback;
    }

    public void Execute()
    {
        if (mCallback != null)
        {
            mCallback();
        }
    }

    public static EventDelegate Add(List<EventDelegate> pList, Callback pCallback)
    {
        if (pList == null)
        {
            return null;
        }
        foreach (EventDelegate tDelegate in pList)
        {
            if (tDelegate.mCallback == pCallback)
            {
                return tDelegate;
            }
        }
        EventDelegate tNew = new EventDelegate(pCallback);
        pList.Add(tNew);
        return tNew;
    }

    public static bool Remove(List<EventDelegate> pList, Callback pCallback)
    {
        return pList != null && pList.RemoveAll(tDelegate => tDelegate.mCallback == pCallback) > 0;
    }

    public static void Execute(List<EventDelegate> pList)
    {
        if (pList == null)
        {
            return;
        }
        foreach (EventDelegate tDelegate in pList.ToArray())
        {
            tDelegate.Execute();
        }
    }
}

public class UIEventListener : MonoBehaviour
{
    public delegate void VoidDelegate(GameObject pGo);
    public delegate void BoolDelegate(GameObject pGo, bool pState);
    public delegate void VectorDelegate(GameObject pGo, Vector2 pDelta);

    public VoidDelegate onClick;
    public BoolDelegate onPress;
    public VoidDelegate onDragStart;
    public VectorDelegate onDrag;
    public VoidDelegate onDragEnd;

    public static UIEventListener Get(GameObject pGo)
    {
        UIEventListener tListener = pGo.GetComponent<UIEventListener>();
        if (tListener == null)
        {
            tListener = pGo.AddComponent<UIEventListener>();
        }
        return tListener;
    }

    void OnClick()
    {
        if (onClick != null)
        {
            onClick(gameObject);
        }
    }

    void OnPress(bool pIsPressed)
    {
        if (onPress != null)
        {
            onPress(gameObject, pIsPressed);
        }
    }

    void OnDragStart()
    {
        if (onDragStart != null)
        {
            onDragStart(gameObject);
        }
    }

    void OnDrag(Vector2 pDelta)
    {
        if (onDrag != null)
        {
            onDrag(gameObject, pDelta);
        }
    }

    void OnDragEnd()
    {
        if (onDragEnd != null)
        {
            onDragEnd(gameObject);
        }
    }
}

public class UICamera : MonoBehaviour
{
    public class MouseOrTouch
    {
        public Vector2 pos;
    }

    // The touch being processed; callers set pos before Notify to simulate where the finger is.
    public static MouseOrTouch currentTouch = new MouseOrTouch();

    public bool useMouse = true;
    public bool useTouch = true;
    public bool allowMultiTouch = true;

    // Sends the NGUI event pFuncName ("OnClick", "OnPress", "OnDrag"...) with pObj to pGo; sends nothing while the
    // scene's NGUI cameras take no input (all disabled, or touch and mouse both off).
    public static void Notify(GameObject pGo, string pFuncName, object pObj)
    {
        if (pGo != null && pGo.activeInHierarchy && TakesInput())
        {
            pGo.SendMessage(pFuncName, pObj, SendMessageOptions.DontRequireReceiver);
        }
    }

    private static bool TakesInput()
    {
        UICamera[] tCameras = FindObjectsOfType<UICamera>();
        foreach (UICamera tCamera in tCameras)
        {
            if (tCamera.enabled && (tCamera.useTouch || tCamera.useMouse))
            {
                return true;
            }
        }
        return tCameras.Length == 0;
    }
}
