using com.lanbenex.ufps;

/// <summary>
/// A part of a gun (weapon, shooter, reloader, item identifier) that FPSWeaponSetting hands its
/// setting to before the gun is switched on.
/// </summary>
public interface IFPSWeaponSetting
{
    void SetWeaponSetting(FPSWeaponSetting setting);
}
