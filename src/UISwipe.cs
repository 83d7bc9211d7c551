/*
 * Classifies the current touch's total drag as a left or right swipe, fires the matching event and
 * then finishes.
 */
using HutongGames.PlayMaker;
using HutongGames.PlayMaker.Actions;

using UnityEngine;


[ActionCategory("UI")]
public class UISwipe : FsmStateAction
{
    public float SwipeThreadHold;

    public FsmEvent OnSwipeLeft;
    public FsmEvent OnSwipeRight;

    float pixelSizeAdjustment = 1;


    public UISwipe()
    {
    }


    public override void Awake()
    {
        if (Application.isPlaying)
        {
            pixelSizeAdjustment = UIRoot.GetPixelSizeAdjustment(Owner);
        }
    }


    public override void OnEnter()
    {
        Vector2 delta = UICamera.currentTouch.totalDelta;
        // Scaled by UIRoot's pixel size adjustment before the comparison. With a threshold of 50,
        // a delta.x of -80 fires left, while exactly 50 fires nothing.
        delta *= pixelSizeAdjustment;

        if (delta.x < -SwipeThreadHold)
        {
            Fsm.Event(OnSwipeLeft);
        }
        else if (delta.x > SwipeThreadHold)
        {
            Fsm.Event(OnSwipeRight);
        }

        Finish();
    }
}
