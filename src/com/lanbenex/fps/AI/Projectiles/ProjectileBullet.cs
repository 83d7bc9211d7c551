/*
 * Resolves a shot in a single update as a ray along the bullet's forward direction, up to
 * MaxRange. ProjectileUpdate applies callbacks, impulse and effects to hits until the first
 * non-trigger one, places the bullet at that hit or at full range, and sets Processed, which is
 * all IsFinished checks. When m_ScaleProjectile is on, the z scale starts at 0 and grows by
 * deltaTime*8 per unprocessed step, capped at 1.
 */
using com.lanbenex.fps.AI.Projectiles;
using UnityEngine;

namespace com.lanbenex.fps.AI.Projectiles
{
[AddComponentMenu("Weapons/ProjectileBullet")]
public class ProjectileBullet : Projectile
{
	[SerializeField]
	private bool m_ScaleProjectile = true;

	protected bool Hit;

	protected bool Processed;

	protected Renderer Renderer;

	protected Vector3 StartPos;

	protected float Timer;

	public override float Damage
	{
		get
		{
			float magnitude = (base.Transform.position - StartPos).magnitude;
			// Same falloff as the trail bullet: full Damage up to EffectiveRange, a linear blend
			// up to MaxRange, and MaxRangeDamage beyond it.
			float distance = magnitude - Settings.ShotPosOffset;
			if (distance <= Settings.EffectiveRange)
			{
				return Settings.Damage;
			}
			if (distance < Settings.MaxRange)
			{
				float t = (distance - Settings.EffectiveRange) / (Settings.MaxRange - Settings.EffectiveRange);
				return t * Settings.MaxRangeDamage + (1f - t) * Settings.Damage;
			}
			return Settings.MaxRangeDamage;
		}
	}

	public override void Awake()
	{
		base.Awake();
		Renderer = base.renderer;
	}

	public override bool IsFinished()
	{
		return Processed;
	}

	public override void ProjectileDeinit()
	{
	}

	public override void ProjectileInit(Vector3 pos, Vector3 dir, ProjectileInitSettings inSettings)
	{
		base.ProjectileInit(pos, dir, inSettings);
		if (m_ScaleProjectile)
		{
			base.Transform.localScale = new Vector3(1f, 1f, 0f);
		}
		StartPos = pos;
		Timer = 0f;
		Processed = false;
		Hit = false;
		if (Renderer != null)
		{
			Renderer.enabled = true;
		}
	}

	public override void ProjectileUpdate(float deltaTime)
	{
		Timer += deltaTime;
		if (Processed)
		{
			return;
		}
		if (base.Transform.localScale.z != 1f)
		{
			base.Transform.localScale = new Vector3(1f, 1f, Mathf.Min(1f, base.Transform.localScale.z + deltaTime * 8f));
		}
		// Defaults to the full range, so a miss leaves the bullet MaxRange ahead.
		Vector3 endPos = base.Transform.position + base.Transform.forward * Settings.MaxRange;
		HitList hitList = HitDetection.RayCast(base.Transform.position, base.Transform.forward, Settings.MaxRange, true, vp_Layer.Mask.BulletBlockers);
		int count = hitList.Count;
		for (int i = 0; i < count; i++)
		{
			HitInfo hitInfo = hitList[i];
			if (hitInfo.transform != Settings.IgnoreTransform)
			{
				// Moved before the callbacks, so any Damage read inside them uses the impact
				// point.
				base.Transform.position = hitInfo.point;
				if ((bool)hitInfo.hitZone)
				{
					hitInfo.hitZone.OnProjectileHit(this, hitInfo);
				}
				OnComboZoneHit((bool)hitInfo.hitZone && hitInfo.hitZone.ComboZone);
				Rigidbody rigidbody = hitInfo.rigidbody;
				if (rigidbody != null && !rigidbody.isKinematic)
				{
					rigidbody.AddForceAtPosition(base.Transform.forward * Impuls * TimeManager.TimeScale, hitInfo.point);
				}
				// An ignored hit has had its callbacks and impulse, but it gets no effect and does
				// not end the scan.
				if (hitIgnored)
				{
					hitIgnored = false;
					continue;
				}
				if (!hitInfo.inTrigger)
				{
					ProjectileEffectManager.Instance.SpawnProjectileEffect(this, hitInfo);
				}
				// Trigger hits get callbacks but the scan carries on. The first solid hit ends it
				// and hides the mesh.
				if (!hitInfo.inTrigger)
				{
					endPos = hitInfo.point;
					Hit = true;
					if (Renderer != null)
					{
						Renderer.enabled = false;
					}
					break;
				}
			}
		}
		// Set whether or not anything was hit.
		Processed = true;
		base.Transform.position = endPos;
	}
}
}
