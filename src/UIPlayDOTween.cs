/*
 * Plays every UIDOTweener on the target whose group matches, optionally resetting each one first,
 * and finishes the state only when all of them report completion.
 */
using DG.Tweening;
using HutongGames.PlayMaker;
using HutongGames.PlayMaker.Actions;
using UnityEngine;

[ActionCategory("UI")]
public class UIPlayDOTween : FsmStateAction
{

    [CheckForComponent(typeof(UIDOTweener))]
    [RequiredField]
    [Tooltip("The GameObject on which there is one or more UIDOTweener.")]
    public FsmOwnerDefault tweenTarget;

    [Tooltip("Group of the tween.")]
    public int group;

    [Tooltip("Direction to tween in.")]
    public bool backward;

    [Tooltip("Reset when start.")]
    public bool reset;

    private GameObject target;
    /// <summary>
    /// Number of tweens still running; each Play completion callback decrements it.
    /// </summary>
    private int mActive = 0;


    public override void Reset()
    {
        tweenTarget = null;
        mActive = 0;
    }


    public override void OnEnter()
    {
        target = Fsm.GetOwnerDefaultTarget(tweenTarget);

        if (target == null)
        {
            LogWarning("no gameObject target to tween");
            Finish();
            return;
        }

        UIDOTweener[] tweens = target.GetComponents<UIDOTweener>();
        foreach (UIDOTweener tween in tweens)
        {
            if (tween.group == this.group)
            {
                if (this.reset)
                {
                    tween.ResetToClear();
                }
                tween.Play(!this.backward, this.OnFinished);
                ++mActive;
            }
        }

        // With no tween in the group, nothing would ever call OnFinished, so the action finishes
        // here.
        if (mActive == 0) Finish();
    }


    private void OnFinished()
    {
        // Example: three matching tweens end in turn, taking the count from 3 to 2, 1 and 0; only
        // the last one finishes the action. The reset to zero keeps the count from going negative.
        if ((--mActive) <= 0)
        {
            mActive = 0;
            Finish();
        }
    }
}
