// Replaces the author's TeppichsTools library (not its code): written from what the Cywar scripts call.
using System;
using System.Collections.Generic;

namespace TeppichsTools.Data
{
    [Serializable]
    public class UnitySerializedDictionary<TKey, TValue> : Dictionary<TKey, TValue>
    {
    }
}
