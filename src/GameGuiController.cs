/*
 * Drives the game scene's GUI. It picks the UI language at startup, listens to GameController
 * events and switches panels in two PanelManagers, one for the main game panels and one for
 * popups. Awake stores the singleton and hides the background. Start subscribes to initialization
 * and music-select events. The game-ended and pack-unlocked handlers are attached only once
 * OnGameInitialized fires, because they need the initialized play stats controller. Tutorial
 * popups switch player input off, and PopupClosed switches it back on after a short delay.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using SmartLocalization;
using SmartLocalization.Editor;

public class GameGuiController : MonoBehaviour {
	#region Variables

	public TutorialController tutorialControllerPrefab;
	public GameObject backgroundObject;
	public PanelManager gameGuiPanelManager;
	public PanelManager popupPanelManager;
	public MenuPanel ingamePanel;
	public MenuPanel resultsPanel;
	public MenuPanel transitionPopup;
	public MenuPanel musicSelectGui;
	public TutorialPopupGui tutorialPopupGui;
	public ContinuePopup continuePopupGui;
	public PackUnlockedPopup packUnlockedPopup;

	private static GameGuiController instance;
	public static GameGuiController Instance {
		get {
			// ReferenceEquals tests for a real C# null, so the lookup runs only when no reference
			// is stored yet, for example when Instance is read before Awake has run.
			if (ReferenceEquals(instance, null)) {
				instance = GameObject.FindObjectOfType<GameGuiController>();
			}
			return instance;
		}
	}

	#endregion

	#region Unity methods

	void Awake() {
		instance = this;
		// The background starts hidden. SetBackground is the only place here that shows it again.
		backgroundObject.SetActive(false);
	}

	// Use this for initialization
	void Start() {
		SetupLanguage();

		// This prepares the cover that OnGameInitialized later removes with UnCover, so it must
		// run before initialization completes.
		ScreenTransition.Instance.PrepareForUncover();

		GameController.Instance.onInitialized += OnGameInitialized;
		GameController.Instance.onBeginMusicSelect += OnBeginMusicSelect;
		GameController.Instance.onMusicSelected += OnMusicSelected;
		// The in-game panel is the first panel shown. The music-select handlers below swap between
		// it and the music selection GUI.
		gameGuiPanelManager.OpenPanel(ingamePanel);

	}

	#endregion

	#region Event Handlers
	private void OnBeginMusicSelect() {
		gameGuiPanelManager.OpenPanel(musicSelectGui);
	}

	/// <summary>
	/// The chosen music is not read here; picking a track only returns the GUI to the in-game
	/// panel.
	/// </summary>
	private void OnMusicSelected(MusicType music) {
		gameGuiPanelManager.OpenPanel(ingamePanel);
	}
	#endregion

	///<summary>
	/// for the first time language will be selected based on the system language
	/// all other times language will be selected based on what we have in the player prefs from save
	///<summary>
	private void SetupLanguage() {

		Logger.Log("-------- SetupLanguage --------");

		// Get current Unity system language and set en as default if it isn't supported
		string systemLanguage = "en";
		// When the device culture is unsupported, the lookup gives null and the default "en"
		// stays.
		if (LanguageManager.Instance.GetDeviceCultureIfSupported() != null) {
			systemLanguage = LanguageManager.Instance.GetDeviceCultureIfSupported().languageCode;
		}

		Logger.Log("Unity system language: " + systemLanguage);

		// If the system language is zn, we need to get the IOS system language, that could be Simplified or Traditional
		if (systemLanguage.Contains("zh")) {

			Logger.Log("IOS system language: " + LanguageChecker.GetCurrentLanguage());

			// Get the Chinese Language type
			LanguageChecker.ChineseLanguageType chineseLanguageType = LanguageChecker.GetChineseLanguageType();

			Logger.Log("ChineseLanguageType: " + chineseLanguageType);

			// Traditional maps to "zh-CHT" and Simplified maps to "zh-CHS". Any other Chinese type
			// keeps the culture code unchanged.
			switch (chineseLanguageType) {

				case LanguageChecker.ChineseLanguageType.Traditional:
					systemLanguage = "zh-CHT";
					break;
				case LanguageChecker.ChineseLanguageType.Simplified:
					systemLanguage = "zh-CHS";
					break;
				default:
					break;
			}

		}

		// The detected code is only a candidate. SaveManager.GetLanguageCode turns it into the
		// code actually used, and that same code is then applied to both SaveManager and
		// LanguageManager so the two stay in sync.
		Logger.Log("Correct system language: " + systemLanguage);

		// Get that the language file will be load.
		string language = SaveManager.Instance.GetLanguageCode(systemLanguage);

		// Configure the Save manager for that language.
		SaveManager.Instance.ChangeLanguage(language);

		// Configure the Smart Localization for that language file.
		LanguageManager.Instance.ChangeLanguage(language);

	}

	private void OnGameInitialized() {
		// These subscriptions wait for initialization because playStatsController is reached
		// through the initialized GameController.
		GameController.Instance.onGameEnded += OnGameEnded;
		GameController.Instance.playStatsController.onLevelPackUnlocked += OnLevelPackUnlocked;
		ScreenTransition.Instance.UnCover();


		// The intro popups appear only on a fresh normal stage, not after a restart. Stage indices
		// are zero-based, so levelNumber 0 shows section 11 and levelNumber 1 shows section 12,
		// both in pack 0.
		if (GameController.Instance.IsNormalStage && !GameController.Instance.IsRestarted) {
			if (GameController.Instance.stageData.levelPackNumber == 0 && GameController.Instance.stageData.levelNumber == 0) {
				Instance.ShowTutorialPopupGui(11);
			}
			if (GameController.Instance.stageData.levelPackNumber == 0 && GameController.Instance.stageData.levelNumber == 1) {
				Instance.ShowTutorialPopupGui(12);
			}
		}

		if (GameController.Instance.IsTutorial) {
			// Tutorials get a fresh controller on each initialization. It is parented under this
			// object and started at the current tutorial section.
			var tutorialController = Instantiate(tutorialControllerPrefab);
			tutorialController.transform.SetParent(this.transform);
			tutorialController.Initialize(GameController.Instance.tutorialData.sectionNumber);
		}
	}

	private void OnLevelPackUnlocked(int packNumber) {
		// A pack number at or past the number of packs has no entry. With 3 packs, packNumber 3
		// returns without a popup.
		if (packNumber >= Database.Instance.levelPacks.Length) {
			return;
		}
		Hashtable hash = new Hashtable();
		// The localization key is 1-based while the requirements array is 0-based. For example,
		// packNumber 2 reads "Stagepack.3" and levelpackRequirements[2].
		string levelPackName = LanguageManager.Instance.GetTextValue("Stagepack." + (packNumber + 1));
		hash.Add("levelPackName", levelPackName);
		var neededStars = ConfigDatabase.Instance.progressConfig.levelpackRequirements[packNumber];
		hash.Add("neededStars", neededStars);
		popupPanelManager.OpenPanel(packUnlockedPopup, hash);
	}

	private void OnGameEnded(bool success) {
		// The choice depends on checkpoint availability and game state. The continue popup opens
		// only when a checkpoint exists and the game did not finish successfully; every other case
		// shows the results panel.
		if(GameController.Instance.playStatsController.IsCheckpointAvaible() && GameController.Instance.state != GameState.FinishedSuccess) {
			gameGuiPanelManager.OpenPanel(continuePopupGui);
		} else {
			gameGuiPanelManager.OpenPanel(resultsPanel);
		}
	}

	public void ShowTutorialPopupGui(int tutorialSection) {
		// Input stays off while the tutorial popup is open. The popup receives this controller
		// under "callback", and PopupClosed is the call that turns input back on.
		GameController.Instance.inputController.inputEnaled = false;
		Hashtable hash = new Hashtable();
		hash.Add("callback", this);
		hash.Add("tutorialSection", tutorialSection);
		popupPanelManager.OpenPanel(tutorialPopupGui, hash);
	}

	public void PopupClosed() {
		// Input returns 0.4 seconds after the popup closes.
		StartCoroutine(EnableInputAfter(0.4f));
	}

	private IEnumerator EnableInputAfter(float seconds) {
		yield return new WaitForSeconds(seconds);
		GameController.Instance.inputController.inputEnaled = true;
	}

	public void SetBackground(bool active, float seconds = 0.0f) {
		// Delays of 0.01 seconds or less apply at once. Longer delays run in a coroutine, so
		// several pending calls each apply in turn and the last one to finish wins.
		if (seconds <= 0.01f) {
			backgroundObject.SetActive(active);
		} else {
			StartCoroutine(SetBackgroundCoroutine(active, seconds));
		}
	}

	private IEnumerator SetBackgroundCoroutine(bool active, float seconds) {
		yield return new WaitForSeconds(seconds);
		backgroundObject.SetActive(active);
	}


}
