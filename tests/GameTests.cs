using System;
using System.Collections;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// The game scene (build index 3) as its scene file holds it, and the ways tests drive a run.
/// </summary>
public static class GameScene
{
    public static GameController Game => GameController.Instance;
    public static GameGuiController Gui => GameGuiController.Instance;
    public static IngameGui Ingame => (IngameGui)Gui.ingamePanel;
    public static ResultsGui Results => (ResultsGui)Gui.resultsPanel;
    public static DebugIngameGui DebugPanel;
    public static DebugSectionText SectionText;
    public static DebugOptionsGui DebugOptions;

    public static GameController Load(string key, object value)
    {
        SceneManager.RegisterScene(1, () => new GameObject("MainMenu"));
        SceneManager.RegisterScene(2, () => new GameObject("Loading"));
        SceneManager.RegisterScene(3, Build);
        SceneLoader.LoadLevel(3, new Hashtable { { key, value } });
        return NextRun();
    }

    /// <summary>Changes the save before the scene loads.</summary>
    public static void Prepare(Action<SaveManager> change)
    {
        var setup = new GameObject("Setup");
        setup.AddComponent<ConfigDatabase>();
        setup.AddComponent<Database>();
        var saveManager = setup.AddComponent<SaveManager>();
        saveManager.Init(new SaveDatabase(), ConfigDatabase.Instance);
        change(saveManager);
    }

    /// <summary>Waits for the ball of the next loaded run.</summary>
    public static GameController NextRun()
    {
        var previous = Game;
        Until(() => Game != previous && Game != null && Game.state == GameState.BallAppeared);
        return Game;
    }

    public static GameController LoadStage(int pack, int level)
    {
        return Load("stageData", new StageData("Stage" + (pack * 9 + level + 1).ToString("00"), pack, level));
    }

    public static void Until(Func<bool> condition, float seconds = 60f)
    {
        Assert.True(Runner.RunUntil(condition, seconds), "timed out; " + string.Join("\n", Runner.Exceptions));
    }

    /// <summary>A left click: pressed for one frame, released the next.</summary>
    public static void Tap()
    {
        Input.SetMouseButton(0, true);
        Runner.Tick();
        Input.SetMouseButton(0, false);
        Runner.Tick();
    }

    public static int BallIndex => Game.ballController.ball.GetPosition().index;

    /// <summary>Taps during the beat before each of these columns.</summary>
    public static void TapBefore(params int[] columns)
    {
        foreach (int column in columns)
        {
            Until(() => BallIndex >= column - 1);
            Tap();
        }
    }

    public static void PlayToTheEnd()
    {
        Until(() => Game.state != GameState.Playing);
    }

    /// <summary>Stage03's steps, each needing a jump.</summary>
    public static readonly int[] Stage03Steps = { 6, 12, 24, 30 };

