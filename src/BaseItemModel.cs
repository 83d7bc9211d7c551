/*
 * Base for shop items: it holds identity and pricing, plus a keyed save scheme shared by the
 * subclasses. Each saved property goes into the "Items" group under the ID joined to the property
 * name; for example, ID "ak" with "GunLevel" gives the key "akGunLevel". Saving is suppressed
 * until Init sets isInited, so values assigned while item definitions are filled in are not
 * written.
 */
using UnityEngine;
using System;

[Serializable]
public class BaseItemModel
{
    string id;
    string name;
    int cashPrice;
    int unloclkLevel;
    protected ItemTypes type;

    /// <summary>
    /// ID and Name trim on both set and get, so they must be assigned before they are read.
    /// </summary>
    public string ID
    {
        get
        {
            return id.Trim();
        }
        set
        {
            id = value.Trim();
        }
    }

    public string Name
    {
        get
        {
            return name.Trim();
        }
        set
        {
            name = value.Trim();
        }
    }

    public string LocalizedName
    {
        get
        {
            return Localization.Get(ID);
        }
    }

    /// <summary>
    /// "M-16 Rifle" becomes "M16Rifle". This form is the key used for the Discount lookup.
    /// </summary>
    public string CName
    {
        get
        {
            return Name.Trim().Replace(" ", string.Empty).Replace("-", string.Empty);
        }
    }

    public int CashPrice
    {
        get
        {
            return cashPrice;
        }
        set
        {
            cashPrice = value;
        }
    }

    public virtual ItemTypes Type
    {
        get
        {
            return type;
        }
        set
        {
            type = value;
        }
    }

    public int DiamondPrice
    {
        get
        {
            return GameManager.ConvertCashToDiamond(CashPrice);
        }
    }

    public int DiscountDiamondPrice
    {
        get
        {
            // The Discount value is read in tenths and clamped to 0..1, then the result is
            // truncated. A value of 8 makes a 100-diamond item cost 80; 10 or more gives full
            // price, and 0 or less gives 0.
            return (int)(DiamondPrice * Mathf.Clamp01(Discount.Get(CName) * 0.1f));
        }
    }

    public int UnlockLevel
    {
        get
        {
            return unloclkLevel;
        }
        set
        {
            unloclkLevel = value;
        }
    }

    int scale = 300;
    public int Scale
    {
        get
        {
            return scale;
        }
        set
        {
            scale = value;
        }
    }

    protected bool isInited = false;

    public virtual void Init()
    {
        if (isInited)
        {
            return;
        }
        isInited = true;
    }

    protected void SavePropertie(string propertieName, object value)
    {
        if (!isInited)
        {
            return;
        }
        // The group and key must match LoadPropertie exactly for saved values to come back.
        xDataPrefs.Set("Items", ID + propertieName, value);
    }

    protected T LoadPropertie<T>(string propertieName, T defaultValue)
    {
        return xDataPrefs.Get<T>("Items", ID + propertieName, defaultValue);
    }
}
