/*
 * Binds the gun model-browsing state to the secondary weapon type.
 */
using HutongGames.PlayMaker;

public class SecondaryModelState : AbstractGunModelState
{
    protected override ItemTypes type
    {
        get { return ItemTypes.SecondaryWeapon; }
    }
}
