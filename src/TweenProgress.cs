using UnityEngine;

/// <summary>
/// Tween the UISlider's value.
/// </summary>

public class TweenProgress : UITweener
{
    /// <summary>
    /// Looks on this object first, then in its children. The result is cached, and the lookup
    /// repeats while nothing is found.
    /// </summary>
    public UISlider cachedSlider { get { if (mSlider == null) { mSlider = GetComponent<UISlider>(); if (mSlider == null) mSlider = GetComponentInChildren<UISlider>(); } return mSlider; } }
    [Range(0, 1)] public float from = 1;
    [Range(0, 1)] public float to = 1;

    UISlider mSlider;

    /// <summary>
    /// Tween's current value.
    /// </summary>

    public float value { get { return cachedSlider.value; } set { cachedSlider.value = value; } }

    /// <summary>
    /// Tween the value.
    /// </summary>

    protected override void OnUpdate(float factor, bool isFinished) { value = Mathf.Lerp(from, to, factor); }

    /// <summary>
    /// Start the tweening operation.
    /// </summary>

    public static TweenProgress Begin(GameObject go, float duration, float to)
    {
        TweenProgress comp = UITweener.Begin<TweenProgress>(go, duration);
        // Starts from the slider's current value, so the bar moves on from where it stands.
        comp.from = comp.value;
        comp.to = to;

        // A zero or negative duration jumps straight to the end value and disables the tweener.
        if (duration <= 0f)
        {
            comp.Sample(1f, true);
            comp.enabled = false;
        }
        return comp;
    }

    /// <summary>
    /// Start the tweening operation.
    /// </summary>
    public static TweenProgress Begin(GameObject go, float duration, float from, float to)
    {
        TweenProgress comp = UITweener.Begin<TweenProgress>(go, duration);
        comp.from = from;
        comp.to = to;

        if (duration <= 0f)
        {
            comp.Sample(1f, true);
            comp.enabled = false;
        }
        return comp;
    }

    /// <summary>
    /// Set the 'from' to the current value.
    /// </summary>

    public override void SetStartToCurrentValue() { from = value; }

    /// <summary>
    /// Set the 'to' to the current value.
    /// </summary>

    public override void SetEndToCurrentValue() { to = value; }
}
