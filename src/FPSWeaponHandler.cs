/*
 * Sets the first weapon, then switches to a start weapon and triggers an auto-reload after a
 * weapon change when the shield's weapon is empty. Awake forces StartWeapon to 0. Update selects
 * weapon 0 while none is set and schedules the StartWeapon request. A later OnStop_SetWeapon
 * queues the ammo check on a handle that CancelTimers also clears.
 */
using System.Linq;
using UnityEngine;

public class FPSWeaponHandler : vp_FPWeaponHandler {
	protected vp_Timer.Handle m_SetShieldRefreshTimer = new vp_Timer.Handle ();
	protected override void Awake () {
		StartWeapon = 0;
		base.Awake ();
	}
	protected override void Update () {
		if (m_CurrentWeaponIndex == -1) {
			SetWeapon(0);
			var startWeaponTimer = new vp_Timer.Handle();
			// Waits slightly past the switch duration. StartWeapon is 0 after Awake, so this does
			// nothing unless it is set later. For example, a value of 2 requests weapon 2 and
			// names m_Weapons[1] if that request is denied.
			vp_Timer.In(SetWeaponDuration + 0.1f, () => {
				if (StartWeapon != 0 && !m_Player.SetWeapon.TryStart<int>(StartWeapon))
					DEBUG.LogWarning("Warning (" + this + ") Requested 'StartWeapon' (" + m_Weapons[StartWeapon - 1].name + ") was denied, likely by the inventory. Make sure it's present in the inventory from the beginning.", null);
			}, startWeaponTimer);
			startWeaponTimer.CancelOnLoad = false;
		}
	}
	public override void CancelTimers () {
		base.CancelTimers ();
		m_SetShieldRefreshTimer.Cancel ();
	}
	protected override void OnStop_SetWeapon () {
		base.OnStop_SetWeapon ();
		// The check runs after the refresh delay on the handle that CancelTimers cancels.
		vp_Timer.In (SetWeaponRefreshStatesDelay, () => {
			if (FPSShield.Shield.isActived && ((FPSEventHandler)m_Player).SpecifiedWeaponAmmoCount.Send (FPSShield.Shield.CurrentWeaponIndex) == 0)
				m_Player.AutoReload.Try();
		}, m_SetShieldRefreshTimer);
		m_SetShieldRefreshTimer.CancelOnLoad = false;
	}
}
