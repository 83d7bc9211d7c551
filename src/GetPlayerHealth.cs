/*
 * Reads the player's current health through the event handler's Health getter into an FSM float,
 * then finishes.
 */
#region

using HutongGames.PlayMaker;
using UnityEngine;

#endregion

[ActionCategory("Game")]
public class GetPlayerHealth : FsmStateAction
{
    public FsmFloat healthRestore;

    public override void OnEnter()
    {
        healthRestore.Value = FPSEventHandler.PlayerEventHandler.Health.Get.Invoke();
        Finish();
    }
}
