// Replaces the author's TeppichsTools library (not its code): written from what the Cywar scripts call.
using System.Collections.Generic;
using UnityEngine;

public class Collector<T> : MonoBehaviour
{
    public static List<T> collection = new List<T>();

    private T item;

    private void OnEnable()
    {
        item = GetComponent<T>();
        collection.Add(item);
    }

    private void OnDisable()
    {
        collection.Remove(item);
    }
}
