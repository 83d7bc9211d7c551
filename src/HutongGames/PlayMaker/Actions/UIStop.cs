/*
 * Broadcasts STOP to the owner and its children and finishes at once.
 */
namespace HutongGames.PlayMaker.Actions
{
    /// <summary>
    /// UI关闭动作
    /// </summary>
    public class UIStop : UIBase
    {
        public override void OnEnter()
        {
            StateChange(UIState.STOP);
            Finish();
        }
    }
}
