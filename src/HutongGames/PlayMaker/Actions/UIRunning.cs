/*
 * Broadcasts AWAKE when the state is entered and SLEEP when it is left, finishing at once each
 * time.
 */
using HutongGames.PlayMaker;

namespace HutongGames.PlayMaker.Actions
{
    /// <summary>
    /// UI工作动作
    /// </summary>
    public class UIRunning : UIBase
    {
        public override void OnEnter()
        {
            StateChange(UIState.AWAKE);
            Finish();
        }

        public override void OnExit()
        {
            StateChange(UIState.SLEEP);
            Finish();
        }
    }
}
