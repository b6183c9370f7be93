/*
 * Drives the end-of-run results panel. When opened it resets its widgets, then fills them in for
 * the kind of run: a normal stage, a daily challenge or a tutorial. That covers progress bars, a
 * localized tip, the next and restart buttons, an optional shield animation and a double-coins
 * offer. Each screen-changing button covers the screen and starts a coroutine that waits the
 * transition time before calling GameController. Network actions first show a waiting blocker and
 * ask InternetChecker. Reward-video results come back through onVideoFinishedResultEvent, and
 * videoRewardType records which reward the video was started for.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using TMPro;
using SmartLocalization;

/// <summary>
/// MenuPanel subclass that overrides the OnOpened and OnWillClose hooks. Its instance fields are
/// reused across showings, so OnOpened resets the widgets it relies on.
/// </summary>
public class ResultsGui : MenuPanel
{
    /// <summary>
    /// The reward a started reward video should grant. It is set just before ShowRewardVideo and
    /// put back to None after a completed video. Within this class only DoubleCoin is ever
    /// assigned; Checkpoint is not handled here.
    /// </summary>
    private enum VideoRewardType
    {
        None,
        DoubleCoin,
        Checkpoint,
    }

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

    VideoRewardType videoRewardType = VideoRewardType.None;

    /// <summary>
    /// Passed to AdvertManager.ShowRewardVideo. It starts as an empty lambda, so invoking it with
    /// no handler added is not a null call. Delegates are immutable, so ShowRewardVideo gets the
    /// handler list as it stands at the moment of that call.
    /// </summary>
    System.Action<AdvertManager.VideoFinishedResult> onVideoFinishedResultEvent = _ => { };
    /// <summary>
    /// Computed by SetupNextButton and read by ButtonNextLevel. The pack and level stay -1 until a
    /// normal-stage result has been set up.
    /// </summary>
    bool isThisTheLastLevelOfThePack;
    int nextLevelPack = -1;
    int nextLevelNumber = -1;

    /// <summary>
    /// Static hooks for other components. onLightUpStarsEvent is handed to the progress bar in
    /// SetupProgressBar. onCoinAnimationFinishedEvent is invoked at the very start of AnimateCoins.
    /// </summary>
    public static System.Action<int> onLightUpStarsEvent = _ => { };
    public static System.Action onCoinAnimationFinishedEvent = () => { };

    public override void OnOpened(Hashtable data)
    {
        base.OnOpened(data);

        // Tutorials never trigger an interstitial; only normal stages and daily challenges do.
        if(GameController.Instance.IsNormalStage || GameController.Instance.IsDailyChallenge)
        {
            AdvertManager.Instance.LaunchInterstitial(true);
        }

        GameGuiController.Instance.SetBackground(false, 0);

        // The panel is reused between runs, so every optional element is reset here before the
        // mode-specific branch sets the ones it needs.
        hintText.text = string.Empty;

        // Shows the saved total as it stands now. After a doubled reward, AnimateCoins counts up
        // from this value.
        coinsText.text = SaveManager.Instance.GetTotalCollectedCoins().ToString();

        doubleCoinButton.gameObject.SetActive(false);
        progressBar.gameObject.SetActive(false);
        dailyProgress.gameObject.SetActive(false);
        percentProgress.gameObject.SetActive(false);
        warningToCoinsImage.gameObject.SetActive(false);
        leaderboardButton.gameObject.SetActive(false);
        restartButton.gameObject.SetActive(true);
        rateButton.gameObject.SetActive(true);
        coinProgress.SetActive(true);
        if(shield != null)
        {
            shield.SetActive(false);
        }

        // Exactly one branch runs, chosen by the run type. If none of the three flags is set, only
        // the resets above take effect.
        if(GameController.Instance.IsNormalStage)
        {
            SetupNextButton();

            // Drives both the star roll-up and ShowTip's choice between a star tip and the no-star
            // tip.
            int pointsCollected = GameController.Instance.PlayStats.NumberOfPointsCollected;

            progressBar.gameObject.SetActive(true);
            percentProgress.gameObject.SetActive(true);

            SetupProgressBar(pointsCollected);

            Position position = GameController.Instance.ballController.ball.GetPosition();

            int height = position.height;
            // The ball's final height picks the lane difficulty. On failure, this decides between
            // the hard-lane tip and the elsewhere tip.
            LaneType difficulty = LaneCalculator.GetDifficultyForHeight(height, ConfigDatabase.Instance.levelConfig);
            ShowTip(GameController.Instance.state == GameState.FinishedSuccess, difficulty, pointsCollected);
            SetupNormalProgress();

            SetupLeaderboardButton();

            // Remove shield presents
            if(GameController.Instance.PlayStats.shields > 0 && shield != null)
            {
                // Only runs when shields were left over and a shield widget exists. The coroutine
                // shows the count, reports the shields as used and then hides the widget.
                StartCoroutine(RemoveUnusedShields(1.0f, shield));
            }

            // Show rate dialog
            if(GameController.Instance.state == GameState.FinishedSuccess
                && GameController.Instance.stageData.levelNumber == 7
                && !SaveManager.Instance.IsRateItSuppressed()
                && !ConfigDatabase.Instance.featureConfig.noAdsNoRateNoMoreGames)
            {
                MenuSystem.ShowRateItDialog();
            }
        }
        else if(GameController.Instance.IsDailyChallenge)
        {
            // Daily challenges never offer a next level, but they may offer doubling the run's
            // coins.
            nextButon.gameObject.SetActive(false);
            dailyProgress.gameObject.SetActive(true);

            SetupDailyProgress();
            ShowDailyTip(GameController.Instance.state == GameState.FinishedSuccess);
            SetupDoubleCoinsButton();

            SetupLeaderboardButton();
        }
        else if(GameController.Instance.IsTutorial)
        {
            // In a tutorial, restart is offered only after failing and next only after succeeding.
            // Rate and coin progress are hidden.
            restartButton.gameObject.SetActive(GameController.Instance.state == GameState.FinishedFailed);
            nextButon.gameObject.SetActive(GameController.Instance.state == GameState.FinishedSuccess);

            ShowTutorialTip(GameController.Instance.state == GameState.FinishedSuccess, GameController.Instance.tutorialData.sectionNumber);

            rateButton.gameObject.SetActive(false);
            coinProgress.SetActive(false);
        }

        // Matched by the removal in OnWillClose, so the handler is added once per showing.
        onVideoFinishedResultEvent += OnVideoFinishedResultEvent;

        // The saved total is bucketed with AnalyticsManager.RoundDown and step 100 to form event
        // names. A value of 300 logs Get_300_Coins, anything above 1000 logs Get_1000plus_Coins,
        // and 0 logs nothing.
        float resultCoins = AnalyticsManager.RoundDown(SaveManager.Instance.GetTotalCollectedCoins(), 100);
        if(resultCoins > 0)
        {
            if(resultCoins <= 1000)
            {
                AnalyticsManager.CheckedLogEvent("Get_" + resultCoins + "_Coins", null);
            }
            else
            {
                AnalyticsManager.CheckedLogEvent("Get_1000plus_Coins", null);
            }
        }

        CloudSaveSyncronize();
    }

    /// <summary>
    /// With auto sync on, the indicator shows progress and then success or error from the callback.
    /// With auto sync off, no sync happens and the indicator goes straight to its error state.
    /// </summary>
    void CloudSaveSyncronize()
    {
        if(SaveManager.Instance.AutoSync == CloudSaveAutoSync.On)
        {
            cloudSaveIndicator.IndicateProgress();
            SaveManager.Instance.Syncronize((bool success) =>
            {
                // The callback can arrive after the panel is gone. Unity's overloaded null test is
                // also true for a destroyed indicator, so the callback returns early instead of
                // touching it.
                if(cloudSaveIndicator == null)
                {
                    return;
                }

                if(success)
                {
                    cloudSaveIndicator.IndicateSuccess();
                }
                else
                {
                    cloudSaveIndicator.IndicateError();
                }
            });
        }
        else // SaveManager.Instance.AutoSync == CloudSaveAutoSync.Off
        {
            cloudSaveIndicator.IndicateError();
        }
    }

    /// <summary>
    /// Shows the leftover shield count and waits 1.5 seconds in total. It then fires onShieldUsed,
    /// shows 0, waits duration and hides shieldObject. OnWillClose's StopAllCoroutines can cut this
    /// sequence short.
    /// </summary>
    IEnumerator RemoveUnusedShields(float duration, GameObject shieldObject)
    {
        // The include-inactive flag is needed because the shield object is still inactive here.
        // The later lookup runs after SetActive(true).
        shield.GetComponentInChildren<Text>(true).text = GameController.Instance.PlayStats.shields.ToString();
        shield.SetActive(true);
        yield return new WaitForSeconds(0.5f);
        yield return new WaitForSeconds(1.0f);
        GameController.Instance.onShieldUsed.Invoke();
        shield.GetComponentInChildren<Text>().text = "0";
        yield return new WaitForSeconds(duration);
        shieldObject.SetActive(false);
    }

    public override void OnWillClose()
    {
        base.OnWillClose();

        // Also cancels any pending RestartGameAfter, NextLevelAfter or menu coroutine. If the
        // panel closes before the transition time passes, that GameController call never happens.
        this.StopAllCoroutines();
        // OnOpened adds the handler again, so it is added once per showing.
        onVideoFinishedResultEvent -= OnVideoFinishedResultEvent;
    }

    /// <summary>
    /// Works out the level after the one just played. For example, in a pack whose levelResources
    /// has 10 entries, level 9 is last, so the next is pack+1, level 0; level 4 leads to level 5.
    /// The button shows when that level is unlocked, or when a following pack exists at all. A
    /// locked pack is then handled by ButtonNextLevel's popup.
    /// </summary>
    void SetupNextButton()
    {
        nextLevelPack = GameController.Instance.stageData.levelPackNumber;
        nextLevelNumber = GameController.Instance.stageData.levelNumber;

        // The pack's length is only read for a non-negative pack index.
        if(nextLevelPack >= 0)
        {
            isThisTheLastLevelOfThePack = nextLevelNumber >= Database.Instance.levelPacks[nextLevelPack].levelResources.Length - 1;
        }

        if(isThisTheLastLevelOfThePack)
        {
            nextLevelPack += 1;
            nextLevelNumber = 0;
        }
        else
        {
            nextLevelNumber += 1;
        }

        // A next pack equal to or beyond levelPacks.Length does not satisfy the second test. The
        // button then shows only if IsLevelUnlcokked reports that level as unlocked.
        if(SaveManager.Instance.IsLevelUnlcokked(nextLevelPack, nextLevelNumber) ||
                (isThisTheLastLevelOfThePack && nextLevelPack < Database.Instance.levelPacks.Length))
        {
            nextButon.gameObject.SetActive(true);
        }
        else
        {
            nextButon.gameObject.SetActive(false);
        }
    }

    void SetupLeaderboardButton()
    {
        // If the player is not signed in, the button stays hidden from the reset in OnOpened.
        if(PluginManager.Instance.GamePlatform.IsSignedIn())
        {
            leaderboardButton.gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// The offer appears only once per run, only when coins were collected and only when a reward
    /// video is already loaded. Otherwise the button stays hidden. A previous doubling left the
    /// button grey, so the green, interactable look is restored here.
    /// </summary>
    void SetupDoubleCoinsButton()
    {
        if(!GameController.Instance.PlayStats.dailyCoinsDoubled)
        {
            int coinsCollected = GameController.Instance.PlayStats.NumberOfCoinsCollected;
            if(coinsCollected > 0 && AdvertManager.Instance.IsRewardVideoLoaded())
            {
                doubleCoinButton.interactable = true;
                doubleCoinButton.gameObject.SetActive(true);

                doubleCoinSubbuttons.Reset();
                doubleCoinSubbuttons.Open();

                dubleCoinButtonCoinsText.text = "+" + coinsCollected.ToString();
                doubleCoinsButtonIcon.enabled = true;
                doubleCoinsGrayIcon.enabled = false;
                doubleCoinsButtonBackground.color = Database.Instance.GetColor(ColorType.ButtonGreen);
            }
        }
    }

    public void ButtonRestartGame()
    {
        ScreenTransition.Instance.Cover(ScreenTransition.TransitionDirection.LeftToRight);
        // Passing false restarts without the checkpoint option.
        StartCoroutine(RestartGameAfter(ScreenTransition.Instance.transitionTime, false));
    }

    IEnumerator RestartGameAfter(float seconds, bool fromCheckpoint)
    {
        yield return new WaitForSeconds(seconds);
        GameController.Instance.RestartGame(fromCheckpoint);
    }

    void SetupDailyProgress()
    {
        if(GameController.Instance.state == GameState.FinishedSuccess)
        {
            // A successful daily run always shows full progress, whatever PlayStats.progress
            // holds.
            dailyProgress.SetProgress(1.0f);
        }
        else
        {
            dailyProgress.SetProgress(GameController.Instance.PlayStats.progress);
        }
    }

    void SetupNormalProgress()
    {
        percentProgress.SetProgress(GameController.Instance.PlayStats.progress);
        // The tint comes from the lane colour at the ball's final height, so it matches where the
        // run ended.
        percentProgress.SetColor(Database.Instance.GetColor(LaneCalculator.GetColorForHeight(GameController.Instance.ballController.ball.GetPosition().height, ConfigDatabase.Instance.levelConfig)));
    }

    void SetupProgressBar(int pointsCollected)
    {
        // Places the three star markers from the easy, medium and hard thresholds, each given
        // together with TotalPoints.
        progressBar.SetStarValue(0, ConfigDatabase.Instance.pointsConfig.easyPoints,
                                 ConfigDatabase.Instance.pointsConfig.TotalPoints);
        progressBar.SetStarValue(1, ConfigDatabase.Instance.pointsConfig.mediumPoints,
                                 ConfigDatabase.Instance.pointsConfig.TotalPoints);
        progressBar.SetStarValue(2, ConfigDatabase.Instance.pointsConfig.hardPoints,
                                 ConfigDatabase.Instance.pointsConfig.TotalPoints);

        // Copies the current delegate into the bar. Handlers added to
        // ResultsGui.onLightUpStarsEvent after this line are not seen by the bar until the next
        // showing.
        progressBar.onLightUpStarsEvent = onLightUpStarsEvent;

        StartCoroutine(RollUpProgressBar(pointsCollected));
    }

    /// <summary>
    /// Steps from 0 to pointsCollected inclusive, one update every 0.04 seconds. For example, 50
    /// points gives 51 updates over about 2 seconds, and 0 points still gives one update at 0.
    /// </summary>
    IEnumerator RollUpProgressBar(int pointsCollected)
    {
        int totalPoints = ConfigDatabase.Instance.pointsConfig.TotalPoints;
        int currentProgress = 0;

        while(currentProgress <= pointsCollected)
        {
            yield return new WaitForSeconds(0.04f);
            progressBar.SetTotalPointsProgresss(currentProgress, totalPoints,
                                                GameController.Instance.state == GameState.FinishedSuccess);

            currentProgress++;
        }
    }

    /// <summary>
    /// Tip keys are the configured key, a dot, and a random number from 1 to number inclusive,
    /// since the integer Random.Range excludes its upper bound. Key K with number 3 gives K.1, K.2
    /// or K.3. On TV the same key with .TV appended is used if the language table has it.
    /// </summary>
    void ShowDailyTip(bool success)
    {
        if(success)
        {
            var tipKey = ConfigDatabase.Instance.tipsConfig.dailyFinished.key + "."
                         + Random.Range(1, ConfigDatabase.Instance.tipsConfig.dailyFinished.number + 1);

            // If TV and there is TV tip, use it!
            if(PlatformChecker.PlatformType == PlatformTypes.TV)
            {
                var tipKeyTV = tipKey + ".TV";
                if(LanguageManager.Instance.HasKey(tipKeyTV))
                {
                    tipKey = tipKeyTV;
                }
            }

            hintText.text = LanguageManager.Instance.GetTextValue(tipKey);
        }
        else
        {
            var tipKey = ConfigDatabase.Instance.tipsConfig.diedOnDaily.key + "."
                         + Random.Range(1, ConfigDatabase.Instance.tipsConfig.diedOnDaily.number + 1);

            // If TV and there is TV tip, use it!
            if(PlatformChecker.PlatformType == PlatformTypes.TV)
            {
                var tipKeyTV = tipKey + ".TV";
                if(LanguageManager.Instance.HasKey(tipKeyTV))
                {
                    tipKey = tipKeyTV;
                }
            }

            hintText.text = LanguageManager.Instance.GetTextValue(tipKey);
        }
    }

    /// <summary>
    /// Tutorial tips are fixed per section, with no random suffix. Section 2 on success gives
    /// Tutorial.Tip.Finished.2, with the same TV fallback.
    /// </summary>
    void ShowTutorialTip(bool success, int section)
    {
        if(success)
        {
            var tipKey = "Tutorial.Tip.Finished." + section;

            // If TV and there is TV tip, use it!
            if(PlatformChecker.PlatformType == PlatformTypes.TV)
            {
                var tipKeyTV = tipKey + ".TV";
                if(LanguageManager.Instance.HasKey(tipKeyTV))
                {
                    tipKey = tipKeyTV;
                }
            }

            hintText.text = LanguageManager.Instance.GetTextValue(tipKey);
        }
        else
        {
            var tipKey = "Tutorial.Tip.Died." + section;

            // If TV and there is TV tip, use it!
            if(PlatformChecker.PlatformType == PlatformTypes.TV)
            {
                var tipKeyTV = tipKey + ".TV";
                if(LanguageManager.Instance.HasKey(tipKeyTV))
                {
                    tipKey = tipKeyTV;
                }
            }

            hintText.text = LanguageManager.Instance.GetTextValue(tipKey);
        }
    }

    /// <summary>
    /// On success, reaching at least easyPoints picks a random stage-finished tip; fewer points
    /// gives the fixed no-star tip. On failure, the tip pool depends on whether the ball ended in a
    /// hard lane.
    /// </summary>
    void ShowTip(bool success, LaneType difficulty, int points)
    {
        if(success)
        {
            if(points >= ConfigDatabase.Instance.pointsConfig.easyPoints)
            {
                var tipKey = ConfigDatabase.Instance.tipsConfig.stageFinished.key + "."
                             + Random.Range(1, ConfigDatabase.Instance.tipsConfig.stageFinished.number + 1);

                // If TV and there is TV tip, use it!
                if(PlatformChecker.PlatformType == PlatformTypes.TV)
                {
                    var tipKeyTV = tipKey + ".TV";
                    if(LanguageManager.Instance.HasKey(tipKeyTV))
                    {
                        tipKey = tipKeyTV;
                    }
                }

                hintText.text = LanguageManager.Instance.GetTextValue(tipKey);
            }
            else
            {
                hintText.text = LanguageManager.Instance.GetTextValue("Tip.StageFinished.WithoutStar");
            }
        }
        else if(difficulty == LaneType.Hard)
        {
            var tipKey = ConfigDatabase.Instance.tipsConfig.diedOnHard.key + "."
                         + Random.Range(1, ConfigDatabase.Instance.tipsConfig.diedOnHard.number + 1);

            // If TV and there is TV tip, use it!
            if(PlatformChecker.PlatformType == PlatformTypes.TV)
            {
                var tipKeyTV = tipKey + ".TV";
                if(LanguageManager.Instance.HasKey(tipKeyTV))
                {
                    tipKey = tipKeyTV;
                }
            }

            hintText.text = LanguageManager.Instance.GetTextValue(tipKey);
        }
        else
        {
            var tipKey = ConfigDatabase.Instance.tipsConfig.diedElsewhere.key + "."
                         + Random.Range(1, ConfigDatabase.Instance.tipsConfig.diedElsewhere.number + 1);

            // If TV and there is TV tip, use it!
            if(PlatformChecker.PlatformType == PlatformTypes.TV)
            {
                var tipKeyTV = tipKey + ".TV";
                if(LanguageManager.Instance.HasKey(tipKeyTV))
                {
                    tipKey = tipKeyTV;
                }
            }

            hintText.text = LanguageManager.Instance.GetTextValue(tipKey);
        }
    }

    /// <summary>
    /// For normal stages this uses nextLevelPack as prepared by SetupNextButton during OnOpened.
    /// Other run types simply advance.
    /// </summary>
    public void ButtonNextLevel()
    {
        if(GameController.Instance.IsNormalStage)
        {
            // if the next pack has no levels yet
            if(nextLevelPack >= Database.Instance.levelPacks.Length)
            {
                Hashtable data = new Hashtable();
                data.Add("stars", ConfigDatabase.Instance.progressConfig.levelpackRequirements[nextLevelPack]);
                data.Add("collectedStars", SaveManager.Instance.GetTotalCollectedStars());
                menuSystem.popupLayer.OpenPanel(comingSoonPopup, data);
            }
            else // the pack is not the last and has some levels
            {
                // A locked pack opens the locked popup with the stars required, the stars
                // collected and the pack number, instead of advancing.
                if(SaveManager.Instance.IsLevelPackUnlocked(nextLevelPack))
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

    IEnumerator NextLevelAfter(float seconds)
    {
        yield return new WaitForSeconds(seconds);
        GameController.Instance.NextLevel();
    }

    public void ButtonReturnToMainMenu()
    {
        ScreenTransition.Instance.Cover(ScreenTransition.TransitionDirection.LeftToRight);
        StartCoroutine(ButtonReturnToMainMenuAfter(ScreenTransition.Instance.transitionTime));
    }

    IEnumerator ButtonReturnToMainMenuAfter(float seconds)
    {
        yield return new WaitForSeconds(seconds);
        GameController.Instance.ReturnToMainMenu();
    }

    /// <summary>
    /// Opens the slot machine with an empty table and dims the background, then logs an analytics
    /// event describing the run.
    /// </summary>
    public void ButtonSlotMachine()
    {
        Hashtable data = new Hashtable(1);

        MenuSystem.guiLayer.OpenPanel(slotmachineGui, data);

        GameGuiController.Instance.SetBackground(true, 0.3f);

        // GA
        Dictionary<string, string> gameParams = new Dictionary<string, string>();
        string stage = string.Empty;
        string tries = string.Empty;
        if(GameController.Instance.IsNormalStage)
        {
            int levelPackNumber = GameController.Instance.stageData.levelPackNumber;
            // The stage number is one-based across packs. Pack 2 with stagesInPack 10 and level 4
            // gives 2*10+4+1 = 25.
            int realLevelNumber = levelPackNumber * ConfigDatabase.Instance.stagesInPack +
                                  GameController.Instance.stageData.levelNumber + 1;
            stage = realLevelNumber.ToString();
            int triesLevel = AnalyticsManager.RoundDown(SaveManager.Instance.GetLevelProgress(levelPackNumber, GameController.Instance.stageData.levelNumber).tries, 10);
            tries = triesLevel.ToString();
        }
        else if(GameController.Instance.IsDailyChallenge)
        {
            stage = "dailyChallenge";
            int triesDaily = AnalyticsManager.RoundDown(SaveManager.Instance.GetDailyChallengeProgress().tries, 10);
            tries = triesDaily.ToString();
        }
        else if(GameController.Instance.IsTutorial)
        {
            stage = GameController.Instance.tutorialData.sectionNumber.ToString();
            tries = "tutorial";
        }
        gameParams.Add("stage", stage);
        gameParams.Add("tries", tries);
        // Progress is a 0 to 1 fraction. For example, 0.734 becomes 73 before being bucketed with
        // step 10.
        int percent = Mathf.RoundToInt(GameController.Instance.PlayStats.progress * 100.0f);
        gameParams.Add("percent", AnalyticsManager.RoundDown(percent, 10).ToString());; // percentage of stage progress
        gameParams.Add("totalCoins", AnalyticsManager.RoundDown(SaveManager.Instance.GetTotalCollectedCoins(), 10).ToString());
        AnalyticsManager.LogEvent("SlotmachineResultsPressed", gameParams);
    }

    public void ButtonDoubleCoins()
    {
        // Prevent for tapping more than once
        if(GameController.Instance.PlayStats.dailyCoinsDoubled)
        {
            return;
        }

        WaitingBlocker.Instance.ShowWaitingBlocker();
        // The check replies through a callback. The video is shown only if connected and a video
        // is already loaded.
        InternetChecker.Instance.IsConnected((bool connected) =>
        {
            if(connected)
            {
                WaitingBlocker.Instance.HideWaitingBlocker();

                if(AdvertManager.Instance.IsRewardVideoLoaded())
                {
                    videoRewardType = VideoRewardType.DoubleCoin;
                    AdvertManager.Instance.ShowRewardVideo(onVideoFinishedResultEvent);
                }
                else
                {
                    // No video plays in this case; the player has to tap again once loading
                    // finishes.
                    AdvertManager.Instance.LoadRewardVideo();
                }
            }
            else
            {
                MenuSystem.ShowNoConnectionDialog();
                AnalyticsManager.LogEvent("NoInternetConnection");
            }
        });

        // GA
        Dictionary<string, string> gameParams = new Dictionary<string, string>();
        gameParams.Add("coins", GameController.Instance.PlayStats.NumberOfCoinsCollected.ToString());
        gameParams.Add("totalCoins", AnalyticsManager.RoundDown(SaveManager.Instance.GetTotalCollectedCoins(), 10).ToString());
        AnalyticsManager.LogEvent("DoubleCoinPressed", gameParams);
    }

    void OnVideoFinishedResultEvent(AdvertManager.VideoFinishedResult res)
    {
        // Requests the next video first, whatever the result, so a later offer can find one
        // loaded.
        AdvertManager.Instance.LoadRewardVideo();

        if(res == AdvertManager.VideoFinishedResult.Completed)
        {
            switch(videoRewardType)
            {
                case VideoRewardType.None:
                {
                    return;
                }
                case VideoRewardType.DoubleCoin:
                {
                    // Doubling means adding the run's coins to the save once more. The starting
                    // total is read before AddCoinsOutsideOfStage so the animation counts up from
                    // it. For example, a total of 500 and 40 collected animates 500 to 540 and
                    // saves 540.
                    var collectedCoins = GameController.Instance.PlayStats.NumberOfCoinsCollected;
                    var totalCoinsBefore = SaveManager.Instance.GetTotalCollectedCoins();

                    StartCoroutine(AnimateCoins(1.0f, totalCoinsBefore, totalCoinsBefore + collectedCoins));
                    SaveManager.Instance.AddCoinsOutsideOfStage(collectedCoins);

                    doubleCoinButton.interactable = false;
                    doubleCoinsButtonIcon.enabled = false;
                    doubleCoinsGrayIcon.enabled = true;
                    doubleCoinsButtonBackground.color = Database.Instance.GetColor(ColorType.ButtonGray);


                    // This flag blocks further taps in ButtonDoubleCoins. It also keeps
                    // SetupDoubleCoinsButton from offering the doubling again if the panel reopens
                    // for this run.
                    GameController.Instance.PlayStats.dailyCoinsDoubled = true;
                    doubleCoinButton.interactable = false;

                    // GA
                    Dictionary<string, string> gameParams = new Dictionary<string, string>();
                    gameParams.Add("coins", GameController.Instance.PlayStats.NumberOfCoinsCollected.ToString());
                    gameParams.Add("totalCoins", AnalyticsManager.RoundDown(SaveManager.Instance.GetTotalCollectedCoins(), 10).ToString());
                    AnalyticsManager.LogEvent("DoubleCoinSuccess", gameParams);
                    PluginManager.Instance.Analytics.IncrementEvent(GooglePlayEvents.DoubleCoinSucceeded.ToString(), collectedCoins);

                    // Pushes the raised coin total to the cloud save straight away.
                    CloudSaveSyncronize();
                    break;
                }
            }

            Logger.Log("FyberAdProvider OnVideoFinishedResultEvent: Completed, videoRewardType: " + videoRewardType);
            // Clearing the type means a later completed video, started elsewhere, grants nothing
            // here.
            videoRewardType = VideoRewardType.None;

            return;
        }

        // Coins or Checkpoints
        // We cant know anything
        ButtonController.onClickEvent.Invoke(false);

        switch(videoRewardType)
        {
            case VideoRewardType.DoubleCoin:
            {
                Dictionary<string, string> gameParams = new Dictionary<string, string>();
                gameParams.Add("coins", GameController.Instance.PlayStats.NumberOfCoinsCollected.ToString());
                gameParams.Add("totalCoins", AnalyticsManager.RoundDown(SaveManager.Instance.GetTotalCollectedCoins(), 10).ToString());
                AnalyticsManager.LogEvent("DoubleCoinFailed", gameParams);
                break;
            }
        }
    }

    /// <summary>
    /// Starts by hiding the double button through the static event. After one frame it interpolates
    /// per frame on Time.time; InverseLerp clamps t to 0–1, so the count reaches maxCoin exactly at
    /// endTime and the loop stops. Going from 500 to 540 over 1 second shows 520 and +20 halfway.
    /// When coin already equals maxCoin, the loop ends on its first pass.
    /// </summary>
    IEnumerator AnimateCoins(float animTime, int coin, int maxCoin)
    {
        // Hide double button
        onCoinAnimationFinishedEvent.Invoke();

        warningToCoinsImage.gameObject.SetActive(true);

        yield return null;

        // Animating coins
        float startTime = Time.time;
        float endTime = startTime + animTime;
        while(true)
        {
            yield return null;

            // Coins
            float t = Mathf.InverseLerp(startTime, endTime, Time.time);
            float coins = Mathf.Lerp(coin, maxCoin, t);
            int currentCoins = Mathf.FloorToInt(coins);
            coinsText.text = currentCoins.ToString();

            dubleCoinButtonCoinsText.text = "+" + (maxCoin - currentCoins);

            // Stop
            if(coins >= maxCoin)
            {
                break;
            }
        }

        coinsText.text = maxCoin.ToString();
        doubleCoinSubbuttons.Close();
    }

    /// <summary>
    /// Builds the share caption data and analytics for this run, then shares only if the device is
    /// online.
    /// </summary>
    public void ButtonFacebookPressed()
    {
        // Preparing caption
        int starCount = 0;
        // Each later threshold overwrites the earlier result. Points between mediumPoints and
        // hardPoints give 2 stars; reaching hardPoints gives 3.
        if(ConfigDatabase.Instance.pointsConfig.easyPoints <= GameController.Instance.PlayStats.NumberOfPointsCollected)
        {
            starCount = 1;
        }
        if(ConfigDatabase.Instance.pointsConfig.mediumPoints <= GameController.Instance.PlayStats.NumberOfPointsCollected)
        {
            starCount = 2;
        }
        if(ConfigDatabase.Instance.pointsConfig.hardPoints <= GameController.Instance.PlayStats.NumberOfPointsCollected)
        {
            starCount = 3;
        }

        // GA
        string tries = string.Empty;
        string stageNumber = string.Empty;

        // Only normal stages and daily challenges get a localized stage label. For a tutorial the
        // caption receives an empty label.
        string stageNumberShare = string.Empty;
        if(GameController.Instance.IsNormalStage)
        {
            int levelPackNumber = GameController.Instance.stageData.levelPackNumber;
            stageNumber = (levelPackNumber * ConfigDatabase.Instance.stagesInPack +
                           GameController.Instance.stageData.levelNumber + 1).ToString();
            stageNumberShare = string.Format(LanguageManager.Instance.GetTextValue("StageInfo.Stage"), stageNumber);
            tries = AnalyticsManager.RoundDown(SaveManager.Instance.GetLevelProgress(levelPackNumber, GameController.Instance.stageData.levelNumber).tries, 10).ToString();
        }
        else if(GameController.Instance.IsDailyChallenge)
        {
            stageNumber = "dailyChallenge";
            stageNumberShare = LanguageManager.Instance.GetTextValue("StageInfo.DailyChallenge");
            tries = AnalyticsManager.RoundDown(SaveManager.Instance.GetDailyChallengeProgress().tries, 10).ToString();
        }
        else if(GameController.Instance.IsTutorial)
        {
            stageNumber = GameController.Instance.tutorialData.sectionNumber.ToString();
            tries = "tutorial";
        }
        int percentage = Mathf.RoundToInt(GameController.Instance.PlayStats.progress * 100);

        WaitingBlocker.Instance.ShowWaitingBlocker();
        InternetChecker.Instance.IsConnected((bool connected) =>
        {
            WaitingBlocker.Instance.HideWaitingBlocker();
            if(connected)
            {
                SendShare(starCount, stageNumberShare, percentage);
                SendAnalytics(tries, stageNumber, percentage);
            }
            else
            {
                MenuSystem.ShowNoConnectionDialog();
                AnalyticsManager.LogEvent("NoInternetConnection");
            }
        });
    }

    /// <summary>
    /// A success caption takes the star count; a failure caption takes the progress percent. Both
    /// take the stage label. The shared body is the caption followed by a newline and a store link.
    /// </summary>
    static void SendShare(int starCount, string stageNumberShare, int percentage)
    {
        // Preparing caption
        string caption = string.Empty;
        if(GameController.Instance.state == GameState.FinishedSuccess)
        {
            caption = string.Format(LanguageManager.Instance.GetTextValue("Share.Caption.Success"),
                                            starCount, stageNumberShare);
        }
        else
        {
            caption = string.Format(LanguageManager.Instance.GetTextValue("Share.Caption.Failed"),
                                            percentage, stageNumberShare);
        }

        AndroidNativeShare(caption, caption + "\nhttps://play.google.com/store/apps/details?id=com.zalderex.giveitup2", null);
    }

    /// <summary>
    /// Builds an Android ACTION_SEND intent of type text/plain with the subject and text. It wraps
    /// the intent in a system chooser and starts it from Unity's current activity. This uses
    /// AndroidJavaObject, so it needs the Android player.
    /// </summary>
    public static void AndroidNativeShare(string subject, string text, string imageUrl = null)
    {
        AndroidJavaObject intentObject = new AndroidJavaObject("android.content.Intent");
        intentObject = intentObject.Call<AndroidJavaObject>("setAction", intentObject.GetStatic<string>("ACTION_SEND"));
        intentObject = intentObject.Call<AndroidJavaObject>("setType", "text/plain");
        intentObject = intentObject.Call<AndroidJavaObject>("putExtra", intentObject.GetStatic<string>("EXTRA_SUBJECT"), subject);
        intentObject = intentObject.Call<AndroidJavaObject>("putExtra", intentObject.GetStatic<string>("EXTRA_TEXT"), text);

        AndroidJavaClass unity = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        AndroidJavaObject currentActivity = unity.GetStatic<AndroidJavaObject>("currentActivity");

        AndroidJavaClass intentClass = new AndroidJavaClass("android.content.Intent");
        AndroidJavaObject chooserIntent = new AndroidJavaObject("android.content.Intent");
        chooserIntent = intentClass.CallStatic<AndroidJavaObject>("createChooser", intentObject, null);

        currentActivity.Call("startActivity", chooserIntent);
    }

    static void SendAnalytics(string tries, string stageNumber, int percentage)
    {
        Dictionary<string, string> gameParams = new Dictionary<string, string>();
        gameParams.Add("stage", stageNumber);
        gameParams.Add("tries", tries);
        gameParams.Add("percent", AnalyticsManager.RoundDown(percentage, 10).ToString());
        AnalyticsManager.LogEvent("SharePressed", gameParams);
    }

    /// <summary>
    /// Normal stages open a per-stage board using a zero-based stage index; daily challenges open a
    /// board per difficulty. For tutorials nothing opens, even when online.
    /// </summary>
    public void ButtonLeaderboardPressed()
    {
        WaitingBlocker.Instance.ShowWaitingBlocker();
        InternetChecker.Instance.IsConnected((bool connected) =>
        {
            WaitingBlocker.Instance.HideWaitingBlocker();
            if(connected)
            {
                if(GameController.Instance.IsNormalStage)
                {
                    int stageNumber = GameController.Instance.stageData.levelPackNumber *
                                      ConfigDatabase.Instance.stagesInPack +
                                      GameController.Instance.stageData.levelNumber;
                    ShowLeaderboardUiForStage(stageNumber);
                }
                else if(GameController.Instance.IsDailyChallenge)
                {
                    var difficulty = GameController.Instance.dailyChallengeData.difficulty;
                    ShowLeaderboardUiForDifficulty(difficulty);
                }
            }
            else
            {
                MenuSystem.ShowNoConnectionDialog();
                AnalyticsManager.LogEvent("NoInternetConnection");
            }
        });
    }

    void ShowLeaderboardUiForDifficulty(DailyChallengeDifficulty difficulty)
    {
        // Stays DailyEasy for any difficulty value not listed in the switch.
        Leaderboards window = Leaderboards.DailyEasy;

        switch(difficulty)
        {
            case DailyChallengeDifficulty.Easy:
                window = Leaderboards.DailyEasy;
                break;
            case DailyChallengeDifficulty.Medium:
                window = Leaderboards.DailyMedium;
                break;
            case DailyChallengeDifficulty.Hard:
                window = Leaderboards.DailyHard;
                break;
        }

        PluginManager.Instance.GamePlatform.ShowLeaderboard(window.ToString(), LeaderboardData.TimeScope.Today);
    }

    /// <summary>
    /// Selects the board by enum arithmetic, Stage01 plus the zero-based index. This relies on the
    /// per-stage members having consecutive values starting at Stage01. Index 0 gives Stage01.
    /// </summary>
    void ShowLeaderboardUiForStage(int stageNumber)
    {
        Leaderboards window = Leaderboards.Stage01;

        try
        {
            window = window + stageNumber;
            // An index with no matching member throws. The catch below logs it, as it does any
            // exception from ShowLeaderboard, so the player sees nothing.
            if(!System.Enum.IsDefined(typeof(Leaderboards), window))
            {
                throw new System.ArgumentOutOfRangeException("stageNumber");
            }

            PluginManager.Instance.GamePlatform.ShowLeaderboard(window.ToString(), LeaderboardData.TimeScope.Today);
        }
        catch(System.Exception)
        {
            Logger.LogError("No leaderboard for stage " + stageNumber);
        }
    }

    /// <summary>
    /// Opens the same rate dialog OnOpened can show, but only when online, and logs the press.
    /// </summary>
    public void ButtonRatePressed()
    {
        WaitingBlocker.Instance.ShowWaitingBlocker();
        InternetChecker.Instance.IsConnected((bool connected) =>
        {
            WaitingBlocker.Instance.HideWaitingBlocker();
            if(connected)
            {
                MenuSystem.ShowRateItDialog();
                AnalyticsManager.LogEvent("RatePressed");
            }
            else
            {
                MenuSystem.ShowNoConnectionDialog();
                AnalyticsManager.LogEvent("NoInternetConnection");
            }
        });
    }
}
