// Stand-in for NGUI's UITweener, TweenPosition, TweenAlpha, TweenScale and TweenRotation (UI kit): a played tween jumps to its end state at once and fires onFinished on its next Update.
using System.Collections.Generic;
using UnityEngine;

public abstract class UITweener : MonoBehaviour
{
    public List<EventDelegate> onFinished = new List<EventDelegate>();

    bool mFinishPending;

    public void PlayForward()
    {
        Play(true);
    }

    public void PlayReverse()
    {
        Play(false);
    }

    // Forward ends at "to", reverse at "from".
    void Play(bool forward)
    {
        Apply(forward);
        mFinishPending = true;
        enabled = true;
    }

    protected void Update()
    {
        if (!mFinishPending) return;
        mFinishPending = false;
        EventDelegate.Execute(onFinished);
        if (!mFinishPending) enabled = false;
    }

    protected abstract void Apply(bool toEnd);
}

public class TweenPosition : UITweener
{
    public Vector3 from;
    public Vector3 to;

    protected override void Apply(bool toEnd)
    {
        transform.localPosition = toEnd ? to : from;
    }
}

// Sets the alpha of the widget or panel on the same object.
public class TweenAlpha : UITweener
{
    public float from = 1f;
    public float to = 1f;

    protected override void Apply(bool toEnd)
    {
        UIRect rect = GetComponent<UIRect>();
        if (rect != null) rect.alpha = toEnd ? to : from;
    }
}

public class TweenScale : UITweener
{
    public Vector3 from = Vector3.one;
    public Vector3 to = Vector3.one;

    protected override void Apply(bool toEnd)
    {
        transform.localScale = toEnd ? to : from;
    }
}

// Angles in degrees.
public class TweenRotation : UITweener
{
    public Vector3 from;
    public Vector3 to;

    protected override void Apply(bool toEnd)
    {
        transform.localRotation = Quaternion.Euler(toEnd ? to : from);
    }
}
