/*
 * Gives the Text on this GameObject the font FontManager maps to the current language, and swaps
 * it again each time the language changes.
 */
using UnityEngine;
using UnityEngine.UI;
using SmartLocalization;

public class LocalizedFont : MonoBehaviour
{
	private Text textObject = null;

	private void Start()
	{
		textObject = GetComponent<Text>();

		LanguageManager languageManager = LanguageManager.Instance;
		languageManager.OnChangeLanguage += OnChangeLanguage;
		// Applied once now, because the event fires only on later changes.
		OnChangeLanguage(languageManager);
	}

	private void OnDestroy()
	{
		// Unsubscribes only when a language manager already exists, so teardown does not go
		// through Instance when none is present.
		if (LanguageManager.HasInstance)
		{
			LanguageManager.Instance.OnChangeLanguage -= OnChangeLanguage;
		}
	}

	private void OnChangeLanguage(LanguageManager languageManager)
	{
		Font font = FontManager.Instance.GetFont(languageManager.CurrentlyLoadedCulture.languageCode);
		if (textObject != null)
		{
			textObject.font = font;
		}
	}
}
