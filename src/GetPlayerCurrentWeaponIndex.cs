/*
 * Writes the player's current weapon index from FPSEventHandler.PlayerEventHandler into resut on
 * entry. It keeps doing so every frame while everyFrame is true, and otherwise finishes at once.
 */
using UnityEngine;

using HutongGames.PlayMaker;
[ActionCategory("FPS")]
public class GetPlayerCurrentWeaponIndex : FsmStateAction
{
    public FsmInt resut;
    public FsmBool everyFrame;

    public override void OnEnter()
    {
        DoAction();

        if (!everyFrame.Value)
            Finish();
    }

    public override void OnUpdate()
    {
        DoAction();
    }

    void DoAction()
    {
        resut.Value = FPSEventHandler.PlayerEventHandler.CurrentWeaponIndex.Get();
    }
}
