/*
 * Plays whole game scenes through the GameScene helpers: load a stage or a daily or tutorial run,
 * press Play, tap or finish through the debug panel, then act on the results, continue, pause,
 * slot machine and music screens. Outcomes are read from panel text, the open panel of the GUI or
 * popup layer, and SaveManager, whose coins, music and progress persist within a test across runs
 * started with NextRun. Runner.Run and GameScene.Until give coroutines, animations and scene loads
 * time to finish before each assert. Static events and plugin records are unsubscribed or cleared
 * once read.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using SmartLocalization;
using Xunit;

/// <summary>
/// Results, continue, pause, music select, daily run, tutorial and the debug panel.
/// </summary>
public class GameScreensTests : TestBase
{
    /// <summary>
    /// Expression-bodied properties read GameScene.Gui on every access, so after NextRun they
    /// return the new scene's panel managers.
    /// </summary>
    static PanelManager GuiLayer => GameScene.Gui.gameGuiPanelManager;
    static PanelManager PopupLayer => GameScene.Gui.popupPanelManager;

    /// <summary>Loads a stage and has the debug panel finish it with that many points.</summary>
    static void CompleteStage(int pack, int level, int points)
    {
        // Pack and level are zero-based indices. Level 2 of pack 0 loads "Stage03", as the asserts
        // below show.
        GameScene.LoadStage(pack, level);
        GameScene.Ingame.ButtonPlayGame();
        GameScene.DebugPanel.ButtonCompleteWithPointsPressed(points);
    }

    [Fact]
    public void ResultsLightTheStarsShowTheRunAndGoToTheNextStage()
    {
        // Logs in to the game platform first so the leaderboard button can show its UI.
        PluginManager.Instance.GamePlatform.Login(result => { });
        var stars = new List<int>();
        ResultsGui.onLightUpStarsEvent += stars.Add;
        // 34 points, the amount every stage-completion test here uses, lights all three stars.
        CompleteStage(0, 2, 34);
        Runner.Run(2f);
        ResultsGui.onLightUpStarsEvent -= stars.Add;

        var results = GameScene.Results;
        Assert.Equal(new[] { 0, 1, 2 }, stars);
        Assert.Equal("100%", results.percentProgress.percentageText.text);
        Assert.Equal("0", results.coinsText.text);
        Assert.True(results.nextButon.gameObject.activeSelf);
        results.ButtonLeaderboardPressed();
        // The shown UI names the leaderboard for this stage over the current day.
        Assert.Equal("Leaderboard Stage03 Today", PluginManager.Instance.GamePlatform.ShownUI);
        results.ButtonFacebookPressed();
        Assert.Single(AndroidSystem.StartedActivities);
        // The started activities are cleared after the check so later steps start from an empty
        // list.
        AndroidSystem.StartedActivities.Clear();
        results.ButtonNextLevel();
        var next = GameScene.NextRun();
        Assert.Equal("Stage04", next.stageData.levelResource);
        // The next stage after index 2 is "Stage04", whose levelNumber is 3.
        Assert.Equal(3, next.stageData.levelNumber);
    }

    [Fact]
    public void RateAfterStage8AndNextAfterAPacksLastStageNeedsTheNextPackOrComingSoon()
    {
        CompleteStage(0, 7, 30);
        // Completing stage index 7 opens a message popup.
        Assert.IsType<MessagePopup>(PopupLayer.CurrentlyOpen);

        CompleteStage(0, 8, 30);
        GameScene.Results.ButtonNextLevel();
        // Index 8 is the last stage of pack 0. Without pack 1 bought, Next opens the pack-locked
        // popup instead of starting a run.
        Assert.IsType<PackLockedPopup>(PopupLayer.CurrentlyOpen);
        GameScene.Results.ButtonSlotMachine();
        Assert.IsType<SlotmachineGui>(GuiLayer.CurrentlyOpen);

        // Prepare changes the save before the next stage loads, here buying pack 1.
        GameScene.Prepare(save => save.PurchaseLevelPack(1));
        CompleteStage(0, 8, 30);
        GameScene.Results.ButtonNextLevel();
        var next = GameScene.NextRun();
        Assert.Equal("Stage10", next.stageData.levelResource);
        // With the pack owned, Next moves on to "Stage10", the first stage of pack 1.
        Assert.Equal(1, next.stageData.levelPackNumber);

        CompleteStage(2, 8, 30);
        GameScene.Results.ButtonNextLevel();
        // After the last stage of pack 2, Next opens the coming-soon popup.
        Assert.IsType<ComingSoonPopup>(PopupLayer.CurrentlyOpen);
    }

    [Fact]
    public void ContinueFromTheCheckpointNeedsItsCoinsAndResumesWithItsStats()
    {
        var game = GameScene.LoadStage(0, 2);
        GameScene.Ingame.ButtonPlayGame();
        // Tapping only before 6 and 12 makes the ball fail at (24, 3), which opens the continue
        // popup.
        GameScene.TapBefore(6, 12);
        GameScene.PlayToTheEnd();
        Assert.Equal(new Position(24, 3), game.ballController.ball.GetPosition());
        var popup = GameScene.Gui.continuePopupGui;
        Assert.Same(popup, GuiLayer.CurrentlyOpen);

        popup.ButtonCheckpointPressed();
        // Continuing from the checkpoint costs coins. With 2 coins the not-enough-coins popup
        // opens and nothing is taken.
        Assert.IsType<NotEnoughCoinsPopup>(PopupLayer.CurrentlyOpen);
        Assert.Equal(2, SaveManager.Instance.GetTotalCollectedCoins());
        PopupLayer.CloseCurrent();
        SaveManager.Instance.AddCoinsOutsideOfStage(10);
        popup.ButtonCheckpointPressed();

        game = GameScene.NextRun();
        // Coins go from 2 to 12 and back to 2, so the checkpoint cost 10.
        Assert.Equal(2, SaveManager.Instance.GetTotalCollectedCoins());
        Assert.True(game.IsRestarted);
        Assert.NotNull(game.SavedCheckpointAfterRestart);
        // The restarted run resumes at the checkpoint (20, 3) with the 17 points it had there.
        Assert.Equal(new Position(20, 3), game.ballController.ball.GetPosition());
        Assert.Equal(17, game.PlayStats.NumberOfPointsCollected);
        Assert.False(GameScene.Ingame.musicButton.gameObject.activeSelf);
        GameScene.Ingame.ButtonPlayGame();
        GameScene.PlayToTheEnd();
        AdvertManager.Instance.LoadRewardVideo();
        Runner.Run(0.5f);
        // With a reward video loaded, the second continue is paid by the video instead of coins,
        // so coins stay at 2 and points at 17.
        GameScene.Gui.continuePopupGui.ButtonCheckpointRewardVideo();
        game = GameScene.NextRun();
        Assert.Equal(2, SaveManager.Instance.GetTotalCollectedCoins());
        Assert.Equal(17, game.PlayStats.NumberOfPointsCollected);
        GameScene.Ingame.ButtonPlayGame();
        GameScene.TapBefore(24, 30);
        GameScene.PlayToTheEnd();
        Assert.Equal(GameState.FinishedSuccess, game.state);
        Assert.Equal(34, SaveManager.Instance.GetLevelProgress(0, 2).pointsCollected);
        // Continues from a checkpoint do not add tries: the stage records one try with 34 points.
        Assert.Equal(1, SaveManager.Instance.GetLevelProgress(0, 2).tries);
        Assert.True(Runner.Exceptions.Count == 0, string.Join("\n", Runner.Exceptions));
    }

    [Fact]
    public void PauseThenMainMenuCoversTheScreenAndLoadsTheMenu()
    {
        var game = GameScene.LoadStage(0, 2);
        GameScene.Ingame.ButtonPausePressed();
        // Pausing stops game time entirely.
        Assert.Equal(0f, Time.timeScale);
        Assert.Equal(GameState.Paused, game.state);
        GameScene.Ingame.ButtonReturnToMainMenu();
        Assert.True(ScreenTransition.Instance.cover.activeSelf);
        // Returning to the menu shows the transition cover, waits for build index 1, and restores
        // timeScale to 1.
        GameScene.Until(() => SceneManager.GetActiveScene().buildIndex == 1);
        Assert.Equal(1f, Time.timeScale);
    }

    /// <summary>Rolls the slot machine from the results screen and waits for the roll to end.</summary>
    static SlotmachineGui RollFromTheResults()
    {
        GameScene.Results.ButtonSlotMachine();
        var slotmachine = (SlotmachineGui)GuiLayer.CurrentlyOpen;
        slotmachine.ButtonRollPressed();
        // Two seconds let the roll animation and its payout finish.
        Runner.Run(2f);
        return slotmachine;
    }

    [Fact]
    public void SlotmachineRollTakesItsPriceAndGivesASongOfTheMusicSelect()
    {
        // Clears the recorded audio streams so only this roll's sounds are counted.
        AndroidNativeAudioPlayer.Reset();
        GameScene.Prepare(save => save.AddCoinsOutsideOfStage(60));
        CompleteStage(0, 2, 34);
        var slotmachine = RollFromTheResults();

        // 60 coins before the stage, none collected in it, and a roll costing 50 leave 10.
        Assert.Equal(10, SaveManager.Instance.GetTotalCollectedCoins());
        var owned = SaveManager.Instance.GetOwnedMusicList();
        // The song owned from the start plus the one won.
        Assert.Equal(2, owned.Count);
        Assert.Contains(owned[1], new[] { MusicType.Ingame001, MusicType.Ingame011 });
        Assert.Equal(LanguageManager.Instance.GetTextValue("Music.Name." + owned[1]), slotmachine.musicNameText.text);
        // A roll plays exactly one rolling sound and one win sound.
        Assert.Single(AndroidNativeAudioPlayer.Streams, s => s.id == "Game_VendingMachine_Rolling");
        Assert.Single(AndroidNativeAudioPlayer.Streams, s => s.id == "Game_VendingMachine_Win");
    }

    [Fact]
    public void SlotmachineRollWithTooFewCoinsShowsTheMissingCoins()
    {
        GameScene.Prepare(save => save.AddCoinsOutsideOfStage(30));
        CompleteStage(0, 2, 34);
        RollFromTheResults();

        var popup = Assert.IsType<NotEnoughCoinsPopup>(PopupLayer.CurrentlyOpen);
        // 30 coins against a price of 50 leave 20 missing. No coins are taken and no song is
        // added.
        Assert.Equal("You need 20 more coins.", popup.messageText.text);
        Assert.Equal(30, SaveManager.Instance.GetTotalCollectedCoins());
        Assert.Single(SaveManager.Instance.GetOwnedMusicList());
    }

    [Fact]
    public void MusicSelectTakesOnlyOwnedMusicAndReopensTheGamePanel()
    {
        // 50 coins is exactly the roll price, so the roll succeeds and leaves nothing.
        GameScene.Prepare(save => save.AddCoinsOutsideOfStage(50));
        CompleteStage(0, 2, 34);
        RollFromTheResults().ButtonBackToPreviousScreen();
        MusicType won = SaveManager.Instance.GetOwnedMusicList()[1];
        GameScene.Results.ButtonRestartGame();
        var game = GameScene.NextRun();
        var camera = game.cameraController;
        MusicType? selected = null;
        game.onMusicSelected += music => selected = music;
        GameScene.Ingame.ButtonMusicSelectPressed();
        var musicSelect = (MusicSelectGui)GameScene.Gui.musicSelectGui;
        Assert.Same(musicSelect, GuiLayer.CurrentlyOpen);
        // The first opening of music select is recorded in the preferences.
        Assert.Equal(1, PlayerPrefs.GetInt("MusicSelectAlreadyOpened", 0));
        Runner.Run(2f);
        // The camera slides to the music select offset while the panel is open, compared to one
        // decimal place.
        Assert.Equal(camera.musicSelectOffsetX, camera.gameCamera.transform.position.x, 1);

        int index = musicSelect.musicList.IndexOf(won);
        // For an integer, 3 - index never equals index, so this always presses another entry,
        // which is refused without raising the event.
        musicSelect.ButtonMusicPressed(3 - index);
        Assert.Null(selected);
        musicSelect.ButtonMusicPressed(index);
        Assert.Equal(won, selected);
        Assert.Equal(won, SaveManager.Instance.GetSelectedMusic());
        Assert.Same(GameScene.Ingame, GuiLayer.CurrentlyOpen);
        // Choosing music closes the select, reopens the game panel and hides the hand pointer. The
        // camera then returns to x 0.
        Assert.False(GameScene.Ingame.musicHandPointer.activeSelf);
        Runner.Run(2f);
        Assert.Equal(0f, camera.gameCamera.transform.position.x, 1);
    }

    [Fact]
    public void DailyRunIsBuiltFromTheDataSavesItsRecordAndDoublesCoinsByVideo()
    {
        var data = new DailyChallengeData(7, 1f, 0f, 0f, 1, 100, DailyChallengeDifficulty.Easy);
        var game = GameScene.Load(SceneLoader.DailyChallengeData, data);
        var sections = DailyChallengeBuilder.Instance.generatedSections;
        // The daily run is assembled from ten generated sections.
        Assert.Equal(10, sections.Count);
        Assert.Equal(10, game.levelController.level.data.ListPickups(0, 5, PickupType.Coin).Count);
        GameScene.Ingame.ButtonPlayGame();
        // Once the ball reaches index 6, one more frame lets the section label update to the first
        // section.
        GameScene.Until(() => GameScene.BallIndex >= 6);
        Runner.Tick();
        Assert.Equal("1: Flat", GameScene.SectionText.text.text);
        GameScene.PlayToTheEnd();

        Assert.Equal(GameState.FinishedSuccess, game.state);
        Assert.Equal(10, SaveManager.Instance.GetTotalCollectedCoins());
        // Finishing saves 100 as the Easy record and starts a win streak of 1.
        Assert.Equal(100, SaveManager.Instance.GetDailyChallengeRecordForDifficutly(DailyChallengeDifficulty.Easy));
        Assert.Equal(1, SaveManager.Instance.GetDailyChallengeWinStreak());
        AdvertManager.Instance.LoadRewardVideo();
        Runner.Run(0.5f);
        GameScene.Results.ButtonDoubleCoins();
        Runner.Run(3f);
        // Watching the reward video doubles the 10 collected coins to 20.
        Assert.Equal(20, SaveManager.Instance.GetTotalCollectedCoins());
        Assert.True(game.PlayStats.dailyCoinsDoubled);
    }

    [Fact]
    public void TutorialShowsItsPopupAndMessageAndTheLastSectionCompletesIt()
    {
        var tutorial = new TutorialData { levelResource = "tutorial3", sectionNumber = 3 };
        var game = GameScene.Load("tutorialData", tutorial);
        // The tutorial's bpm of 140 is filled in from its level resource, not from the data passed
        // in.
        Assert.Equal(140, game.tutorialData.bpm);
        Assert.IsType<TutorialPopupGui>(PopupLayer.CurrentlyOpen);
        // Input stays disabled while the tutorial popup is open, and is enabled 0.5 s after it
        // closes.
        Assert.False(game.inputController.inputEnaled);
        Assert.Equal("Tutorial 3", GameScene.Ingame.stageInfo.stageNumberText.text);
        Assert.False(string.IsNullOrEmpty(GameScene.Ingame.tutorialMessage.message.text));
        PopupLayer.CloseCurrent();
        Runner.Run(0.5f);
        Assert.True(game.inputController.inputEnaled);
        GameScene.Ingame.ButtonPlayGame();
        GameScene.TapBefore(6, 12, 18);
        GameScene.PlayToTheEnd();
        Assert.Equal(GameState.FinishedSuccess, game.state);
        Assert.True(SaveManager.Instance.GetTutorialProgress(3).finished);
        // Finishing section 3 marks that section done but not the whole tutorial.
        Assert.False(SaveManager.Instance.IsTutorialCompleted());

        GameScene.Results.ButtonNextLevel();
        game = GameScene.NextRun();
        Assert.Equal(4, game.tutorialData.sectionNumber);
        PopupLayer.CloseCurrent();
        GameScene.Ingame.ButtonPlayGame();
        GameScene.Game.FinishGame();
        // Finishing section 4 completes the tutorial, and Next then loads the main menu scene.
        Assert.True(SaveManager.Instance.IsTutorialCompleted());
        GameScene.Results.ButtonNextLevel();
        GameScene.Until(() => SceneManager.GetActiveScene().buildIndex == 1);
    }

    [Fact]
    public void DebugPanelWorksOnlyInDebugMode()
    {
        GameScene.LoadStage(0, 2);
        // Without GAME_DEBUG the debug panel is inactive. The stage is reloaded after setting the
        // variable so the panel picks it up.
        Assert.False(GameScene.DebugPanel.gameObject.activeSelf);

        Environment.SetEnvironmentVariable("GAME_DEBUG", "1");
        var game = GameScene.LoadStage(0, 2);
        var debug = GameScene.DebugPanel;
        Assert.True(debug.gameObject.activeSelf);
        debug.ButtonInvinciblePressed();
        Assert.Equal("Invincible on", debug.invincibleButtonText.text);
        GameScene.Ingame.ButtonPlayGame();
        GameScene.Until(() => GameScene.BallIndex >= 8);
        // Invincible mode keeps the run in Playing past ball index 8.
        Assert.Equal(GameState.Playing, game.state);
        debug.ButtonAddCoinsPressed();
        Assert.Equal(101, SaveManager.Instance.GetTotalCollectedCoins());
        debug.ButtonCompletePressed();
        Assert.Equal(GameState.FinishedSuccess, game.state);
        GameScene.DebugOptions.ButtonSkipTutorial();
        Assert.True(SaveManager.Instance.IsTutorialCompleted());
        GameScene.DebugOptions.ButtonResetProgress();
        // Resetting progress returns the coin total to 0.
        Assert.Equal(0, SaveManager.Instance.GetTotalCollectedCoins());
    }

    [Fact]
    public void ResultsGui1AsTheScenesPanelShowsTheRunRestartsGoesOnAndDoublesDailyCoins()
    {
        var stars = new List<int>();
        ResultsGui1.onLightUpStarsEvent += stars.Add;
        // The third argument makes ResultsGui1 the scene's results panel.
        GameScene.LoadStage(0, 2, true);
        GameScene.Ingame.ButtonPlayGame();
        GameScene.DebugPanel.ButtonCompleteWithPointsPressed(34);
        Runner.Run(2f);
        ResultsGui1.onLightUpStarsEvent -= stars.Add;
        var results = (ResultsGui1)GameScene.Gui.resultsPanel;
        Assert.Same(results, GuiLayer.CurrentlyOpen);
        Assert.Equal(new[] { 0, 1, 2 }, stars);
        Assert.Equal("34/" + ConfigDatabase.Instance.pointsConfig.TotalPoints, results.progressBar.progressText.text);
        Assert.Equal("100%", results.percentProgress.percentageText.text);
        Assert.Equal("0", results.coinsText.text);

        results.ButtonRestartGame();
        // Restart replays the same stage, "Stage03".
        var game = GameScene.NextRun();
        Assert.Equal("Stage03", game.stageData.levelResource);
        GameScene.Ingame.ButtonPlayGame();
        GameScene.DebugPanel.ButtonCompleteWithPointsPressed(34);
        ((ResultsGui1)GameScene.Gui.resultsPanel).ButtonNextLevel();
        Assert.Equal("Stage04", GameScene.NextRun().stageData.levelResource);
        GameScene.Ingame.ButtonPlayGame();
        GameScene.Game.FinishGame();
        ((ResultsGui1)GameScene.Gui.resultsPanel).ButtonReturnToMainMenu();
        GameScene.Until(() => SceneManager.GetActiveScene().buildIndex == 1);

        var data = new DailyChallengeData(7, 1f, 0f, 0f, 1, 100, DailyChallengeDifficulty.Easy);
        GameScene.Load(SceneLoader.DailyChallengeData, data, true);
        GameScene.Ingame.ButtonPlayGame();
        GameScene.PlayToTheEnd();
        results = (ResultsGui1)GameScene.Gui.resultsPanel;
        // The double-coins button stays hidden until a reward video is loaded.
        Assert.False(results.doubleCoinButton.gameObject.activeSelf);
        AdvertManager.Instance.LoadRewardVideo();
        // A video that is not watched to the end must not double the coins and must log one
        // DoubleCoinFailed event.
        GoogleMobileAds.Api.RewardBasedVideoAd.Instance.userWatchesToEnd = false;
        Runner.Run(0.5f);
        // A round trip through the slot machine must leave the double-coins button usable.
        results.ButtonSlotMachine();
        results.slotmachineGui.ButtonBackToPreviousScreen();
        results.ButtonDoubleCoins();
        Runner.Run(3f);
        Assert.Equal(10, SaveManager.Instance.GetTotalCollectedCoins());
        Assert.Single(PluginManager.Instance.Analytics.Events, e => e.name == "DoubleCoinFailed");
        GoogleMobileAds.Api.RewardBasedVideoAd.Instance.userWatchesToEnd = true;
        results.ButtonDoubleCoins();
        Runner.Run(3f);
        // Watching the video to the end doubles 10 to 20 and updates the coin text.
        Assert.Equal(20, SaveManager.Instance.GetTotalCollectedCoins());
        Assert.Equal("20", results.coinsText.text);
        Assert.True(Runner.Exceptions.Count == 0, string.Join("\n", Runner.Exceptions));
    }
}
