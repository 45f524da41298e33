/*
 * Asset holding per-language data entries, where a language string is matched against each entry's
 * name.
 */
using System;
using UnityEngine;

public class SOLVEDEXMasterText : ScriptableObject
{
    public SOLVEDEXLanguageData[] data;

    private string[] languages;
    public string[] Languages
    {
        get
        {
            // The name cache is rebuilt only when it is absent or the entry count changes; an edit
            // that keeps the count keeps the old names.
            if (this.languages == null || this.languages.Length != this.data.Length)
            {
                this.languages = new string[this.data.Length];

                for (int i = 0; i < this.data.Length; i++)
                {
                    this.languages[i] = this.data[i].name;
                }
            }
            return this.languages;
        }
    }

    public SOLVEDEXLanguageData getLanguage(string lang)
    {
        // Matching is exact and case-sensitive, and the first matching name wins; no match gives
        // -1, so null is returned.
        int index = Array.IndexOf(this.Languages, lang);
        if (index >= 0)
        {
            return this.data[index];
        }
        return null;
    }
}
