/*
 * Drives the main menu panel. On opening, it refreshes the daily-challenge button and the platform
 * sub-buttons, preloads adverts, checks the all-characters achievement, asks about or runs
 * cloud-save sync, and shows the more-games panel in the current language. Button handlers lead to
 * level select, the daily challenge, the tutorial, platform achievements and leaderboards, logout
 * and a reward video. Most online actions show the waiting blocker, ask the internet checker, and
 * show a no-connection dialog when offline. While the more-games panel is up, the moreGamesActive
 * flag blocks the exit popup and the back button stops receiving input.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using SmartLocalization;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;


public class MainMenuGui : MenuPanel
{
    public DifficutlySelectGui difficultySelectGui;
    public GameObject mainMenuLogoPrefab;
    public Transform logoSpawner;

    public Text dailyPercentText;
    public Text dailyCountdownText;
    public CanvasGroup dailyChallangeButton;
    public Image dailyChallangeColor;
    public Subbuttons subbuttons;
    public GameObject achievementsButtonObject;
    public MenuPanel levelSelectPanel;
    public BackButtonController backButton;
    public Animator offerWallButtonAnimator;
    public CloudSaveIndicator cloudSaveIndicator;
    public RectTransform freeCoinButtonTransform;

    /// <summary>
    /// Logo instance created in Start from mainMenuLogoPrefab; it stays inactive until
    /// SpawnLogoAfter turns it on.
    /// </summary>
    private GameObject mainMenuLogo;

    /// <summary>
    /// Starts as an empty lambda so it can be invoked with no subscribers. Start adds
    /// OnVideoFinishedResultEvent, and ButtonOfferWall passes this delegate to ShowRewardVideo.
    /// </summary>
    private Action<AdvertManager.VideoFinishedResult> onVideoFinishedResultEvent = (AdvertManager.VideoFinishedResult a) => { };

    /// <summary>
    /// True from OnShowMoreGames until half a second after OnHideMoreGames; while it is true,
    /// ButtonExitPressed does nothing.
    /// </summary>
    private bool moreGamesActive = false;

    /// <summary>
    /// Set by OnApplicationQuit so OnDestroy leaves the more-games controller alone while the
    /// application is quitting.
    /// </summary>
    private bool applicationQuit = false;

    /*
     * Unity methods
     */

    void Start()
    {
        // The logo is parented to the spawner with unit scale and zero local position so it sits
        // exactly on the spawner, and it is kept hidden for 0.1 s.
        this.mainMenuLogo = GameObject.Instantiate(this.mainMenuLogoPrefab);
        this.mainMenuLogo.transform.SetParent(this.logoSpawner);
        this.mainMenuLogo.transform.localScale = Vector3.one;
        this.mainMenuLogo.transform.localPosition = Vector3.zero;
        this.mainMenuLogo.SetActive(false);

        StartCoroutine(SpawnLogoAfter(0.1f));
        // Delegates compare equal by target and method, so the new Action instances created in
        // OnDestroy remove these same handlers.
        ZalderexMoreGames.MoreGamesPanelController.Instance.onShow += new System.Action(this.OnShowMoreGames);
        ZalderexMoreGames.MoreGamesPanelController.Instance.onHide += new System.Action(this.OnHideMoreGames);
        this.onVideoFinishedResultEvent += new System.Action<AdvertManager.VideoFinishedResult>(this.OnVideoFinishedResultEvent);
    }

    void OnDestroy()
    {
        // Unsubscribes only when not quitting and the controller instance still exists.
        if (!applicationQuit && ZalderexMoreGames.MoreGamesPanelController.Instance != null)
        {
            ZalderexMoreGames.MoreGamesPanelController.Instance.onShow -= new System.Action(this.OnShowMoreGames);
            ZalderexMoreGames.MoreGamesPanelController.Instance.onHide -= new System.Action(this.OnHideMoreGames);
        }
    }

    void OnApplicationQuit()
    {
        applicationQuit = true;
    }

    /*
     * Menu handling
     */

    public override void OnOpened(Hashtable data)
    {
        base.OnOpened(data);

        // Refreshes the daily percentage and countdown texts once per frame for as long as the
        // coroutine runs.
        StartCoroutine(CountDownCoroutine());

        SetupGooglePlayButton();
        SetupDailyChallengeButton();

        // Preloads a reward video and an interstitial so both can be shown later without a wait.
        AdvertManager.Instance.LoadRewardVideo(null);
        AdvertManager.Instance.LoadInterstitial();

        // The order matters: the achievement check runs first, then the auto-sync question (only
        // when undecided), then a sync, which runs only when AutoSync is On.
        this.CheckForCollectEmAllAchievement();
        this.CheckForUndecidedAutoSync();
        this.CloudSaveSyncronize();

        // Maps the loaded culture's language code to an index that the switch below turns into a
        // SystemLanguage. For example, "de" gives 3, which is German, and "pt-BR" gives 6, which
        // is Portuguese. A null or unlisted code gives -1, which falls back to the device's system
        // language.
        int languageIndex = SmartLocalization.LanguageManager.Instance.CurrentlyLoadedCulture.languageCode != null ? (SmartLocalization.LanguageManager.Instance.CurrentlyLoadedCulture.languageCode != "zh-CHT" ? (SmartLocalization.LanguageManager.Instance.CurrentlyLoadedCulture.languageCode != "zh-CHS" ? (SmartLocalization.LanguageManager.Instance.CurrentlyLoadedCulture.languageCode != "en" ? (SmartLocalization.LanguageManager.Instance.CurrentlyLoadedCulture.languageCode != "de" ? (SmartLocalization.LanguageManager.Instance.CurrentlyLoadedCulture.languageCode != "hu" ? (SmartLocalization.LanguageManager.Instance.CurrentlyLoadedCulture.languageCode != "ja" ? (SmartLocalization.LanguageManager.Instance.CurrentlyLoadedCulture.languageCode != "pt-BR" ? (SmartLocalization.LanguageManager.Instance.CurrentlyLoadedCulture.languageCode != "ru" ? -1 : 7) : 6) : 5) : 4) : 3) : 2) : 1) : 0) : -1;
        SystemLanguage language;
        switch (languageIndex)
        {
            case 0:
                language = SystemLanguage.ChineseTraditional;
                break;
            case 1:
                language = SystemLanguage.ChineseSimplified;
                break;
            case 2:
                language = SystemLanguage.English;
                break;
            case 3:
                language = SystemLanguage.German;
                break;
            case 4:
                language = SystemLanguage.Hungarian;
                break;
            case 5:
                language = SystemLanguage.Japanese;
                break;
            case 6:
                language = SystemLanguage.Portuguese;
                break;
            case 7:
                language = SystemLanguage.Russian;
                break;
            default:
                language = Application.systemLanguage;
                break;
        }

        ZalderexMoreGames.MoreGamesPanelController.Instance.SetLanguage(language);

        // Animation state names the more-games panel uses when it shows and hides.
        ZalderexMoreGames.MoreGamesPanelController.Instance.inAnimName = "Show0";
        ZalderexMoreGames.MoreGamesPanelController.Instance.outAnimName = "Hide0";

        // The panel is shown only after the tutorial is completed. OnWillClose hides it under the
        // same condition, so shows and hides stay paired.
        if (SaveManager.Instance.IsTutorialCompleted())
            ZalderexMoreGames.MoreGamesPanelController.Instance.Show();
    }

    public override void OnWillClose()
    {
        base.OnWillClose();

        if (SaveManager.Instance.IsTutorialCompleted())
            ZalderexMoreGames.MoreGamesPanelController.Instance.Hide();
    }

    void SetupGooglePlayButton()
    {
        // Looks the component up among the children, replacing whatever the inspector field held.
        // Reset clears the opened flag and disables the sub-buttons.
        this.subbuttons = GetComponentInChildren<Subbuttons>();
        this.subbuttons.Reset();
    }

    void SetupDailyChallengeButton()
    {
        // The button is usable once the tutorial is done, or always on the Amazon platform.
        // Otherwise it is made non-interactable at half alpha with the gray colour.
        // CloudSaveSyncronize calls this again after a sync.
        if (SaveManager.Instance.IsTutorialCompleted() || PlatformChecker.PlatformType == PlatformTypes.Amazon)
        {
            this.dailyChallangeButton.interactable = true;
            this.dailyChallangeButton.alpha = 1.0f;
            this.dailyChallangeColor.color = Database.Instance.GetColor(ColorType.ButtonBlue);
        }
        else
        {
            this.dailyChallangeButton.interactable = false;
            this.dailyChallangeButton.alpha = 0.5f;
            this.dailyChallangeColor.color = Database.Instance.GetColor(ColorType.ButtonGray);
        }
    }

    IEnumerator CountDownCoroutine()
    {
        while (true)
        {
            // For example, 45 is shown as "45%".
            int percentage = SaveManager.Instance.GetDailyChallengePercentage();
            this.dailyPercentText.text = percentage.ToString("0") + "%";
            dailyCountdownText.text = DailyEventController.Instance.GetNextDayFormattedCountown();
            yield return null;
        }
    }

    IEnumerator SpawnLogoAfter(float seconds)
    {
        yield return new WaitForSeconds(seconds);
        this.mainMenuLogo.SetActive(true);
    }

    public void ButtonEditorPressed()
    {
        SceneLoader.LoadLevel(Scene.LevelEditor);
    }

    public void ButtonExitPressed()
    {
        // While the more-games panel is open, an exit request is ignored.
        if (this.moreGamesActive)
        {
            return;
        }

        var message = LanguageManager.Instance.GetTextValue("Popup.ExitGame.Message");
        var yes = LanguageManager.Instance.GetTextValue("Popup.Generic.Yes");
        var no = LanguageManager.Instance.GetTextValue("Popup.Generic.No");
        // Button 0 (yes, green) quits the application, and button 1 (no, red) only closes the
        // popup.
        this.MenuSystem.ShowPopupMessage(MessagePopup.IconType.Question, message, 2, new Color[] { Color.green, Color.red }, new string[] { yes, no }, delegate (int button)
        {
            if (button == 0)
            {
                Application.Quit();
            }
            else if (button == 1)
            {
                this.MenuSystem.popupLayer.CloseCurrent();
            }
        });
    }

    public void ButtonDailyChallengePressed()
    {
        AnalyticsManager.LogEvent("DailyChallengePressed");

        DailyChallengeData data = DailyEventController.Instance.GetDailyChallengeDataForToday();

        // Unselected means today's difficulty is not chosen yet, so the selector opens
        // instead of the level.
        if (data.difficulty == DailyChallengeDifficulty.Unselected)
        {
            // Opens the difficulty selector panel on the gui layer. The daily challenge itself is
            // not started here.
            this.SelectDailyChallengeDifficulty();
        }
        else
        {
            this.BeginDailyChallenge(data);
        }
    }

    void SelectDailyChallengeDifficulty()
    {
        MenuSystem.guiLayer.OpenPanel(difficultySelectGui, null);
    }

    void BeginDailyChallenge(DailyChallengeData dailyChallengeData)
    {
        // Covers the screen first and loads the scene only after transitionTime, so the scene
        // switch happens behind the cover.
        ScreenTransition.Instance.Cover(ScreenTransition.TransitionDirection.LeftToRight);
        StartCoroutine(LoadLevelAfter(dailyChallengeData, ScreenTransition.Instance.transitionTime));
    }

    IEnumerator LoadLevelAfter(DailyChallengeData dailyChallengeData, float seconds)
    {
        yield return new WaitForSeconds(seconds);

        Hashtable data = new Hashtable();
        // The challenge data reaches the game scene through the Hashtable under the
        // SceneLoader.DailyChallengeData key.
        data[SceneLoader.DailyChallengeData] = dailyChallengeData;

        SceneLoader.LoadLevel(Scene.Game, true, data);
    }

    private void OnHideMoreGames()
    {
        // Fires the shared closed event right away, while the flag reset and the back button
        // listener wait for HideMoreGames.
        MenuPanel.OnClosedEvent();
        StartCoroutine(HideMoreGames());
        ButtonController.onClickEvent(false);
    }

    private IEnumerator HideMoreGames()
    {
        // The half-second delay keeps exit and back input blocked a little after the panel starts
        // hiding.
        yield return new WaitForSeconds(0.5f);
        this.moreGamesActive = false;
        InputController.Instance.AddInputListener(this.backButton);
    }

    private void OnShowMoreGames()
    {
        // Removing the back button listener keeps back input from reaching this menu while the
        // more-games panel is showing.
        InputController.Instance.RemoveInputListener(this.backButton);

        WaitingBlocker.Instance.HideWaitingBlocker();
        ButtonController.onClickEvent(false);
        this.moreGamesActive = true;
    }

    public void ButtonPlayPressed()
    {
        if (SaveManager.Instance.IsTutorialCompleted() || PlatformChecker.PlatformType == PlatformTypes.Amazon)
        {
            this.ButtonOpenScreen(this.levelSelectPanel);
        }
        else
        {
            ScreenTransition.Instance.Cover(ScreenTransition.TransitionDirection.LeftToRight);
            StartCoroutine(LoadTutorialAfter(ScreenTransition.Instance.transitionTime));
        }

        AnalyticsManager.LogEvent("PlayPressed");
    }

    public void MoreGamesButton()
    {
        WaitingBlocker.Instance.ShowWaitingBlocker();
        InternetChecker.Instance.IsConnected((bool connected) =>
        {
            WaitingBlocker.Instance.HideWaitingBlocker();
            if (connected)
            {
                if (PlatformChecker.ValidPlatform(PlatformTypes.Whitelist))
                {
                    // On whitelisted platforms, an external store page is opened instead of the
                    // panel. The show and hide handlers bracket the call, so the flags and the
                    // back listener are still reset afterwards.
                    this.OnShowMoreGames();
                    Application.OpenURL("https://play.google.com/store/apps/developer?id=Sample+Studio");
                    this.OnHideMoreGames();
                }
                else
                {
                    ZalderexMoreGames.MoreGamesPanelController.Instance.Show();
                }
                AnalyticsManager.LogEvent("MoreGamesPressed");
            }
            else
            {
                this.MenuSystem.ShowNoConnectionDialog();
                AnalyticsManager.LogEvent("NoInternetConnection");
            }
        });
    }

    public void ButtonGooglePlayPressed()
    {
        GooglePlayPressed();
    }

    void GooglePlayPressed()
    {
        Logger.Log("Google Play Button pressed");

        // When not signed in, this runs the connection check and login. When already signed in, it
        // toggles the sub-buttons instead.
        if (!PluginManager.Instance.GamePlatform.IsSignedIn())
        {
            WaitingBlocker.Instance.ShowWaitingBlocker();
            InternetChecker.Instance.IsConnected((bool connected) =>
            {
                if (connected)
                {
                    Logger.Log("Google Play Login");
                    PluginManager.Instance.GamePlatform.Login((GamePlatform.AsyncResult result) =>
                    {
                        Logger.Log("Google Play Result: " + result.success + " -> " + result.error);
                        WaitingBlocker.Instance.HideWaitingBlocker();

                        // Runs after every login attempt, whether or not it succeeded. If AutoSync
                        // is still Undecided it asks the question; otherwise it syncs.
                        if (SaveManager.Instance.AutoSync == CloudSaveAutoSync.Undecided)
                        {
                            this.CheckForUndecidedAutoSync();
                        }
                        else
                        {
                            this.CloudSaveSyncronize();
                        }
                    });
                }
                else
                {
                    WaitingBlocker.Instance.HideWaitingBlocker();
                    MenuSystem.ShowNoConnectionDialog();
                    AnalyticsManager.LogEvent("NoInternetConnection");
                }
            });
        }
        else
        {
            subbuttons.Toggle();
            // The offer-wall button is hidden while the sub-buttons are open and brought back when
            // they close.
            if (subbuttons.IsOpened)
                AnimationOfferWallHide();
            else
                AnimationOfferWallOpen();
            // Keeps UI selection on the achievements button after the toggle.
            EventSystem.current.SetSelectedGameObject(achievementsButtonObject);
        }
    }

    public void ButtonAchievementsPressed()
    {
        // Closes the sub-buttons before the platform UI opens; the leaderboard and logout handlers
        // below do the same.
        subbuttons.Close();
        EventSystem.current.SetSelectedGameObject(achievementsButtonObject);

        WaitingBlocker.Instance.ShowWaitingBlocker();
        InternetChecker.Instance.IsConnected((bool connected) =>
        {
            WaitingBlocker.Instance.HideWaitingBlocker();
            if (connected)
            {
                PluginManager.Instance.GamePlatform.ShowAllAchievements();
                AnalyticsManager.LogEvent("AchievementsPressed");
            }
            else
            {
                MenuSystem.ShowNoConnectionDialog();
                AnalyticsManager.LogEvent("NoInternetConnection");
            }
        });
    }

    public void ButtonLeaderboardPressed()
    {
        subbuttons.Close();
        EventSystem.current.SetSelectedGameObject(achievementsButtonObject);

        WaitingBlocker.Instance.ShowWaitingBlocker();
        InternetChecker.Instance.IsConnected((bool connected) =>
        {
            WaitingBlocker.Instance.HideWaitingBlocker();
            if (connected)
            {
                PluginManager.Instance.GamePlatform.ShowAllLeaderboards(LeaderboardData.TimeScope.AllTime);
                AnalyticsManager.LogEvent("LeaderboardsPressed");
            }
            else
            {
                MenuSystem.ShowNoConnectionDialog();
                AnalyticsManager.LogEvent("NoInternetConnection");
            }
        });
    }

    public void ButtonLogoutPressed()
    {
        subbuttons.Close();
        EventSystem.current.SetSelectedGameObject(achievementsButtonObject);

        PluginManager.Instance.GamePlatform.Logout();
        // Syncs again after logout. When AutoSync is not On, this only shows the error indicator.
        this.CloudSaveSyncronize();
    }

    public void ButtonOfferWall()
    {
        WaitingBlocker.Instance.ShowWaitingBlocker();
        InternetChecker.Instance.IsConnected((bool connected) =>
        {
            if (connected)
            {
                WaitingBlocker.Instance.HideWaitingBlocker();

                // If no video is ready, this only requests one, and the player has to press again
                // once it has loaded.
                if (AdvertManager.Instance.IsRewardVideoLoaded())
                {
                    AdvertManager.Instance.ShowRewardVideo(this.onVideoFinishedResultEvent);
                    AnalyticsManager.LogEvent("ShowFreeCoinVideoMainMenu");
                }
                else
                {
                    AdvertManager.Instance.LoadRewardVideo(null);
                }
            }
            else
            {
                MenuSystem.ShowNoConnectionDialog();
                AnalyticsManager.LogEvent("NoInternetConnection");
            }
        });
    }

    public void AnimationOfferWallOpen()
    {
        // The offer-wall button appears only while the sub-buttons are closed.
        if (!subbuttons.IsOpened)
            offerWallButtonAnimator.SetBool("Appear", true);
    }

    public void AnimationOfferWallHide()
    {
        offerWallButtonAnimator.SetBool("Appear", false);
    }

    IEnumerator LoadTutorialAfter(float seconds)
    {
        yield return new WaitForSeconds(seconds);
        // The section number comes from the configured first-to-last tutorial range and picks the
        // level resource. For example, section 2 gives "tutorial2".
        int sectionNumber = SaveManager.Instance.GetCurrentTutorialSection(ConfigDatabase.Instance.tutorialConfig.firstTutorial, ConfigDatabase.Instance.tutorialConfig.lastTutorial);

        TutorialData tutorialData = new TutorialData();
        tutorialData.levelResource = "tutorial" + sectionNumber;
        tutorialData.sectionNumber = sectionNumber;

        Hashtable levelData = new Hashtable();
        levelData.Add("tutorialData", tutorialData);

        SceneLoader.LoadLevel(Scene.Game, levelData);
    }

    private void CheckForCollectEmAllAchievement()
    {
        // Starts as true and turns false at the first unowned character. An empty character list
        // therefore unlocks the achievement.
        bool hasAllCharacters = true;

        foreach (var character in Database.Instance.GetAllCharacters())
        {
            if (!SaveManager.Instance.HasOwnedCharacter(character.id))
            {
                hasAllCharacters = false;
                break;
            }
        }

        if (hasAllCharacters)
        {
            Logger.Log("Achievement Unlocked: Collect 'em all!");
            PluginManager.Instance.GamePlatform.UnlockAchievent(Achievements.CollectEmAll.ToString(), null);
            AnalyticsManager.CheckedLogEvent("Achievement_CollectEmAll");
        }
    }

    private void CheckForUndecidedAutoSync()
    {
        // Asks only while AutoSync is Undecided, and only on iOS or when signed in to the game
        // platform. The answer is stored, so the question is not repeated once it has been
        // decided.
        if (SaveManager.Instance.AutoSync == CloudSaveAutoSync.Undecided && (PlatformChecker.PlatformType == PlatformTypes.IOS || PluginManager.Instance.GamePlatform.IsSignedIn()))
        {
            var message = LanguageManager.Instance.GetTextValue("Popup.UseAutoSync.Message");
            var yes = LanguageManager.Instance.GetTextValue("Popup.Generic.Yes");
            var no = LanguageManager.Instance.GetTextValue("Popup.Generic.No");
            this.MenuSystem.ShowPopupMessage(MessagePopup.IconType.Question, message, 2, new Color[] { Color.green, Color.red }, new string[] { yes, no }, delegate (int index)
            {
                MenuController.Instance.MenuSystem.popupLayer.CloseCurrent();

                if (index == 0)
                {
                    SaveManager.Instance.AutoSync = CloudSaveAutoSync.On;
                    // After a yes, the first sync runs with the waiting blocker, and the iCloud
                    // support check follows 1.2 s later.
                    this.CloudSaveSyncronize(true);
                    StartCoroutine(CheckForSupportedCloudSave());
                }
                else
                {
                    SaveManager.Instance.AutoSync = CloudSaveAutoSync.Off;
                }
            });
        }
    }

    private void CloudSaveSyncronize(bool blocker = false)
    {
        // Syncs only when AutoSync is On; any other setting just shows the error indicator.
        if (SaveManager.Instance.AutoSync == CloudSaveAutoSync.On)
        {
            cloudSaveIndicator.IndicateProgress();

            if (blocker)
                WaitingBlocker.Instance.ShowWaitingBlocker();

            SaveManager.Instance.Syncronize((bool success) =>
            {
                // The callback can arrive after this panel is gone. Unity's null check on the
                // destroyed indicator ends it early.
                if (cloudSaveIndicator == null)
                    return;

                if (success)
                    cloudSaveIndicator.IndicateSuccess();
                else
                    cloudSaveIndicator.IndicateError();

                if (blocker)
                    WaitingBlocker.Instance.HideWaitingBlocker();

                // Reapplies the daily-challenge button state after the sync, since that state
                // depends on saved tutorial progress.
                if (dailyChallangeButton != null)
                    SetupDailyChallengeButton();
            });
        }
        else
        {
            cloudSaveIndicator.IndicateError();
        }
    }

    private IEnumerator CheckForSupportedCloudSave()
    {
        yield return new WaitForSeconds(1.2f);
        Logger.Log("CheckForSupportedCloudSave");
        // The notice about enabling iCloud appears only on iOS when cloud save is reported as
        // unsupported.
        if (PlatformChecker.PlatformType == PlatformTypes.IOS && !PluginManager.Instance.CloudSave.IsCloudSaveSupported())
        {
            var message = LanguageManager.Instance.GetTextValue("Popup.EnableiCloud.Message");
            var ok = LanguageManager.Instance.GetTextValue("Popup.Generic.Ok");
            this.MenuSystem.ShowPopupMessage(MessagePopup.IconType.Info, message, 1, new Color[] { Color.green }, new string[] { ok }, delegate (int index)
            {
                MenuController.Instance.MenuSystem.popupLayer.CloseCurrent();

            });
        }
    }

    private void OnVideoFinishedResultEvent(AdvertManager.VideoFinishedResult res)
    {
        // Requests the next reward video whatever the result, so the offer wall has one ready
        // again.
        AdvertManager.Instance.LoadRewardVideo(null);

        if (res == AdvertManager.VideoFinishedResult.Completed)
        {
            // A completed video grants 20 coins and spawns 10 coin fly-ups. Each one starts at the
            // free-coin button, offset by a random integer from -200 to 199 on each axis.
            SaveManager.Instance.AddCoinsOutsideOfStage(20);
            for (int i = 0; i < 10; i++)
                FlyUp.Instance.UseFlyUpObject(FlyUp.Instance.coinSprite, (Vector2)freeCoinButtonTransform.position + new Vector2(UnityEngine.Random.Range(-200, 200), UnityEngine.Random.Range(-200, 200)), FlyUpTypes.coin);
            AnalyticsManager.LogEvent("FreeCoinVideoSuccessShop");
        }
        else
        {
            AnalyticsManager.LogEvent("FreeCoinVideoFailedShop");
        }

        WaitingBlocker.Instance.HideWaitingBlocker();
    }
}
