using UnityEngine;

namespace com.lanbenex.fps.AI.Projectiles
{
/// <summary>
/// Blast carried by an explosion effect. The shot that spawns it sets causer, damage, fromWeapon
/// and impulse; on the next frame every agent within radius takes range damage on each of its hit
/// zones, falling off linearly to 0 at the radius. An unarmed blast (damage 0) does nothing.
/// </summary>
public class Explosion : MonoBehaviour
{
	public float radius = 4f;

	[System.NonSerialized]
	public Agent causer;

	[System.NonSerialized]
	public float damage;

	[System.NonSerialized]
	public string fromWeapon;

	[System.NonSerialized]
	public float impulse;

	private void Update()
	{
		if (damage <= 0f)
		{
			return;
		}
		Vector3 center = transform.position;
		foreach (Agent agent in FindObjectsOfType<Agent>())
		{
			if (agent.ExplosionTargets == null)
			{
				continue;
			}
			float distance = Vector3.Distance(center, agent.ClosestPointOnBounds(center));
			if (distance > radius)
			{
				continue;
			}
			float amount = damage * (1f - distance / radius);
			Vector3 push = (agent.Position - center).normalized * impulse;
			foreach (HitZone zone in agent.ExplosionTargets)
			{
				zone.OnRangeDamage(causer, amount, push, fromWeapon, E_DamageType.Gun);
			}
		}
		// A pooled effect spawned again without being armed must not blast a second time.
		damage = 0f;
	}
}
}
