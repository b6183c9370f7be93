/*
 * Assembles the menu scene panel by panel and checks how the main menu, level select, daily
 * challenge, store and popups react to presses, taps and the back key. Each test calls StartMenu,
 * which registers BuildMenu as scene 1's builder, loads it and waits until the main menu is the
 * open panel of the GUI layer. By then the fields hold the built panels. Panels start on inactive
 * objects and are linked to each other by hand, so pressing a button on one panel can open another
 * through the shared MenuSystem layers. Tests that leave the menu use LoadedGame to wait for scene
 * 3 and read the data the loader carried.
 */
using System;
using System.Collections;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// The menu scene as MenuController joins it: main menu, level select, daily challenge, popups, store, back key.
/// </summary>
public class MenuTests : TestBase
{
    /// <summary>
    /// Set by BuildMenu when scene 1 loads, so they are null until StartMenu has run.
    /// </summary>
    MenuSystem ms;
    MainMenuGui main;
    LevelSelectGui levels;
    DifficutlySelectGui difficulty;
    StoreGui store;
    PackLockedPopup packLocked;
    PackUnlockedPopup packUnlocked;
    NotEnoughCoinsPopup notEnough;

    static T Panel<T>() where T : MenuPanel
    {
        // The object starts inactive, so the panel's Awake waits until it is first opened.
        var go = new GameObject(typeof(T).Name);
        go.SetActive(false);
        return go.AddComponent<T>();
    }

    /// <summary>
    /// Unlike Panel, the child stays active under its parent.
    /// </summary>
    static T Child<T>(Component parent) where T : Component
    {
        var go = new GameObject(typeof(T).Name);
        go.transform.SetParent(parent.transform);
        return go.AddComponent<T>();
    }

    /// <summary>Builds the menu scene (1) the way the scene file holds it; the game scene (3) is left empty.</summary>
    void BuildMenu()
    {
        // The EventSystem lets SimulatedPointer taps reach buttons as pointer events.
        new GameObject("EventSystem").AddComponent<EventSystem>();
        var databases = new GameObject("Databases");
        databases.AddComponent<ConfigDatabase>();
        databases.AddComponent<Database>();
        new GameObject("SaveManager").AddComponent<SaveManager>();
        new GameObject("InputController").AddComponent<InputController>();
        var fly = new GameObject("FlyUp").AddComponent<FlyUp>();
        // flyUpFromCanvas and flyUpImages are private instance fields and can only be set through
        // reflection.
        var flyFields = BindingFlags.NonPublic | BindingFlags.Instance;
        typeof(FlyUp).GetField("flyUpFromCanvas", flyFields).SetValue(fly, true);
        ((GameObject)typeof(FlyUp).GetField("flyUpImages", flyFields).GetValue(fly)).AddComponent<Image>();
        // Both layers are children of the menu system; guiLayer holds screens and popupLayer holds
        // popups.
        ms = new GameObject("MenuSystem").AddComponent<MenuSystem>();
        ms.guiLayer = Child<PanelManager>(ms);
        ms.popupLayer = Child<PanelManager>(ms);
        var popup = ms.messagePopup = Panel<MessagePopup>();
        // Three buttons with three positions; the tests use buttons 0 and 1, and the exit dialog
        // hides button 2.
        popup.buttons = new[] { Child<PopupButton>(popup), Child<PopupButton>(popup), Child<PopupButton>(popup) };
        popup.buttonsPositions = new float[3];

        // The popups are created before the panels that hold references to them.
        packUnlocked = Panel<PackUnlockedPopup>();
        packLocked = Panel<PackLockedPopup>();
        packLocked.packUnlockedPopup = packUnlocked;
        levels = Panel<LevelSelectGui>();
        levels.packLockedPopup = packLocked;
        // Every level button cloned from the prefab carries a Text, which shows its stars or "-".
        levels.levelButtonPrefab.gameObject.AddComponent<Text>();
        difficulty = Panel<DifficutlySelectGui>();
        store = Panel<StoreGui>();
        store.packUnlockedPopup = packUnlocked;
        // One store item per Products value, each named after its product and enabled on all
        // platforms.
        store.storeItems = Enum.GetValues(typeof(Products)).Cast<Products>().Select(p =>
        {
            var item = Runner.CreatePrefab(p.ToString(), typeof(StoreItem)).GetComponent<StoreItem>();
            item.productToBuy = p;
            item.enabledPlatformTypes.Add(EnabledPlatformTypes.ALL);
            return item;
        }).ToArray();
        notEnough = Panel<NotEnoughCoinsPopup>();
        notEnough.storeGui = store;
        notEnough.difficultySelectGui = difficulty;

        // The main menu links to level select and difficulty select; the store is opened by tests
        // through ButtonOpenScreen.
        main = Panel<MainMenuGui>();
        main.levelSelectPanel = levels;
        main.difficultySelectGui = difficulty;
        main.cloudSaveIndicator = Child<CloudSaveIndicator>(main);
        Child<Subbuttons>(main);
        main.backButton = Child<BackButtonController>(main);
        // The back button's click is wired to the exit dialog, which is what the back-key test
        // expects to see.
        main.backButton.GetComponent<Button>().onClick.AddListener(main.ButtonExitPressed);

        // The controller before the audio object: its Start runs first.
        var controller = new GameObject("MenuController").AddComponent<MenuController>();
        controller.menuSystem = ms;
        controller.mainMenuGui = main;
        // Added last, after the controller, as the comment above requires.
        AudioTests.AddAudio();
    }

