/*
 * Copies the toggle value into GameManager.EnableEveryplay on entry, then finishes at once.
 */
using UnityEngine;

namespace HutongGames.PlayMaker.Actions
{
    [ActionCategory("UI")]
    public class EveryplayToggle : FsmStateAction
    {
        public FsmBool toggle;

        public override void OnEnter()
        {
            GameManager.EnableEveryplay = toggle.Value;
            Finish();
        }
    }
}
