/*
 * Holds a gun's base stats and the player's state for it, and saves purchase, equip, sale and
 * level through the base class's keyed save and load. Raw stats arrive through plain setters.
 * Level-scaled values are computed on each read by passing CurrentLevel, the base stat and Type to
 * CaculateGunProperties. Init must run before any change is saved: SavePropertie does nothing
 * until isInited is set. Init sets that flag before loading, so each loaded value is written back
 * only when it differs from the current field.
 */
using System;

[Serializable]
public abstract class AbstractGunModel : BaseItemModel
{
    float damage;
    protected float frequencyPerMin;
    float range;
    int maxLevel;
    float upgradeParameter;

    public int MaxLevel
    {
        get
        {
            return maxLevel;
        }
        set
        {
            maxLevel = value;
        }
    }

    public float Damage
    {
        get
        {
            return damage;
        }
        set
        {
            damage = value;
        }
    }

    public virtual float FrequencyPerMin
    {
        get
        {
            return frequencyPerMin;
        }
        set
        {
            frequencyPerMin = value;
        }
    }

    public virtual float Range
    {
        get
        {
            return range;
        }

        set
        {
            range = value;
        }
    }

    public float UpgradeParameter
    {
        get
        {
            return upgradeParameter;
        }
        set
        {
            upgradeParameter = value;
        }
    }

    private bool isPurchased;

    public bool IsPurchased
    {
        get
        {
            return isPurchased;
        }
        set
        {
            if (isPurchased != value)
            {
                isPurchased = value;
                SavePropertie("IsPurchased", isPurchased);
            }
        }
    }

    private bool isEquiped;
    public bool IsEquiped
    {
        get
        {
            return isEquiped;
        }
        set
        {
            if (isEquiped != value)
            {
                isEquiped = value;
                SavePropertie("IsEquiped", isEquiped);
            }
        }
    }

    bool saleAble;
    public bool SaleAble
    {
        get
        {
            return saleAble;
        }
        set
        {
            if (saleAble != value)
            {
                saleAble = value;
                SavePropertie("SaleAble", saleAble);
            }
        }
    }

    /// <summary>
    /// These column setters parse text straight into the backing fields and bypass the property
    /// setters, so nothing is saved. A string that bool.TryParse cannot read leaves the field
    /// false.
    /// </summary>
    public string IsEquipedColumn
    {
        set
        {
            bool.TryParse(value, out isEquiped);
        }
    }

    public string IsPurchasedColumn
    {
        set
        {
            bool.TryParse(value, out isPurchased);
        }
    }

    public string SaleAbleColumn
    {
        set
        {
            bool.TryParse(value, out saleAble);
        }
    }

    /// <summary>
    /// Starts at 1, so an item with no saved level counts as level 1.
    /// </summary>
    private int currentLevel = 1;
    public virtual int CurrentLevel
    {
        get
        {
            return currentLevel;
        }
        set
        {
            if (currentLevel != value)
            {
                currentLevel = value;
                // Saved under "GunLevel" rather than the property name, and Init loads the same
                // key.
                SavePropertie("GunLevel", currentLevel);
            }
        }
    }

    public virtual float CurrentDamage
    {
        get
        {
            return CaculateGunProperties.CaculateDamage(CurrentLevel, Damage, Type);
        }
    }

    public virtual float NextLevelDamage
    {
        get
        {
            // Returns 0 once CurrentLevel has reached MaxLevel instead of computing a level beyond
            // it.
            if (CurrentLevel < MaxLevel)
            {
                return CaculateGunProperties.CaculateDamage(CurrentLevel + 1, Damage, Type);
            }
            else
            {
                return 0;
            }
        }
    }

    /// <summary>
    /// Cache for MaxLevelDamage, where 0 means not yet computed. A computed result of 0 is
    /// therefore recomputed on every read. Once a value is cached, later changes to MaxLevel,
    /// Damage or Type are not reflected.
    /// </summary>
    protected float maxLevelDamage = 0;
    public virtual float MaxLevelDamage
    {
        get
        {
            if (maxLevelDamage == 0)
            {
                maxLevelDamage = CaculateGunProperties.CaculateDamage(MaxLevel, Damage, Type);
            }

            return maxLevelDamage;
        }
    }

    public virtual int CurrentUpgradePrice
    {
        get
        {
            return CaculateGunProperties.CaculateUpgradePrice(CurrentLevel, UpgradeParameter);
        }
    }

    public virtual int CurrentUpgradeSuccessRate
    {
        get
        {
            // Levels 1 to 5 give 9 down to 5, which are not below 5, so they return 10. Level 6
            // gives 4 and returns 4, level 10 returns 0, and higher levels go negative.
            int rate = 10 - CurrentLevel;
            return rate < 5 ? rate : 10;
        }
    }

    public override void Init()
    {
        // Makes Init idempotent, so repeated calls do not reload or re-save.
        if (isInited)
        {
            return;
        }
        // The flag is set first so the setters below save. Each one writes only when the loaded
        // value differs from the field.
        isInited = true;
        IsPurchased = LoadPropertie("IsPurchased", IsPurchased);
        IsEquiped = LoadPropertie("IsEquiped", IsEquiped);
        CurrentLevel = LoadPropertie("GunLevel", CurrentLevel);
    }
}
