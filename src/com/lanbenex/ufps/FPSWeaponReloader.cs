using UnityEngine;

namespace com.lanbenex.ufps {

	public class FPSWeaponReloader : vp_FPWeaponReloader, IFPSWeaponSetting
	{
		/// <summary>
		/// Reload time comes from the gun model pushed by the weapon setting, at the gun's level.
		/// </summary>
		public virtual void SetWeaponSetting( FPSWeaponSetting setting ){

			ReloadDuration = setting.Gun.CurrentReloadDuration;
		}
		
		/// <summary>
		/// Exposes SoundReload as the event handler's CurrentWeaponReloadAudioClip value.
		/// </summary>
		protected virtual AudioClip OnValue_CurrentWeaponReloadAudioClip
		{
			get { return SoundReload; }
		}
	}

}
