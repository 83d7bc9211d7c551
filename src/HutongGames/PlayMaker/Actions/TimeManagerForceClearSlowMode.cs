/*
 * Calls TimeManager.ForceStopTimeScale on entry and finishes at once; it has no settings.
 */
using UnityEngine;

namespace HutongGames.PlayMaker.Actions
{
    [ActionCategory(ActionCategory.Time)]
    public class TimeManagerForceClearSlowMode : FsmStateAction
    {
        public override void OnEnter()
        {
            TimeManager.ForceStopTimeScale();
            Finish();
        }
    }
}
