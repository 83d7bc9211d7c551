/*
 * A weapon setting that makes a new gun model, fills it with fixed Gatline values and sets up its
 * projectiles. It then pushes itself to every IFPSWeaponSetting component under its object,
 * inactive ones too.
 */
namespace com.lanbenex.ufps
{
    public class FPSGatlineSetting : FPSWeaponSetting
    {
        protected override void Awake()
        {
            Gun = new GunModel();

            SetGunProperties(Gun);

            SetProjectileInitSetting();

            // The properties are filled in first, so receivers such as FPSWeaponReloader read
            // finished values like Gun.CurrentReloadDuration.
            IFPSWeaponSetting[] ifpsWeaponSettings = GameObjectUtils.GetComponentsInChildrenWithInterface<IFPSWeaponSetting>(gameObject, true);
            for( int i = ifpsWeaponSettings.Length - 1; i >= 0; i-- ){
                ifpsWeaponSettings[i].SetWeaponSetting(this);
            }
        }

        /// <summary>
        /// Virtual, so a subclass can swap in its own values before they are pushed.
        /// </summary>
        protected virtual void SetGunProperties(GunModel gun)
        {
            gun.Damage = 1000f;
            gun.Range = 2000f;
            gun.BulletSpeed = 300f;
            gun.ID = "Gatline";
            gun.CriticalRating = 0.3f;
            gun.FrequencyPerMin = 1000f;
            gun.MaxAmmo = 1000;
            gun.ProjectileBulletName = "ProjectileBulletTrailMulti";
            gun.EffectiveRange = 800f;
            gun.Spread = 0.8f;
        }
    }
}
