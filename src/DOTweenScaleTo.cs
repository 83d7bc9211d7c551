#if SETUP_PLAYMAKER
using UnityEngine;
using HutongGames.PlayMaker;

using Tooltip = HutongGames.PlayMaker.TooltipAttribute;

using DG.Tweening;

[ActionCategory("FPS")]
public class DOTweenScaleTo : FsmStateAction
{
    public FsmOwnerDefault gameObject;

    public FsmVector3 vectorScale;

    public FsmFloat time;

    public FsmBool stopOnExit;
    
    Tween scaleTween;

    public DOTweenScaleTo()
    {
    }

    public override void Reset()
    {
        base.Reset();
        stopOnExit = new FsmBool() { Value = true };
    }

    public override void OnEnter()
    {
        base.OnEnter();
        DoTween();
        OnTimeScaleChange ();
        TimeManager.Callback += OnTimeScaleChange;
    }

    public override void OnExit()
    {
        base.OnExit();
        TimeManager.Callback -= OnTimeScaleChange;

        GameObject go = Fsm.GetOwnerDefaultTarget(gameObject);
        if (go == null) { return; }

        if (stopOnExit.IsNone)
        {
            go.transform.DOKill(false);
        }
        else if (stopOnExit.Value)
        {
            go.transform.DOKill(false);
        }
    }

    void DoTween()
    {
        GameObject go = Fsm.GetOwnerDefaultTarget(gameObject);
        if (go == null) { return; }

        scaleTween = go.transform.DOScale(vectorScale.Value, time.Value).OnComplete(OnFinish).SetEase(Ease.Linear).OnKill(() =>
        {
            scaleTween = null;
        });
    }

    void OnFinish()
    {
        Finish();
    }

    void OnTimeScaleChange()
    {
        if (scaleTween != null && scaleTween.IsActive())
        {
            scaleTween.timeScale = TimeManager.TimeScale;
        }
    }
}

#endif
