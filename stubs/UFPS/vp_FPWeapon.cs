// Stand-in for UFPS's first-person weapon classes: vp_FPWeapon (model, wield state, rendering),
// vp_FPWeaponShooter (fires while the player's Attack runs, paying ammo through DepleteAmmo),
// vp_FPWeaponReloader (the Reload activity) and vp_FPWeaponHandler (switching weapons through the
// SetWeapon activity; weapons are the vp_FPWeapon children ordered by name, index 1..n, 0 = none).
using System.Collections.Generic;
using UnityEngine;

public class vp_FPWeapon : vp_Component
{
	public GameObject WeaponPrefab;
	/// <summary>
	/// PositionOffset through RenderingZScale are never read in this stub, whereas UFPS's weapon
	/// uses them to place, pivot and depth-scale its model.
	/// </summary>
	public Vector3 PositionOffset = Vector3.zero;
	public Vector3 RotationOffset = Vector3.zero;
	public Vector3 PositionPivot = Vector3.zero;
	public Vector3 RotationPivot = Vector3.zero;
	public float RenderingZScale = 1f;
	public List<Renderer> Renderers = new List<Renderer>();

	protected GameObject m_WeaponModel;
	protected GameObject m_WeaponGroup;
	protected Transform m_WeaponGroupTransform;
	protected Camera m_WeaponCamera;
	protected bool m_Wielded;
	protected vp_Spring m_PositionSpring, m_PositionSpring2, m_PositionPivotSpring;
	protected vp_Spring m_RotationSpring, m_RotationSpring2, m_RotationPivotSpring;
	bool m_Rendering = true;

	public virtual bool Wielded { get { return m_Wielded && m_Rendering; } set { m_Wielded = value; } }

	// shows or hides the weapon's renderers
	public bool Rendering
	{
		get { return m_Rendering; }
		set
		{
			m_Rendering = value;
			foreach (var r in Renderers) if (r != null) r.enabled = value;
		}
	}

	protected override void Start()
	{
		base.Start();
		InstantiateWeaponModel();
		Refresh();
	}

	public virtual void InstantiateWeaponModel()
	{
		if (WeaponPrefab != null)
		{
			if (m_WeaponModel != null && m_WeaponModel != gameObject) Destroy(m_WeaponModel);
			m_WeaponModel = (GameObject)Instantiate(WeaponPrefab);
			m_WeaponModel.transform.parent = transform;
			m_WeaponModel.transform.localPosition = Vector3.zero;
		}
		else
			m_WeaponModel = gameObject;
		CacheRenderers();
	}

	protected void CacheRenderers()
	{
		Renderers = new List<Renderer>(GetComponentsInChildren<Renderer>(true));
	}

	/// <summary>
	/// This stub never creates the springs, so unless a subclass assigns them this does nothing;
	/// UFPS's weapon builds these springs and drives its motion with them.
	/// </summary>
	public void SnapSprings()
	{
		foreach (var s in new[] { m_PositionSpring, m_PositionSpring2, m_PositionPivotSpring, m_RotationSpring, m_RotationSpring2, m_RotationPivotSpring })
			if (s != null) s.Snap();
	}
}

public class vp_FPWeaponShooter : vp_Component
{
	public GameObject ProjectilePrefab;
	public int ProjectileCount = 1;
	public float ProjectileSpread = 0f;
	public float ProjectileFiringRate = 0.3f;	// seconds between shots while Attack is held
	public float ProjectileTapFiringRate = 0.1f;	// after a release, seconds before the next tap may fire
	public AudioClip SoundFire;
	public Vector2 SoundFirePitch = new Vector2(1f, 1f);

	protected vp_FPPlayerEventHandler m_Player;
	protected vp_FPWeapon m_Weapon;
	protected Transform m_OperatorTransform;	// where shots come from: the FP camera, else this
	protected GameObject m_MuzzleFlash;
	protected float m_NextAllowedFireTime;
	float m_LastFireTime = float.MinValue;

	protected override void Awake()
	{
		base.Awake();
		m_Player = EventHandler as vp_FPPlayerEventHandler;
		m_Weapon = GetComponent<vp_FPWeapon>();
		var cam = GetComponentInParent<vp_FPCamera>();
		m_OperatorTransform = cam != null ? cam.Transform : Transform;
		m_NextAllowedFireTime = Time.time;
	}

