// Stand-in for UFPS's vp_DamageHandler (health, damage, death, reset) and
// vp_FPPlayerDamageHandler (the player's: answers Health/MaxHealth, death starts the Dead activity).
using UnityEngine;

/// <summary>
/// Awake fills health from MaxHealth; Damage lowers it (capped at MaxHealth, so negative damage
/// heals) and, at zero or below, calls Die at once or after a random delay through vp_Timer, while
/// the player subclass answers Health and MaxHealth and starts its Dead activity instead of
/// deactivating.
/// </summary>
public class vp_DamageHandler : MonoBehaviour
{
	public float MaxHealth = 1f;
	public GameObject[] DeathSpawnObjects = new GameObject[0];
	public float MinDeathDelay = 0f;
	public float MaxDeathDelay = 0f;
	public AudioClip DamageSound;
	public AudioClip DeathSound;

	protected float m_CurrentHealth;
	protected AudioSource m_Audio;

	public virtual float CurrentHealth
	{
		get { return m_CurrentHealth; }
		set { m_CurrentHealth = value; }
	}

	protected virtual void Awake()
	{
		m_Audio = GetComponent<AudioSource>();
		CurrentHealth = MaxHealth;
	}

	protected virtual void OnEnable() { }

	protected virtual void OnDisable() { }

	public virtual void Damage(float damage)
	{
		if (!enabled || !vp_Utility.IsActive(gameObject) || CurrentHealth <= 0f) return;
		CurrentHealth = Mathf.Min(CurrentHealth - damage, MaxHealth);
		if (m_Audio != null && DamageSound != null) m_Audio.PlayOneShot(DamageSound);
		if (CurrentHealth > 0f) return;
		if (MaxDeathDelay <= 0f) Die();
		else vp_Timer.In(Random.Range(MinDeathDelay, MaxDeathDelay), Die);
	}

	// plays the death sound, spawns the death objects and deactivates the object
	public virtual void Die()
	{
		if (!enabled || !vp_Utility.IsActive(gameObject)) return;
		if (m_Audio != null && DeathSound != null) m_Audio.PlayOneShot(DeathSound);
		foreach (var o in DeathSpawnObjects)
			if (o != null) vp_Utility.Instantiate(o, transform.position, transform.rotation);
		RemoveBulletHoles();
		gameObject.SetActive(false);
	}

	// back to full health
	protected virtual void Reset()
	{
		CurrentHealth = MaxHealth;
	}

	// bullet holes are children named "BulletHole..."
	protected virtual void RemoveBulletHoles()
	{
		for (int i = transform.childCount - 1; i >= 0; i--)
		{
			var child = transform.GetChild(i);
			if (child.name.StartsWith("BulletHole")) Destroy(child.gameObject);
		}
	}
}

public class vp_FPPlayerDamageHandler : vp_DamageHandler
{
	vp_FPPlayerEventHandler m_Player;

	protected vp_FPPlayerEventHandler Player
	{
		get { if (m_Player == null) m_Player = GetComponentInParent<vp_FPPlayerEventHandler>(); return m_Player; }
	}

	protected override void OnEnable()
	{
		base.OnEnable();
		if (Player != null) Player.Register(this);
	}

	protected override void OnDisable()
	{
		base.OnDisable();
		if (Player != null) Player.Unregister(this);
	}

	protected virtual void Update() { }

	// the player is not deactivated: it plays the death sound and starts the Dead activity
	public override void Die()
	{
		if (!enabled || !vp_Utility.IsActive(gameObject)) return;
		if (m_Audio != null && DeathSound != null) m_Audio.PlayOneShot(DeathSound);
		if (Player != null) Player.Dead.Start();
	}

	protected override void Reset()
	{
		base.Reset();
		if (Player != null) Player.Dead.Stop();
	}

	protected virtual float OnValue_Health
	{
		get { return CurrentHealth; }
		set { CurrentHealth = value; }
	}

	protected virtual float OnValue_MaxHealth
	{
		get { return MaxHealth; }
		set { MaxHealth = value; }
	}
}
