/*
 * Each frame shows an ammo count on the required UILabel: the shield's current weapon's count
 * while the shield is active, otherwise the current weapon's.
 */
using UnityEngine;
namespace com.lanbenex.ufps
{
	[RequireComponent(typeof(UILabel))]
	public class NGUIAmmoLabel : NGUIControl
	{
		protected UILabel label;

		protected int AmmoCount
		{
			get
			{
				return ammoCount;
			}
			set
			{
				// Text is rewritten only on change.
				if (ammoCount != value)
				{
					ammoCount = value;
					label.text = ammoCount.ToString();
				}
			}
		}

		protected override void Awake()
		{
			base.Awake();
			label = GetComponent<UILabel>();
		}

		protected virtual void Update()
		{
			AmmoCount = FPSShield.Shield.isActived ? player.SpecifiedWeaponAmmoCount.Send(shield.CurrentWeaponIndex) : player.CurrentWeaponAmmoCount.Get();
		}

		private int ammoCount;
	}
}
