// Stand-in for NGUI's tweens (Unity plug-in): UITweener, TweenAlpha, TweenPosition, TweenScale move their value each frame by RealTime.deltaTime; UIPlayTween starts them.
using System.Collections.Generic;
using UnityEngine;

public abstract class UITweener : MonoBehaviour
{
    public enum Style
    {
        Once,
        Loop,
        PingPong,
    }

    public Style style = Style.Once;
    public float duration = 1f;
    public float delay;
    public List<EventDelegate> onFinished = new List<EventDelegate>();

    private float mFactor;
    private float mDirection = 1f;
    private float mDelayLeft = -1f;

    public float tweenFactor
    {
        get { return mFactor; }
        set { mFactor = Mathf.Clamp01(value); }
    }

    // True when the factor sits at the end the tween is heading to.
    internal bool isAtEnd
    {
        get { return mDirection > 0f ? mFactor >= 1f : mFactor <= 0f; }
    }

    void Update()
    {
        float tDelta = RealTime.deltaTime;
        if (mDelayLeft < 0f)
        {
            mDelayLeft = delay;
        }
        if (mDelayLeft > 0f)
        {
            mDelayLeft -= tDelta;
            return;
        }
        mFactor += (duration > 0f ? tDelta / duration : 1f) * mDirection;
        if (style == Style.Loop && (mFactor > 1f || mFactor < 0f))
        {
            mFactor -= Mathf.Floor(mFactor);
        }
        else if (style == Style.PingPong && (mFactor > 1f || mFactor < 0f))
        {
            mFactor = Mathf.Clamp01(mFactor);
            mDirection = -mDirection;
        }
        if (style == Style.Once && (mFactor > 1f || mFactor < 0f))
        {
            mFactor = Mathf.Clamp01(mFactor);
            OnUpdate(mFactor);
            enabled = false;
            EventDelegate.Execute(onFinished);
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

    public void PlayReverse()
    {
        Play(false);
    }

    public void ResetToBeginning()
    {
        mDelayLeft = -1f;
        mFactor = mDirection > 0f ? 0f : 1f;
        OnUpdate(mFactor);
    }

    protected abstract void OnUpdate(float pFactor);
}

public class TweenAlpha : UITweener
{
    public float from = 1f;
    public float to = 1f;

    private UIRect mRect;
    private float mValue = 1f;

    public float value
    {
        get { return mRect != null ? mRect.alpha : mValue; }
        set
        {
            mValue = value;
            if (mRect == null)
            {
                mRect = GetComponent<UIRect>();
            }
            if (mRect != null)
            {
                mRect.alpha = value;
            }
        }
    }

    protected override void OnUpdate(float pFactor)
    {
        value = Mathf.Lerp(from, to, pFactor);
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
    public bool includeChildren;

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
        UITweener[] tTweens = includeChildren ? tweenTarget.GetComponentsInChildren<UITweener>(true) : tweenTarget.GetComponents<UITweener>();
        foreach (UITweener tTween in tTweens)
        {
            tTween.Play(pForward);
            if (tTween.isAtEnd)
            {
                tTween.ResetToBeginning();
            }
        }
    }
}
