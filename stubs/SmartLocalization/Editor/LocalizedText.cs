// Stand-in for the SmartLocalization plug-in: LocalizedText, the component that shows a key's text in its Text.
using UnityEngine;
using UnityEngine.UI;

namespace SmartLocalization.Editor
{
    /// <summary>Sets the Text on its GameObject from localizedKey, and again on each language change while enabled.</summary>
    public class LocalizedText : MonoBehaviour
    {
        public string localizedKey = "INSERT_KEY_HERE";

        private Text textObject;

        private void Start()
        {
            textObject = GetComponent<Text>();
            LanguageManager.Instance.OnChangeLanguage += OnChangeLanguage;
            OnChangeLanguage(LanguageManager.Instance);
        }

        private void OnDestroy()
        {
            if (LanguageManager.HasInstance)
            {
                LanguageManager.Instance.OnChangeLanguage -= OnChangeLanguage;
            }
        }

        private void OnChangeLanguage(LanguageManager languageManager)
        {
            if (enabled && textObject != null)
            {
                textObject.text = languageManager.GetTextValue(localizedKey);
            }
        }
    }
}
