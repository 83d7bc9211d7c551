/// <summary>
/// Prepare-state base for non-gun slots, adding a public index field.
/// </summary>
public abstract class AbstractNotGunPrepareState : AbstractPrepareState
{
    public int index;
}
