/*
 * Waits for a span of time by summing TimeManager.DeltaTime, honoring affectByTimeManager, then
 * finishes and sends finishEvent.
 */
using UnityEngine;

namespace HutongGames.PlayMaker.Actions
{
    [ActionCategory(ActionCategory.Time)]
    public class TimeManagerWait : FsmStateAction
    {

        [RequiredField]
        public FsmFloat time;

        public FsmEvent finishEvent;

        public FsmBool affectByTimeManager;

        private float startTime;
        private float timer;
        public override void Reset()
        {
            time = 1f;
            finishEvent = null;
            affectByTimeManager = null;
        }

        public override void OnEnter()
        {
            // A zero or negative time sends finishEvent and finishes on entry without waiting.
            if (time.Value <= 0f)
            {
                Fsm.Event(finishEvent);
                Finish();
                return;
            }
            startTime = FsmTime.RealtimeSinceStartup;
            timer = 0f;
        }

        public override void OnUpdate()
        {
            // Example: time 1 with deltas of 0.25 reaches 1 on the fourth update, and the >= check
            // finishes there.
            timer += TimeManager.DeltaTime(affectByTimeManager.Value);

            if (timer >= time.Value)
            {
                // Here Finish comes before the event, while the zero-time case sends the event
                // first.
                Finish();
                if (finishEvent != null)
                {
                    Fsm.Event(finishEvent);
                }
            }
        }
    }
}
