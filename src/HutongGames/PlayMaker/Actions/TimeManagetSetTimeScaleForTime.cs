/*
 * Passes timeScale, duration and realTime to TimeManager.SlowTime once and finishes at once, so
 * the state does not wait for the duration to pass.
 */
using UnityEngine;

namespace HutongGames.PlayMaker.Actions
{
    [ActionCategory(ActionCategory.Time)]
    public class TimeManagetSetTimeScaleForTime : FsmStateAction
    {
        public FsmFloat timeScale;

        public FsmFloat duration;

        public bool realTime;

        public override void OnEnter()
        {
            DoTimeScale();
            Finish();
        }

        void DoTimeScale()
        {
            TimeManager.SlowTime(timeScale.Value, duration.Value, realTime);
        }
    }
}
