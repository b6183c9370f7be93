/*
 * Fills the three stage info texts for a normal stage, a daily challenge, a tutorial message or an
 * empty state. Labels come from the localization manager, and try counts appear as ordinals in the
 * loaded culture's language.
 */
using SmartLocalization;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class StageInfo : MonoBehaviour {

	public Text packNameText;
	public Text stageNumberText;
	public Text triesText;
	public Animator animator;

	// Use this for initialization
	public void Start () {
		// The texts start blank until one of the Show methods fills them.
		packNameText.text = string.Empty;
		stageNumberText.text = string.Empty;
		triesText.text = string.Empty;
	}
	
	public void ShowForStage(int packNumber, int stageNumber, int triesNumber) {
		var languageCode = LanguageManager.Instance.CurrentlyLoadedCulture.languageCode;
		packNameText.text = LanguageManager.Instance.GetTextValue("Stagepack." + (packNumber + 1));
		// The localized pattern gets the stage number as its first format argument.
		stageNumberText.text = string.Format(LanguageManager.Instance.GetTextValue("StageInfo.Stage"), stageNumber);
		// The try count is converted to an ordinal word or suffix for the current language code.
		triesText.text = string.Format(LanguageManager.Instance.GetTextValue("StageInfo.Tries"), NumberToOrdinal.ToOrdinal(triesNumber, languageCode));
	}
	
	public void ShowForDaily(int triesNumber) {
		var languageCode = LanguageManager.Instance.CurrentlyLoadedCulture.languageCode;

		packNameText.text = string.Empty;
		stageNumberText.text = LanguageManager.Instance.GetTextValue("StageInfo.DailyChallenge");
		triesText.text = string.Format(LanguageManager.Instance.GetTextValue("StageInfo.Tries"), NumberToOrdinal.ToOrdinal(triesNumber, languageCode));
	}

	public void Hide() {
		// If setting the "hide" trigger throws, the animator's object is deactivated instead.
		try {
			animator.SetTrigger("hide");
		} catch (System.Exception) {
			animator.gameObject.SetActive(false);
		}

	}

	public void ShowForTutorial(string message) {
		packNameText.text = string.Empty;
		stageNumberText.text = message;
		triesText.text = string.Empty;
	}

	/// <summary>
	/// Shown when a checkpoint is pending, so the panel stays blank.
	/// </summary>
	internal void ShowEmpty() {
		packNameText.text = string.Empty;
		stageNumberText.text = string.Empty;
		triesText.text = string.Empty;
	}
}
