// Stand-in for the SmartLocalization plug-in: LanguageManager, the loaded language's texts read from Resources/Localization/<code>.
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

namespace SmartLocalization
{
    public delegate void ChangeLanguageEventHandler(LanguageManager thisLanguageManager);

    /// <summary>
    /// Holds the texts of one language. A language file is a text asset Localization/&lt;code&gt;
    /// with one "Key=Value" per line. Created on first use, starting with "en"; kept across scenes.
    /// </summary>
    public class LanguageManager : MonoBehaviour
    {
        private const string DefaultLanguage = "en";
        private const string LanguageFolder = "Localization/";

        private static LanguageManager instance;

        private Dictionary<string, string> texts = new Dictionary<string, string>();

        /// <summary>Raised after ChangeLanguage loaded a language.</summary>
        public event ChangeLanguageEventHandler OnChangeLanguage;

        public SmartCultureInfo CurrentlyLoadedCulture { get; private set; }

        public static LanguageManager Instance
        {
            get
            {
                if (instance == null)
                {
                    GameObject go = new GameObject("LanguageManager");
                    DontDestroyOnLoad(go);
                    instance = go.AddComponent<LanguageManager>();
                    instance.LoadLanguage(DefaultLanguage);
                }
                return instance;
            }
        }

        public static bool HasInstance
        {
            get { return instance != null; }
        }

        /// <summary>The text of a key in the loaded language; null (and an error in the log) when the key is missing.</summary>
        public string GetTextValue(string key)
        {
            string value;
            if (texts.TryGetValue(key, out value))
            {
                return value;
            }
            Debug.LogError("LanguageManager: Invalid Key: " + key + " for language: " + CurrentlyLoadedCulture.languageCode);
            return null;
        }

        public bool HasKey(string key)
        {
            return texts.ContainsKey(key);
        }

        /// <summary>Loads the language file of the code and raises OnChangeLanguage; an unknown code keeps the loaded language.</summary>
        public void ChangeLanguage(string languageCode)
        {
            if (!LoadLanguage(languageCode))
            {
                Debug.LogError("LanguageManager: no language file for: " + languageCode);
                return;
            }
            if (OnChangeLanguage != null)
            {
                OnChangeLanguage(this);
            }
        }

        /// <summary>The culture of Application.systemLanguage when a language file exists for it, else null.</summary>
        public SmartCultureInfo GetDeviceCultureIfSupported()
        {
            string code = CultureCode(Application.systemLanguage);
            if (code == null || Resources.Load<TextAsset>(LanguageFolder + code) == null)
            {
                return null;
            }
            return new SmartCultureInfo(code);
        }

        private bool LoadLanguage(string languageCode)
        {
            TextAsset asset = Resources.Load<TextAsset>(LanguageFolder + languageCode);
            if (asset == null)
            {
                return false;
            }
            Dictionary<string, string> loaded = new Dictionary<string, string>();
            foreach (string line in asset.text.Split('\n'))
            {
                int separator = line.IndexOf('=');
                if (separator > 0)
                {
                    loaded[line.Substring(0, separator).Trim()] = line.Substring(separator + 1).TrimEnd('\r');
                }
            }
            texts = loaded;
            CurrentlyLoadedCulture = new SmartCultureInfo(languageCode);
            return true;
        }

        /// <summary>The language code of an engine system language, as the plug-in names its cultures.</summary>
        private static string CultureCode(SystemLanguage language)
        {
            switch (language)
            {
                case SystemLanguage.Chinese:
                case SystemLanguage.ChineseSimplified:
                    return "zh-CHS";
                case SystemLanguage.ChineseTraditional:
                    return "zh-CHT";
                case SystemLanguage.Portuguese:
                    return "pt-BR";
                case SystemLanguage.Unknown:
                    return null;
            }
            foreach (CultureInfo culture in CultureInfo.GetCultures(CultureTypes.NeutralCultures))
            {
                if (culture.EnglishName == language.ToString())
                {
                    return culture.TwoLetterISOLanguageName;
                }
            }
            return null;
        }
    }
}