    static void Build()
    {
        var databases = new GameObject("Databases");
        databases.AddComponent<ConfigDatabase>();
        databases.AddComponent<Database>();
        new GameObject("SaveManager").AddComponent<SaveManager>();
        var audio = new GameObject("Audio");
        audio.SetActive(false);
        var events = audio.AddComponent<AudioEvents>();
        events.player = audio.AddComponent<NativeSourceManager>();
        events.characterSoundsManager = audio.AddComponent<CharacterSoundsManager>();
        events.audioDatabasePrefab = Prefab<AudioDatabase>();
        audio.SetActive(true);
        var canvas = new GameObject("Canvas").AddComponent<Canvas>();
        var gui = Make<PanelManager>("GuiLayer", canvas.transform);
        var popups = Make<PanelManager>("PopupLayer", canvas.transform);
        var menuSystem = Make<MenuSystem>("MenuSystem", null);
        menuSystem.guiLayer = gui;
        menuSystem.popupLayer = popups;

        var game = Make<GameController>("Game", null);
        game.gameObject.AddComponent<BeatController>();
        Wire(game);
        game.levelController.levelPrefab = Prefab<Level>();
        game.levelController.levelPrefab.tilePrefab = Prefab<Tile>();
        game.ballController.ballPrefab = Prefab<Ball>();
        game.startMachineController.machinePrefab = Prefab<StartMachine>();
        game.startMachineController.machinePrefab.dropAnimationTime = 1f;

        var ggc = Make<GameGuiController>("GameGui", canvas.transform);
        ggc.gameGuiPanelManager = gui;
        ggc.popupPanelManager = popups;
        var coinPopup = Wire(Make<NotEnoughCoinsPopup>("NotEnoughCoins", popups.transform, false));
        var ingame = Make<IngameGui>("Ingame", gui.transform);
        ingame.gameObject.AddComponent<Animator>();
        Nest(ingame.shield, "ShieldCounter");
        for (int i = 0; i < 3; i++)
        {
            var pack = Make<ShieldToggleGraphics>("Shields" + i, ingame.transform);
            pack.shieldValue = 2 * i + 1;
            pack.coinValue = 10 * (i + 1);
            pack.coinPopup = coinPopup;
            Nest(pack.coinsText, "Price");
            ingame.shieldList.Add(pack);
        }
        ggc.ingamePanel = Wire(ingame);
        var results = Make<ResultsGui>("Results", gui.transform, false);
        results.packLockedPopup = Wire(Make<PackLockedPopup>("PackLocked", popups.transform, false));
        results.comingSoonPopup = Make<ComingSoonPopup>("ComingSoon", popups.transform, false);
        results.coinPopup = coinPopup;
        ggc.resultsPanel = Wire(results);
        Make<Text>("Count", results.shield.transform);
        var checkpointButton = Make<CheckpointButtonReferences>("CheckpointButton", null);
        checkpointButton.gameObject.AddComponent<ConditionalObject>().enabledPlatformTypes.Add(EnabledPlatformTypes.ALL);
        var continuePopup = Make<ContinuePopup>("Continue", gui.transform, false);
        continuePopup.resultsPanel = results;
        continuePopup.coinPopup = coinPopup;
        continuePopup.checkpointButtonReferences = new[] { Wire(checkpointButton) };
        ggc.continuePopupGui = Wire(continuePopup);
        var musicSelect = Make<MusicSelectGui>("MusicSelect", gui.transform, false);
        foreach (MusicType music in new[] { MusicType.Ingame001, MusicType.Ingame002 })
        {
            musicSelect.musicList.Add(music);
            musicSelect.musicButtons.Add(Make<Button>("Music" + music, musicSelect.transform));
        }
        ggc.musicSelectGui = musicSelect;
        ggc.tutorialPopupGui = Wire(Make<TutorialPopupGui>("TutorialPopup", popups.transform, false));
        ggc.packUnlockedPopup = Wire(Make<PackUnlockedPopup>("PackUnlocked", popups.transform, false));
        ggc.tutorialControllerPrefab = Prefab<TutorialController>();
        var flyUp = Make<FlyUp>("FlyUp", canvas.transform);
        typeof(FlyUp).GetField("sizeAnim", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(flyUp, new AnimationCurve());
        ((GameObject)typeof(FlyUp).GetField("flyUpImages", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(flyUp)).AddComponent<Image>();
        DebugPanel = Wire(Make<DebugIngameGui>("DebugIngame", canvas.transform));
        SectionText = Wire(Make<DebugSectionText>("DebugSection", canvas.transform));
        DebugOptions = Make<DebugOptionsGui>("DebugOptions", canvas.transform);
    }

    public static T Make<T>(string name, Transform parent, bool active = true) where T : Component
    {
        return (T)Make(typeof(T), name, parent, active);
    }

    static Component Make(Type type, string name, Transform parent, bool active)
    {
        var go = new GameObject(name);
        go.SetActive(active);
        if (parent != null)
        {
            go.transform.SetParent(parent);
        }
        return go.AddComponent(type);
    }

    /// <summary>Texts the code hides through their parent get a holder.</summary>
    static void Nest(Component component, string holder)
    {
        var parent = new GameObject(holder);
        parent.transform.SetParent(component.transform.parent);
        component.transform.SetParent(parent.transform);
    }

    static T Prefab<T>() where T : Component
    {
        return Runner.CreatePrefab(typeof(T).Name, typeof(T)).GetComponent<T>();
    }

    /// <summary>What the scene file sets: null game-script references become children (panels hidden), empty engine arrays get three.</summary>
    public static T Wire<T>(T component, int depth = 0) where T : Component
    {
        foreach (var field in component.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance))
        {
            var type = field.FieldType;
            if (field.IsDefined(typeof(HideInInspector)))
            {
                continue;
            }
            if (type.IsArray && field.GetValue(component) is Array array && array.Length == 0
                && typeof(UnityEngine.Object).IsAssignableFrom(type.GetElementType()) && type.GetElementType().Namespace != null)
            {
                var filled = Array.CreateInstance(type.GetElementType(), 3);
                for (int i = 0; i < 3; i++)
                {
                    var child = new GameObject(field.Name + i);
                    child.transform.SetParent(component.transform);
                    filled.SetValue(type.GetElementType() == typeof(GameObject) ? child : (object)child.AddComponent(type.GetElementType()), i);
                }
                field.SetValue(component, filled);
            }
            else if (type.Namespace == null && typeof(MonoBehaviour).IsAssignableFrom(type) && (UnityEngine.Object)field.GetValue(component) == null)
            {
                var child = Make(type, field.Name, component.transform, !typeof(MenuPanel).IsAssignableFrom(type));
                field.SetValue(component, depth < 2 ? Wire(child, depth + 1) : child);
            }
        }
        return component;
    }
}

/// <summary>
/// Issue 5: a stage run in the game scene, from the ball's drop to the end of the run.
/// </summary>
public class GameTests : TestBase
{
    [Fact]
    public void StageRunWonWithTapsSavesUnlocksAndOpensResults()
    {
        PluginManager.Instance.GamePlatform.Login(result => { });
        GameScene.Prepare(save => save.AddCoinsOutsideOfStage(25));
        var game = GameScene.LoadStage(0, 2);
        var ingame = GameScene.Ingame;
        Assert.Equal("Stage 3", ingame.stageInfo.stageNumberText.text);
        Assert.Equal(1f / 3f, ingame.progressBar.starSliders[0].value, 3);
        Assert.Equal("25", ingame.coinsText.text);
        ingame.shieldList[1].toggle.isOn = true;
        Assert.Equal(3, game.PlayStats.shields);
        Assert.Equal("5", ingame.coinsText.text);
        ingame.ButtonPlayGame();
        Assert.Equal(GameState.Playing, game.state);
        Assert.Equal(5, SaveManager.Instance.GetTotalCollectedCoins());

        GameScene.TapBefore(GameScene.Stage03Steps);
        GameScene.PlayToTheEnd();

        Assert.Equal(GameState.FinishedSuccess, game.state);
        Assert.Equal(new Position(39, 5), game.ballController.ball.GetPosition());
        Assert.Equal(3, game.PlayStats.shields);
        var progress = SaveManager.Instance.GetLevelProgress(0, 2);
        Assert.Equal(34, progress.pointsCollected);
        Assert.Equal(1, progress.tries);
        Assert.True(progress.finished && progress.allCoinsCollected);
        Assert.Equal(8, SaveManager.Instance.GetTotalCollectedCoins());
        Assert.Equal(3, SaveManager.Instance.GetCollectedStarsForLevel(0, 2));
        Assert.Contains("EasyAsAPie", PluginManager.Instance.GamePlatform.Achievements);
        Assert.Equal(34, PluginManager.Instance.GamePlatform.Scores["Stage03"]);
        Assert.Same(GameScene.Results, GameScene.Gui.gameGuiPanelManager.CurrentlyOpen);
        Assert.True(Runner.Exceptions.Count == 0, string.Join("\n", Runner.Exceptions));
        Assert.Contains("comein_empty", game.startMachineController.GetComponentsInChildren<StartMachine>().SelectMany(m => m.animator.triggerHistory));
    }

