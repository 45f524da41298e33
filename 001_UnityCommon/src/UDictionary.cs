/*
 * A dictionary the engine can serialize: its pairs are kept in two serialized lists, written
 * before serialization and read back into the dictionary after it.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class UDictionary<K, V> : Dictionary<K, V>, ISerializationCallbackReceiver
{
    [SerializeField]
    List<K> keys = new List<K>();

    [SerializeField]
    List<V> values = new List<V>();

    public void OnBeforeSerialize()
    {
        keys.Clear();
        values.Clear();
        foreach (var pair in this)
        {
            keys.Add(pair.Key);
            values.Add(pair.Value);
        }
    }

    public void OnAfterDeserialize()
    {
        Clear();
        for (int i = 0; i < keys.Count && i < values.Count; i++)
            this[keys[i]] = values[i];
    }
}
