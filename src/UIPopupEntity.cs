/*
 * Runs a check registered for the shown popup when this state is entered and again every
 * frameCount frames, sending UI_Popup_Result/Cancel whenever the check returns true; leaving the
 * state drops the check.
 */
using System;

using HutongGames.PlayMaker;
using HutongGames.PlayMaker.Actions;

using UnityEngine;

[ActionCategory("UI/UIPopup")]
public class UIPopupEntity : FsmStateAction
{
    private const int DEFAULT_FRAME_COUNT = 30;

    private static Func<bool> _func;
    private static int _frameCount;


    public UIPopupEntity()
    {
    }


    public static void Register(Func<bool> func, int frameCount = DEFAULT_FRAME_COUNT)
    {
        _func = func;
        _frameCount = frameCount;
    }

    private void execute()
    {
        if (_func != null && _func())
        {
            this.Fsm.Event("UI_Popup_Result/Cancel");
        }
    }


    public override void OnEnter()
    {
        execute();
    }


    public override void OnExit()
    {
        _func = null;
        _frameCount = 0;
    }


    public override void OnUpdate()
    {
        if (_frameCount <= 0) return;

        // With the default of 30, the check runs on frames 30, 60, 90 and so on.
        if (Time.frameCount % _frameCount == 0) execute();
    }
}
