/*
 * Special-price gun panel: after the base draws the gun, sets a title keyed by the gun's CName and
 * fills four sliders for DPS, max ammo, range and reload. Each slider compares the gun's current,
 * next-level and max-level value against bounds GameManager reports for the gun's type.
 */
using System;
using UnityEngine;

/// <summary>
/// 特价枪支
/// </summary>
public class UISpecialSale : AbstractUISaleGunAndAlly
{
    public FPSGunSlider gunDPS;
    public FPSGunSlider gunMaxAmmo;
    public FPSGunSlider gunReloadDuration;
    public FPSGunSlider gunRange;


    public override bool DrawGun(string id)
    {
        if (base.DrawGun(id))
        {
            // Example: CName "X" looks up the key "title-SpecialSale-X".
            saleTitle.text = Localization.Get(string.Format("title-SpecialSale-{0}", gun.CName));
            refreshWeaponDetails();
            return true;

        }
        return false;
    }

	/// <summary>
	/// 刷新枪械信息
	/// </summary>
	private void refreshWeaponDetails()
    {
        float max4DPS = 0f;
        float min4DPS = 0f;
        float max4Ammo = 0f;
        float min4Ammo = 0f;
        float max4Range = 0f;
        float min4Range = 0f;
        float max4Reload = 0f;
        float min4Reload = 0f;

        // Fills the eight bounds by ref for this gun type; the zeros are only starting values.
        GameManager.MaxMinValueOfWeapon(gun.Type, ref max4DPS, ref min4DPS, ref max4Ammo, ref min4Ammo, ref max4Range, ref min4Range, ref max4Reload, ref min4Reload);
        GameManager.SetLengthChangeSliderValues(gunDPS, gun.DPS, gun.NextLevelDPS, gun.MaxLevelDPS, max4DPS, min4DPS, 0);
        GameManager.SetLengthChangeSliderValues(gunMaxAmmo, gun.CurrentMaxAmmo, gun.NextLevelMaxAmmo, gun.MaxLevelMaxAmmo, max4Ammo, min4Ammo, 0);
        // Range passes the same value three times, so current, next and max level show the same
        // length.
        GameManager.SetLengthChangeSliderValues(gunRange, gun.Range, gun.Range, gun.Range, max4Range, min4Range, 0);
        // Reload passes its bounds in the opposite order from the other three, with the upper
        // bound widened by 10% (max 2.0 becomes 2.2), and ends with 1 instead of 0.
        GameManager.SetLengthChangeSliderValues(gunReloadDuration, gun.CurrentReloadDuration, gun.NextLevelReloadDuration, gun.MaxLevelReloadDuration, min4Reload, max4Reload * 1.1f, 1);
    }
}
