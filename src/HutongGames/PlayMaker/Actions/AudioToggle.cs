/*
 * Mutes audio when the toggle is false and unmutes it when true, then finishes at once.
 */
using UnityEngine;

namespace HutongGames.PlayMaker.Actions
{
    [ActionCategory("UI")]
    public class AudioToggle : FsmStateAction
    {
        public FsmBool toggle;

        public override void OnEnter()
        {
            AudioController.Mute = !toggle.Value;
            Finish();
        }
    }
}
