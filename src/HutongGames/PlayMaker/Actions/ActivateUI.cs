/*
 * Starts a UI host: it finds the target's "UI_FSM_Host" FSM, stores the chosen tween type in that
 * FSM's "TweenType" int, sends UI_HOST/START and finishes at once. On exit it sends UI_HOST/STOP
 * and writes the tween duration into this action's own FSM float "TweenTime".
 */
using UnityEngine;
using HutongGames.PlayMaker;

namespace HutongGames.PlayMaker.Actions
{
    [ActionCategory("UI")]
    public class ActivateUI : FsmStateAction
    {
        [RequiredField]
        public FsmGameObject uiGameObject;
        public TweenType tweenType;

        PlayMakerFSM uiFSM;
        /// <summary>
        /// Tween duration, set once per action instance. Special takes it from
        /// UITweenSpecial.Initialize and every other type gets 0. It keeps its value on later
        /// entries.
        /// </summary>
        float? tweenTime;
        public override void Reset()
        {
            uiGameObject = null;
        }

        public override void OnEnter()
        {
            // With no target the action returns without finishing and without touching the host.
            if (uiGameObject.Value == null)
            {
                return;
            }
            if (tweenType == TweenType.Special && !tweenTime.HasValue)
            {
                // Reuses the target's UITweenSpecial, or adds one when it is missing, so the
                // duration can be read from it.
                UITweenSpecial tween = uiGameObject.Value.GetComponent<UITweenSpecial>() ?? uiGameObject.Value.AddComponent<UITweenSpecial>();
                tweenTime = tween.Initialize();
            }

            if (!tweenTime.HasValue)
            {
                tweenTime = 0;
            }

            uiFSM = ActionHelpers.GetGameObjectFsm(uiGameObject.Value, "UI_FSM_Host");
            // The host reads this int back through UIBase.tweenType to pick its show and hide
            // tweens.
            uiFSM.FsmVariables.GetFsmInt("TweenType").Value = (int)tweenType;
            uiFSM.SendEvent("UI_HOST/START");
            Finish();
        }

        public override void OnExit()
        {
            if (uiFSM != null)
            {
                uiFSM.SendEvent("UI_HOST/STOP");
                // Written to this action's FSM, not to the host's.
                Fsm.GetFsmFloat("TweenTime").Value = tweenTime.HasValue ? tweenTime.Value : 0;
            }

        }
    }
}
