/// <summary>
/// The part of an enemy a hit zone stands for; the owner reads it from the zone's name.
/// </summary>
public enum E_BodyPart
{
    Body,
    Head,
    Shield,
    Truck
}
