/*
 * Stores TimeManager.DeltaTime in storeValue on entry. With everyFrame it does so on every update;
 * otherwise it finishes after the first read.
 */
using UnityEngine;

namespace HutongGames.PlayMaker.Actions
{
    [ActionCategory(ActionCategory.Time)]
    public class TimeManagerDeltaTime : FsmStateAction
    {
        [UIHint(UIHint.Variable)]
        [RequiredField]
        public FsmFloat storeValue;

        /// <summary>
        /// Reset sets this to null, yet its Value is read on each call, so it must be assigned.
        /// </summary>
        public FsmBool affectByTimeManager;

        public bool everyFrame;

        public override void Reset()
        {
            storeValue = null;
            affectByTimeManager = null;
            everyFrame = false;
        }

        public override void OnEnter()
        {
            DoGetTimeInfo();

            if (!everyFrame)
                Finish();
        }

        public override void OnUpdate()
        {
            DoGetTimeInfo();
        }

        void DoGetTimeInfo()
        {
            storeValue.Value = TimeManager.DeltaTime(affectByTimeManager.Value);
        }
    }
}
