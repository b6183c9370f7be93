/// <summary>
/// Reads the device language from the native side, to tell Traditional from Simplified Chinese.
/// </summary>
public static class LanguageChecker
{
    public enum ChineseLanguageType
    {
        None,
        Traditional,
        Simplified
    }

    public static string GetCurrentLanguage()
    {
        return LanguageCheckerNative.GetPreferredLanguage();
    }

    /// <summary>
    /// zh-Hant and the Taiwan, Hong Kong and Macau regions are Traditional; zh-Hans, China and
    /// Singapore are Simplified; anything else is None.
    /// </summary>
    public static ChineseLanguageType GetChineseLanguageType()
    {
        string language = GetCurrentLanguage();
        if (!language.StartsWith("zh"))
        {
            return ChineseLanguageType.None;
        }
        if (language.Contains("Hant") || language.Contains("TW") || language.Contains("HK") || language.Contains("MO"))
        {
            return ChineseLanguageType.Traditional;
        }
        if (language.Contains("Hans") || language.Contains("CN") || language.Contains("SG"))
        {
            return ChineseLanguageType.Simplified;
        }
        return ChineseLanguageType.None;
    }
}