    void StartMenu(bool tutorialDone = true)
    {
        // Only scene 1 gets a builder here; scene 3, the game, loads empty.
        SceneManager.RegisterScene(1, BuildMenu);
        SceneLoader.LoadLevel(Scene.Main);
        // One frame lets the scene start before the tutorial flag is written.
        Runner.Tick();
        // With the flag left unset, Play leads to the tutorial.
        if (tutorialDone) SaveManager.Instance.RegisterTutorialCompleted();
        Runner.Run(0.5f);
        Assert.Same(main, ms.guiLayer.CurrentlyOpen);
    }

    static Hashtable LoadedGame()
    {
        // The wait for scene 3 is three seconds, and no exceptions may have been caught on the
        // way.
        Assert.True(Runner.RunUntil(() => SceneManager.GetActiveScene().buildIndex == 3, 3f));
        Assert.Empty(Runner.Exceptions);
        return SceneLoader.Data;
    }

    [Fact]
    public void MenuSceneStartPlaysMenuMusicPausedWhileMoreGamesShows()
    {
        // Clears the recorded streams, so the search below finds only streams started by this
        // menu.
        AndroidNativeAudioPlayer.Reset();
        StartMenu(tutorialDone: false);
        // Exactly one stream with this id may exist.
        var music = Assert.Single(AndroidNativeAudioPlayer.Streams, s => s.id == "Menu001_01.ogg");
        Assert.Equal(AndroidNativeAudioPlayer.StreamState.Playing, music.state);
        // Showing the more-games panel pauses the music, and hiding it resumes the same stream.
        ZalderexMoreGames.MoreGamesPanelController.Instance.Show();
        Assert.Equal(AndroidNativeAudioPlayer.StreamState.Paused, music.state);
        ZalderexMoreGames.MoreGamesPanelController.Instance.Hide();
        Assert.Equal(AndroidNativeAudioPlayer.StreamState.Playing, music.state);
    }

    [Fact]
    public void PlayBeforeTheTutorialIsDoneCoversAndLoadsTheCurrentTutorialSection()
    {
        StartMenu(tutorialDone: false);
        // Before the tutorial is done, Play covers the screen and loads the tutorial, not level
        // select.
        main.ButtonPlayPressed();
        Assert.True(ScreenTransition.Instance.cover.activeSelf);
        var tutorial = (TutorialData)LoadedGame()["tutorialData"];
        Assert.Equal("tutorial1", tutorial.levelResource);
        Assert.Equal(1, tutorial.sectionNumber);
    }

    [Fact]
    public void PlayOpensLevelSelectAndAnUnlockedStageLoadsWithItsStageData()
    {
        StartMenu();
        main.ButtonPlayPressed();
        Assert.Same(levels, ms.guiLayer.CurrentlyOpen);
        // Buttons made from the level button prefab carry "Clone" in their names, which picks them
        // out from the panel's other buttons.
        var buttons = levels.GetComponentsInChildren<Button>().Where(b => b.name.Contains("Clone")).ToArray();
        Assert.Equal("0/3", buttons[0].GetComponentInChildren<Text>().text);
        Assert.Equal("-", buttons[1].GetComponentInChildren<Text>().text);
        SimulatedPointer.Tap(buttons[0].gameObject);
        var stage = (StageData)LoadedGame()["stageData"];
        // The first button is pack 0, level 0, which loads "Stage01".
        Assert.Equal(("Stage01", 0, 0), (stage.levelResource, stage.levelPackNumber, stage.levelNumber));
    }

