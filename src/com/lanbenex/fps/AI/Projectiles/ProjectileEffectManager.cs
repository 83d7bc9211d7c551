/*
 * Serves hit effects from one shared PathologicalGames pool. Awake takes the static instance, so
 * the latest instance wins. It creates the pool if it is absent and registers the decal prefab
 * with 10 preloaded instances, capped at 10 and recycled oldest first. SpawnProjectileEffect
 * spawns the particle effect at the hit, using the projectile's rotation, and then a decal facing
 * the surface normal. GetExplosion spawns an explosion's particle system and returns its Explosion
 * component. Loading a level despawns everything in the pool.
 */
using UnityEngine;
using PathologicalGames;

namespace com.lanbenex.fps.AI.Projectiles
{
public class ProjectileEffectManager : MonoBehaviour
{
	public ParticleSystem effect;

	public Transform decal;

	private static ProjectileEffectManager instance;

	public LayerMask decalLayers = 1;

	public static ProjectileEffectManager Instance
	{
		get
		{
			return instance;
		}
	}

	private void Awake()
	{
		instance = this;
		if (!PoolManager.Pools.ContainsKey("POOL_PROJECTILE_EFFECT"))
		{
			SpawnPool spawnPool = PoolManager.Pools.Create("POOL_PROJECTILE_EFFECT");
			spawnPool.transform.parent = base.transform;
			PoolManager.Pools["POOL_PROJECTILE_EFFECT"].dontReparent = false;
		}
		PrefabPool prefabPool = new PrefabPool(decal);
		prefabPool.limitInstances = true;
		prefabPool.limitFIFO = true;
		prefabPool.limitAmount = 10;
		prefabPool.preloadAmount = 10;
		PoolManager.Pools["POOL_PROJECTILE_EFFECT"].CreatePrefabPool(prefabPool);
	}

	private void Start()
	{
	}

	public void SpawnProjectileEffect(Projectile projectile, HitInfo hit)
	{
		if ((bool)effect)
		{
			SpawnEffect(effect, hit.point, projectile.Transform.rotation);
		}
		SpawnDecalProjectile(hit);
	}

	private void SpawnDecalProjectile(HitInfo hit)
	{
		// Decals appear only on layers set in decalLayers. Example: a collider on layer 8 needs
		// bit 1 << 8 = 256 set in the mask.
		if (!decal || ((int)decalLayers & (1 << hit.collider.gameObject.layer)) == 0)
		{
			return;
		}
		Transform decalTransform = PoolManager.Pools["POOL_PROJECTILE_EFFECT"].Spawn(decal);
		decalTransform.position = hit.point;
		decalTransform.rotation = Quaternion.LookRotation(hit.normal);
	}

	public void SpawnEffect(ParticleSystem toSpawn, Vector3 pos, Quaternion rot)
	{
		PoolManager.Pools["POOL_PROJECTILE_EFFECT"].Spawn(toSpawn, pos, rot);
	}

	public void OnLevelWasLoaded(int level)
	{
		PoolManager.Pools["POOL_PROJECTILE_EFFECT"].DespawnAll();
	}

	internal Explosion GetExplosion(Explosion explosion, Vector3 position, Quaternion rotation)
	{
		if (!PoolManager.Pools.ContainsKey("POOL_PROJECTILE_EFFECT"))
		{
			PoolManager.Pools.Create("POOL_PROJECTILE_EFFECT");
		}
		ParticleSystem particle = PoolManager.Pools["POOL_PROJECTILE_EFFECT"].Spawn(explosion.particleSystem, position, rotation);
		return particle.GetComponent<Explosion>();
	}
}
}
