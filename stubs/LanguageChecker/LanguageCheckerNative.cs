// Stand-in for the iOS native language plug-in: gives the device's preferred language tag (e.g. "zh-Hant-TW").
using System;
using UnityEngine;

/// <summary>
/// The tag comes from the GAME_LOCALE setting; without it, from the engine's system language.
/// </summary>
public static class LanguageCheckerNative
{
    public static string GetPreferredLanguage()
    {
        string locale = Environment.GetEnvironmentVariable("GAME_LOCALE");
        if (!string.IsNullOrEmpty(locale))
        {
            return locale;
        }
        switch (Application.systemLanguage)
        {
            case SystemLanguage.ChineseTraditional: return "zh-Hant";
            case SystemLanguage.ChineseSimplified:
            case SystemLanguage.Chinese: return "zh-Hans";
            case SystemLanguage.German: return "de";
            case SystemLanguage.Hungarian: return "hu";
            case SystemLanguage.Japanese: return "ja";
            case SystemLanguage.Portuguese: return "pt-BR";
            case SystemLanguage.Russian: return "ru";
            default: return "en";
        }
    }
}
