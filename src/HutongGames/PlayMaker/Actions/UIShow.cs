/*
 * Shows the UI. It first sends UI_HOST/PAUSE to the host underneath: Major under a Minor, and
 * Minor or else Major under a Popup. It then plays the show tween for tweenType and finishes when
 * the tween completes. SHOW is broadcast only on exit, after the tween has finished.
 */
using HutongGames.PlayMaker;

namespace HutongGames.PlayMaker.Actions
{
    /// <summary>
    /// UI显示动作
    /// </summary>
    public class UIShow : UIBase
    {
        public override void OnEnter()
        {
            switch (uiType)
            {
                case UIType.Minor:
                    if (FSMs.ActiveFSM_Major)
                    {
                        FSMs.ActiveFSM_Major.SendEvent("UI_HOST/PAUSE");
                    }
                    break;
                case UIType.Popup:
                    if (FSMs.ActiveFSM_Minor)
                    {
                        FSMs.ActiveFSM_Minor.SendEvent("UI_HOST/PAUSE");
                    }
                    else
                    {
                        if (FSMs.ActiveFSM_Major)
                        {
                            FSMs.ActiveFSM_Major.SendEvent("UI_HOST/PAUSE");
                        }
                    }
                    break;
            }

            switch (tweenType)
            {
                case TweenType.Special:
                    // For Special, alpha is set to visible at once and the Special tween runs the
                    // rest.
                    NGUIExtension._TweenAlpha(Owner, true, 0);
                    TweenSpecial.Play(true, Finish);
                    break;
                case TweenType.Alpha:
                    NGUIExtension._TweenAlpha(Owner, true, 0.25f, Finish);
                    break;
                case TweenType.Scale:
                    NGUIExtension._TweenScale(Owner, true, 0.25f, Finish);
                    break;
            }
        }

        public override void OnExit()
        {
            StateChange(UIState.SHOW);
        }
    }
}
