/*
 * Describes an ally: its base combat figures in AllyProps, its per-level upgrade coefficients, the
 * buffs it grants, and its saved purchase, slot and level state. GetParam derives HP, damage and
 * DPS for any level from allyProp and the coefficients. The Current, NextLevel, MaxLevel and
 * MinLevel helpers only choose which level to pass to it. Saved values follow the base class
 * pattern: setters save through SavePropertie once Init has set isInited, and Init reloads them.
 */
using System;

[Serializable]
public class AllyModel : BaseItemModel
{
    public enum Attributes
    {
        HP = 0,
        Damage,
        DPS,
    }

    AllyProps allyProp;
    public AllyProps AllyProp
    {
        get
        {
            return allyProp;
        }
        set
        {
            allyProp = value;
        }
    }

    public string Description
    {
        get
        {
            return Localization.Get(string.Format("ally-desc-{0}", ID));
        }
    }

    AllySkills skills;
    public AllySkills Skills
    {
        get
        {
            return skills;
        }
        set
        {
            skills = value;
        }
    }

    /// <summary>
    /// The three buffs are read as percentages by GunModel.CalculateDPSAdd, where 10 means +10%.
    /// </summary>
    float attackBuff;
    public float AttackBuff
    {
        get
        {
            return attackBuff;
        }
        set
        {
            attackBuff = value;
        }
    }

    float criticalBuff;
    public float CriticalBuff
    {
        get
        {
            return criticalBuff;
        }
        set
        {
            criticalBuff = value;
        }
    }

    float ammoBuff;
    public float AmmoBuff
    {
        get
        {
            return ammoBuff;
        }
        set
        {
            ammoBuff = value;
        }
    }

    int maxLevel;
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

    int currentLevel = 1;
    public int CurrentLevel
    {
        get
        {
            return currentLevel;
        }
        set
        {
            // Values above MaxLevel are ignored. MaxLevel must therefore be set before Init, or a
            // saved level above the default 0 is dropped while loading.
            if (currentLevel != value && value <= MaxLevel)
            {
                currentLevel = value;
                SavePropertie("AllyLevel", currentLevel);
            }
        }
    }

    public override ItemTypes Type
    {
        get
        {
            return ItemTypes.Ally;
        }
    }

    float upgradeHPCoefficient;
    public float UpgradeHPCoefficient
    {
        get
        {
            return upgradeHPCoefficient;
        }
        set
        {
            upgradeHPCoefficient = value;
        }
    }

    float upgradeDamageCoefficient;
    public float UpgradeDamageCoefficient
    {
        get
        {
            return upgradeDamageCoefficient;
        }
        set
        {
            upgradeDamageCoefficient = value;
        }
    }

    bool isPurchased;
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

    /// <summary>
    /// Saved under the "IsEquiped" key even though it holds an int.
    /// </summary>
    int idxEquiped;
    public int IdxEquiped
    {
        get
        {
            return idxEquiped;
        }
        set
        {
            if (idxEquiped != value)
            {
                idxEquiped = value;
                SavePropertie("IsEquiped", idxEquiped);
            }
        }
    }

    protected float maxLevelParam = 0;

    #region Caculate

    float GetParam(Attributes attr, int level)
    {
        float val = 0;

        if (attr == Attributes.HP)
        {
            // HP grows linearly. For example, base HP 100 with coefficient 20 gives 160 at level
            // 3.
            val = allyProp.HP + UpgradeHPCoefficient * level;
        }
        else if (attr == Attributes.Damage)
        {
            // Damage grows by a fraction of base per level. For example, base 50 with coefficient
            // 0.1 gives 50 * 1.3 = 65 at level 3.
            val = allyProp.Damage * (1 + UpgradeDamageCoefficient * level);
        }
        else if (attr == Attributes.DPS)
        {
            // Damage per bullet times bullets per cycle, divided by the cycle time, then scaled by
            // HitRate. The cycle time is the gaps between bullets plus prepare, hide and attack
            // interval. Example: damage 65, 3 bullets, interval 0.2, prepare 0.5, hide 0.5, attack
            // interval 1 and hit rate 0.8 give 195 / 2.4 * 0.8 = 65.
            val = GetParam(Attributes.Damage, level) * allyProp.Bullets / (allyProp.BulletInterval * (allyProp.Bullets - 1) + allyProp.AttackPrepare + allyProp.HideTime + allyProp.AttackInterval) * allyProp.HitRate;
        }

        // Any other Attributes value falls through and returns 0.
        return val;
    }

    public float CurrentParam(Attributes attr)
    {
        return GetParam(attr, currentLevel);
    }

    /// <summary>
    /// Returns 0 once CurrentLevel has reached MaxLevel.
    /// </summary>
    public float NextLevelParam(Attributes attr)
    {
        if (CurrentLevel < MaxLevel)
        {
            return GetParam(attr, currentLevel + 1);
        }
        else
        {
            return 0;
        }
    }

    public float MaxLevelParam(Attributes attr)
    {
        return GetParam(attr, MaxLevel);
    }

    /// <summary>
    /// Level 0 gives the base values with no upgrade bonus applied.
    /// </summary>
    public float MinLevelParam(Attributes attr)
    {
        return GetParam(attr, 0);
    }

    public int CurrentUpgradePrice
    {
        get
        {
            // The price depends only on the current level and the ally's PriceWeight.
            return CaculateGunProperties.CaculateAllyUpgradePrice(currentLevel, allyProp.PriceWeight);
        }
    }
    #endregion Caculate

    public override void Init()
    {
        if (isInited)
        {
            return;
        }
        isInited = true;
        IsPurchased = LoadPropertie("IsPurchased", IsPurchased);
        IdxEquiped = LoadPropertie("IsEquiped", IdxEquiped);
        CurrentLevel = LoadPropertie("AllyLevel", CurrentLevel);
    }
}
