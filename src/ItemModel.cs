/*
 * A consumable item whose stock count is saved per ID. Use takes one from stock when any remain;
 * otherwise it asks GameManager to buy the item with diamonds at DiamondPrice. Either way it
 * reports the outcome through the callback.
 */
using System;

[Serializable]
public class ItemModel : BaseItemModel
{
    public enum ItemName
    {
        Revive,
        Gatling,
        Decelerate,
        Health,
        Epinephrine,
        C4,
        Invincible
    }

    public string Description
    {
        get
        {
            return Localization.Get(string.Format("item-desc-{0}", ID));
        }
    }

    int itemsStock;
    public int ItemsStock
    {
        get
        {
            return itemsStock;
        }
        // Unlike the other saved setters, this one saves on every assignment after Init, even when
        // the value is unchanged.
        set
        {
            itemsStock = value;
            SavePropertie("ItemsStock", itemsStock);
        }
    }

    public override ItemTypes Type
    {
        get
        {
            return ItemTypes.Item;
        }
    }

    public override void Init()
    {
        if (isInited)
        {
            return;
        }
        isInited = true;
        // Loading through the property writes the loaded count back to storage.
        ItemsStock = LoadPropertie("ItemsStock", itemsStock);
    }

    public void Use(Action<bool> action)
    {
        Action<bool> done = (result) =>
        {
            action(result);
        };

        if (ItemsStock > 0)
        {
            // The stock path completes at once. A successful diamond purchase is used up directly
            // and leaves ItemsStock unchanged.
            ItemsStock--;
            done(true);
        }
        else
        {
            GameManager.PurchaseWithDiamond(DiamondPrice, (result) =>
            {
                if (result)
                {
                    // The toast appears only when the purchase succeeded, while done always
                    // receives the result.
                    UIToast.ShowUseDiamonds(DiamondPrice);
                }
                done(result);
            }, true);
        }
    }
}
