/*
 * A ScriptableObject with one shared instance, which whoever loads the asset (found by its
 * IScriptablePath) sets.
 */
using UnityEngine;

public class SingletonScriptableObjectWithPath<T> : ScriptableObject where T : ScriptableObject
{
    public static T Instance { get; set; }
}
