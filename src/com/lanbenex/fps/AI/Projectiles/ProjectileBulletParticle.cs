/*
 * Restarts its ParticleSystem on each init, and counts as finished only after the base bullet is
 * processed and the system and its children are no longer alive.
 */
using com.lanbenex.fps.AI.Projectiles;
using UnityEngine;

namespace com.lanbenex.fps.AI.Projectiles
{
[AddComponentMenu("Weapons/ProjectileBullet")]
public class ProjectileBulletParticle : ProjectileBullet
{
	public ParticleSystem particle;

	public override bool IsFinished()
	{
		return base.IsFinished() && !particle.IsAlive(true);
	}

	public override void ProjectileInit(Vector3 pos, Vector3 dir, ProjectileInitSettings inSettings)
	{
		base.ProjectileInit(pos, dir, inSettings);
		particle.Play(true);
	}
}
}
