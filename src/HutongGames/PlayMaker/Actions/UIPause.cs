/*
 * Finishes at once on entry and does nothing else.
 */
using HutongGames.PlayMaker;

namespace HutongGames.PlayMaker.Actions
{
    public class UIPause : UIBase
    {
        public override void OnEnter()
        {
            Finish();
        }
    }
}