    [Fact]
    public void DailyChallengeAsksTheDifficultyOnceAndLoadsTodaysDataViaTheLoadingScene()
    {
        StartMenu();
        Assert.Equal("0%", main.dailyPercentText.text);
        // The countdown reads as two-digit hours, minutes and seconds.
        Assert.Matches(@"^\d\d:\d\d:\d\d$", main.dailyCountdownText.text);
        main.ButtonDailyChallengePressed();
        Assert.Same(difficulty, ms.guiLayer.CurrentlyOpen);
        Assert.Equal("+30", difficulty.hardCoins.text);
        var scenes = new System.Collections.Generic.List<int>();
        // Records each loaded scene's build index, so the path through the loading scene can be
        // checked.
        SceneManager.sceneLoaded += (scene, mode) => scenes.Add(scene.buildIndex);
        difficulty.ButtonHardSelected();
        var daily = (DailyChallengeData)LoadedGame()[SceneLoader.DailyChallengeData];
        // The loading scene, 2, loads before the game, 3.
        Assert.Equal(new[] { 2, 3 }, scenes);
        // The seed is today's date written as yyyyMMdd and read as an integer.
        Assert.Equal((int.Parse(DateTime.Today.ToString("yyyyMMdd")), DailyChallengeDifficulty.Hard), (daily.seed, daily.difficulty));

        // Back in the menu the same day the chosen difficulty starts at once; a launch on a later day asks again.
        SceneLoader.LoadLevel(Scene.Main);
        Runner.Run(0.6f);
        // The cover is gone again 0.6 seconds after returning to the menu.
        Assert.False(ScreenTransition.Instance.cover.activeSelf);
        main.ButtonDailyChallengePressed();
        Assert.Equal(DailyChallengeDifficulty.Hard, ((DailyChallengeData)LoadedGame()[SceneLoader.DailyChallengeData]).difficulty);
        // Records the last launch as one day back, so the next menu load counts as a launch on a
        // later day.
        SaveManager.Instance.RegisterGameLaunch(DateTime.Now.AddDays(-1).ToBinary());
        SceneLoader.LoadLevel(Scene.Main);
        Runner.Run(0.5f);
        main.ButtonDailyChallengePressed();
        Assert.Same(difficulty, ms.guiLayer.CurrentlyOpen);
    }

    [Fact]
    public void DailySetupLoadsTheGameWithItsOwnData()
    {
        // Each slider's change calls SliderValueChanged, so the setup panel recomputes its values.
        var setup = new GameObject("Setup").AddComponent<DailyChallengeSetupGui>();
        foreach (var slider in new[] { setup.easySlider, setup.mediumSlider, setup.hardSlider })
            slider.onValueChanged.AddListener(v => setup.SliderValueChanged());
        // One frame lets the setup panel start before the seed is typed.
        Runner.Tick();
        setup.seedInputField.text = "42";
        setup.ButtonGo();
        var daily = (DailyChallengeData)LoadedGame()[SceneLoader.DailyChallengeData];
        Assert.Equal((42, 1, 100, DailyChallengeDifficulty.Medium), (daily.seed, daily.tiles, daily.coins, daily.difficulty));
        // The hard share comes out at 1/3, compared to three decimal places.
        Assert.Equal(1f / 3, daily.hard, 3);
    }

    [Fact]
    public void ExitAsksYesOrNoAndOfflineServicesShowTheNoConnectionDialogWithoutTheBlocker()
    {
        StartMenu();
        var popup = ms.messagePopup;
        main.ButtonExitPressed();
        // The exit dialog shows the first two buttons and hides the third.
        Assert.Equal(new[] { true, true, false }, popup.buttons.Select(b => b.gameObject.activeSelf));
        // Button 1 closes the dialog without asking the application to quit; button 0 quits.
        SimulatedPointer.Tap(popup.buttons[1].gameObject);
        Assert.Null(ms.popupLayer.CurrentlyOpen);
        Assert.False(Application.quitRequested);
        main.ButtonExitPressed();
        SimulatedPointer.Tap(popup.buttons[0].gameObject);
        Assert.True(Application.quitRequested);

        // With no network, the offer wall and more-games buttons show the no-connection message
        // and never raise the waiting blocker.
        Application.internetReachability = NetworkReachability.NotReachable;
        main.ButtonOfferWall();
        Assert.False(WaitingBlocker.Instance.IsWaiting);
        Assert.Equal(SmartLocalization.LanguageManager.Instance.GetTextValue("Popup.NoConnection.Message"), popup.message.text);
        main.MoreGamesButton();
        Assert.False(WaitingBlocker.Instance.IsWaiting);
        Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
        main.MoreGamesButton();
        // Once the network is back, more-games opens the developer's store page instead of the
        // dialog.
        Assert.Equal("https://play.google.com/store/apps/developer?id=Sample+Studio", Application.lastOpenedURL);
        Assert.Empty(Runner.Exceptions);
    }

