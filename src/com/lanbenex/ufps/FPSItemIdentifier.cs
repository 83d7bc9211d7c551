/*
 * Keeps the ammo capacity of its unit bank type equal to the gun's current max ammo scaled by the
 * allies' ammo buff. It recomputes this when a weapon setting arrives, when the allies effect
 * changes and when a level loads.
 */
namespace com.lanbenex.ufps {

	public class FPSItemIdentifier : vp_ItemIdentifier, IFPSWeaponSetting
	{
		private FPSWeaponSetting WeaponSetting{
			get;set;
		}
		
		private void Awake()
		{
			AlliesController.OnAlliesEffectChange += OnAlliesEffectChange;
		}
		
		public void OnLevelWasLoaded(int level)
		{
			OnAlliesEffectChange();
		}
		
		private void OnDestroy()
		{
			AlliesController.OnAlliesEffectChange -= OnAlliesEffectChange;
		}
		
		private void OnAlliesEffectChange()
		{
			// Nothing changes until SetWeaponSetting has run, and only unit bank types have a
			// capacity to set.
			if(WeaponSetting != null){
				
			    vp_UnitBankType ammoData = Type as vp_UnitBankType;
				
			    if (ammoData != null){
					// For example, 200 × 1.5 = 300. The cast drops fractions, so 101 × 1.25 =
					// 126.25 becomes 126.
					ammoData.Capacity = (int)(WeaponSetting.Gun.CurrentMaxAmmo * AlliesController.Instance.AmmoBuff);
			    }
		    }
		}
		
		public void SetWeaponSetting(FPSWeaponSetting setting)
		{
			WeaponSetting = setting;
			OnAlliesEffectChange();
		}
		
	}
}
