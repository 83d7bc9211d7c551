/// <summary>
/// Face shown beside a talking-avatar message; the name is the sprite's name.
/// </summary>
public enum E_AvatarIcon
{
    Talking_Default
}
