/*
 * Sets up NGUI sprites for the five contextual touch buttons and fades each sprite's alpha in or
 * out as its button becomes active or inactive.
 */
using UnityEngine;

public class vp_UIContextualControlsNGUI : vp_UIContextualControls
{
    protected override void SetupButtons()
    {
        // Returns early when buttons already exist, so repeated calls do not add duplicates.
        if (m_Buttons.Count > 0)
            return;

        m_Buttons.Add(new vp_UIContextualControlNGUI(AttackButton));
        // Jump and Run start visible; the others start at alpha 0.
        m_Buttons.Add(new vp_UIContextualControlNGUI(JumpButton, true));
        m_Buttons.Add(new vp_UIContextualControlNGUI(ReloadButton));
        m_Buttons.Add(new vp_UIContextualControlNGUI(ZoomButton));
        m_Buttons.Add(new vp_UIContextualControlNGUI(RunButton, true));
    }

    protected override void TweenColor(vp_UIContextualControl button, bool active)
    {
        vp_UIContextualControlNGUI control = (vp_UIContextualControlNGUI)button;
        if (control == null)
            return;
        UISprite sprite = control.Sprite;
        if (sprite == null)
            return;

        vp_NGUITween.FadeTo(sprite, active ? 1 : 0, FadeDuration, button.Handle);
    }

    public class vp_UIContextualControlNGUI : vp_UIContextualControl
    {
        public UISprite Sprite;

        public vp_UIContextualControlNGUI(GameObject obj, bool active = false) : base(obj, active)
        {
            Sprite = obj.GetComponentInChildren<UISprite>();
            // Only the alpha changes and the sprite's RGB is kept. TweenColor later fades that
            // alpha to 1 or 0 over FadeDuration.
            Color oldColor = Sprite.color;
            oldColor.a = active ? 1 : 0;
            Sprite.color = oldColor;
        }
    }

}
