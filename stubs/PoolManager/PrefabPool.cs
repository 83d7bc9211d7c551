// Stand-in for PoolManager's PrefabPool (PathologicalGames): the instances of one prefab, spawned and despawned.
using System.Collections.Generic;
using UnityEngine;

namespace PathologicalGames
{
    public class PrefabPool
    {
        public Transform prefab;
        public int preloadAmount = 1;
        public bool limitInstances;
        public int limitAmount = 100;
        public bool limitFIFO;
        // Kept as settings only: the stand-in never culls despawned instances.
        public bool cullDespawned;
        public int cullAbove = 50;

        internal string prefabName;
        internal SpawnPool spawnPool;
        internal readonly List<Transform> spawned = new List<Transform>();
        internal readonly List<Transform> despawned = new List<Transform>();

        public PrefabPool(Transform prefab)
        {
            this.prefab = prefab;
        }

        private int Total { get { return spawned.Count + despawned.Count; } }

        internal void Preload()
        {
            int amount = limitInstances ? Mathf.Min(preloadAmount, limitAmount) : preloadAmount;
            while (Total < amount)
            {
                Transform t = Clone();
                t.gameObject.SetActive(false);
                despawned.Add(t);
            }
        }

        // A despawned instance if any, else a clone, else (at the limit, FIFO) the oldest spawned one; null at the limit.
        internal Transform Take()
        {
            spawned.RemoveAll(t => t == null);
            despawned.RemoveAll(t => t == null);
            Transform inst;
            if (despawned.Count > 0)
            {
                inst = despawned[0];
                despawned.RemoveAt(0);
            }
            else if (!limitInstances || Total < limitAmount)
                inst = Clone();
            else if (limitFIFO && spawned.Count > 0)
            {
                spawnPool.Despawn(spawned[0]);
                inst = despawned[despawned.Count - 1];
                despawned.RemoveAt(despawned.Count - 1);
            }
            else
                return null;
            spawned.Add(inst);
            return inst;
        }

        private Transform Clone()
        {
            var go = (GameObject)Object.Instantiate(prefab.gameObject, prefab.position, prefab.rotation);
            go.name = prefabName + (Total + 1).ToString("000");
            if (!spawnPool.dontReparent)
                go.transform.parent = spawnPool.transform;
            return go.transform;
        }
    }
}
