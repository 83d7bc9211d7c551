namespace com.lanbenex.fps.AI.Projectiles
{
/// <summary>
/// What dealt the damage; carried with a shot's settings and with melee and range damage.
/// </summary>
public enum E_DamageType
{
    Gun
}
}
