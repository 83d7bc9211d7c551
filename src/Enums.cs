/// <summary>
/// What an item is. The three gun kinds index the equipped-gun array.
/// </summary>
public enum ItemTypes
{
    PrimaryWeapon = 0,
    SecondaryWeapon = 1,
    RPG = 2,
    Ally,
    Item,
    Undefine
}

/// <summary>
/// The map's game mode; (int)mode + 1 is the FSM's mode number.
/// </summary>
public enum MapMode
{
    Chapter,
    Fruit,
    Infinity
}

public enum E_MonsterWeaponType
{
    None
}