    [Fact]
    public void SignInAsksForAutoSyncAndTheFreeCoinVideoPaysOnlyWhenWatched()
    {
        StartMenu();
        // Signing in asks, after half a second, whether to turn on auto sync.
        main.ButtonGooglePlayPressed();
        Runner.Run(0.5f);
        Assert.Same(ms.messagePopup, ms.popupLayer.CurrentlyOpen);
        // Answering yes turns auto sync on, and the cloud indicator turns green.
        SimulatedPointer.Tap(ms.messagePopup.buttons[0].gameObject);
        Runner.Run(2f);
        Assert.Equal(CloudSaveAutoSync.On, SaveManager.Instance.AutoSync);
        Assert.Equal(Color.green, main.cloudSaveIndicator.image.color);
        // A second press, now signed in, opens the sub-buttons; the leaderboard button closes them
        // again.
        main.ButtonGooglePlayPressed();
        Assert.True(main.subbuttons.IsOpened);
        main.ButtonLeaderboardPressed();
        Assert.False(main.subbuttons.IsOpened);
        main.ButtonAchievementsPressed();
        Assert.StartsWith("Achievements", PluginManager.Instance.GamePlatform.ShownUI);
        main.ButtonLogoutPressed();
        Assert.False(PluginManager.Instance.GamePlatform.IsSignedIn());
        Assert.Equal(Color.red, main.cloudSaveIndicator.image.color);

        int coins = SaveManager.Instance.GetTotalCollectedCoins();
        // A video not watched to the end leaves the coin total unchanged.
        GoogleMobileAds.Api.RewardBasedVideoAd.Instance.userWatchesToEnd = false;
        main.ButtonOfferWall();
        Runner.Run(2f);
        Assert.Equal(coins, SaveManager.Instance.GetTotalCollectedCoins());
        GoogleMobileAds.Api.RewardBasedVideoAd.Instance.userWatchesToEnd = true;
        main.ButtonOfferWall();
        Runner.Run(2f);
        // A fully watched video adds 20 coins.
        Assert.Equal(coins + 20, SaveManager.Instance.GetTotalCollectedCoins());
        Assert.Empty(Runner.Exceptions);
    }

    [Fact]
    public void ALaunchWithAutoSyncTakesTheCloudCopyAnotherDeviceWroteSince()
    {
        // Signs in before the menu loads, so the sync at launch can reach the cloud save.
        PluginManager.Instance.GamePlatform.Login(result => { });
        StartMenu();
        SaveManager.Instance.AutoSync = CloudSaveAutoSync.On;
        // Syncing once writes the save file that is copied below.
        SaveManager.Instance.Syncronize(null);
        var local = Path.Combine(Application.persistentDataPath, "save.json");
        var cloud = Path.Combine(CloudSave.CloudFolder, "save.json");
        // The cloud copy is the local save with the coin count changed to 999. This depends on the
        // save text holding "coins": N, exactly as written here.
        File.WriteAllText(cloud, File.ReadAllText(local).Replace("\"coins\": " + SaveManager.Instance.GetTotalCollectedCoins() + ",", "\"coins\": 999,"));
        // The local file is two minutes old and the cloud file one minute old, so the cloud copy
        // is the newer one.
        File.SetLastWriteTimeUtc(local, DateTime.UtcNow.AddMinutes(-2));
        File.SetLastWriteTimeUtc(cloud, DateTime.UtcNow.AddMinutes(-1));
        SceneLoader.LoadLevel(Scene.Main);
        Runner.Run(0.5f);
        Assert.Equal(999, SaveManager.Instance.GetTotalCollectedCoins());
    }

