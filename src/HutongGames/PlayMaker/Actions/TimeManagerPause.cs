/*
 * Pauses time through TimeManager when pause is true and unpauses it otherwise, then finishes.
 * pause defaults to false, so an unchanged action unpauses.
 */
using UnityEngine;


namespace HutongGames.PlayMaker.Actions
{
    [ActionCategory(ActionCategory.Time)]
    public class TimeManagerPause : FsmStateAction
    {
        public FsmBool pause = false;

        public override void OnEnter()
        {
            if(pause.Value)
            {
                TimeManager.PauseTime();
            }
            else
            {
                TimeManager.UnpauseTime();
            }
            
            Finish();
        }
    }
}
