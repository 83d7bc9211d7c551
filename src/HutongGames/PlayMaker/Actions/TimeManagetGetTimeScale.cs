/*
 * Copies TimeManager.TimeScale into store on entry. With everyFrame it keeps copying on every
 * update; otherwise it finishes after one read.
 */
using UnityEngine;
using HutongGames.PlayMaker;

namespace HutongGames.PlayMaker.Actions
{
    [ActionCategory(ActionCategory.Time)]
    public class TimeManagetGetTimeScale : FsmStateAction
    {
        public FsmFloat store;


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
            store.Value = TimeManager.TimeScale;
        }

    }
}