    [Fact]
    public void OnIosWithoutAnICloudAccountYesToAutoSyncWarnsToEnableICloud()
    {
        // Sets the game platform to iPhone before the menu starts.
        Environment.SetEnvironmentVariable("GAME_PLATFORM", "IPhonePlayer");
        StartMenu();
        PluginManager.Instance.CloudSave.iCloudAccountAvailable = false;
        // Answers yes on the message popup open after start. Auto sync turns on, but without an
        // iCloud account the indicator stays red and a warning follows.
        SimulatedPointer.Tap(ms.messagePopup.buttons[0].gameObject);
        Runner.Run(1.5f);
        Assert.Equal(CloudSaveAutoSync.On, SaveManager.Instance.AutoSync);
        Assert.Equal(Color.red, main.cloudSaveIndicator.image.color);
        Assert.Equal(SmartLocalization.LanguageManager.Instance.GetTextValue("Popup.EnableiCloud.Message"), ms.messagePopup.message.text);
        Assert.Empty(Runner.Exceptions);
    }

    /// <summary>
    /// Reads the items now under the store, so items removed after a purchase are no longer
    /// counted.
    /// </summary>
    StoreItem[] StoreItems() => store.GetComponentsInChildren<StoreItem>();

    [Fact]
    public void StoreSellsOnlyUnownedItemsAndGrantsOnlyPaidPurchases()
    {
        StartMenu();
        main.ButtonOpenScreen(store);
        Runner.Run(1.5f);
        // All eight products are listed, and each shows a price.
        Assert.Equal(8, StoreItems().Length);
        Assert.All(StoreItems(), item => Assert.NotEqual("", item.priceText.text));

        // Until payments are accepted, a purchase fails and the pack stays locked.
        StoreItems().First(i => i.productToBuy == Products.UnlockPack2).ButtonBuyPressed();
        Assert.StartsWith(SmartLocalization.LanguageManager.Instance.GetTextValue("Popup.Purchase.Failed"), ms.messagePopup.message.text);
        Assert.False(SaveManager.Instance.IsLevelPackUnlocked(1));
        SimulatedPointer.Tap(ms.messagePopup.buttons[0].gameObject);

        // From here purchases are paid; the pack purchase completes one frame later.
        PluginManager.Instance.Microtransactions.paymentAccepted = true;
        StoreItems().First(i => i.productToBuy == Products.UnlockPack2).ButtonBuyPressed();
        Runner.Tick();
        Assert.True(SaveManager.Instance.IsLevelPackUnlocked(1));
        Assert.Same(packUnlocked, ms.popupLayer.CurrentlyOpen);
        StoreItems().First(i => i.productToBuy == Products.SmallCoinPack).ButtonBuyPressed();
        Assert.Equal(100, SaveManager.Instance.GetTotalCollectedCoins());
        StoreItems().First(i => i.productToBuy == Products.PremiumPack).ButtonBuyPressed();
        Runner.Tick();
        // After the premium pack only the three coin packs remain, so owned items leave the store.
        Assert.Equal(new[] { Products.SmallCoinPack, Products.MediumCoinPack, Products.LargeCoinPack }, StoreItems().Select(i => i.productToBuy));
        Assert.True(SaveManager.Instance.IsFreeCheckpointsGranted() && SaveManager.Instance.IsRemoveAdsPurchased());
        Assert.Empty(Runner.Exceptions);
    }

