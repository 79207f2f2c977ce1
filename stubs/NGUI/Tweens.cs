// Stand-in for NGUI's tweens (Unity plug-in): UITweener, TweenAlpha, TweenPosition, TweenScale move their value each frame by RealTime.deltaTime; UIPlayTween starts them.
using UnityEngine;

public abstract class UITweener : MonoBehaviour
{
    public float duration = 1f;

    private float mFactor;
    private float mDirection = 1f;

    // True when the factor sits at the end the tween is heading to.
    internal bool isAtEnd
    {
        get { return mDirection > 0f ? mFactor >= 1f : mFactor <= 0f; }
    }

    // Plays once: at the end the tween stops.
    void Update()
    {
        mFactor += (duration > 0f ? RealTime.deltaTime / duration : 1f) * mDirection;
        if (mFactor > 1f || mFactor < 0f)
        {
            mFactor = Mathf.Clamp01(mFactor);
            OnUpdate(mFactor);
            enabled = false;
            return;
        }
        OnUpdate(mFactor);
    }

    public void Play(bool pForward)
    {
        mDirection = pForward ? 1f : -1f;
        enabled = true;
    }

    public void PlayForward()
    {
        Play(true);
    }

    public void ResetToBeginning()
    {
        mFactor = mDirection > 0f ? 0f : 1f;
        OnUpdate(mFactor);
    }

    protected abstract void OnUpdate(float pFactor);
}

public class TweenAlpha : UITweener
{
    public float from = 1f;
    public float to = 1f;

    // Fades the widget on this object, when there is one.
    protected override void OnUpdate(float pFactor)
    {
        UIWidget tWidget = GetComponent<UIWidget>();
        if (tWidget != null)
        {
            tWidget.alpha = Mathf.Lerp(from, to, pFactor);
        }
    }
}

public class TweenPosition : UITweener
{
    public Vector3 from;
    public Vector3 to;

    protected override void OnUpdate(float pFactor)
    {
        transform.localPosition = Vector3.Lerp(from, to, pFactor);
    }
}

public class TweenScale : UITweener
{
    public Vector3 from = Vector3.one;
    public Vector3 to = Vector3.one;

    protected override void OnUpdate(float pFactor)
    {
        transform.localScale = Vector3.Lerp(from, to, pFactor);
    }
}

public class UIPlayTween : MonoBehaviour
{
    public GameObject tweenTarget;

    void Awake()
    {
        if (tweenTarget == null)
        {
            tweenTarget = gameObject;
        }
    }

    // Plays every tween on tweenTarget (this object when unset), restarting those already at their end.
    public void Play(bool pForward)
    {
        Awake();
        foreach (UITweener tTween in tweenTarget.GetComponents<UITweener>())
        {
            tTween.Play(pForward);
            if (tTween.isAtEnd)
            {
                tTween.ResetToBeginning();
            }
        }
    }
}
