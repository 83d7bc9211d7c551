/*
 * Applies timeScale through TimeManager.SetTimeScale on entry. With everyFrame it reapplies it on
 * every update, so changes to the variable take effect while the state is active; otherwise it
 * finishes at once.
 */
using UnityEngine;

namespace HutongGames.PlayMaker.Actions
{
    [ActionCategory(ActionCategory.Time)]
    public class TimeManagetSetTimeScale : FsmStateAction
    {
        public FsmFloat timeScale;

        public bool everyFrame;

        public override void OnEnter()
        {
            DoTimeScale();

            if (!everyFrame)
                Finish();
        }

        public override void OnUpdate()
        {
            DoTimeScale();
        }

        void DoTimeScale()
        {
            TimeManager.SetTimeScale(timeScale.Value);
        }
    }
}
