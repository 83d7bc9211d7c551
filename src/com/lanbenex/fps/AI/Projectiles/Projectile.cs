using UnityEngine;

namespace com.lanbenex.fps.AI.Projectiles
{
/// <summary>
/// Base of the pooled projectiles. ProjectileManager takes one from its ProjectileCache, calls
/// ProjectileInit with the shot's settings, steps it with ProjectileUpdate until IsFinished, then
/// calls ProjectileDeinit and returns it to the cache.
/// </summary>
public abstract class Projectile : MonoBehaviour
{
	/// <summary>
	/// Set by the hit zone's owner when the shooter hit itself or a friend; the subclass skips that
	/// hit and clears the flag.
	/// </summary>
	[System.NonSerialized]
	public bool hitIgnored;

	/// <summary>
	/// Set by the hit zone's owner once it has taken the damage.
	/// </summary>
	[System.NonSerialized]
	public bool hitProcessed;

	public Transform Transform { get; private set; }

	public GameObject GameObject { get; private set; }

	public ProjectileInitSettings Settings { get; private set; }

	/// <summary>
	/// Name of the cache this projectile came from; set by ProjectileCache when handed out.
	/// </summary>
	public string ProjectileBulletName { get; set; }

	public Agent Agent
	{
		get { return Settings.Agent; }
	}

	public virtual float Damage
	{
		get { return Settings.Damage; }
	}

	public float Speed
	{
		get { return Settings.Speed; }
	}

	public float Impuls
	{
		get { return Settings.Impuls; }
	}

	public string WeaponID
	{
		get { return Settings.WeaponID; }
	}

	public E_DamageType WeaponType
	{
		get { return Settings.WeaponType; }
	}

	public virtual void Awake()
	{
		Transform = transform;
		GameObject = gameObject;
	}

	/// <summary>
	/// Places the projectile at pos facing dir and takes the shot's settings.
	/// </summary>
	public virtual void ProjectileInit(Vector3 pos, Vector3 dir, ProjectileInitSettings inSettings)
	{
		Settings = inSettings;
		Transform.position = pos;
		Transform.forward = dir;
		hitIgnored = false;
		hitProcessed = false;
	}

	public abstract void ProjectileUpdate(float deltaTime);

	public abstract bool IsFinished();

	public abstract void ProjectileDeinit();

	/// <summary>
	/// Called for every hit: a player's hit on a combo zone raises the combo.
	/// </summary>
	protected void OnComboZoneHit(bool comboZone)
	{
		if (comboZone && Agent != null && Agent.IsPlayer && ComboManager.Instance != null)
		{
			ComboManager.Instance.Combo++;
		}
	}
}
}
