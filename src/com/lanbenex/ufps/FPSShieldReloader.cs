/*
 * A reloader for the shield's current weapon. On enable it takes its duration and sound from the
 * shield, and on disable it clears them. It checks and refills ammo through the player's
 * per-weapon messages, keyed by the shield's CurrentWeaponIndex.
 */
using UnityEngine;

namespace com.lanbenex.ufps {
	
	public class FPSShieldReloader : vp_FPWeaponReloader
	{
		
		
		private FPSEventHandler player {
			get {
				return FPSEventHandler.PlayerEventHandler;
			}
		}
		
		private FPSShield shield {
			get {
				return FPSShield.Shield;
			}
		}
		
		protected override void OnEnable ()
		{
			base.OnEnable ();
	
			// With no shield, the duration and sound keep their earlier values.
			if(shield){
				ReloadDuration = shield.CurrentWeaponReloadDuration;
				SoundReload = shield.CurrentWeaponReloadAudioClip;
			}
		}
		
		protected override void OnDisable ()
		{
			base.OnDisable ();
			ReloadDuration = 0f;
			SoundReload = null;
		}
		
		protected override bool CanStart_Reload()
		{
			// Refuses to reload a full weapon, such as 30 of 30. A max of 0 skips this check.
			if( player.SpecifiedWeaponMaxAmmoCount.Send( shield.CurrentWeaponIndex ) != 0 &&
			    player.SpecifiedWeaponAmmoCount.Send( shield.CurrentWeaponIndex ) == 
			    player.SpecifiedWeaponMaxAmmoCount.Send( shield.CurrentWeaponIndex ) )
				return false;
			
			// At least one clip must be left to reload from.
			if( player.SpecifiedWeaponClipCount.Send( shield.CurrentWeaponIndex ) < 1 )
				return false;
			
			return true;
		}
		
		
		protected override void OnStart_Reload()
		{
			
			m_Player.Reload.AutoDuration = m_Player.CurrentWeaponReloadDuration.Get();
			
			if(m_Audio != null) {
				// The pitch follows the time scale, so the reload sound slows or speeds with game
				// time.
				m_Audio.pitch = Time.timeScale;
				m_Audio.PlayOneShot(SoundReload);
				
			}
		}
		
		protected override void OnStop_Reload()
		{
			// If a weapon switch is active, a stopped reload refills nothing.
			if( m_Player.SetWeapon.Active ) 
				return;
			
			player.RefillSpecifiedWeapon.Try( shield.CurrentWeaponIndex );
		}
		
	}

}
