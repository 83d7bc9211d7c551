using UnityEngine;

/// <summary>
/// The HUD's talking avatar, kept in the global FSM object "GAMING/TalkAvatar". Code sets
/// icon_enum and message; they are shown on the sprite (named after the icon) and the label.
/// </summary>
public class TalkAvatarMessage : MonoBehaviour
{
    public UISprite icon;
    public UILabel label;

    public E_AvatarIcon icon_enum;
    public string message;

    private void Update()
    {
        if (icon != null)
        {
            icon.spriteName = icon_enum.ToString();
        }
        if (label != null)
        {
            label.text = message;
        }
    }
}
