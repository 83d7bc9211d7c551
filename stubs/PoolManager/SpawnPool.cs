// Stand-in for PoolManager's SpawnPool (PathologicalGames): spawns by reusing a despawned instance or cloning the
// prefab, despawns by deactivating; sends OnSpawned / OnDespawned (with the pool as argument) to the instance's hierarchy.
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace PathologicalGames
{
    /// <summary>
    /// Only Pools.Create lists a pool, so a SpawnPool added to a GameObject in any other way never
    /// appears in PoolManager.Pools. PoolManager's own SpawnPool differs here: it adds itself to
    /// PoolManager.Pools in Awake.
    /// </summary>
    public class SpawnPool : MonoBehaviour
    {
        public string poolName = "";
        // When false, instances spawned without a parent, and all despawned ones, go under this pool's transform.
        public bool dontReparent;

        private bool keepOnLoad;
        private readonly List<PrefabPool> prefabPools = new List<PrefabPool>();
        private readonly Dictionary<string, PrefabPool> byName = new Dictionary<string, PrefabPool>();
        // Which spawn an instance is in, so a watcher of an earlier spawn leaves a respawned instance alone.
        private readonly Dictionary<Transform, int> spawnIds = new Dictionary<Transform, int>();
        private int spawnCount;

        public bool dontDestroyOnLoad
        {
            get { return keepOnLoad; }
            set
            {
                keepOnLoad = value;
                if (value)
                    DontDestroyOnLoad(gameObject);
            }
        }

        private void OnDestroy()
        {
            PoolManager.Pools.Remove(this);
        }

        public void CreatePrefabPool(PrefabPool prefabPool)
        {
            if (prefabPool == null || prefabPool.prefab == null)
            {
                Debug.LogError("SpawnPool " + poolName + ": a PrefabPool needs a prefab");
                return;
            }
            if (GetPrefabPool(prefabPool.prefab) != null)
            {
                Debug.LogWarning("SpawnPool " + poolName + ": " + prefabPool.prefab.name + " already has a PrefabPool");
                return;
            }
            prefabPool.spawnPool = this;
            prefabPool.prefabName = prefabPool.prefab.name;
            prefabPools.Add(prefabPool);
            if (!byName.ContainsKey(prefabPool.prefabName))
                byName.Add(prefabPool.prefabName, prefabPool);
            prefabPool.Preload();
        }

        public PrefabPool GetPrefabPool(Transform prefab)
        {
            foreach (PrefabPool p in prefabPools)
                if (p.prefab != null && p.prefab == prefab)
                    return p;
            return null;
        }

        public PrefabPool GetPrefabPool(GameObject prefab)
        {
            return prefab == null ? null : GetPrefabPool(prefab.transform);
        }

        public Transform Spawn(Transform prefab)
        {
            return Spawn(prefab, Vector3.zero, Quaternion.identity, null);
        }

        public Transform Spawn(Transform prefab, Transform parent)
        {
            return Spawn(prefab, Vector3.zero, Quaternion.identity, parent);
        }

        public Transform Spawn(Transform prefab, Vector3 pos, Quaternion rot)
        {
            return Spawn(prefab, pos, rot, null);
        }

        public Transform Spawn(Transform prefab, Vector3 pos, Quaternion rot, Transform parent)
        {
            if (prefab == null)
            {
                Debug.LogError("SpawnPool " + poolName + ": cannot spawn a null prefab");
                return null;
            }
            PrefabPool prefabPool = GetPrefabPool(prefab);
            if (prefabPool == null)
            {
                CreatePrefabPool(new PrefabPool(prefab));
                prefabPool = GetPrefabPool(prefab);
            }
            return SpawnFrom(prefabPool, pos, rot, parent);
        }

        // By the name of a prefab given to CreatePrefabPool.
        public Transform Spawn(string prefabName, Transform parent)
        {
            return Spawn(prefabName, Vector3.zero, Quaternion.identity, parent);
        }

        public Transform Spawn(string prefabName, Vector3 pos, Quaternion rot)
        {
            return Spawn(prefabName, pos, rot, null);
        }

        private Transform Spawn(string prefabName, Vector3 pos, Quaternion rot, Transform parent)
        {
            PrefabPool prefabPool;
            if (prefabName == null || !byName.TryGetValue(prefabName, out prefabPool))
            {
                Debug.LogError("SpawnPool " + poolName + ": no prefab named " + prefabName);
                return null;
            }
            return SpawnFrom(prefabPool, pos, rot, parent);
        }

        // Plays the spawned particle system and despawns it once it is no longer alive.
        public ParticleSystem Spawn(ParticleSystem prefab, Vector3 pos, Quaternion rot)
        {
            Transform inst = prefab == null ? null : Spawn(prefab.transform, pos, rot, null);
            if (inst == null)
                return null;
            ParticleSystem ps = inst.GetComponent<ParticleSystem>();
            ps.Play(true);
            StartCoroutine(DespawnWhenParticlesDie(ps));
            return ps;
        }

        // Despawns the spawned audio source once it has stopped playing (the caller starts it).
        public AudioSource Spawn(AudioSource prefab, Vector3 pos, Quaternion rot, Transform parent)
        {
            Transform inst = prefab == null ? null : Spawn(prefab.transform, pos, rot, parent);
            if (inst == null)
                return null;
            AudioSource src = inst.GetComponent<AudioSource>();
            StartCoroutine(DespawnWhenAudioStops(src));
            return src;
        }

        private Transform SpawnFrom(PrefabPool prefabPool, Vector3 pos, Quaternion rot, Transform parent)
        {
            Transform inst = prefabPool.Take();
            if (inst == null)
                return null;
            if (parent != null)
                inst.parent = parent;
            else if (!dontReparent && inst.parent != transform)
                inst.parent = transform;
            inst.position = pos;
            inst.rotation = rot;
            spawnIds[inst] = ++spawnCount;
            inst.gameObject.SetActive(true);
            inst.gameObject.BroadcastMessage("OnSpawned", this, SendMessageOptions.DontRequireReceiver);
            return inst;
        }

        public void Despawn(Transform instance)
        {
            PrefabPool prefabPool = null;
            if (instance != null)
                foreach (PrefabPool p in prefabPools)
                    if (p.spawned.Contains(instance))
                        prefabPool = p;
            if (prefabPool == null)
            {
                Debug.LogWarning("SpawnPool " + poolName + ": " + (instance == null ? "null" : instance.name) + " is not spawned by this pool");
                return;
            }
            prefabPool.spawned.Remove(instance);
            prefabPool.despawned.Add(instance);
            instance.gameObject.BroadcastMessage("OnDespawned", this, SendMessageOptions.DontRequireReceiver);
            instance.gameObject.SetActive(false);
            if (!dontReparent && instance.parent != transform)
                instance.parent = transform;
        }

        public void DespawnAll()
        {
            foreach (PrefabPool p in prefabPools)
                foreach (Transform t in p.spawned.ToArray())
                    if (t != null)
                        Despawn(t);
        }

        private bool StillSpawned(Transform t, int id)
        {
            int current;
            if (t == null || !spawnIds.TryGetValue(t, out current) || current != id)
                return false;
            foreach (PrefabPool p in prefabPools)
                if (p.spawned.Contains(t))
                    return true;
            return false;
        }

        private IEnumerator DespawnWhenParticlesDie(ParticleSystem ps)
        {
            Transform t = ps.transform;
            int id = spawnIds[t];
            yield return null;
            while (ps != null && ps.IsAlive(true) && StillSpawned(t, id))
                yield return null;
            if (StillSpawned(t, id))
                Despawn(t);
        }

        private IEnumerator DespawnWhenAudioStops(AudioSource src)
        {
            Transform t = src.transform;
            int id = spawnIds[t];
            yield return null;
            while (src != null && src.isPlaying && StillSpawned(t, id))
                yield return null;
            if (StillSpawned(t, id))
                Despawn(t);
        }
    }
}
