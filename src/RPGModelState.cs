/*
 * Binds the gun model-browsing state to the RPG item type.
 */
using HutongGames.PlayMaker;

public class RPGModelState : AbstractGunModelState
{
    protected override ItemTypes type
    {
        get { return ItemTypes.RPG; }
    }
}
