/*
 * Looks up UI texts in the current system language. The texts come from the localizer config in
 * Resources: each master text holds one language data set per language code. A key missing from
 * the current language is looked up in English, and a key found nowhere is returned as it is.
 */
using System.Collections.Generic;
using UnityCommon.Singleton;
using UnityEngine;

public class SOLVEDEXLocalization : SingletonBehaviour<SOLVEDEXLocalization>
{
    public const string CONFIG_RESOURCE = "SOLVEDEXLocalizerConfig";

    /// <summary>
    /// The language codes of the text tables for each supported system language.
    /// </summary>
    public static readonly Dictionary<SystemLanguage, string> LanguageMap = new Dictionary<SystemLanguage, string>(SystemLanguageComparer.Instance)
    {
        { SystemLanguage.English, "en" },
        { SystemLanguage.French, "fr" },
        { SystemLanguage.German, "de" },
        { SystemLanguage.Italian, "it" },
        { SystemLanguage.Spanish, "es" },
        { SystemLanguage.Portuguese, "pt" },
        { SystemLanguage.Russian, "ru" },
        { SystemLanguage.Japanese, "ja" },
        { SystemLanguage.Korean, "ko" },
    };

    SOLVEDEXLocalizerConfig config;

    public string getString(string key)
    {
        if (config == null)
            config = Resources.Load<SOLVEDEXLocalizerConfig>(CONFIG_RESOURCE);
        string text;
        string language;
        if (LanguageMap.TryGetValue(Application.systemLanguage, out language) && find(language, key, out text))
            return text;
        if (find(LanguageMap[SystemLanguage.English], key, out text))
            return text;
        return key;
    }

    bool find(string language, string key, out string text)
    {
        text = null;
        if (config == null || key == null)
            return false;
        foreach (SOLVEDEXMasterText master in config.MTFs)
        {
            SOLVEDEXLanguageData data = master.getLanguage(language);
            if (data != null && data.text.TryGetValue(key, out text))
                return true;
        }
        return false;
    }
}
