/*
 * Item button that switches the player to the weapon named "4" for 8 seconds with the listed
 * colliders disabled, then restores the previous weapon index and re-enables them.
 */
using UnityEngine;

namespace com.lanbenex.ufps {
	public class NGUIGatlineGunButton : BaseItemButton {
		protected int m_LastWeaponIndex;
		public Collider2D[] disableColliders;

		protected override void done() {
			m_LastWeaponIndex = player.CurrentWeaponIndex.Get();
			player.SetWeaponByName.Try("4");
			EnableColliders(false);
			vp_Timer.In(8f, OnStop);
			base.done();
		}

		protected override void OnClick() {
			// Ignores clicks while that weapon is held or a weapon switch is in progress.
			if (!player.CurrentWeaponName.Get().Equals("4") && !player.SetWeapon.Active) {
				base.OnClick();
			}
		}

		void OnStop() {
			player.SetWeapon.TryStart<int>(m_LastWeaponIndex);
			EnableColliders(true);
		}

		void EnableColliders(bool enable) {
			int i = disableColliders.Length;
			while (i > 0) {
				disableColliders[--i].enabled = enable;
			}
		}
	}
}