	protected override void Start()
	{
		base.Start();
		// Here the flash is only an empty object that nothing ever shows, whereas UFPS's shooter
		// instantiates a muzzle flash prefab.
		if (m_MuzzleFlash == null)
		{
			m_MuzzleFlash = new GameObject("MuzzleFlash");
			m_MuzzleFlash.transform.parent = Transform;
			m_MuzzleFlash.transform.localPosition = Vector3.zero;
		}
	}

	protected override void Update()
	{
		base.Update();
		if (m_Player != null && m_Player.Attack.Active) TryFire();
	}

	protected virtual void OnStop_Attack()
	{
		m_NextAllowedFireTime = Mathf.Min(m_NextAllowedFireTime, m_LastFireTime + ProjectileTapFiringRate);
	}

	protected virtual bool TryFire()
	{
		if (Time.time < m_NextAllowedFireTime) return false;
		if (m_Weapon != null && !m_Weapon.Wielded) return false;
		if (m_Player != null)
		{
			if (m_Player.SetWeapon.Active || m_Player.Reload.Active) return false;
			if (!m_Player.DepleteAmmo.Try())
			{
				m_NextAllowedFireTime = Time.time + ProjectileFiringRate;
				m_Player.AutoReload.Try();
				return false;
			}
		}
		Fire();
		return true;
	}

	protected virtual void Fire()
	{
		m_LastFireTime = Time.time;
		m_NextAllowedFireTime = Time.time + ProjectileFiringRate;
		PlayFireSound();
		SpawnProjectiles();
	}

	protected virtual void PlayFireSound()
	{
		if (Audio == null) return;
		Audio.pitch = Random.Range(SoundFirePitch.x, SoundFirePitch.y);
		Audio.PlayOneShot(SoundFire);
	}

	protected virtual void SpawnProjectiles()
	{
		if (ProjectilePrefab == null) return;
		for (int i = 0; i < ProjectileCount; i++)
		{
			Quaternion rot = m_OperatorTransform.rotation;
			if (ProjectileSpread > 0f)
				rot *= Quaternion.Euler(Random.Range(-ProjectileSpread, ProjectileSpread), Random.Range(-ProjectileSpread, ProjectileSpread), 0f);
			Instantiate(ProjectilePrefab, m_OperatorTransform.position, rot);
		}
	}
}

public class vp_FPWeaponReloader : vp_Component
{
	public float ReloadDuration = 1f;
	public AudioClip SoundReload;

	protected vp_FPPlayerEventHandler m_Player;
	protected AudioSource m_Audio;

	protected override void Awake()
	{
		base.Awake();
		m_Player = EventHandler as vp_FPPlayerEventHandler;
		m_Audio = Audio;
	}

	// only a wielded weapon whose clip is not full and that has spare ammo reloads
	protected virtual bool CanStart_Reload()
	{
		if (!m_Player.CurrentWeaponWielded.Get()) return false;
		int max = m_Player.CurrentWeaponMaxAmmoCount.Get();
		if (max != 0 && m_Player.CurrentWeaponAmmoCount.Get() == max) return false;
		return m_Player.CurrentWeaponClipCount.Get() >= 1;
	}

	protected virtual void OnStart_Reload()
	{
		m_Player.Reload.AutoDuration = m_Player.CurrentWeaponReloadDuration.Get();
		if (m_Audio != null && SoundReload != null)
		{
			m_Audio.pitch = Time.timeScale;
			m_Audio.PlayOneShot(SoundReload);
		}
	}

	protected virtual void OnStop_Reload()
	{
		m_Player.RefillCurrentWeapon.Try();
	}

	protected virtual bool OnAttempt_AutoReload()
	{
		return m_Player.Reload.TryStart();
	}

	protected virtual float OnValue_CurrentWeaponReloadDuration
	{
		get { return ReloadDuration; }
	}
}

public class vp_FPWeaponHandler : MonoBehaviour
{
	public int StartWeapon;	// 1-based, 0 = none
	public float SetWeaponDuration = 0.1f;
	public float SetWeaponRefreshStatesDelay = 0.5f;