    [Fact]
    public void CoinPackAndInfoPopupsShowWhatIsMissingAndLeadOn()
    {
        StartMenu();
        // The missing amount is passed in under DifferenceData and shows up in the message.
        ms.popupLayer.OpenPanel(notEnough, new Hashtable { { NotEnoughCoinsPopup.DifferenceData, 35 } });
        Assert.Contains("35", notEnough.messageText.text);
        notEnough.ButtonStorePressed();
        // The store button closes the popup and opens the store as a screen.
        Assert.Null(ms.popupLayer.CurrentlyOpen);
        Assert.Same(store, ms.guiLayer.CurrentlyOpen);
        store.ButtonBackToPreviousScreen();

        main.ButtonPlayPressed();
        // The tenth cloned button, index 9, is the first level of pack two, past the nine levels
        // of pack one.
        var packTwo = levels.GetComponentsInChildren<Button>().Where(b => b.name.Contains("Clone")).ElementAt(9);
        SimulatedPointer.Tap(packTwo.gameObject);
        Assert.Same(packLocked, ms.popupLayer.CurrentlyOpen);
        Assert.Equal("0/15", packLocked.starsText.text);
        PluginManager.Instance.Microtransactions.paymentAccepted = true;
        // Unlocking early with payment accepted swaps the locked popup for the unlocked one, and
        // the level's button now shows its stars.
        packLocked.ButtonUnlockEarly();
        Assert.Same(packUnlocked, ms.popupLayer.CurrentlyOpen);
        Assert.Equal("0/3", packTwo.GetComponentInChildren<Text>().text);

        // After 1.2 seconds the stars text reads 10 out of the 10 needed.
        ms.popupLayer.OpenPanel(packUnlocked, new Hashtable { { "neededStars", 10 }, { "levelPackName", "Pack" } });
        Runner.Run(1.2f);
        Assert.Equal("10/10", packUnlocked.starsText.text);

        // Built here rather than in BuildMenu, with two pages.
        var info = Panel<VoicemakerInfoPopup>();
        info.pages = new[] { Child<Text>(info), Child<Text>(info) };
        ms.popupLayer.OpenPanel(info);
        info.ButtonNextPage();
        info.ButtonNextPage();
        Assert.Equal("2/2", info.pageNumber.text);
        Assert.False(info.nextButton.gameObject.activeSelf || info.pages[0].gameObject.activeSelf);
        Assert.Empty(Runner.Exceptions);
    }

    [Fact]
    public void BackKeyPressesThePanelsBackButtonButNotWhileWaiting()
    {
        StartMenu(tutorialDone: false);
        // lastClickTime is private and static, so it carries over between tests; setting it to -1
        // before pressing clears that.
        typeof(BackButtonController).GetField("lastClickTime", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, -1f);
        // While the waiting blocker is shown, the back key does nothing.
        WaitingBlocker.Instance.ShowWaitingBlocker();
        PressBack();
        Assert.Null(ms.popupLayer.CurrentlyOpen);
        WaitingBlocker.Instance.HideWaitingBlocker();
        // Once the blocker is hidden, back presses the main menu's back button, which opens the
        // exit dialog.
        PressBack();
        Assert.Same(ms.messagePopup, ms.popupLayer.CurrentlyOpen);
        Assert.Equal(SmartLocalization.LanguageManager.Instance.GetTextValue("Popup.ExitGame.Message"), ms.messagePopup.message.text);
        Assert.Empty(Runner.Exceptions);
    }

    static void PressBack()
    {
        // The key is held for one frame, and the 0.5 seconds after release let the resulting panel
        // open.
        Input.PressKey(KeyCode.Escape);
        Runner.Tick();
        Input.ReleaseKey(KeyCode.Escape);
        Runner.Run(0.5f);
    }

    [Fact]
    public void PanelsReplacedOrCoveredComeBackWithTheirOwnDataAndTheRateAnswerIsKept()
    {
        StartMenu();
        // Opening a screen hides the one it replaces.
        main.ButtonOpenScreen(levels);
        Assert.False(main.gameObject.activeSelf);
        Assert.Same(ms, levels.MenuSystem);
        levels.ButtonBackToPreviousScreen();
        Assert.Same(main, ms.guiLayer.CurrentlyOpen);
        Assert.True(main.gameObject.activeSelf && !levels.gameObject.activeSelf);

        // A one-button message whose button closes it; the rate dialog then opens over it.
        ms.ShowPopupMessage(MessagePopup.IconType.Info, "first", 1, new[] { Color.green }, new[] { "Ok" }, b => ms.popupLayer.CloseCurrent());
        ms.ShowRateItDialog();
        // Button 1 of the rate dialog suppresses later rate prompts, and the covered message comes
        // back with its own text.
        SimulatedPointer.Tap(ms.messagePopup.buttons[1].gameObject);
        Assert.True(SaveManager.Instance.IsRateItSuppressed());
        Assert.Equal("first", ms.messagePopup.message.text);
        ms.popupLayer.CloseCurrent();
        Assert.Null(ms.popupLayer.CurrentlyOpen);
        // A message with no buttons still shows its text, and opens no URL.
        ms.ShowPopupMessage(MessagePopup.IconType.Info, "notice", 0, new Color[0], new string[0], null);
        Assert.Equal("notice", ms.messagePopup.message.text);
        Assert.Null(Application.lastOpenedURL);
        Assert.Empty(Runner.Exceptions);
    }
}
