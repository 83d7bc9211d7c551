/*
 * Loads the equipped gun for this slot, builds its projectile settings, and instantiates the gun's
 * prefab under this object. It then hands itself to every IFPSWeaponSetting component in the new
 * gun, such as FPSWeaponShooter, before activating it. Finally it registers the gun's vp_Component
 * children as state targets on the root's FPSEventHandler. OnDestroy releases the projectile
 * settings once they have been built.
 */
using com.lanbenex.fps.AI.Projectiles;
using UnityEngine;

namespace com.lanbenex.ufps
{
    /// <summary>
    /// Weapon configuration of the First Person Weapon.
    /// Create First Person Weapon FPSSetting from config.
    /// </summary>
    public class FPSWeaponSetting : MonoBehaviour
    {
        #region Gun
        /// <summary>
        /// Cast to int and used as an index into the equipped-gun array.
        /// </summary>
        [SerializeField]
        protected ItemTypes gunSolt;

        /// <summary>
        /// Stays null until SetProjectileInitSetting runs, so ProjectileSetting returns null when
        /// no gun was found.
        /// </summary>
        protected ProjectileInitSettings projectileInitSetting;

        protected GameObject gunGameObject;

        /// <summary>
        /// The cached transform of this weapon.
        /// </summary>
        public Transform Transform
        {
            get;
            private set;
        }

        /// <summary>
        /// The GunRenderModel of first person View.
        /// </summary>
        /// <value>The gun render model.</value>
        public GameObject GunRenderModel
        {
            get;
            protected set;
        }

        /// <summary>
        /// Gets the gun.
        /// </summary>
        /// <value>The gun.</value>
        public GunModel Gun
        {
            get;
            protected set;
        }

        /// <summary>
        /// Gets the projectile settings.
        /// </summary>
        /// <value>The projectile settings.</value>
        public ProjectileInitSettings ProjectileSetting
        {
            get
            {
                return this.projectileInitSetting;
            }
        }

        /// <summary>
        /// Initializes this instance.
        /// </summary>
        protected virtual void Awake()
        {
            this.Transform = base.transform;

            GunModel[] gunModels = ItemsDataBase.Instance.GetEquipedGuns();

            // Example: slot value 2 with three equipped guns picks gunModels[2]; with only two
            // guns, Gun stays null and nothing below runs.
            if (gunModels.Length > (int)this.gunSolt)
            {
                this.Gun = gunModels[(int)this.gunSolt];
            }

            if (Gun != null)
            {
                // Built before the prefab is copied, because the SetWeaponSetting calls below read
                // ProjectileSetting; FPSWeaponShooter caches projectiles by its bullet name.
                SetProjectileInitSetting();
                GameObject gunReourcesGameObject = GamingResourceManager.Load<GameObject>("Weapons/_Guns/" + Gun.ID);
                if (gunReourcesGameObject != null)
                {
                    // The copy is made from an inactive object, so it starts inactive and its
                    // components can receive the setting before they are enabled.
                    gunReourcesGameObject.SetActive(false);
                    this.gunGameObject = GameObjectUtils.Instantiate(gunReourcesGameObject, this.Transform.position, this.Transform.rotation);
                    // The copy takes this object's name, not the prefab's.
                    this.gunGameObject.name = this.name;
                    Transform gunTransform = this.gunGameObject.transform;
                    gunTransform.parent = this.Transform;
                    gunTransform.localScale = Vector3.one;

                    IFPSWeaponSetting[] weaponSettings = GameObjectUtils.GetComponentsInChildrenWithInterface<IFPSWeaponSetting>(this.gunGameObject, true);
                    // Each component found in the new gun receives this same setting object.
                    for (int i = weaponSettings.Length - 1; i >= 0; i--)
                    {
                        weaponSettings[i].SetWeaponSetting(this);
                    }

                    // Activated only after every setting has been pushed.
                    this.gunGameObject.SetActive(true);
                    // The true argument includes inactive children, so disabled vp_Components are
                    // registered as well.
                    vp_Component[] targets = gunGameObject.GetComponentsInChildren<vp_Component>(true);
                    this.Transform.root.GetComponent<FPSEventHandler>().AddStateTargets(targets);
                }
                else
                {
                    DEBUG.LogError("Weapons/_Guns/" + Gun.ID + "is Null.");
                }
            }
        }

        /// <summary>
        /// Sets the bullet mangager init settings.
        /// </summary>
        protected virtual void SetProjectileInitSetting()
        {
            // A fresh object on each call, with values copied from Gun at this moment.
            this.projectileInitSetting = new ProjectileInitSettings();
            this.projectileInitSetting.Damage = Gun.CurrentDamage;
            this.projectileInitSetting.EffectiveRange = Gun.EffectiveRange;
            this.projectileInitSetting.MaxRange = Gun.Range;
            this.projectileInitSetting.ProjectileBulletName = Gun.ProjectileBulletName;
            this.projectileInitSetting.Speed = Gun.BulletSpeed;
            // Takes the first Agent found on this object or above it.
            this.projectileInitSetting.Agent = this.gameObject.GetFirstComponentUpward<Agent>();
            this.projectileInitSetting.WeaponID = Gun.ID;
            this.projectileInitSetting.WeaponType = E_DamageType.Gun;
            this.projectileInitSetting.CriticalRating = Gun.CriticalRating;
            this.projectileInitSetting.Impuls = Gun.Impuls;
        }

        /// <summary>
        /// Takes the projectile settings off the buff events.
        /// </summary>
        protected virtual void OnDestroy()
        {
            // Null when no gun was found, since SetProjectileInitSetting never ran.
            if (this.projectileInitSetting != null)
                this.projectileInitSetting.Release();
        }
        #endregion
    }
}
