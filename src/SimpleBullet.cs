/*
 * Moves a pooled bullet straight forward and despawns it when either its time or its distance runs
 * out. Spawn creates the bullet pool on first use, with culling above 50 despawned instances, and
 * caches each instance's component so later spawns skip GetComponent.
 */
using UnityEngine; 
using System.Collections.Generic;

public class SimpleBullet : MonoBehaviour
{
    public float speed=30;
    public float lifeTime=0.5f;			// 上限秒數...
    public float dist=10000;
	
	private Transform m_Transform;
	private float spawnTime;
	private float startDist;
	
	private static PathologicalGames.SpawnPool pool;

    private static Dictionary<Transform, SimpleBullet> simpleBulletCache = null;
	
	void Awake () {
		m_Transform = transform;
		// Keeps the inspector distance so OnSpawned can restore the full range each time the
		// bullet is reused.
		startDist = dist;
	}
	void OnSpawned () {
		spawnTime = Time.time;	
		dist = startDist;
	}
	
	void Update () {
		float deltaTime = TimeManager.DeltaTime(true);
		m_Transform.position += m_Transform.forward * speed * deltaTime;
		
		dist -= speed * deltaTime;
		// A lifeTime of 0.5 with TimeScale 0.5 allows 1 second of Time.time. Meanwhile dist counts
		// down by the distance travelled, and whichever limit ends first despawns the bullet.
		if (Time.time > spawnTime + (lifeTime / TimeManager.TimeScale) || dist < 0) {
			pool.Despawn(m_Transform);
		}
	}
	
	void OnDespawned () {
	}
	
	public static SimpleBullet Spawn(Vector3 position, Quaternion rotation) {
		
        if(simpleBulletCache == null)
        {
            simpleBulletCache = new Dictionary<Transform, SimpleBullet>();
        }
        // The static pool reference is looked up or created once and then reused by every later
        // call.
        if (pool == null && !PathologicalGames.PoolManager.Pools.TryGetValue("POOL_SIMPLE_BULLETS", out pool))
        {
            pool = PathologicalGames.PoolManager.Pools.Create("POOL_SIMPLE_BULLETS");   //不存在子彈pool並建立之
            GameObject prefab = Resources.Load("Prefabs/SimpleBullet") as GameObject;
            PathologicalGames.PrefabPool prefabPool = new PathologicalGames.PrefabPool(prefab.transform);
            prefabPool.cullDespawned = true;    //pool有回收機制
            prefabPool.cullAbove = 50;
            pool.CreatePrefabPool(prefabPool);
        }

        SimpleBullet script = null;
        Transform bullet = PathologicalGames.PoolManager.Pools["POOL_SIMPLE_BULLETS"].Spawn("SimpleBullet", position, rotation);
        // Pooled instances repeat, so each Transform's component is looked up only the first time
        // it is spawned.
        if (!simpleBulletCache.TryGetValue(bullet, out script))
        {
            script = bullet.GetComponent<SimpleBullet>();
            simpleBulletCache.Add(bullet, script);
        }

        return script;
	}
}
