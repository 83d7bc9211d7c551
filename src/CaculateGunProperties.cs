/*
 * Static formulas that scale a gun's base stats with its level and price its next upgrade; each
 * method depends only on its arguments, and any type a switch does not list gets 0.
 */
using UnityEngine;

public class CaculateGunProperties
{
	#region RandomGun

	public static float CaculateDamage( int gunLevel, float baseDamage, ItemTypes gunType)
	{
		float actualDamage = 0;
		switch(gunType)
		{
		case ItemTypes.PrimaryWeapon:
		case ItemTypes.SecondaryWeapon:
		case ItemTypes.RPG:
			// Adds 5% of the base per level, so base 100 at level 4 gives 120.
			actualDamage = baseDamage * ( 1 + 0.05f * (gunLevel));
			break;
		case ItemTypes.Ally:
			actualDamage = baseDamage * ( 1 + 0.05f * (gunLevel));
			break;
		}
		return actualDamage;
	}

	public static float CaculateTulletFrequencyPerMin( int gunLevel, float baseFrequencyPerMin )
	{
		float actualFrequencyPerMin = 0;


		// Adds a flat 10 per level for every item type.
		actualFrequencyPerMin = baseFrequencyPerMin + gunLevel * 10;

		return actualFrequencyPerMin;
	}

	public static int CaculateMaxAmmo(int gunLevel, int baseMaxAmmo, ItemTypes gunType)
	{
		int ammoCapacity = 0;
		switch(gunType)
		{
		case ItemTypes.SecondaryWeapon:
			ammoCapacity = baseMaxAmmo;
			break;
		case ItemTypes.PrimaryWeapon:
			// Only primary weapons gain capacity, at 2 rounds per level; allies get 0.
			ammoCapacity = baseMaxAmmo + 2 * (gunLevel);
			break;
		case ItemTypes.RPG:
			ammoCapacity = baseMaxAmmo;
			break;
		}
		return ammoCapacity;
	}

	public static float CaculateReloadDuration(int gunLevel, float baseReloadDuration, ItemTypes gunType)
	{
		float actualReloadDuration = 0;
		switch(gunType)
		{
		case ItemTypes.PrimaryWeapon:
		case ItemTypes.SecondaryWeapon:
			actualReloadDuration = baseReloadDuration * (1 - 0.05f * (gunLevel ) );
			break;
		case ItemTypes.RPG:
			// Shrinks at half the gun rate: base 4 at level 8 gives 3.2.
			actualReloadDuration = baseReloadDuration * (1 - 0.025f * (gunLevel ) );
			break;
		}
		return actualReloadDuration;
	}
	#endregion

	#region UpgradePice
		
	public static int CaculateUpgradePrice( int currentGunLevel, float upgradeParameter)
	{
		int upgradePrice = 0;
		// Parameter 5 at level 2 gives 1000 * 1.5 * 3 = 4500.
		upgradePrice = Mathf.RoundToInt(1000 * (1 + upgradeParameter / 10.0f) * (1 + currentGunLevel ) );

		return upgradePrice;
	}

	public static int CaculateAllyUpgradePrice(int currentAllyLevel, float priceWeight)
	{
		// Grows with the square of the next level: weight 5 at level 2 gives 1.5 * 100 * 9 = 1350.
		return Mathf.RoundToInt(( 1 + priceWeight / 10.0f ) * 100 * Mathf.Pow((1 + currentAllyLevel), 2) ) ;
	}
	#endregion
}
