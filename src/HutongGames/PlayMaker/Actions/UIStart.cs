/*
 * Registers the owner as the active UI of its type, broadcasts START and sets the starting pose
 * for the show tween. Alpha starts at full scale and alpha 0, Scale starts at alpha 1 and zero
 * scale, and Special leaves both as they are. It needs a UIPanel on the owner and finishes at
 * once.
 */
using UnityEngine;

namespace HutongGames.PlayMaker.Actions
{
    /// <summary>
    /// UI启动动作
    /// </summary>
    public class UIStart : UIBase
    {
        public override void OnEnter()
        {
            ActiveUI = this.Owner;

            StateChange(UIState.START);

            switch (tweenType)
            {
                case TweenType.Alpha:
                    Owner.transform.localScale = Vector3.one;
                    Owner.GetComponent<UIPanel>().alpha = 0;
                    break;
                case TweenType.Scale:
                    Owner.GetComponent<UIPanel>().alpha = 1;
                    Owner.transform.localScale = Vector3.zero;
                    break;
            }

            Finish();
        }
    }
}
