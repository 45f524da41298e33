using System;
using UnityEngine;

/// <summary>
/// One language's UI texts by key. The asset's name is the language code it holds.
/// </summary>
public class SOLVEDEXLanguageData : ScriptableObject
{
    [Serializable]
    public class TextDictionary : UDictionary<string, string>
    {
    }

    public TextDictionary text = new TextDictionary();
}
