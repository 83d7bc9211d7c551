/*
 * Extends the gun base with ballistic and magazine stats, and derives level-scaled reload, ammo,
 * fire rate and DPS through CaculateGunProperties. FrequencyPerMin is overridden so reads return
 * the level-scaled rate, while the protected frequencyPerMin field keeps the base value. The DPS
 * properties combine these figures per level. CalculateDPSAdd reuses the same formula with an
 * ally's buffs and returns the gain over DPS.
 */
using System;

[Serializable]
public class GunModel : AbstractGunModel
{
    float impuls = 1500;
    float effectiveRange = 100;

    public float EffectiveRange
    {
        get
        {
            return effectiveRange;
        }
        set
        {
            effectiveRange = value;
        }
    }

    float spread = 1;
    /// Spread
    /// 散射度
    public float Spread
    {
        get
        {
            return spread;
        }
        set
        {
            spread = value;
        }
    }

    int count = 1;
    /// Count
    /// 每开一枪生成的子弹数目
    public int Count
    {
        get
        {
            return count;
        }
        set
        {
            count = value;
        }
    }

    /// BulletPrefab
    /// 生成的子弹用什么obj的prefab
    string projectileBulletName;
    public string ProjectileBulletName
    {
        get
        {
            return projectileBulletName;
        }
        set
        {
            projectileBulletName = value;
        }
    }

    float bulletSpeed;

    public float Impuls
    {
        get
        {
            return impuls;
        }
        set
        {
            impuls = value;
        }
    }

    int maxAmmo;
    public int MaxAmmo
    {
        get
        {
            return maxAmmo;
        }
        set
        {
            maxAmmo = value;
        }
    }

    float reloadDuration;
    public float ReloadDuration
    {
        get
        {
            return reloadDuration;
        }
        set
        {
            reloadDuration = value;
        }
    }

    float aOE;
    public float AOE
    {
        get
        {
            return aOE;
        }
        set
        {
            aOE = value;
        }
    }

    public override ItemTypes Type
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

    string scope1;
    public string Scope1
    {
        get
        {
            return scope1;
        }
        set
        {
            scope1 = value;
        }
    }

    string scope2;
    public string Scope2
    {
        get
        {
            return scope2;
        }
        set
        {
            scope2 = value;
        }
    }

    public float CurrentReloadDuration
    {
        get
        {
            return CaculateGunProperties.CaculateReloadDuration(CurrentLevel, ReloadDuration, Type); ;
        }
    }

    public int CurrentMaxAmmo
    {
        get
        {
            return CaculateGunProperties.CaculateMaxAmmo(CurrentLevel, MaxAmmo, Type); ;
        }
    }

    /// <summary>
    /// Returns 0 once CurrentLevel has reached MaxLevel.
    /// </summary>
    public float NextLevelReloadDuration
    {
        get
        {
            if (CurrentLevel < MaxLevel)
            {
                return CaculateGunProperties.CaculateReloadDuration(CurrentLevel + 1, ReloadDuration, Type); ;
            }
            else
            {
                return 0;
            }
        }
    }

    public float NextLevelMaxAmmo
    {
        get
        {
            if (CurrentLevel < MaxLevel)
            {
                return CaculateGunProperties.CaculateMaxAmmo(CurrentLevel + 1, MaxAmmo, Type);
            }
            else
            {
                return 0;
            }
        }
    }

    /// <summary>
    /// Cached like maxLevelDamage: 0 means not yet computed, and the value stays fixed after the
    /// first nonzero result.
    /// </summary>
    float maxLevelReloadDuration = 0;
    public float MaxLevelReloadDuration
    {
        get
        {
            if (maxLevelReloadDuration == 0)
            {
                maxLevelReloadDuration = CaculateGunProperties.CaculateReloadDuration(MaxLevel, ReloadDuration, Type);
            }

            return maxLevelReloadDuration;
        }
    }

    float maxLevelMaxAmmo = 0;
    public float MaxLevelMaxAmmo
    {
        get
        {
            if (maxLevelMaxAmmo == 0)
            {
                maxLevelMaxAmmo = CaculateGunProperties.CaculateMaxAmmo(MaxLevel, MaxAmmo, Type);
            }

            return maxLevelMaxAmmo;
        }
    }

    public override void Init()
    {
        base.Init();
    }

    bool trialAble;
    public bool TrialAble
    {
        get
        {
            return trialAble;
        }
    }

    public string TrialAbleColumn
    {
        set
        {
            bool.TryParse(value, out trialAble);
        }
    }

