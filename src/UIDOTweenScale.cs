/*
 * Scale version of UIDOTweener. InitTweener snaps localScale to from and builds a paused tween
 * toward to over duration; the Correct methods snap straight to either end.
 */
using UnityEngine;

using DG.Tweening;

public class UIDOTweenScale : UIDOTweener
{
    public Vector3 from;
    public Vector3 to = new Vector3(1, 1, 1);

    protected override void CorrectToFrom()
    {
        transform.localScale = from;
    }

    protected override void CorrectToTo()
    {
        transform.localScale = to;
    }

    protected override void InitTweener()
    {
        transform.localScale = from;

        tweener = DOTween.To(
            () => transform.localScale,
            (x) => transform.localScale = x,
            to, duration)
            .Pause();
    }
}
