/*
 * Equality comparer for Unity's SystemLanguage enum, shared through one static instance, that
 * compares values directly.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class SystemLanguageComparer : IEqualityComparer<SystemLanguage>
{
    public static readonly SystemLanguageComparer Instance = new SystemLanguageComparer();

    public bool Equals(SystemLanguage s1, SystemLanguage s2)
    {
        return (s1 == s2);
    }

    public int GetHashCode(SystemLanguage obj)
    {
        // Each language hashes to its own underlying integer, so two different languages never
        // share a hash.
        return (int)obj;
    }
}
