/// <summary>
/// The store commands UIModelState forwards to the FSM's active model state.
/// </summary>
public interface IModelState
{
    void Next();

    void Previous();

    void PurchaseWithCoins();

    void PurchaseWithDiamonds();

    void Equip(bool isEquiped);

    void Upgrade();
}
