#if SETUP_PLAYMAKER
using UnityEngine;
using HutongGames.PlayMaker;

using Tooltip = HutongGames.PlayMaker.TooltipAttribute;

using DG.Tweening;

[ActionCategory("FPS")]
public class FPSDOTweenMoveTo : FsmStateAction
{
    public FsmOwnerDefault gameObject;

    public FsmVector3 vectorPosition;

    public FsmFloat speed;

    public FsmBool orientToPath;

    public FsmBool stopOnExit;
    
    Tween lookTween;
    Tween moveTween;

    Animator animator;

    public FPSDOTweenMoveTo()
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
        animator = Fsm.GetOwnerDefaultTarget(gameObject).GetComponent<Animator>();
        DoTween();
        OnTimeScaleChange();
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
        Transform goTrans = go.transform;

        Vector3 dirVec = vectorPosition.Value - goTrans.position;
        if (dirVec == Vector3.zero)
        {
            Finish();
            return;
        }

        Vector3 lookEuler = Quaternion.LookRotation(dirVec).eulerAngles;
        if (orientToPath.Value)
        {
            lookTween = goTrans.DORotate(lookEuler, 0.2f).OnKill(() =>
            {
                lookTween = null;
            });
        }
        else
        {
            if (lookEuler.y > 180)
            {
                lookEuler.y -= 360;
            }
            else if (lookEuler.y < -180)
            {
                lookEuler.y += 360;
            }

            if (animator != null)
            {
                animator.SetFloat("RunAngle", lookEuler.y);
            }
        }

        float len = Vector3.Distance(go.transform.position, vectorPosition.Value);
        moveTween = goTrans.DOMove(vectorPosition.Value, len / speed.Value).OnComplete(OnFinish).SetEase(Ease.Linear).OnKill(() =>
        {
            moveTween = null;
        });
        moveTween.OnUpdate(() => {
            if (!Fsm.Active && moveTween.IsPlaying())
            {
                moveTween.TogglePause();
            }
        });
    }

    void OnFinish()
    {
        Finish();
    }

    void OnTimeScaleChange()
    {
        if (lookTween != null && lookTween.IsActive())
        {
            lookTween.timeScale = TimeManager.TimeScale;
        }

        if (moveTween != null && moveTween.IsActive())
        {
            moveTween.timeScale = TimeManager.TimeScale;
        }
    }
}

#endif
