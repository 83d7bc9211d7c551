/*
 * Animation component for NGUI widgets. For a Fade animation on an object with a UIWidget, it
 * builds a tween of the widget's alpha to endValueFloat over duration. That tween is stored in the
 * tween field before the base Awake runs.
 */
using UnityEngine;
using DG.Tweening;
using DG.Tweening.Core;
using DG.Tweening.Core.Enums;
using DG.Tweening.Plugins.Options;
#pragma warning disable 1591
namespace DG.Tweening
{
    [AddComponentMenu("DOTween/DOTween Animation NGUI")]
    public class DOTweenAnimationNGUI : DOTweenAnimation
    {
        // Switch to the NGUI widget if the Fade option was chosen
        protected override void Awake()
        {
            if (animationType == DOTweenAnimationType.Fade) {
                UIWidget w = GetComponent<UIWidget>();
                if (w != null) {
                    tween = DOTween.To(()=>w.alpha, x=> w.alpha = x, endValueFloat, duration);
                }
            }

            base.Awake();
        }
    }
}
