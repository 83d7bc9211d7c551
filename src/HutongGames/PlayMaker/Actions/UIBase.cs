/*
 * Base for the UI host actions that run inside a UI's own FSM. They read UIType and TweenType from
 * that FSM's int variables and record the active UI per type in a global variable. They broadcast
 * state changes both as FSM events and through the owner's UIStateChange.
 */
using HutongGames.PlayMaker;

namespace HutongGames.PlayMaker.Actions
{
    [ActionCategory("UI/Host")]
    public class UIBase : FsmStateAction
    {
        /// <summary>
        /// 事件发送目标，是自己
        /// </summary>
        protected FsmEventTarget self = new FsmEventTarget()
        {
            target = FsmEventTarget.EventTarget.GameObject,
            gameObject = new FsmOwnerDefault()
            {
                OwnerOption = OwnerDefaultOption.UseOwner,
            },
            sendToChildren = new FsmBool(true),
        };

        /// <summary>
        /// UI类型
        /// </summary>
        protected UIType uiType
        {
            // Read from this FSM's "UIType" int on each access.
            get { return (UIType)Fsm.Variables.GetFsmInt("UIType").Value; }
        }

        /// <summary>
        /// UI动画类型
        /// </summary>
        protected TweenType tweenType
        {
            get
            {
                // ActivateUI writes this int into the host before it sends UI_HOST/START.
                return (TweenType)Fsm.Variables.GetFsmInt("TweenType").Value;
            }
        }

        /// <summary>
        /// 屏幕上激活的UI
        /// </summary>
        protected UnityEngine.GameObject ActiveUI
        {
            set
            {
                // Writes the global GameObject named "ActiveUI/<type>", e.g. "ActiveUI/Popup" for
                // UIType.Popup, so there is one slot per type.
                FsmVariables.GlobalVariables.GetFsmGameObject(string.Format("ActiveUI/{0}", uiType)).Value = value;
            }
        }


        /// <summary>
        /// 状态改变
        /// </summary>
        /// <param name="state"></param>
        protected void StateChange(UIState state)
        {
            // Sends "UI/<state>" to the owner and its children, e.g. UIState.HIDE sends "UI/HIDE".
            // It then calls the owner's UIStateChange, which UIInitialize adds.
            Fsm.Event(self, string.Format("UI/{0}", state.ToString()));
            Fsm.GameObject.GetComponent<UIStateChange>().Call(state);
        }
        /// <summary>
        /// UI状态切换的动画脚本引用
        /// </summary>
        protected UITweenSpecial TweenSpecial
        {
            get
            {
                // Looked up on every access; null when the owner has none.
                return Fsm.GameObject.GetComponent<UITweenSpecial>();
            }
        }

    }
}
