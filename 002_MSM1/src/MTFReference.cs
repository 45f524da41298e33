/*
 * Holds one string reference ID, serializable and shown in the inspector without its script field.
 */
using AdvancedInspector;
using System;

[Serializable]
[AdvancedInspector(ShowScript = false)]
public struct MTFReference
{
    [Inspect]
    public string referenceID;
}
