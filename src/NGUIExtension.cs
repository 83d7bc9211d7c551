using UnityEngine;

/// <summary>
/// Shows or hides an NGUI object by tweening its alpha (to 1 or 0) or its scale (to one or zero)
/// from where it is now; onFinished runs when the tween ends, at once for a duration of 0.
/// </summary>
public static class NGUIExtension
{
    public static void _TweenAlpha(this GameObject go, bool show, float duration = 0.25f, EventDelegate.Callback onFinished = null)
    {
        finish(TweenAlpha.Begin(go, duration, show ? 1f : 0f), duration, onFinished);
    }

    public static void _TweenAlpha(this Component c, bool show, float duration = 0.25f, EventDelegate.Callback onFinished = null)
    {
        c.gameObject._TweenAlpha(show, duration, onFinished);
    }

    public static void _TweenScale(this GameObject go, bool show, float duration = 0.25f, EventDelegate.Callback onFinished = null)
    {
        finish(TweenScale.Begin(go, duration, show ? Vector3.one : Vector3.zero), duration, onFinished);
    }

    static void finish(UITweener tween, float duration, EventDelegate.Callback onFinished)
    {
        if (onFinished == null) return;
        if (duration <= 0f) onFinished();
        else EventDelegate.Add(tween.onFinished, onFinished, true);
    }
}
