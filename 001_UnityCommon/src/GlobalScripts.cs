/*
 * A scene singleton holding named ScriptableObject assets edited in the inspector, looked up
 * either by key or by type.
 */
using System;
using UnityCommon.Singleton;
using AdvancedInspector;
using UnityEngine;
using static GlobalScripts;


[AdvancedInspector(false,true)]
public class GlobalScripts: SingletonBehaviour<GlobalScripts>
{
    [Inspect]
    public ScriptableDictionary references;


    [Serializable]
    public class ScriptableDictionary: UDictionary<string, ScriptableObject>
    {

    }

    public T GetAs<T>(string name) where T:ScriptableObject
    {
        ScriptableObject o;
        if (references != null && references.TryGetValue(name, out o))
        {
            return o as T;
        }
        return null;
    }

    public T Get<T> ()where T:ScriptableObject
    {
        if (references == null)
            return null;

        // Returns the first value of type T in enumeration order; when there are several such
        // assets, keys play no part in which one is returned.
        foreach (var item in references) 
        {
            if (item.Value is T) {return item.Value as T;} 
        }
        return null;

    }
}
