/*
 * Binds the gun model-browsing state to the primary weapon item type.
 */
using HutongGames.PlayMaker;

public class PrimaryModelState : AbstractGunModelState
{
    protected override ItemTypes type
    {
        get { return ItemTypes.PrimaryWeapon; }
    }
}
