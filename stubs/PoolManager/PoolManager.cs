// Stand-in for PoolManager's PoolManager and SpawnPoolsDict (PathologicalGames): the pools by name.
using System.Collections.Generic;
using UnityEngine;

namespace PathologicalGames
{
    public static class PoolManager
    {
        public static readonly SpawnPoolsDict Pools = new SpawnPoolsDict();

        static PoolManager()
        {
            FrameLoop.resetting += () => Pools.Clear();
        }
    }

    public class SpawnPoolsDict
    {
        private readonly Dictionary<string, SpawnPool> pools = new Dictionary<string, SpawnPool>();

        // A pool whose object was destroyed (a level load, say) is no longer listed.
        public SpawnPool this[string poolName]
        {
            get
            {
                SpawnPool pool;
                if (!TryGetValue(poolName, out pool))
                    throw new KeyNotFoundException("PoolManager: no pool named " + poolName);
                return pool;
            }
        }

        public bool ContainsKey(string poolName)
        {
            SpawnPool pool;
            return TryGetValue(poolName, out pool);
        }

        public bool TryGetValue(string poolName, out SpawnPool pool)
        {
            if (pools.TryGetValue(poolName, out pool) && pool == null)
                pools.Remove(poolName);
            if (pool == null)
            {
                pool = null;
                return false;
            }
            return true;
        }

        // A new GameObject "<name>Pool" holding the pool.
        public SpawnPool Create(string poolName)
        {
            return Create(poolName, new GameObject(poolName + "Pool"));
        }

        // The pool is added to owner, whose transform becomes the pool's group.
        public SpawnPool Create(string poolName, GameObject owner)
        {
            SpawnPool pool;
            if (TryGetValue(poolName, out pool))
            {
                Debug.LogError("PoolManager: a pool named " + poolName + " already exists");
                return pool;
            }
            pool = owner.AddComponent<SpawnPool>();
            pool.poolName = poolName;
            pools[poolName] = pool;
            return pool;
        }

        internal void Remove(SpawnPool pool)
        {
            SpawnPool listed;
            if (pool.poolName != null && pools.TryGetValue(pool.poolName, out listed) && ReferenceEquals(listed, pool))
                pools.Remove(pool.poolName);
        }

        internal void Clear()
        {
            pools.Clear();
        }
    }
}
