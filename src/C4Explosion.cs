/*
 * Spawns a ground explosion effect at this object's position DelayTime seconds after
 * StartExplosion is called, using a vp_Timer. If the prefab failed to load, nothing is spawned.
 */
using UnityEngine;
using PathologicalGames;

public class C4Explosion : MonoBehaviour {
    public float DelayTime;

    private ParticleSystem explosionPrefab;

    void Awake() {
        explosionPrefab = Resources.Load<ParticleSystem>("Weapons/_Effects/Explosion_Ground");
    }

	// Use this for initialization
	void Start () {
	
	}

    public void StartExplosion() {
        vp_Timer.In(DelayTime, SpawnExplosion, null);
    }

    private void SpawnExplosion() {
        if (explosionPrefab != null) {
            PoolManager.Pools["POOL_PROJECTILE_EFFECT"].Spawn(explosionPrefab, transform.position, Quaternion.identity);
        }
    }
}
