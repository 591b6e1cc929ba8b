// Replaces the author's TeppichsTools library (not its code): written from what the Cywar scripts call.
using System.Collections.Generic;
using UnityEngine;

namespace TeppichsTools.Creation.Pools
{
    public class PrefabObjectPool<T> where T : MonoBehaviour
    {
        private readonly T prefab;
        private readonly Transform parent;
        private readonly List<T> pool = new List<T>();

        public PrefabObjectPool(T prefab, Transform parent)
        {
            this.prefab = prefab;
            this.parent = parent;
        }

        public T Next()
        {
            pool.RemoveAll(pooled => pooled == null);
            foreach (T pooled in pool)
            {
                if (!pooled.gameObject.activeSelf)
                {
                    pooled.gameObject.SetActive(true);
                    return pooled;
                }
            }

            T instance = Object.Instantiate(prefab, parent);
            instance.gameObject.SetActive(true);
            pool.Add(instance);
            return instance;
        }
    }
}
