// Stand-in for the SmartLocalization plug-in: SmartCultureInfo, the description of one language.

namespace SmartLocalization
{
    /// <summary>A language the game can load, named by its code ("en", "de", "zh-CHS"...).</summary>
    public class SmartCultureInfo
    {
        public string languageCode;

        public SmartCultureInfo(string languageCode)
        {
            this.languageCode = languageCode;
        }
    }
}
