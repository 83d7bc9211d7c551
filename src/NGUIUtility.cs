using UnityEngine;

public static class NGUIUtility
{
    /// <summary>
    /// Showing switches the object on and fades its alpha to 1; hiding fades it to 0 and then
    /// switches it off, unless it was shown again meanwhile.
    /// </summary>
    public static void SetActive_Alpha(GameObject go, bool active, float duration)
    {
        if (active) go.SetActive(true);
        TweenAlpha tween = TweenAlpha.Begin(go, duration, active ? 1f : 0f);
        if (active) return;
        if (duration <= 0f) go.SetActive(false);
        else EventDelegate.Add(tween.onFinished, () => { if (tween.to == 0f) go.SetActive(false); }, true);
    }
}
