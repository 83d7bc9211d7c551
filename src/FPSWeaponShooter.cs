using com.lanbenex.fps.AI.Projectiles;
using UnityEngine;

/// <summary>
/// This script spawns a projectile for the First Person Player (Hit Scans are not supported) and handles
/// all First Person Player fire logic. It also controls the muzzle flash, fire sound and spawn casing functions.
/// </summary>
[RequireComponent(typeof(vp_FPWeapon))]
public class FPSWeaponShooter : vp_FPWeaponShooter, IFPSWeaponSetting
{
    public Transform MuzzleFlashTransform
    {
        get;
        protected set;
    }

    /// <summary>
    /// INTERNAL. Spawns projectiles on the server. The projectiles are then auto-
    /// destroyed after a fixed delay.
    /// </summary>
    protected override void SpawnProjectiles()
    {
        for (int v = 0; v < ProjectileCount; v++)
        {
            Quaternion direction = m_OperatorTransform.rotation;

            if (ProjectileSpread > 0)
            {
                // add a little spread on both axes (enough for nice recoil effects)
                direction *= Quaternion.Euler(new Vector3(0, 0, UnityEngine.Random.Range(0f, 360f)));
                direction *= Quaternion.Euler(new Vector3(0, UnityEngine.Random.Range(-ProjectileSpread, ProjectileSpread), 0));
            }

            Vector3 cameraForward = direction * Vector3.forward;
            //计算投射落点方向
            Vector3 aimPoint;
            Ray camRay = new Ray(m_OperatorTransform.position, cameraForward);
            RaycastHit hitInfo;
            // The target point comes from a ray along the aim, and the projectile is fired from
            // the muzzle toward that point, so it lands where the view is aimed. On a miss, the
            // point at MaxRange along the aim is used.
            if (Physics.Raycast(camRay, out hitInfo, WeaponSetting.ProjectileSetting.MaxRange, vp_Layer.Mask.BulletBlockers))
            {
                aimPoint = hitInfo.point;
            }
            else
            {
                aimPoint = WeaponSetting.ProjectileSetting.MaxRange * cameraForward.normalized + m_OperatorTransform.position;
            }
            // The muzzle transform is cached on the first shot.
            if (MuzzleFlashTransform == null)
            {
                MuzzleFlashTransform = m_MuzzleFlash.transform;
            }
            // The direction is left unnormalized; its length is the distance from the muzzle to
            // the target point.
            ProjectileManager.Instance.SpawnProjectile(MuzzleFlashTransform.position, aimPoint - MuzzleFlashTransform.position, WeaponSetting.ProjectileSetting);
        }
        // Broadcast once per trigger pull, not once per projectile.
        Messenger.Broadcast("PlayerFire");
    }

    /// <summary>
    /// 换弹状态结束
    /// </summary>
    protected virtual void OnStop_Reload()
    {
        // Ending a reload clears the fire delay, so the next shot can fire at once.
        m_NextAllowedFireTime = Time.time;
    }

    /// <summary>
    /// INTERNAL. Plays the firing sound effect.
    /// 播放枪体发射音效
    /// </summary>
    protected override void PlayFireSound()
    {
        if (Audio == null)
        {
            return;
        }

        // Scaling by timeScale lowers the pitch in slow motion.
        Audio.pitch = UnityEngine.Random.Range(SoundFirePitch.x, SoundFirePitch.y) * Time.timeScale;
        Audio.PlayOneShot(SoundFire);
    }


    protected com.lanbenex.ufps.FPSWeaponSetting WeaponSetting { get; set; }

    public void SetWeaponSetting(com.lanbenex.ufps.FPSWeaponSetting setting)
    {
        this.WeaponSetting = setting;
        // Turns a rate per minute into seconds between shots. For example, 30 per minute gives 2
        // seconds.
        ProjectileFiringRate = ProjectileTapFiringRate = 60 / (setting.Gun.FrequencyPerMin);
        ProjectileSpread = setting.Gun.Spread;
        ProjectileCount = setting.Gun.Count;
        // The cache size falls as the gun Type value rises: 0 caches 9, 1 caches 6, 2 caches 3.
        ProjectileManager.Instance.CacheProjectile(WeaponSetting.ProjectileSetting.ProjectileBulletName, (3 - (int)WeaponSetting.Gun.Type) * 3);
    }
}