    [Fact]
    public void StageRunLostWithoutTapsCountsTheTryAndOpensResults()
    {
        var game = GameScene.LoadStage(0, 2);
        GameScene.Ingame.ButtonPlayGame();
        GameScene.PlayToTheEnd();

        Assert.Equal(GameState.FinishedFailed, game.state);
        Assert.Equal(new Position(6, 1), game.ballController.ball.GetPosition());
        var progress = SaveManager.Instance.GetLevelProgress(0, 2);
        Assert.Equal(1, progress.tries);
        Assert.False(progress.finished);
        Assert.Equal(6, progress.lastDeathPosition.index);
        Assert.Equal(0, progress.pointsCollected);
        Assert.Same(GameScene.Results, GameScene.Gui.gameGuiPanelManager.CurrentlyOpen);
    }

    [Fact]
    public void TapIndicatorIsGreenWithinEpsilonOfTheBeatAndRedOffIt()
    {
        GameScene.LoadStage(0, 2);
        SaveManager.Instance.TapIndicator = true;
        GameScene.Game.RestartGame(false);
        var game = GameScene.NextRun();
        Assert.True(game.IsRestarted);
        var circle = GameScene.Ingame.tapCircle;
        GameScene.Ingame.ButtonPlayGame();
        var timeline = BeatController.Instance.Timeline;

        GameScene.Until(() => Time.time >= timeline.GetBeatTime(2) - 0.05f);
        GameScene.Tap();
        Assert.True(circle.gameObject.activeSelf);
        Assert.Equal(Color.green, circle.image.color);
        Assert.True(Mathf.Abs(game.ballController.BeatTime - game.ballController.JumpTime) < game.ballController.Epsilon);

        GameScene.Until(() => Time.time >= timeline.GetBeatTime(3) + 0.25f);
        GameScene.Tap();
        Assert.Equal(Color.red, circle.image.color);
        Runner.Run(0.6f);
        Assert.False(circle.gameObject.activeSelf);
    }

