/*
 * Hides the UI: it broadcasts HIDE, clears this type's active UI slot and plays the hide tween for
 * tweenType, finishing when the tween completes. On exit it sends UI_HOST/RESUME to the host that
 * UIShow paused underneath.
 */
namespace HutongGames.PlayMaker.Actions
{
    /// <summary>
    /// UI隐藏动作
    /// </summary>
    public class UIHide : UIBase
    {
        public override void OnEnter()
        {
            StateChange(UIState.HIDE);
            ActiveUI = null;

            switch(tweenType)
            {
                case TweenType.Special:
                    TweenSpecial.Play(false, () =>
                        {
                            // After the Special tween ends, alpha is set to hidden at once, then
                            // the action finishes.
                            NGUIExtension._TweenAlpha(Owner, false, 0);
                            Finish();
                        });
                    break;
                case TweenType.Alpha:
                    NGUIExtension._TweenAlpha(Owner, false, 0.25f, Finish);
                    break;
                case TweenType.Scale:
                    NGUIExtension._TweenScale(Owner, false, 0.25f, Finish);
                    break;
            }
        }

        public override void OnExit()
        {
            switch (uiType)
            {
                // Minor resumes the Major host. Popup resumes the Minor host if one is active,
                // otherwise the Major.
                case UIType.Minor:
                    if (FSMs.ActiveFSM_Major)
                    {
                        FSMs.ActiveFSM_Major.SendEvent("UI_HOST/RESUME");
                    }
                    break;
                case UIType.Popup:
                    if (FSMs.ActiveFSM_Minor)
                    {
                        FSMs.ActiveFSM_Minor.SendEvent("UI_HOST/RESUME");
                    }
                    else
                    {
                        if (FSMs.ActiveFSM_Major)
                        {
                            FSMs.ActiveFSM_Major.SendEvent("UI_HOST/RESUME");
                        }
                    }
                    break;
            }
        }
    }
}
