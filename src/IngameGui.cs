/*
 * Runs the in-game HUD panel. It shows coins, stage info, the points and daily progress bars, the
 * difficulty arrow, the shield purchase panel and tap-timing feedback. Most hooks into
 * GameController are attached only when onInitialized fires; after that the panel reacts to stat
 * changes, lane changes, game start and end, shield selection and the ball's appearance. The coin
 * count on screen comes from a local balance that shield toggling adjusts before anything is
 * spent. Saved coins are reduced only when play is pressed with a shield selected. Normal stages
 * can also unlock a free first shield through a reward video.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using SmartLocalization;
using SmartLocalization.Editor;

public class IngameGui : MenuPanel, IInputListener {
	#region Variables
	public ProgressBar progressBar;
	public DifficultyArrow difficutlyArrow;
	public GameObject coinsProgress;
	public TextMeshProUGUI coinsText;

	public DailyProgressPercent dailyProgress;
	public StageInfo stageInfo;
	public TutorialMessage tutorialMessage;
	public GameObject tutorialControllerHelp;
	public TapCircle tapCircle;

	public IngameMenuButton menuButton;
	public IngameMenuButton musicButton;
	public IngameMenuButton playButton;
	public GameObject musicHandPointer;

	public GameObject shieldPanel;
	public Text shield;
	public GameObject pressToPlayButtonObject;
	public List<ShieldToggleGraphics> shieldList;

	/// <summary>
	/// Holds the lane types already announced, so the difficulty arrow shows each type at most once
	/// for the life of this component.
	/// </summary>
	private HashSet<LaneType> previouslaneDifficulties = new HashSet<LaneType>();
	/// <summary>
	/// Holds the displayed balance: saved coins minus the price of the shield currently toggled on.
	/// </summary>
	private int totalCoins;

	/// <summary>
	/// These localized difficulty names are loaded once in Start and used by UpdateDifficultyArrow.
	/// </summary>
	private string easyString = string.Empty;
	private string mediumString = string.Empty;
	private string hardString = string.Empty;
	private string bonusString = string.Empty;

	/// <summary>
	/// Holds the price of the last shield toggled on, which ButtonPlayGame charges from the save.
	/// </summary>
	private int currentSelectedShieldCoinValue;
	private Canvas canvas;
	/// <summary>
	/// Copied from the save at initialization; when false, InputOccured shows no tap circle.
	/// </summary>
	private bool needTapIndicator;

	#endregion

	#region Unity methods
	// Use this for initialization
	void Start() {

		// This canvas is used to convert mouse positions into local coordinates for the tap
		// circle.
		canvas = GetComponentInParent<Canvas>();

		tapCircle.gameObject.SetActive(false);
		pressToPlayButtonObject.SetActive(false);

		// Only the initialization hook is attached here; all other game subscriptions happen in
		// OnGameInitialized.
		GameController.Instance.onInitialized += OnGameInitialized;

		easyString = LanguageManager.Instance.GetTextValue("Difficulty.Easy");
		mediumString = LanguageManager.Instance.GetTextValue("Difficulty.Medium");
		hardString = LanguageManager.Instance.GetTextValue("Difficulty.Hard");
		bonusString = LanguageManager.Instance.GetTextValue("Difficulty.Bonus");

	}

	IEnumerator EnablePlayAfter(float seconds) {
		yield return new WaitForSeconds(seconds);
		pressToPlayButtonObject.SetActive(true);
	}
	void OnEnable() {
		// Each enable reloads the saved coin count, which discards any shield adjustment made
		// earlier.
		totalCoins = SaveManager.Instance.GetTotalCollectedCoins();
		RefreshCoinsDisplayOnly();
		shieldPanel.gameObject.SetActive(!shieldPanel.gameObject.activeSelf);//Necessary for the shield to not display as 5 in the beginning
		shieldPanel.gameObject.SetActive(!shieldPanel.gameObject.activeSelf);
	}

	public override void OnOpened(Hashtable data) {
		base.OnOpened(data);
		// The hand pointer shows only while the PlayerPrefs key reads 0, which is also its value
		// when the key is absent.
		musicHandPointer.SetActive(PlayerPrefs.GetInt("MusicSelectAlreadyOpened", 0) == 0);
		GameGuiController.Instance.SetBackground(false);
	}

	private void OnGameInitialized() {

		GameController.Instance.inputController.AddInputListener(this);
		// This is a plain assignment rather than +=, so it replaces whatever handler
		// onPlayStatsChanged held before.
		GameController.Instance.playStatsController.onPlayStatsChanged = OnPlayStatsChanged;
		GameController.Instance.ballController.onLaneChange += OnLaneChange;
		GameController.Instance.onGameStarted += OnGameStarted;
		GameController.Instance.onShieldPackSelection += OnShieldPackSelection;
		GameController.Instance.onRefreshShieldCounter += OnRefreshShieldCounter;
		GameController.Instance.onBallAppeared += OnBallAppeared;
		GameController.Instance.onGameEnded += OnGameEnded;

		totalCoins = SaveManager.Instance.GetTotalCollectedCoins();
		// Records the balance at the start of play before any shield is charged.
		GameController.Instance.PlayStats.coinsBeforeThis = totalCoins;

		RefreshCoinsDisplayOnly();
		RefreshCoins();
		RefreshPercentageColor();
		RefreshPercentageProgress();
		ShowStageInfo();

		menuButton.Show();

		// All optional widgets are hidden first, and then the branches below turn on only the ones
		// the current game type needs.
		tutorialMessage.gameObject.SetActive(false);
		tutorialControllerHelp.SetActive(false);
		progressBar.gameObject.SetActive(false);
		dailyProgress.gameObject.SetActive(false);

		musicButton.gameObject.SetActive(false);
		shieldPanel.gameObject.SetActive(false);
		shield.transform.parent.gameObject.SetActive(false);
		playButton.gameObject.SetActive(false);

		//Set gui based on game type.
		if (GameController.Instance.IsNormalStage) {
			// A normal stage shows coins, empties the points bar and places three star markers at
			// their share of TotalPoints. For example, easyPoints 30 out of 100 puts the first
			// marker at 0.3.
			coinsProgress.SetActive(true);
			//Total points
			progressBar.SetTotalPointsProgresss(0, ConfigDatabase.Instance.pointsConfig.TotalPoints);
			//Stars
			progressBar.SetStarValue(0, ConfigDatabase.Instance.pointsConfig.easyPoints, ConfigDatabase.Instance.pointsConfig.TotalPoints);
			progressBar.SetStarValue(1, ConfigDatabase.Instance.pointsConfig.mediumPoints, ConfigDatabase.Instance.pointsConfig.TotalPoints);
			progressBar.SetStarValue(2, ConfigDatabase.Instance.pointsConfig.hardPoints, ConfigDatabase.Instance.pointsConfig.TotalPoints);
			// The music button is offered only when there is no saved checkpoint from a restart.
			if (GameController.Instance.SavedCheckpointAfterRestart == null) {
				musicButton.gameObject.SetActive(true);
			}

			// The handler is added each time initialization runs, and SetupShieldForRewardVideo
			// then sets whether the video button is enabled.
			onVideoFinishedResultEvent += OnVideoFinishedResultEvent;
			SetupShieldForRewardVideo();

		} else if (GameController.Instance.IsDailyChallenge) {
			coinsProgress.SetActive(true);
			musicButton.gameObject.SetActive(true);
		} else if (GameController.Instance.IsTutorial) {
			tutorialMessage.gameObject.SetActive(true);
			// Tutorial sections up to 2 show the controller help, and only on desktop.
			if (GameController.Instance.tutorialData.sectionNumber <= 2) {
				if (PlatformChecker.PlatformType == PlatformTypes.Desktop) {
					tutorialControllerHelp.SetActive(true);
				}
			}
			coinsProgress.SetActive(false);
			dailyProgress.gameObject.SetActive(false);
			// The last tutorial section gets the same points bar and star markers as a normal
			// stage.
			if (GameController.Instance.IsTutorial && GameController.Instance.tutorialData.sectionNumber == ConfigDatabase.Instance.tutorialConfig.lastTutorial) {
				//Total points
				progressBar.SetTotalPointsProgresss(0, ConfigDatabase.Instance.pointsConfig.TotalPoints);
				//Stars
				progressBar.SetStarValue(0, ConfigDatabase.Instance.pointsConfig.easyPoints, ConfigDatabase.Instance.pointsConfig.TotalPoints);
				progressBar.SetStarValue(1, ConfigDatabase.Instance.pointsConfig.mediumPoints, ConfigDatabase.Instance.pointsConfig.TotalPoints);
				progressBar.SetStarValue(2, ConfigDatabase.Instance.pointsConfig.hardPoints, ConfigDatabase.Instance.pointsConfig.TotalPoints);
			}
		}

		needTapIndicator = SaveManager.Instance.TapIndicator;

	}

	private void OnShieldPackSelection(ShieldToggleGraphics shieldPack) {
		int value = shieldPack.shieldValue;
		int coinValue = shieldPack.coinValue;
		var parent = shield.transform.parent.gameObject;
		// Toggling a pack on sets shields and shieldsBought and subtracts its price; toggling it
		// off zeroes shields and adds the price back, while shieldsBought keeps its value. For
		// example, 100 coins and a 30-coin pack show 70, and untoggling shows 100 again.
		if (shieldPack.toggle.isOn) {
			parent.SetActive(true);
			shield.text = value.ToString();
			GameController.Instance.PlayStats.shields = value;
			GameController.Instance.PlayStats.shieldsBought = value;
			totalCoins -= coinValue;
			currentSelectedShieldCoinValue = coinValue;
		} else {
			parent.SetActive(false);
			shield.text = "0";
			GameController.Instance.PlayStats.shields = 0;
			totalCoins += coinValue;
		}
		RefreshCoinsDisplayOnly();

	}

	public void OnRefreshShieldCounter() {
		var shieldsCount = GameController.Instance.PlayStats.shields;
		// Negative counts are ignored. Every other refresh fires onShieldUsed, and at 0 the
		// counter hides after one second.
		if (shieldsCount >= 0) {
			shield.text = shieldsCount.ToString();
			GameController.Instance.onShieldUsed.Invoke();
			if (shieldsCount == 0) {
				StartCoroutine(WaitAndDeactivate(1.0f, shield.transform.parent.gameObject));
			}
		}
	}

	private IEnumerator WaitAndDeactivate(float duration, GameObject target) {
		yield return new WaitForSeconds(duration);
		target.SetActive(false);
	}

	private void OnBallAppeared(CharacterId id) {
		// Press-to-play appears in every mode; the play button and shield panel appear only on
		// normal stages.
		pressToPlayButtonObject.SetActive(true);
		if (GameController.Instance.IsNormalStage) {
			playButton.gameObject.SetActive(true);
			playButton.Show();
			shieldPanel.SetActive(true);
		}
	}

	private void OnGameEnded(bool success) {
		ScreenTransition.Instance.HideImmediate();
		// This stops every coroutine on this panel, including pending counter hides and a pending
		// return to the main menu.
		StopAllCoroutines();
		if (success) {
			dailyProgress.SetProgress(1.0f);
		}
	}

	public override void OnWillClose() {
		base.OnWillClose();
		// Any selected shield pack is untoggled on close, so the next opening starts with none
		// selected.
		foreach (var shield in shieldList) {
			if (shield.toggle.isOn) {
				shield.toggle.isOn = false;
				shield.ChangeGraphicsForUseButton(false);
			}
		}
		stageInfo.Hide();
		menuButton.Hide();
		musicButton.Hide();
		playButton.Hide();
	}

	private void OnGameStarted() {
		stageInfo.Hide();
		menuButton.Hide();
		musicButton.Hide();
		shieldPanel.gameObject.SetActive(false);
		progressBar.gameObject.SetActive(true);
		playButton.Hide();
		if (GameController.Instance.IsDailyChallenge) {
			// Each daily challenge difficulty maps to the matching lane type, and any unlisted
			// value falls back to Hard.
			switch (GameController.Instance.dailyChallengeData.difficulty) {
				case DailyChallengeDifficulty.Easy:
					UpdateDifficultyArrow(LaneType.Easy);
					break;
				case DailyChallengeDifficulty.Medium:
					UpdateDifficultyArrow(LaneType.Medium);
					break;
				case DailyChallengeDifficulty.Hard:
					UpdateDifficultyArrow(LaneType.Hard);
					break;
				default:
					UpdateDifficultyArrow(LaneType.Hard);
					break;
			}
		} else {
			var newDifficulty = LaneCalculator.GetDifficultyForHeight(GameController.Instance.ballController.ball.GetPosition().height, ConfigDatabase.Instance.levelConfig);
		}

		// The progress bars appear in every mode except tutorial sections other than the last one.
		if (!GameController.Instance.IsTutorial || (GameController.Instance.IsTutorial && GameController.Instance.tutorialData.sectionNumber == ConfigDatabase.Instance.tutorialConfig.lastTutorial)) {
			dailyProgress.gameObject.SetActive(true);
			GetComponent<Animator>().SetTrigger("ShowProgressBars");
		}
	}

	private void OnLaneChange(LaneType laneType) {
		UpdateDifficultyArrow(laneType);
	}

	private void UpdateDifficultyArrow(LaneType laneType) {
		// Only the first time a lane type comes up shows the arrow. A run going Easy, Medium, Easy
		// shows it twice.
		if (previouslaneDifficulties.Contains(laneType)) {
			return;
		}
		previouslaneDifficulties.Add(laneType);
		string laneTypeString = string.Empty;
		Color color = Database.Instance.GetColor(LaneCalculator.GetColorForLaneType(laneType));
		switch (laneType) {
			case LaneType.Easy:
				laneTypeString = easyString;
				break;
			case LaneType.Medium:
				laneTypeString = mediumString;
				break;
			case LaneType.Hard:
				laneTypeString = hardString;
				break;
			case LaneType.Bonus:
				laneTypeString = bonusString;
				break;
			default:
				laneTypeString = easyString;
				break;
		}
		difficutlyArrow.ShowDifficulty(laneTypeString, color);
	}

	private void OnPlayStatsChanged() {
		Refresh();
	}
	#endregion

	#region Button Events
	public void ButtonPausePressed() {
		GameController.Instance.PauseGame();
	}

	public void ButtonPlayGame() {
		// Play is ignored while the not-enough-coins popup is open.
		if (NotEnoughCoinsPopup.isNotEnoughOpen) {
			return;
		}
		// An active shield counter means a pack is selected, so its remembered price is charged
		// from the save now.
		if (shield.transform.parent.gameObject.activeSelf) {
			SaveManager.Instance.ReduceCoins(currentSelectedShieldCoinValue, "Shield");
		}
		menuButton.Hide();
		musicButton.Hide();
		pressToPlayButtonObject.SetActive(false);
		// Only desktop hides the play button here. On other platforms it is hidden when
		// OnGameStarted runs.
		if (PlatformChecker.PlatformType == PlatformTypes.Desktop) {
			playButton.Hide();
		}
		GameController.Instance.StartGame();
	}

	public void ButtonReturnToMainMenu() {
		GameController.Instance.inputController.inputEnaled = false;
		ScreenTransition.Instance.Cover();
		pressToPlayButtonObject.SetActive(false);
		// Input is disabled and the screen covered, and the return runs only after the transition
		// time has passed.
		StartCoroutine(ButtonReturnToMainMenuAfter(ScreenTransition.Instance.transitionTime));
	}

	private IEnumerator ButtonReturnToMainMenuAfter(float seconds) {
		// Unscaled time keeps the wait running even when the time scale is 0, for example while
		// paused.
		float startTime = Time.unscaledTime;
		while (Time.unscaledTime < startTime + seconds) {
			yield return null;
		}
		GameController.Instance.ReturnToMainMenu();
	}

	public void ButtonMusicSelectPressed() {
		// When BeginMusicSelect returns false, MenuPanel.OnClosedEvent is fired one frame later
		// instead.
		if (!GameController.Instance.BeginMusicSelect()) {
			StartCoroutine(OnClosedEventForSoundCoroutine());
		}
		AnalyticsManager.LogEvent("MusicChangedButtonPressed");
	}

	private IEnumerator OnClosedEventForSoundCoroutine() {
		yield return null;
		MenuPanel.OnClosedEvent();
	}

	#endregion

	private void Refresh() {
		var pointsCollected = GameController.Instance.PlayStats.NumberOfPointsCollected;
		var totalPoints = ConfigDatabase.Instance.pointsConfig.TotalPoints;
		progressBar.SetTotalPointsProgresss(pointsCollected, totalPoints);
		RefreshCoins();
		RefreshPercentageProgress();
		RefreshPercentageColor();
	}

	private void RefreshCoins() {
		// This reads the saved total, while RefreshCoinsDisplayOnly shows the local
		// shield-adjusted balance.
		coinsText.text = SaveManager.Instance.GetTotalCollectedCoins().ToString();
	}

	private void RefreshCoinsDisplayOnly() {
		coinsText.text = totalCoins.ToString();
	}

	private void RefreshPercentageColor() {
		if (GameController.Instance.IsNormalStage) {
			// Normal stages color the daily progress bar by the ball's height, daily challenges
			// color it by difficulty with Hard as the fallback, and other modes leave it
			// unchanged.
			int height = GameController.Instance.ballController.ball.GetPosition().height;
			dailyProgress.SetColor(Database.Instance.GetColor(LaneCalculator.GetColorForHeight(height, ConfigDatabase.Instance.levelConfig)));
		} else if (GameController.Instance.IsDailyChallenge) {
			ColorType colorType = ColorType.TileEasy;
			switch (GameController.Instance.dailyChallengeData.difficulty) {
				case DailyChallengeDifficulty.Easy:
					colorType = ColorType.TileEasy;
					break;
				case DailyChallengeDifficulty.Medium:
					colorType = ColorType.TileMedium;
					break;
				case DailyChallengeDifficulty.Hard:
					colorType = ColorType.TileHard;
					break;
				default:
					colorType = ColorType.TileHard;
					break;
			}
			dailyProgress.SetColor(Database.Instance.GetColor(colorType));
		}
	}

	private void RefreshPercentageProgress() {
		dailyProgress.SetProgress(GameController.Instance.PlayStats.progress);
	}

	/// <summary>
	/// Starting from an empty lambda keeps the delegate non-null even before OnGameInitialized adds
	/// its handler.
	/// </summary>
	private Action<AdvertManager.VideoFinishedResult> onVideoFinishedResultEvent = (a) => { };

	private void SetupShieldForRewardVideo() {
		Logger.Log("IS REWARD VIDEO AVAILABLE? " + AdvertManager.Instance.IsRewardVideoLoaded());
		// Only the first shield entry has a reward video button, and it is enabled only if a video
		// was already loaded.
		if (AdvertManager.Instance.IsRewardVideoLoaded()) {
			shieldList[0].rewardVideoButton.interactable = true;
		} else {
			shieldList[0].rewardVideoButton.interactable = false;
		}
	}

	public void RewardVideoForShield() {

		Logger.Log("REWARD VIDEO");

		WaitingBlocker.Instance.ShowWaitingBlocker();

		// The connectivity check reports back through a callback. When online with a video loaded,
		// the button is disabled and the video plays; when online without one, a load is
		// requested; when offline, the no-connection dialog shows. The waiting blocker is hidden
		// in all three cases.
		InternetChecker.Instance.IsConnected(connected => {
			if (connected) {
				if (AdvertManager.Instance.IsRewardVideoLoaded()) {
					WaitingBlocker.Instance.HideWaitingBlocker();
					shieldList[0].rewardVideoButton.interactable = false;
					AdvertManager.Instance.ShowRewardVideo(onVideoFinishedResultEvent);
				} else {
					AdvertManager.Instance.LoadRewardVideo();
				}
			} else {
				MenuSystem.ShowNoConnectionDialog();
				AnalyticsManager.LogEvent("NoInternetConnection");
			}
			WaitingBlocker.Instance.HideWaitingBlocker();
		});
		AnalyticsManager.LogEvent("VideoShieldPressed");
	}

	private void OnVideoFinishedResultEvent(AdvertManager.VideoFinishedResult result) {

		// A new video is requested whatever the result, ready for the next use.
		AdvertManager.Instance.LoadRewardVideo();

		if (result == AdvertManager.VideoFinishedResult.Completed) {
			// SHOW REWARD
			Logger.Log("Reward video completed");

			AnalyticsManager.LogEvent("VideoShieldSuccess");

			// A completed video turns the first shield entry into a free one: price 0, the price
			// label hidden and the use button text set to the localized free label. Its
			// localization components are disabled so they cannot overwrite that text, and the
			// toggle is switched on.
			shieldList[0].rewardVideoButton.gameObject.SetActive(false);
			shieldList[0].coinValue = 0;
			shieldList[0].coinsText.text = "0";
			shieldList[0].coinsText.transform.parent.gameObject.SetActive(false);
			shieldList[0].useButtonText.GetComponent<LocalizedText>().enabled = false;
			shieldList[0].useButtonText.GetComponent<LocalizedFont>().enabled = false;
			shieldList[0].useButtonText.text = LanguageManager.Instance.GetTextValue("Results.Checkpoint.Free").ToUpper();
			shieldList[0].toggle.isOn = true;
			shieldList[0].ChangeGraphicsForUseButton(true);
		} else {
			Logger.Log("Reward video failed");

			AnalyticsManager.LogEvent("VideoShieldFailed");

			// A failed or skipped video re-enables the button so the player can try again.
			shieldList[0].rewardVideoButton.interactable = true;
		}
		WaitingBlocker.Instance.HideWaitingBlocker();
	}

	private void ShowStageInfo() {
		// A pending checkpoint shows empty stage info ahead of any game-type branch.
		if (GameController.Instance.playStatsController.IsCheckpointAvaible()) {
			stageInfo.ShowEmpty();
		} else if (GameController.Instance.IsNormalStage) {
			int packNumber = GameController.Instance.stageData.levelPackNumber;
			// The stage number is global and 1-based. For example, with stagesInPack 10, pack 2
			// and level 3 give 2*10+3+1 = 24. Tries plus one is the attempt about to start.
			int stageNumber = packNumber * ConfigDatabase.Instance.stagesInPack + (GameController.Instance.stageData.levelNumber) + 1;
			int triesNumber = SaveManager.Instance.GetLevelProgress(packNumber, GameController.Instance.stageData.levelNumber).tries + 1;
			stageInfo.ShowForStage(packNumber, stageNumber, triesNumber);
		} else if (GameController.Instance.IsDailyChallenge) {
			int triesNumber = SaveManager.Instance.GetDailyChallengeProgress().tries + 1;
			stageInfo.ShowForDaily(triesNumber);
		} else if (GameController.Instance.IsTutorial) {
		}
	}

	public void ShowTutorialStageInfo(string message) {
		stageInfo.ShowForTutorial(message);
	}

	public void SetTutorialMessage(string message) {
		tutorialMessage.message.text = message;
	}

	public void InputOccured(InputEventType inputType) {
		// The tap circle appears only while playing and only when the indicator is enabled.
		if (GameController.Instance.state != GameState.Playing || !needTapIndicator) {
			return;
		}
		switch (inputType) {
			case InputEventType.Jump:
				float beatTime = GameController.Instance.ballController.BeatTime;
				float jumpTime = GameController.Instance.ballController.JumpTime;
				float epsilon = GameController.Instance.ballController.Epsilon;
				// A jump is good when it falls within epsilon of the beat. With beat 1.00, jump
				// 1.03 and epsilon 0.05, the gap is 0.03 < 0.05, so the circle is green.
				bool good = Mathf.Abs(beatTime - jumpTime) < epsilon;
				Color color = Color.red;
				if (good) {
					color = Color.green;
				}
				tapCircle.gameObject.SetActive(true);
				Vector2 pos;
				Vector3 input = Input.mousePosition;
				// Converts the mouse's screen position into the canvas's local space, using the
				// canvas camera.
				RectTransformUtility.ScreenPointToLocalPointInRectangle(canvas.transform as RectTransform, input, canvas.worldCamera, out pos);
				tapCircle.transform.localPosition = pos;
				// The second argument is true only for an off-beat tap.
				tapCircle.Play(color, !good);
				break;

		}
	}

}
