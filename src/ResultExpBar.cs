using UnityEngine;

/// <summary>
/// The result screen's experience bar. IsDone is false while a shown bar's fill tween (the
/// UITweener on the same object) still runs; GOSLevelUp waits for it before granting the exp.
/// </summary>
public class ResultExpBar : MonoBehaviour
{
    static ResultExpBar shown;

    public static bool IsDone
    {
        get
        {
            if (shown == null) return true;
            UITweener tween = shown.GetComponent<UITweener>();
            return tween == null || !tween.enabled;
        }
    }

    void OnEnable()
    {
        shown = this;
    }

    void OnDisable()
    {
        if (shown == this) shown = null;
    }
}