	protected vp_FPPlayerEventHandler m_Player;
	protected List<vp_FPWeapon> m_Weapons = new List<vp_FPWeapon>();
	protected int m_CurrentWeaponIndex = -1;

	public vp_FPWeapon CurrentWeapon
	{
		get { return m_CurrentWeaponIndex < 1 || m_CurrentWeaponIndex > m_Weapons.Count ? null : m_Weapons[m_CurrentWeaponIndex - 1]; }
	}

	void FindWeaponsIfNone()
	{
		if (m_Weapons.Count == 0) m_Weapons = FindWeapons(this);
	}

	internal static List<vp_FPWeapon> FindWeapons(Component root)
	{
		var list = new List<vp_FPWeapon>(root.GetComponentsInChildren<vp_FPWeapon>(true));
		list.Sort((a, b) => string.CompareOrdinal(a.name, b.name));
		return list;
	}

	protected virtual void Awake()
	{
		m_Player = GetComponentInParent<vp_FPPlayerEventHandler>();
		m_Weapons = FindWeapons(this);
	}

	protected virtual void OnEnable()
	{
		if (m_Player != null) m_Player.Register(this);
	}

	protected virtual void OnDisable()
	{
		if (m_Player != null) m_Player.Unregister(this);
	}

	protected virtual void Start()
	{
		m_Weapons = FindWeapons(this);
	}

	protected virtual void Update()
	{
		if (m_CurrentWeaponIndex == -1)
		{
			SetWeapon(0);
			if (StartWeapon > 0 && m_Player != null) m_Player.SetWeapon.TryStart(StartWeapon);
		}
	}

	// switches at once: only the chosen weapon's object stays active, and it is wielded
	public virtual void SetWeapon(int weaponIndex)
	{
		FindWeaponsIfNone();
		if (weaponIndex < 0 || weaponIndex > m_Weapons.Count) return;
		Activate(weaponIndex);
		if (CurrentWeapon != null) CurrentWeapon.Wielded = true;
	}

	void Activate(int weaponIndex)
	{
		for (int i = 0; i < m_Weapons.Count; i++)
		{
			if (m_Weapons[i] == null) continue;
			m_Weapons[i].Wielded = false;
			if (i + 1 != weaponIndex) m_Weapons[i].gameObject.SetActive(false);
		}
		m_CurrentWeaponIndex = weaponIndex;
		if (CurrentWeapon != null) CurrentWeapon.gameObject.SetActive(true);
	}

	/// <summary>
	/// Empty in this stub, whereas UFPS's weapon handler cancels its pending weapon-switch timers
	/// here.
	/// </summary>
	public virtual void CancelTimers() { }

	protected virtual bool CanStart_SetWeapon()
	{
		FindWeaponsIfNone();
		int index = m_Player.SetWeapon.Argument is int ? (int)m_Player.SetWeapon.Argument : -1;
		return index >= 0 && index <= m_Weapons.Count && index != m_CurrentWeaponIndex;
	}

	// the new weapon is out at once and becomes wielded when the activity ends (SetWeaponDuration)
	protected virtual void OnStart_SetWeapon()
	{
		CancelTimers();
		if (!(m_Player.SetWeapon.Argument is int)) return;
		m_Player.Attack.Stop();
		m_Player.Reload.Stop();
		m_Player.Zoom.Stop();
		Activate((int)m_Player.SetWeapon.Argument);
		m_Player.SetWeapon.AutoDuration = SetWeaponDuration;
	}

	protected virtual void OnStop_SetWeapon()
	{
		if (CurrentWeapon != null) CurrentWeapon.Wielded = true;
	}

	protected virtual bool OnAttempt_SetWeaponByName(string weaponName)
	{
		FindWeaponsIfNone();
		for (int i = 0; i < m_Weapons.Count; i++)
			if (m_Weapons[i] != null && m_Weapons[i].name == weaponName)
				return m_Player.SetWeapon.TryStart(i + 1);
		return false;
	}

	protected virtual int OnValue_CurrentWeaponIndex { get { return m_CurrentWeaponIndex; } }

	protected virtual string OnValue_CurrentWeaponName { get { return CurrentWeapon != null ? CurrentWeapon.name : ""; } }

	protected virtual bool OnValue_CurrentWeaponWielded { get { return CurrentWeapon != null && CurrentWeapon.Wielded; } }
}
