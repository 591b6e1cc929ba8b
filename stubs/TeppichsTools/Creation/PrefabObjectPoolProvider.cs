// Replaces the author's TeppichsTools library (not its code): written from what the Cywar scripts call.
using System.Collections.Generic;
using UnityEngine;

namespace TeppichsTools.Creation
{
    public class PrefabObjectPoolProvider<T> : Singleton<PrefabObjectPoolProvider<T>> where T : MonoBehaviour
    {
        private readonly Dictionary<T, List<T>> pools = new Dictionary<T, List<T>>();

        public T Next(T prefab)
        {
            if (!pools.TryGetValue(prefab, out List<T> pool))
            {
                pool = new List<T>();
                pools.Add(prefab, pool);
            }

            pool.RemoveAll(pooled => pooled == null);
            foreach (T pooled in pool)
            {
                if (!pooled.gameObject.activeSelf)
                {
                    pooled.gameObject.SetActive(true);
                    return pooled;
                }
            }

            T instance = Object.Instantiate(prefab);
            instance.gameObject.SetActive(true);
            pool.Add(instance);
            return instance;
        }
    }
}
