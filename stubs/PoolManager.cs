// Stand-in for the PathologicalGames PoolManager: named SpawnPools that hand out and take back
// copies of their prefabs, reusing the inactive ones. Only the members that the scripts use.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace PathologicalGames
{
    public static class PoolManager
    {
        // Each SpawnPool registers itself here under its poolName when it wakes.
        public static readonly Dictionary<string, SpawnPool> Pools = new Dictionary<string, SpawnPool>();
    }

    [Serializable]
    public class PrefabPool
    {
        public Transform prefab;
        public int preloadAmount = 1;
        public SpawnPool spawnPool;

        [NonSerialized]
        internal List<Transform> spawned;
        [NonSerialized]
        internal List<Transform> despawned;

        public PrefabPool(Transform prefab)
        {
            this.prefab = prefab;
        }
    }

    public class SpawnPool : MonoBehaviour
    {
        // Empty means the name of the pool's GameObject.
        public string poolName = "";
        // Prefab pools set up before the pool wakes are created in Awake.
        public List<PrefabPool> _perPrefabPoolOptions = new List<PrefabPool>();

        private Dictionary<string, PrefabPool> prefabPools = new Dictionary<string, PrefabPool>();

        void Awake()
        {
            if (string.IsNullOrEmpty(poolName))
            {
                poolName = gameObject.name;
            }
            PoolManager.Pools[poolName] = this;
            foreach (PrefabPool prefabPool in _perPrefabPoolOptions)
            {
                CreatePrefabPool(prefabPool);
            }
        }

        void OnDestroy()
        {
            SpawnPool pool;
            if (PoolManager.Pools.TryGetValue(poolName, out pool) && ReferenceEquals(pool, this))
            {
                PoolManager.Pools.Remove(poolName);
            }
        }

        // Adds the prefab under its name, with preloadAmount inactive copies ready.
        public void CreatePrefabPool(PrefabPool prefabPool)
        {
            prefabPool.spawnPool = this;
            prefabPool.spawned = new List<Transform>();
            prefabPool.despawned = new List<Transform>();
            prefabPools[prefabPool.prefab.name] = prefabPool;
            for (int i = 0; i < prefabPool.preloadAmount; i++)
            {
                Transform inst = NewInstance(prefabPool, Vector3.zero, Quaternion.identity);
                inst.gameObject.SetActive(false);
                prefabPool.despawned.Add(inst);
            }
        }

        public Transform Spawn(string prefabName)
        {
            return Spawn(prefabName, Vector3.zero, Quaternion.identity);
        }

        public Transform Spawn(string prefabName, Vector3 pos, Quaternion rot)
        {
            PrefabPool prefabPool;
            if (!prefabPools.TryGetValue(prefabName, out prefabPool))
            {
                Debug.Log("SpawnPool " + poolName + ": no prefab pool named " + prefabName);
                return null;
            }
            Transform inst = null;
            // Copies destroyed while despawned are dropped.
            while (inst == null && prefabPool.despawned.Count > 0)
            {
                inst = prefabPool.despawned[0];
                prefabPool.despawned.RemoveAt(0);
            }
            if (inst == null)
            {
                inst = NewInstance(prefabPool, pos, rot);
            }
            else
            {
                inst.parent = transform;
            }
            inst.position = pos;
            inst.rotation = rot;
            prefabPool.spawned.Add(inst);
            inst.gameObject.SetActive(true);
            Host.Send(inst.gameObject, "OnSpawned");
            return inst;
        }

        public void Despawn(Transform inst)
        {
            foreach (PrefabPool prefabPool in prefabPools.Values)
            {
                if (prefabPool.spawned.Remove(inst))
                {
                    Host.Send(inst.gameObject, "OnDespawned");
                    inst.gameObject.SetActive(false);
                    prefabPool.despawned.Add(inst);
                    return;
                }
            }
            Debug.Log("SpawnPool " + poolName + ": " + inst.name + " was not spawned by this pool");
        }

        public bool IsSpawned(Transform inst)
        {
            foreach (PrefabPool prefabPool in prefabPools.Values)
            {
                if (prefabPool.spawned.Contains(inst))
                {
                    return true;
                }
            }
            return false;
        }

        private Transform NewInstance(PrefabPool prefabPool, Vector3 pos, Quaternion rot)
        {
            GameObject go = UnityEngine.Object.Instantiate(prefabPool.prefab.gameObject, pos, rot);
            go.transform.parent = transform;
            return go.transform;
        }
    }
}