    [Fact]
    public void CameraFollowsTheBallEasesToTheLaneAndActivatesOnlyNearTiles()
    {
        var game = GameScene.LoadStage(0, 2);
        var camera = game.cameraController;
        var level = game.levelController.level;
        Assert.True(level.GetTile(0, 1).gameObject.activeSelf);
        Assert.False(level.GetTile(39, 5).gameObject.activeSelf);
        GameScene.Ingame.ButtonPlayGame();
        GameScene.TapBefore(6, 12, 24);
        GameScene.Until(() => GameScene.BallIndex >= 26);
        Runner.Run(0.1f);

        Assert.Equal(4, game.ballController.GetLane());
        Assert.Equal(game.ballController.ball.lineX + camera.offset.x, camera.gameCamera.transform.position.x, 0);
        Assert.Equal(4f + camera.offset.y, camera.gameCamera.transform.position.y, 1);
        Assert.True(level.GetTile(34, 5).gameObject.activeSelf);
        Assert.False(level.GetTile(39, 5).gameObject.activeSelf);
        Assert.False(level.GetTile(15, 3).gameObject.activeSelf);
    }

    [Fact]
    public void ProgressCountsAgainstTheExitOfTheBallsLaneAndTheCheckpointCopyStaysApart()
    {
        var game = GameScene.LoadStage(0, 2);
        GameScene.Ingame.ButtonPlayGame();
        GameScene.TapBefore(6, 12);
        GameScene.Until(() => GameScene.BallIndex >= 23);
        Assert.Equal(0f, game.PlayStats.progress);
        var checkpoint = game.playStatsController.lastCheckpoint;
        Assert.Equal(new Position(20, 3), checkpoint.lastCheckpointPosition);
        Assert.Equal(1, checkpoint.lastCheckpointValue);
        Assert.Equal(17, checkpoint.NumberOfPointsCollected);

        GameScene.TapBefore(24);
        GameScene.Until(() => GameScene.BallIndex >= 24);
        Assert.Equal(24f / 39f, game.PlayStats.progress, 4);
        Assert.Equal("62%", GameScene.Ingame.dailyProgress.percentageText.text);
        Assert.Equal(21, game.PlayStats.NumberOfPointsCollected);
        Assert.Equal(17, checkpoint.NumberOfPointsCollected);
    }

    [Fact]
    public void AShieldTakesOneDeathAndTheNextOneEndsTheRun()
    {
        GameScene.Prepare(save => save.AddCoinsOutsideOfStage(10));
        var game = GameScene.LoadStage(0, 2);
        int shieldsUsed = 0;
        game.onShieldUsed += () => shieldsUsed++;
        GameScene.Ingame.shieldList[0].toggle.isOn = true;
        GameScene.Ingame.ButtonPlayGame();
        GameScene.PlayToTheEnd();

        Assert.Equal(GameState.FinishedFailed, game.state);
        Assert.Equal(new Position(7, 1), game.ballController.ball.GetPosition());
        Assert.Equal(0, game.PlayStats.shields);
        Assert.Equal(1, shieldsUsed);
        Assert.Equal("0", GameScene.Ingame.shield.text);
    }

    [Fact]
    public void LanesFollowTheConfiguredBaseHeights()
    {
        new GameObject("Databases").AddComponent<ConfigDatabase>();
        var config = ConfigDatabase.Instance.levelConfig;
        Assert.Equal(LaneType.Easy, LaneCalculator.GetDifficultyForHeight(3, config));
        Assert.Equal(LaneType.Medium, LaneCalculator.GetDifficultyForHeight(4, config));
        Assert.Equal(LaneType.Hard, LaneCalculator.GetDifficultyForHeight(11, config));
        Assert.Equal(LaneType.Bonus, LaneCalculator.GetDifficultyForHeight(12, config));
        Assert.Equal(8, LaneCalculator.GetLaneHeightForTileHeight(11, config));
        Assert.Equal(ColorType.TileMedium, LaneCalculator.GetColorForHeight(7, config));
    }

    [Fact]
    public void AchievementsUnlockOnlyPastTheirEdges()
    {
        PluginManager.Instance.GamePlatform.Login(result => { });
        var achievements = PluginManager.Instance.GamePlatform.Achievements;
        foreach (int points in new[] { 45, 46 })
        {
            GameScene.LoadStage(0, 2);
            GameScene.Ingame.ButtonPlayGame();
            GameScene.Until(() => GameScene.BallIndex >= 5);
            while (GameScene.Game.PlayStats.NumberOfPointsCollected < points)
            {
                GameScene.Game.PlayStats.pointsCollected.AddLast(new Position(0, 0));
            }
            GameScene.PlayToTheEnd();
            Assert.Equal(points > 45, achievements.Contains("AlmostHadIt"));
        }
        foreach (int points in new[] { 10, 9 })
        {
            GameScene.LoadStage(0, 2);
            GameScene.Ingame.ButtonPlayGame();
            GameScene.DebugPanel.ButtonCompleteWithPointsPressed(points);
            Assert.Equal(points < 10, achievements.Contains("MissedSomething"));
        }
    }
}
