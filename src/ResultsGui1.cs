/*
 * Drives the results panel shown after a run ends. Each time it opens, it resets its widgets, then
 * fills in the parts for a normal stage, a daily challenge or a tutorial, picks a localized tip,
 * starts its animations as coroutines and starts a cloud save sync. After that the button handlers
 * take over. Restart, next level and main menu first cover the screen with a transition and act
 * once its duration has passed; double coins, share, leaderboard and rate first check the
 * connection behind a waiting blocker. The double-coin reward depends on a reward video whose
 * finish handler is attached in OnOpened and detached in OnWillClose, with videoRewardType
 * recording which reward is pending.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using SmartLocalization;
using TMPro;

/// <summary>
/// Both MenuPanel overrides call their base version first. Every public field except shield is used
/// without a null check, so each must be assigned in the scene.
/// </summary>
public class ResultsGui1 : MenuPanel
{
    public SlotmachineGui slotmachineGui;
    public Button restartButton;
    public Button nextButon;
    public Button moreGamesButton;
    public Button rateButton;
    public Button doubleCoinButton;
    public ProgressBar progressBar;
    public DailyProgressPercent dailyProgress;
    public GameObject coinProgress;
    public DailyProgressPercent percentProgress;
    public Text hintText;
    public TextMeshProUGUI coinsText;
    public Text dubleCoinButtonCoinsText;
    public Image warningToCoinsImage;
    public PackLockedPopup packLockedPopup;
    public ComingSoonPopup comingSoonPopup;
    public NotEnoughCoinsPopup coinPopup;
    public Image doubleCoinsButtonIcon;
    public Image doubleCoinsGrayIcon;
    public Image doubleCoinsButtonBackground;
    public Subbuttons doubleCoinSubbuttons;
    public CloudSaveIndicator cloudSaveIndicator;
    public Button leaderboardButton;
    public GameObject shield;

    /// <summary>
    /// Set just before a reward video is shown and read in OnVideoFinishedResultEvent to choose
    /// what to grant. It goes back to None after a completed video, so a later completion with no
    /// new request grants nothing.
    /// </summary>
    private VideoRewardType videoRewardType = VideoRewardType.None;

    /// <summary>
    /// This delegate is what gets handed to the ad manager as the finish callback. The real handler
    /// is added to it in OnOpened and removed in OnWillClose.
    /// </summary>
    private Action<AdvertManager.VideoFinishedResult> onVideoFinishedResultEvent;

    /// <summary>
    /// True when the current stage is the last of its pack. It is only recomputed when the stage's
    /// pack number is 0 or more; otherwise it keeps the value from an earlier showing.
    /// </summary>
    private bool isThisTheLastLevelOfThePack;
    /// <summary>
    /// Written by SetupNextButton and read by ButtonNextLevel. These hold -1 until a normal-stage
    /// result has been shown, and after a pack's last stage the pack can be one past the end of
    /// levelPacks.
    /// </summary>
    private int nextLevelPack = -1;
    private int nextLevelNumber = -1;
    
    /// <summary>
    /// Static hook forwarded to the progress bar in SetupProgressBar. It starts as an empty lambda,
    /// so it can be invoked with no listeners attached.
    /// </summary>
    public static Action<int> onLightUpStarsEvent = (a) => { };

    /// <summary>
    /// Invoked at the start of AnimateCoins, before the counter moves. It starts as an empty
    /// lambda, so calling it needs no null check.
    /// </summary>
    public static Action onCoinAnimationFinishedEvent = () => { };

    private enum VideoRewardType
    {
        None,
        DoubleCoin,
        Checkpoint
    }

    /// <summary>
    /// Gives the callback delegate a no-op body, so it is not null even before OnOpened attaches
    /// the real handler.
    /// </summary>
    public ResultsGui1()
    {
        onVideoFinishedResultEvent = (a) => { };
    }

    /// <summary>
    /// Every section is first reset, then the parts that belong to the current mode (normal
    /// stage, daily challenge or tutorial) are set for it. Any new widget has to be reset here
    /// as well, or it will keep its state from the previous results screen.
    /// </summary>
    public override void OnOpened(System.Collections.Hashtable data)
    {
        base.OnOpened(data);

        // Interstitial ads are requested only after normal stages and daily challenges, never
        // after tutorial runs.
        if (GameController.Instance.IsNormalStage || GameController.Instance.IsDailyChallenge)
        {
            AdvertManager.Instance.LaunchInterstitial(true);
        }

        //Set gui behavior
        GameGuiController.Instance.SetBackground(false, 0f);

        // Cleared so that a mode which sets no tip shows no leftover text.
        hintText.text = string.Empty;

        // Shows the saved total. AnimateCoins later counts up from this same total after a doubled
        // reward.
        coinsText.text = SaveManager.Instance.GetTotalCollectedCoins().ToString();

        doubleCoinButton.gameObject.SetActive(false);
        progressBar.gameObject.SetActive(false);
        dailyProgress.gameObject.SetActive(false);
        percentProgress.gameObject.SetActive(false);
        warningToCoinsImage.gameObject.SetActive(false);
        leaderboardButton.gameObject.SetActive(false);
        restartButton.gameObject.SetActive(true);
        moreGamesButton.gameObject.SetActive(true);
        rateButton.gameObject.SetActive(true);
        coinProgress.SetActive(true);

        // The shield object is optional on this panel, so every use of it is guarded.
        if (shield != null) shield.SetActive(false);

        if (GameController.Instance.IsNormalStage)
        {
            // Must run before Next can be pressed, because ButtonNextLevel relies on the pack and
            // level this stores.
            SetupNextButton();

            int pointsCollected = GameController.Instance.PlayStats.NumberOfPointsCollected;
            progressBar.gameObject.SetActive(true);
            percentProgress.gameObject.SetActive(true);
            SetupProgressBar(pointsCollected);

            // The ball's height at the end of the run gives the lane difficulty. On a failure,
            // ShowTip uses it to choose between the hard-lane tips and the general ones.
            Position position = GameController.Instance.ballController.ball.GetPosition();
            int height = position.height;
            LaneType difficulty = LaneCalculator.GetDifficultyForHeight(height, ConfigDatabase.Instance.levelConfig);
            ShowTip(GameController.Instance.state == GameState.FinishedSuccess, difficulty, pointsCollected);

            SetupNormalProgress();

            SetupLeaderboardButton();

            if (GameController.Instance.PlayStats.shields > 0 && shield != null)
            {
                // Started only when shields remain. The coroutine shows the count, calls
                // onShieldUsed after 1.5 s, then hides the icon after the given duration, here 1
                // s.
                StartCoroutine(RemoveUnusedShields(1, shield));
            }

            // The rate dialog appears after a successful finish of zero-based level 7 in a pack,
            // which is the eighth stage. It is skipped when rating is suppressed or the feature
            // config turns off ads, rating and more-games.
            if (GameController.Instance.state == GameState.FinishedSuccess 
                && GameController.Instance.stageData.levelNumber == 7
                && !SaveManager.Instance.IsRateItSuppressed() 
                && !ConfigDatabase.Instance.featureConfig.noAdsNoRateNoMoreGames)
            {
                MenuSystem.ShowRateItDialog();
            }
        }
        else if (GameController.Instance.IsDailyChallenge)
        {
            // A daily challenge has no next level, so Next is hidden and the double-coin offer is
            // the extra option instead.
            nextButon.gameObject.SetActive(false);

            dailyProgress.gameObject.SetActive(true);
            SetupDailyProgress();

            ShowDailyTip(GameController.Instance.state == GameState.FinishedSuccess);
            SetupDoubleCoinsButton();
            SetupLeaderboardButton();
        }
        else if (GameController.Instance.IsTutorial)
        {
            // The tutorial offers only the matching action: Restart after a failure, Next after a
            // success.
            restartButton.gameObject.SetActive(GameController.Instance.state == GameState.FinishedFailed);
            nextButon.gameObject.SetActive(GameController.Instance.state == GameState.FinishedSuccess);

            ShowTutorialTip(GameController.Instance.state == GameState.FinishedSuccess, GameController.Instance.tutorialData.sectionNumber);

            moreGamesButton.gameObject.SetActive(false);
            rateButton.gameObject.SetActive(false);

            coinProgress.SetActive(false);
        }

        // Attached after the mode setup. The handler grants something only when ButtonDoubleCoins
        // has set videoRewardType first.
        this.onVideoFinishedResultEvent += this.OnVideoFinishedResultEvent;

        // The bucketed total from RoundDown with step 100 picks the event name. A value of 300
        // logs Get_300_Coins, any value above 1000 logs Get_1000plus_Coins, and 0 or less logs
        // nothing.
        float numberOfCoins = AnalyticsManager.RoundDown(SaveManager.Instance.GetTotalCollectedCoins(), 100);
        if (numberOfCoins > 0f)
        {
            if (numberOfCoins <= 1000f)
            {
                AnalyticsManager.CheckedLogEvent("Get_" + numberOfCoins + "_Coins", null);
            }
            else
            {
                AnalyticsManager.CheckedLogEvent("Get_1000plus_Coins", null);
            }
        }

        // Runs on every opening, so the indicator shows the state of a sync attempt each time the
        // results appear.
        CloudSaveSyncronize();
    }

    /// <summary>
    /// When auto sync is off, the indicator goes straight to the error state and no sync is
    /// attempted. The callback can arrive after the panel's objects have been destroyed, which is
    /// why it checks the indicator against null; Unity's equality treats destroyed objects as null.
    /// </summary>
    private void CloudSaveSyncronize()
    {
        if (SaveManager.Instance.AutoSync == CloudSaveAutoSync.On)
        {
            cloudSaveIndicator.IndicateProgress();
            SaveManager.Instance.Syncronize(success =>
            {
                if (cloudSaveIndicator == null) return;

                if (success)
                {
                    cloudSaveIndicator.IndicateSuccess();
                }
                else
                {
                    cloudSaveIndicator.IndicateError();
                }
            });
        }
        else
        {
            cloudSaveIndicator.IndicateError();
        }
    }
	
	/// <summary>
	/// The two waits add up to 1.5 s before onShieldUsed runs and the count drops to 0. The icon is
	/// then hidden after duration more seconds. The first text lookup includes inactive children
	/// because the shield is still hidden at that moment.
	/// </summary>
	private IEnumerator RemoveUnusedShields(float duration, GameObject shieldObject)
	{
        this.shield.GetComponentInChildren<Text>(true).text = GameController.Instance.PlayStats.shields.ToString();
        shield.SetActive(true);
		yield return new WaitForSeconds(0.5f);
		yield return new WaitForSeconds(1f);
		GameController.Instance.onShieldUsed();
		this.shield.GetComponentInChildren<Text>().text = "0";
		yield return new WaitForSeconds(duration);
		shieldObject.SetActive(false);
	}

    public override void OnWillClose()
    {
        base.OnWillClose();

        // Stops every coroutine this panel started, including the bar roll-up, the coin count-up,
        // the shield animation and any pending delayed action.
        StopAllCoroutines();
        // OnOpened adds the handler again, so it is added once per showing.
        this.onVideoFinishedResultEvent -= this.OnVideoFinishedResultEvent;
    }

    /// <summary>
    /// Works out the stage that follows the current one. At the end of a pack it moves to level 0
    /// of the next pack; otherwise it moves to the next level. For example, with 10 levels in a
    /// pack, levelNumber 9 gives the next pack at level 0, and levelNumber 4 gives level 5. Next is
    /// shown when that stage is unlocked, or when a pack just ended and the next pack index is
    /// still inside levelPacks.
    /// </summary>
    void SetupNextButton()
    {
        nextLevelPack = GameController.Instance.stageData.levelPackNumber;
        nextLevelNumber = GameController.Instance.stageData.levelNumber;
        if (nextLevelPack >= 0)
        {
            // Length - 1 is the last zero-based index, so the >= test also treats any out-of-range
            // level as the last one.
            isThisTheLastLevelOfThePack = nextLevelNumber >= Database.Instance.levelPacks[nextLevelPack].levelResources.Length - 1;
        }

        if (isThisTheLastLevelOfThePack)
        {
            nextLevelPack++;
            nextLevelNumber = 0;
        }
        else
        {
            nextLevelNumber++;
        }

        // A locked next pack still gets the button at a pack boundary; pressing it then opens the
        // locked popup in ButtonNextLevel.
        if (SaveManager.Instance.IsLevelUnlcokked(nextLevelPack, nextLevelNumber) || (isThisTheLastLevelOfThePack && nextLevelPack < Database.Instance.levelPacks.Length))
        {
            nextButon.gameObject.SetActive(true);
        }
        else
        {
            nextButon.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// This method only ever shows the button. OnOpened hides it first, so the button stays hidden
    /// when the player is not signed in.
    /// </summary>
    void SetupLeaderboardButton()
    {
        if (PluginManager.Instance.GamePlatform.IsSignedIn())
        {
            leaderboardButton.gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// The offer appears only while this run's coins have not been doubled, some coins were
    /// collected and a reward video is already loaded. Otherwise the button stays hidden from
    /// OnOpened. Reset and the lines that follow restore the green, clickable look that an earlier
    /// doubling left gray.
    /// </summary>
    private void SetupDoubleCoinsButton()
    {
        if (!GameController.Instance.PlayStats.dailyCoinsDoubled)
        {
            int coins = GameController.Instance.PlayStats.NumberOfCoinsCollected;
            if (coins > 0 && AdvertManager.Instance.IsRewardVideoLoaded())
            {
                doubleCoinButton.interactable = true;
                doubleCoinButton.gameObject.SetActive(true);
                doubleCoinSubbuttons.Reset();
                doubleCoinSubbuttons.Open();
                // Shows the bonus as the number of coins collected in the run, because doubling
                // adds that same amount again.
                dubleCoinButtonCoinsText.text = "+" + coins.ToString();
                doubleCoinsButtonIcon.enabled = true;
                doubleCoinsGrayIcon.enabled = false;
                doubleCoinsButtonBackground.color = Database.Instance.GetColor(ColorType.ButtonGreen);
            }
        }
    }

	/// <summary>
	/// Cover starts the transition, and the restart waits transitionTime, so the restart happens
	/// after the screen has had that long to cover.
	/// </summary>
	public void ButtonRestartGame()
    {
        ScreenTransition.Instance.Cover(ScreenTransition.TransitionDirection.LeftToRight);
        StartCoroutine(RestartGameAfter(ScreenTransition.Instance.transitionTime, false));
    }

    /// <summary>
    /// fromCheckpoint is passed straight through; the restart button always passes false.
    /// </summary>
    private IEnumerator RestartGameAfter(float seconds, bool fromCheckpoint)
    {
        yield return new WaitForSeconds(seconds);
        GameController.Instance.RestartGame(fromCheckpoint);
    }

    /// <summary>
    /// A successful daily run shows full progress whatever the stored value is; a failed one shows
    /// how far the run got.
    /// </summary>
    void SetupDailyProgress()
    {
        if (GameController.Instance.state == GameState.FinishedSuccess)
        {
            dailyProgress.SetProgress(1f);
        }
        else
        {
            dailyProgress.SetProgress(GameController.Instance.PlayStats.progress);
        }

    }

    void SetupNormalProgress()
    {
        percentProgress.SetProgress(GameController.Instance.PlayStats.progress);
        // The color follows the lane at the ball's final height, the same height that picks the
        // tip difficulty.
        percentProgress.SetColor(Database.Instance.GetColor(LaneCalculator.GetColorForHeight(GameController.Instance.ballController.ball.GetPosition().height, ConfigDatabase.Instance.levelConfig)));
    }


    /// <summary>
    /// Marks the easy, medium and hard star thresholds against the total points, hands over the
    /// star hook, then starts the animated fill.
    /// </summary>
    void SetupProgressBar(int pointsCollected)
    {
        progressBar.SetStarValue(0, ConfigDatabase.Instance.pointsConfig.easyPoints, ConfigDatabase.Instance.pointsConfig.TotalPoints);
        progressBar.SetStarValue(1, ConfigDatabase.Instance.pointsConfig.mediumPoints, ConfigDatabase.Instance.pointsConfig.TotalPoints);
        progressBar.SetStarValue(2, ConfigDatabase.Instance.pointsConfig.hardPoints, ConfigDatabase.Instance.pointsConfig.TotalPoints);
        progressBar.onLightUpStarsEvent = onLightUpStarsEvent;

        StartCoroutine(RollUpProgressBar(pointsCollected));
    }

    /// <summary>
    /// Advances the bar one point every 0.04 s, from 0 up to and including pointsCollected. With 25
    /// points that is 26 steps, about 1.04 s; with 0 points, one step at 0 still runs.
    /// </summary>
    private IEnumerator RollUpProgressBar(int pointsCollected)
    {
        int totalPoints = ConfigDatabase.Instance.pointsConfig.TotalPoints;

        int currentProgress = 0;
        while (currentProgress <= pointsCollected)
        {
            yield return new WaitForSeconds(0.04f);
            progressBar.SetTotalPointsProgresss(currentProgress, totalPoints, GameController.Instance.state == GameState.FinishedSuccess);
            currentProgress++;
        }
    }

    /// <summary>
    /// A successful run picks a random finished tip; a failed one picks a random died tip. On
    /// Android TV, a .TV variant is used only if the language file contains that key.
    /// </summary>
    void ShowDailyTip(bool success)
    {
        if (success)
        {
            // Random.Range with int bounds excludes its max. So with number 3 the suffix is 1, 2
            // or 3, giving keys such as <key>.2.
            string key = ConfigDatabase.Instance.tipsConfig.dailyFinished.key + "." + UnityEngine.Random.Range(1, ConfigDatabase.Instance.tipsConfig.dailyFinished.number + 1);
            if (PlatformChecker.PlatformType == PlatformTypes.AndroidTV && LanguageManager.Instance.HasKey(key + ".TV"))
            {
                key += ".TV";
            }
            hintText.text = LanguageManager.Instance.GetTextValue(key);
        }
        else
        {
            string key = ConfigDatabase.Instance.tipsConfig.diedOnDaily.key + "." + UnityEngine.Random.Range(1, ConfigDatabase.Instance.tipsConfig.diedOnDaily.number + 1);
            if (PlatformChecker.PlatformType == PlatformTypes.AndroidTV && LanguageManager.Instance.HasKey(key + ".TV"))
            {
                key += ".TV";
            }
            hintText.text = LanguageManager.Instance.GetTextValue(key);
        }
    }

    /// <summary>
    /// Uses fixed keys per tutorial section: section 2 gives Tutorial.Tip.Finished.2 or
    /// Tutorial.Tip.Died.2. The same Android TV fallback applies.
    /// </summary>
    void ShowTutorialTip(bool success, int section)
    {
        if (success)
        {
            string key = "Tutorial.Tip.Finished." + section;
            if (PlatformChecker.PlatformType == PlatformTypes.AndroidTV && LanguageManager.Instance.HasKey(key + ".TV"))
            {
                key += ".TV";
            }
            hintText.text = LanguageManager.Instance.GetTextValue(key);
        }
        else
        {
            string key = "Tutorial.Tip.Died." + section;
            if (PlatformChecker.PlatformType == PlatformTypes.AndroidTV && LanguageManager.Instance.HasKey(key + ".TV"))
            {
                key += ".TV";
            }
            hintText.text = LanguageManager.Instance.GetTextValue(key);
        }
    }

    /// <summary>
    /// On success, points at or above the easy threshold pick a random finished tip; below it, a
    /// fixed no-star tip is shown. On failure, dying in a hard lane picks from the hard-lane tips,
    /// and dying anywhere else picks from the general ones.
    /// </summary>
    void ShowTip(bool success, LaneType difficulty, int points)
    {
        if (success)
        {
            if (points >= ConfigDatabase.Instance.pointsConfig.easyPoints)
            {
                string key = ConfigDatabase.Instance.tipsConfig.stageFinished.key + "." + UnityEngine.Random.Range(1, ConfigDatabase.Instance.tipsConfig.stageFinished.number + 1);
                if (PlatformChecker.PlatformType == PlatformTypes.AndroidTV && LanguageManager.Instance.HasKey(key + ".TV"))
                {
                    key += ".TV";
                }
                hintText.text = LanguageManager.Instance.GetTextValue(key);
            }
            else
            {
                hintText.text = LanguageManager.Instance.GetTextValue("Tip.StageFinished.WithoutStar");
            }
        }
        else
        {
            if (difficulty == LaneType.Hard)
            {
                string key = ConfigDatabase.Instance.tipsConfig.diedOnHard.key + "." + UnityEngine.Random.Range(1, ConfigDatabase.Instance.tipsConfig.diedOnHard.number + 1);
                if (PlatformChecker.PlatformType == PlatformTypes.AndroidTV && LanguageManager.Instance.HasKey(key + ".TV"))
                {
                    key += ".TV";
                }
                hintText.text = LanguageManager.Instance.GetTextValue(key);
            }
            else
            {
                string key = ConfigDatabase.Instance.tipsConfig.diedElsewhere.key + "." + UnityEngine.Random.Range(1, ConfigDatabase.Instance.tipsConfig.diedElsewhere.number + 1);
                if (PlatformChecker.PlatformType == PlatformTypes.AndroidTV && LanguageManager.Instance.HasKey(key + ".TV"))
                {
                    key += ".TV";
                }
                hintText.text = LanguageManager.Instance.GetTextValue(key);
            }
        }
    }

    /// <summary>
    /// For normal stages this uses the pack chosen by SetupNextButton. Past the last pack it opens
    /// the coming-soon popup; a locked pack opens the locked popup with the star requirement and
    /// the player's stars; an unlocked pack transitions to the next level. Other modes go straight
    /// to the next level.
    /// </summary>
    public void ButtonNextLevel()
    {
        if (GameController.Instance.IsNormalStage)
        {
            if (nextLevelPack >= Database.Instance.levelPacks.Length)
            {
                Hashtable data = new Hashtable();
                // Here nextLevelPack is at least levelPacks.Length, so levelpackRequirements must
                // have an entry at that index, or this lookup throws.
                data.Add("stars", ConfigDatabase.Instance.progressConfig.levelpackRequirements[nextLevelPack]);
                data.Add("collectedStars", SaveManager.Instance.GetTotalCollectedStars());
                menuSystem.popupLayer.OpenPanel(comingSoonPopup, data);
            }
            else
            {
                if (SaveManager.Instance.IsLevelPackUnlocked(nextLevelPack))
                {
                    ScreenTransition.Instance.Cover(ScreenTransition.TransitionDirection.LeftToRight);
                    StartCoroutine(NextLevelAfter(ScreenTransition.Instance.transitionTime));
                }
                else
                {
                    Hashtable data = new Hashtable();
                    data.Add("stars", ConfigDatabase.Instance.progressConfig.levelpackRequirements[nextLevelPack]);
                    data.Add("collectedStars", SaveManager.Instance.GetTotalCollectedStars());
                    data.Add("levelPackNumber", nextLevelPack);
                    menuSystem.popupLayer.OpenPanel(packLockedPopup, data);
                }
            }
        }
        else
        {
            ScreenTransition.Instance.Cover(ScreenTransition.TransitionDirection.LeftToRight);
            StartCoroutine(NextLevelAfter(ScreenTransition.Instance.transitionTime));
        }
    }

    private IEnumerator NextLevelAfter(float seconds)
    {
        yield return new WaitForSeconds(seconds);
        GameController.Instance.NextLevel();
    }

    public void ButtonReturnToMainMenu()
    {
        ScreenTransition.Instance.Cover(ScreenTransition.TransitionDirection.LeftToRight);
        StartCoroutine(ButtonReturnToMainMenuAfter(ScreenTransition.Instance.transitionTime));
    }

    private IEnumerator ButtonReturnToMainMenuAfter(float seconds)
    {
        yield return new WaitForSeconds(seconds);
        GameController.Instance.ReturnToMainMenu();
    }

    /// <summary>
    /// Opens the slot machine over the results with a 0.3 background, then logs the context: the
    /// stage, tries bucketed by 10, percent and total coins.
    /// </summary>
    public void ButtonSlotMachine()
    {
        Hashtable data = new Hashtable(1);
        MenuSystem.guiLayer.OpenPanel(slotmachineGui, data);
        GameGuiController.Instance.SetBackground(true, 0.3f);

        Dictionary<string, string> eventParameters = new Dictionary<string, string>();
        string stageNumber = string.Empty;
        string tries = string.Empty;
        if (GameController.Instance.IsNormalStage)
        {
            int levelPackNumber = GameController.Instance.stageData.levelPackNumber;
            // Gives a one-based global stage number. With 10 stages per pack, pack 2 level 3 gives
            // 2*10+3+1 = 24.
            stageNumber = (levelPackNumber * ConfigDatabase.Instance.stagesInPack + GameController.Instance.stageData.levelNumber + 1).ToString();
            tries = AnalyticsManager.RoundDown(SaveManager.Instance.GetLevelProgress(levelPackNumber, GameController.Instance.stageData.levelNumber).tries, 10).ToString();
        }
        else if (GameController.Instance.IsDailyChallenge)
        {
            stageNumber = "dailyChallenge";
            tries = AnalyticsManager.RoundDown(SaveManager.Instance.GetDailyChallengeProgress().tries, 10).ToString();
        }
        else if (GameController.Instance.IsTutorial)
        {
            stageNumber = GameController.Instance.tutorialData.sectionNumber.ToString();
            // The tutorial has no tries count, so the literal "tutorial" fills that field.
            tries = "tutorial";
        }

        eventParameters.Add("stage", stageNumber);
        eventParameters.Add("tries", tries);

        // progress is a 0 to 1 fraction, so 0.437 becomes 44 before bucketing.
        int percentage = Mathf.RoundToInt(GameController.Instance.PlayStats.progress * 100);
        eventParameters.Add("percent", AnalyticsManager.RoundDown(percentage, 10).ToString());
        eventParameters.Add("totalCoins", AnalyticsManager.RoundDown(SaveManager.Instance.GetTotalCollectedCoins(), 10).ToString());

        AnalyticsManager.LogEvent("SlotmachineResultsPressed", eventParameters);
    }

    /// <summary>
    /// Returns at once if this run's coins were already doubled. When connected but no video is
    /// loaded, it only requests a load, so the player has to press again. DoubleCoinPressed is
    /// logged straight away, before the connection result arrives.
    /// </summary>
    public void ButtonDoubleCoins()
    {
        if (GameController.Instance.PlayStats.dailyCoinsDoubled)
        {
            return;
        }
        WaitingBlocker.Instance.ShowWaitingBlocker();

        InternetChecker.Instance.IsConnected(connected =>
        {
            if (connected)
            {
                WaitingBlocker.Instance.HideWaitingBlocker();
                if (AdvertManager.Instance.IsRewardVideoLoaded())
                {
                    // Set before the video is shown, so the finish callback knows which reward to
                    // grant.
                    videoRewardType = VideoRewardType.DoubleCoin;
                    AdvertManager.Instance.ShowRewardVideo(this.onVideoFinishedResultEvent);
                }
                else
                {
                    AdvertManager.Instance.LoadRewardVideo(null);
                }
            }
            else
            {
                MenuSystem.ShowNoConnectionDialog();
                AnalyticsManager.LogEvent("NoInternetConnection", null);
            }
        });

        Dictionary<string, string> eventParameters = new Dictionary<string, string>();
        eventParameters.Add("coins", GameController.Instance.PlayStats.NumberOfCoinsCollected.ToString());
        eventParameters.Add("totalCoins", AnalyticsManager.RoundDown(SaveManager.Instance.GetTotalCollectedCoins(), 10).ToString());
        AnalyticsManager.LogEvent("DoubleCoinPressed", eventParameters);
    }


    /// <summary>
    /// Called when a reward video ends. A new video load is requested whatever the outcome. A
    /// completed DoubleCoin video adds the run's coins again, animates the counter, grays the
    /// button and sets the flag that blocks a second doubling. Any other outcome calls
    /// onClickEvent(false) and logs a failure event for a pending DoubleCoin.
    /// </summary>
    private void OnVideoFinishedResultEvent(AdvertManager.VideoFinishedResult res)
    {
        AdvertManager.Instance.LoadRewardVideo(null);

        if (res == AdvertManager.VideoFinishedResult.Completed)
        {
            switch (videoRewardType)
            {
                case VideoRewardType.None:
                    return;
                case VideoRewardType.DoubleCoin:
                    // The old total is read before AddCoinsOutsideOfStage, so the animation starts
                    // from it. For example, 40 collected with 500 saved animates 500 to 540 while
                    // the save gains 40.
                    int collectedCoins = GameController.Instance.PlayStats.NumberOfCoinsCollected;
                    int totalCoinsBefore = SaveManager.Instance.GetTotalCollectedCoins();
                    StartCoroutine(AnimateCoins(1f, totalCoinsBefore, totalCoinsBefore + collectedCoins));
                    SaveManager.Instance.AddCoinsOutsideOfStage(collectedCoins);

                    doubleCoinButton.interactable = false;
                    doubleCoinsButtonIcon.enabled = false;
                    doubleCoinsGrayIcon.enabled = true;
                    doubleCoinsButtonBackground.color = Database.Instance.GetColor(ColorType.ButtonGray);

                    GameController.Instance.PlayStats.dailyCoinsDoubled = true;
                    doubleCoinButton.interactable = false;

                    Dictionary<string, string> eventParameters = new Dictionary<string, string>();
                    eventParameters.Add("coins", GameController.Instance.PlayStats.NumberOfCoinsCollected.ToString());
                    eventParameters.Add("totalCoins", AnalyticsManager.RoundDown(SaveManager.Instance.GetTotalCollectedCoins(), 10).ToString());
                    AnalyticsManager.LogEvent("DoubleCoinSuccess", eventParameters);
                    // Also increments a platform analytics counter by the number of coins added.
                    PluginManager.Instance.Analytics.IncrementEvent(GooglePlayEvents.DoubleCoinSucceeded.ToString(), collectedCoins);
                    // Synced again so the cloud copy includes the added coins.
                    CloudSaveSyncronize();

                    break;
                default:
                    break;
            }
            Logger.Log("FyberAdProvider OnVideoFinishedResultEvent: Completed, videoRewardType: " + videoRewardType.ToString());
            // Cleared so that a later finish callback with no new request grants nothing.
            videoRewardType = VideoRewardType.None;
        }
        else
        {
            ButtonController.onClickEvent(false);
            switch (videoRewardType)
            {
                case VideoRewardType.None:
                    break;
                // Failed or skipped DoubleCoin videos only log DoubleCoinFailed; videoRewardType
                // is left unchanged in this branch.
                case VideoRewardType.DoubleCoin:
                    Dictionary<string, string> eventParameters = new Dictionary<string, string>();
                    eventParameters.Add("coins", GameController.Instance.PlayStats.NumberOfCoinsCollected.ToString());
                    eventParameters.Add("totalCoins", AnalyticsManager.RoundDown(SaveManager.Instance.GetTotalCollectedCoins(), 10).ToString());
                    AnalyticsManager.LogEvent("DoubleCoinFailed", eventParameters);
                    break;
                default:
                    break;
            }
        }
    }

    /// <summary>
    /// Counts coinsText up from coin to maxCoin over animTime seconds, measured by time and updated
    /// once per frame. Meanwhile the button label counts its bonus down to +0; for 500 to 540 over
    /// 1 s, the halfway frame shows 520 and +20. The final value is written explicitly and the
    /// subbuttons close afterwards.
    /// </summary>
    private IEnumerator AnimateCoins(float animTime, int coin, int maxCoin)
    {
        onCoinAnimationFinishedEvent();
        warningToCoinsImage.gameObject.SetActive(true);
        yield return null;
        float startTime = Time.time;
        float endTime = startTime + animTime;
        // InverseLerp clamps t to the range 0 to 1, so coins reaches maxCoin and the loop ends
        // once Time.time passes endTime. When coin equals maxCoin it ends on the first frame.
        while (true)
        {
            yield return null;
            float t = Mathf.InverseLerp(startTime, endTime, Time.time);
            float coins = Mathf.Lerp(coin, maxCoin, t);
            int currentCoins = Mathf.FloorToInt(coins);
            coinsText.text = currentCoins.ToString();
            dubleCoinButtonCoinsText.text = "+" + (maxCoin - currentCoins).ToString();

            if (coins >= maxCoin)
            {
                break;
            }
        }
        coinsText.text = maxCoin.ToString();
        doubleCoinSubbuttons.Close();
    }

    /// <summary>
    /// Each threshold that is met overrides the previous count. With thresholds 10, 20 and 30 and
    /// 25 points, the star count is 2.
    /// </summary>
    public void ButtonFacebookPressed()
    {
        int starCount = 0;
        if (ConfigDatabase.Instance.pointsConfig.easyPoints <= GameController.Instance.PlayStats.NumberOfPointsCollected)
        {
            starCount = 1;
        }

        if (ConfigDatabase.Instance.pointsConfig.mediumPoints <= GameController.Instance.PlayStats.NumberOfPointsCollected)
        {
            starCount = 2;
        }

        if (ConfigDatabase.Instance.pointsConfig.hardPoints <= GameController.Instance.PlayStats.NumberOfPointsCollected)
        {
            starCount = 3;
        }

        string tries = string.Empty;
        string stageNumber = string.Empty;
        string stageNumberShare = string.Empty;
        if (GameController.Instance.IsNormalStage)
        {
            int levelPackNumber = GameController.Instance.stageData.levelPackNumber;
            stageNumber = (levelPackNumber * ConfigDatabase.Instance.stagesInPack + GameController.Instance.stageData.levelNumber + 1).ToString();
            stageNumberShare = String.Format(LanguageManager.Instance.GetTextValue("StageInfo.Stage"), stageNumber);
            tries = AnalyticsManager.RoundDown(SaveManager.Instance.GetLevelProgress(levelPackNumber, GameController.Instance.stageData.levelNumber).tries, 10).ToString();
        }
        else if (GameController.Instance.IsDailyChallenge)
        {
            stageNumber = "dailyChallenge";
            stageNumberShare = LanguageManager.Instance.GetTextValue("StageInfo.DailyChallenge");
            tries = AnalyticsManager.RoundDown(SaveManager.Instance.GetDailyChallengeProgress().tries, 10).ToString();
        }
        else if (GameController.Instance.IsTutorial)
        {
            stageNumber = GameController.Instance.tutorialData.sectionNumber.ToString();
            tries = "tutorial";
        }

        int percentage = Mathf.RoundToInt(GameController.Instance.PlayStats.progress * 100);

        // Sharing and its analytics happen only after the connection check, and the blocker is
        // hidden whichever way the check goes.
        WaitingBlocker.Instance.ShowWaitingBlocker();

        InternetChecker.Instance.IsConnected(connected =>
        {

            WaitingBlocker.Instance.HideWaitingBlocker();

            if (connected)
            {
                SendShare(starCount, stageNumberShare, percentage);
                SendAnalytics(tries, stageNumber, percentage);
            }
            else
            {
                MenuSystem.ShowNoConnectionDialog();
                AnalyticsManager.LogEvent("NoInternetConnection", null);
            }
        });
    }

    /// <summary>
    /// Success captions take the star count and stage text; failure captions take the percent
    /// reached. The store link is appended only to the text body, not to the subject.
    /// </summary>
    private static void SendShare(int starCount, string stageNumberShare, int percentage)
    {
        string msg = string.Empty;
        if (GameController.Instance.state == GameState.FinishedSuccess)
        {
            msg = string.Format(LanguageManager.Instance.GetTextValue("Share.Caption.Success"), starCount, stageNumberShare);
        }
        else
        {
            msg = string.Format(LanguageManager.Instance.GetTextValue("Share.Caption.Failed"), percentage, stageNumberShare);
        }

        AndroidNativeShare(msg, msg + "\nhttps://play.google.com/store/apps/details?id=com.zalderex.giveitup2");
    }

    /// <summary>
    /// Builds an ACTION_SEND text/plain intent with subject and text through the Java bridge, then
    /// starts it inside a system chooser from Unity's current activity. It depends on the Android
    /// Java classes being present at runtime.
    /// </summary>
    public static void AndroidNativeShare(string subject, string text, string imageUrl = null)
    {
        var sendIntent = new AndroidJavaObject("android.content.Intent");
        var intentObject = sendIntent.Call<AndroidJavaObject>("setAction", sendIntent.GetStatic<String>("ACTION_SEND"));
        intentObject = intentObject.Call<AndroidJavaObject>("setType", "text/plain");
        intentObject = intentObject.Call<AndroidJavaObject>("putExtra", intentObject.GetStatic<String>("EXTRA_SUBJECT"), subject);
        intentObject = intentObject.Call<AndroidJavaObject>("putExtra", intentObject.GetStatic<String>("EXTRA_TEXT"), text);
        var unity = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        var currentActivity = unity.GetStatic<AndroidJavaObject>("currentActivity");

        AndroidJavaClass intentClass = new AndroidJavaClass("android.content.Intent");
        AndroidJavaObject chooserIntent = new AndroidJavaObject("android.content.Intent");

        // createChooser is called with a null title.
        chooserIntent = intentClass.CallStatic<AndroidJavaObject>("createChooser", intentObject, null);
        

        currentActivity.Call("startActivity", chooserIntent);
    }

    /// <summary>
    /// Percent is bucketed by 10, as in the slot machine event; tries arrives already bucketed by
    /// the caller.
    /// </summary>
    private static void SendAnalytics(string tries, string stageNumber, int percentage)
    {
        Dictionary<string, string> eventParameters = new Dictionary<string, string>();
        eventParameters.Add("stage", stageNumber);
        eventParameters.Add("tries", tries);
        eventParameters.Add("percent", AnalyticsManager.RoundDown(percentage, 10).ToString());
        AnalyticsManager.LogEvent("SharePressed", eventParameters);
    }

    /// <summary>
    /// Normal stages open the per-stage leaderboard by zero-based global index; daily challenges
    /// open the board for their difficulty. Tutorial runs open nothing, even when connected.
    /// </summary>
    public void ButtonLeaderboardPressed()
    {
        WaitingBlocker.Instance.ShowWaitingBlocker();
        InternetChecker.Instance.IsConnected(connected =>
        {
            WaitingBlocker.Instance.HideWaitingBlocker();

            if (connected)
            {
                if (GameController.Instance.IsNormalStage)
                {
                    int index = GameController.Instance.stageData.levelPackNumber * ConfigDatabase.Instance.stagesInPack + GameController.Instance.stageData.levelNumber;
                    ShowLeaderboardUiForStage(index);
                }
                else if (GameController.Instance.IsDailyChallenge)
                {
                    DailyChallengeDifficulty difficulty = GameController.Instance.dailyChallengeData.difficulty;
                    ShowLeaderboardUiForDifficulty(difficulty);
                }
            }
            else
            {
                MenuSystem.ShowNoConnectionDialog();
                AnalyticsManager.LogEvent("NoInternetConnection", null);
            }
        });
    }

    void ShowLeaderboardUiForDifficulty(DailyChallengeDifficulty difficulty)
    {
        // Easy is the default for any difficulty value not listed in the switch.
        Leaderboards leaderboard = Leaderboards.DailyEasy;
        switch (difficulty)
        {
            case DailyChallengeDifficulty.Easy:
                leaderboard = Leaderboards.DailyEasy;
                break;
            case DailyChallengeDifficulty.Medium:
                leaderboard = Leaderboards.DailyMedium;
                break;
            case DailyChallengeDifficulty.Hard:
                leaderboard = Leaderboards.DailyHard;
                break;
        }
        PluginManager.Instance.GamePlatform.ShowLeaderboard(leaderboard.ToString(), LeaderboardData.TimeScope.Today);
    }

    /// <summary>
    /// Maps the index onto the Leaderboards enum by adding it to Stage01, so index 0 is Stage01 and
    /// index 4 is the member whose value is Stage01's plus 4. This relies on the stage entries
    /// having consecutive values. An index with no defined member, or any exception from the
    /// platform call, is caught and logged instead of being rethrown.
    /// </summary>
    void ShowLeaderboardUiForStage(int stageNumber)
    {
        Leaderboards leaderboard = Leaderboards.Stage01;
        try
        {
            leaderboard += stageNumber;
            if (!Enum.IsDefined(typeof(Leaderboards), leaderboard))
            {
                throw new ArgumentOutOfRangeException("stageNumber");
            }
            PluginManager.Instance.GamePlatform.ShowLeaderboard(leaderboard.ToString(), LeaderboardData.TimeScope.Today);
        }
        catch (Exception)
        {
            Logger.LogError("No leaderboard for stage " + stageNumber);
        }
    }

    /// <summary>
    /// The rate dialog opens only when connected, and RatePressed is logged at that point.
    /// </summary>
    public void ButtonRatePressed()
    {
        WaitingBlocker.Instance.ShowWaitingBlocker();

        InternetChecker.Instance.IsConnected(connected =>
        {
            WaitingBlocker.Instance.HideWaitingBlocker();

            if (connected)
            {
                MenuSystem.ShowRateItDialog();
                AnalyticsManager.LogEvent("RatePressed", null);
            }
            else
            {
                MenuSystem.ShowNoConnectionDialog();
                AnalyticsManager.LogEvent("NoInternetConnection", null);
            }
        });
    }
}
