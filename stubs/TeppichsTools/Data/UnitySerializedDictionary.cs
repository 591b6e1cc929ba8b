// Replaces the author's TeppichsTools library (not its code): written from what the Cywar scripts call.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace TeppichsTools.Data
{
    [Serializable]
    public class UnitySerializedDictionary<TKey, TValue> : Dictionary<TKey, TValue>, ISerializationCallbackReceiver
    {
        [SerializeField, HideInInspector] private List<TKey> keyData = new List<TKey>();
        [SerializeField, HideInInspector] private List<TValue> valueData = new List<TValue>();

        public void OnBeforeSerialize()
        {
            keyData.Clear();
            valueData.Clear();
            foreach (KeyValuePair<TKey, TValue> pair in this)
            {
                keyData.Add(pair.Key);
                valueData.Add(pair.Value);
            }
        }

        public void OnAfterDeserialize()
        {
            Clear();
            for (int i = 0; i < keyData.Count && i < valueData.Count; i++)
            {
                this[keyData[i]] = valueData[i];
            }
        }
    }
}