    /// <summary>
    /// Damage per magazine divided by the time to empty and reload it. That time is CurrentMaxAmmo
    /// shots with 60/FrequencyPerMin seconds between them, plus CurrentReloadDuration; the result
    /// is scaled by 1 + CriticalRating. Example: damage 10, 30 ammo, 600 per minute, 2 s reload and
    /// crit 0.1 give 180000 / 2940 * 1.1 ≈ 67.3.
    /// </summary>
    public float DPS
    {
        get
        {
            return CurrentDamage * CurrentMaxAmmo * FrequencyPerMin / (60 * (CurrentMaxAmmo - 1) + FrequencyPerMin * CurrentReloadDuration) * (1 + CriticalRating);
        }
    }

    /// <summary>
    /// At MaxLevel all NextLevel inputs are 0, so the numerator is 0 and the denominator is -60,
    /// giving 0.
    /// </summary>
    public float NextLevelDPS
    {
        get
        {
            return NextLevelDamage * NextLevelMaxAmmo * NextLevelFrequencyPerMin / (60 * (NextLevelMaxAmmo - 1) + NextLevelFrequencyPerMin * NextLevelReloadDuration) * (1 + NextLevelCriticalRating);
        }
    }

    public float MaxLevelDPS
    {
        get
        {
            return MaxLevelDamage * MaxLevelMaxAmmo * MaxLevelFrequencyPerMin / (60 * (MaxLevelMaxAmmo - 1) + MaxLevelFrequencyPerMin * MaxLevelReloadDuration) * (1 + MaxLevelCriticalRating);
        }
    }

    /// <summary>
    /// Uses the raw base fields with no level scaling, but still applies the current
    /// CriticalRating.
    /// </summary>
    public float DPSLv0
    {
        get
        {
            return Damage * MaxAmmo * frequencyPerMin / (60 * (MaxAmmo - 1) + frequencyPerMin * ReloadDuration) * (1 + CriticalRating);
        }
    }

    #region Gun Attr

    /// <summary>
    /// Reads return the base rate scaled to CurrentLevel. Writes store the base rate unscaled.
    /// </summary>
    public override float FrequencyPerMin
    {
        get
        {
            return CaculateGunProperties.CaculateTulletFrequencyPerMin(CurrentLevel, frequencyPerMin); ;
        }
        set
        {
            frequencyPerMin = value;
        }
    }

    public float NextLevelFrequencyPerMin
    {
        get
        {
            if (CurrentLevel < MaxLevel)
            {
                return CaculateGunProperties.CaculateTulletFrequencyPerMin(CurrentLevel + 1, frequencyPerMin);
            }
            else
            {
                return 0;
            }
        }
    }

    /// <summary>
    /// Unlike the other MaxLevel values this one is not cached, and it is recomputed on each read.
    /// </summary>
    public float MaxLevelFrequencyPerMin
    {
        get
        {
            return CaculateGunProperties.CaculateTulletFrequencyPerMin(MaxLevel, frequencyPerMin);
        }
    }

    float criticalRating;
    public float CriticalRating
    {
        get
        {
            return criticalRating;
        }
        set
        {
            criticalRating = value;
        }
    }

    /// <summary>
    /// Critical rating does not scale with level, so both of these return the base value.
    /// </summary>
    public float NextLevelCriticalRating
    {
        get
        {
            return criticalRating;
        }
    }

    public float MaxLevelCriticalRating
    {
        get
        {
            return criticalRating;
        }
    }

    public float BulletSpeed
    {
        get
        {
            return bulletSpeed;
        }
        set
        {
            bulletSpeed = value;
        }
    }

    /// <summary>
    /// Buffs are percentages: AttackBuff 20 multiplies damage by 1.2, CriticalBuff 5 adds 0.05 to
    /// crit, and AmmoBuff 10 multiplies ammo by 1.1 with no rounding. With the DPS example's gun
    /// and those buffs: 12 * 33 * 600 / 3120 * 1.15 ≈ 87.6, so the result is about 20.2.
    /// </summary>
    public float CalculateDPSAdd(AllyModel ally)
    {
        float damage = CurrentDamage * (1 + ally.AttackBuff / 100);
        float crit = CriticalRating + ally.CriticalBuff / 100;
        float ammo = CurrentMaxAmmo * (1 + ally.AmmoBuff / 100);
        float dps = damage * ammo * FrequencyPerMin / (60 * (ammo - 1) + FrequencyPerMin * CurrentReloadDuration) * (1 + crit);
        return dps - DPS;
    }
    #endregion Gun Attr
}
