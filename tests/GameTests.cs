/*
 * Builds the game scene from code and drives stage runs through it, checking play, saving, scoring
 * and the in-game and results panels. Load registers builders for scenes 1 to 3, asks SceneLoader
 * for the game scene with one hashtable entry, and blocks in NextRun until a new GameController
 * reports its ball. Build creates the objects and leaves most references to Wire, which fills null
 * public script fields and empty object arrays with child objects, so only what a test checks is
 * set by hand. The results1 flag and the debug panel fields are static and are rewritten on every
 * Load and Build. Tests move time forward only through Runner, pressing with Tap or TapBefore and
 * waiting with Until.
 */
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
    /// <summary>
    /// These getters read the controllers' Instance properties on every access, so after a reload
    /// they reach the newest scene's objects.
    /// </summary>
    public static GameController Game => GameController.Instance;
    public static GameGuiController Gui => GameGuiController.Instance;
    public static IngameGui Ingame => (IngameGui)Gui.ingamePanel;
    public static ResultsGui Results => (ResultsGui)Gui.resultsPanel;
    /// <summary>
    /// Assigned by Build each time the game scene is built, so they always point at the current
    /// scene's debug panels.
    /// </summary>
    public static DebugIngameGui DebugPanel;
    public static DebugSectionText SectionText;
    public static DebugOptionsGui DebugOptions;
    /// <summary>The scene's results panel is a ResultsGui1 instead (until the next Load).</summary>
    static bool results1;

    /// <summary>
    /// Returns only once the newly loaded run's ball has appeared, so a test can press play right
    /// away.
    /// </summary>
    public static GameController Load(string key, object value, bool useResults1 = false)
    {
        // Stored before loading because Build reads it when it picks the results panel, and Build
        // runs only once scene 3 loads.
        results1 = useResults1;
        // Scenes 1 and 2 get only an empty named object; only scene 3 is built in full.
        SceneManager.RegisterScene(1, () => new GameObject("MainMenu"));
        SceneManager.RegisterScene(2, () => new GameObject("Loading"));
        SceneManager.RegisterScene(3, Build);
        // The hashtable holds the single key and value the run reads, for example "stageData" with
        // a StageData from LoadStage.
        SceneLoader.LoadLevel(Scene.Game, new Hashtable { { key, value } });
        return NextRun();
    }

    /// <summary>Changes the save before the scene loads.</summary>
    public static void Prepare(Action<SaveManager> change)
    {
        // These objects sit outside the game scene and exist before Load, so changes to the save
        // are in place when the run reads it.
        var setup = new GameObject("Setup");
        setup.AddComponent<ConfigDatabase>();
        setup.AddComponent<Database>();
        var saveManager = setup.AddComponent<SaveManager>();
        // ConfigDatabase is added before this call because Init is handed ConfigDatabase.Instance;
        // the new SaveDatabase is the save that change then edits.
        saveManager.Init(new SaveDatabase(), ConfigDatabase.Instance);
        change(saveManager);
    }

    /// <summary>Waits for the ball of the next loaded run.</summary>
    public static GameController NextRun()
    {
        // The old controller is captured so a controller left from an earlier run, for example one
        // still present after RestartGame, cannot end the wait. The wait also needs
        // GameState.BallAppeared.
        var previous = Game;
        Until(() => Game != previous && Game != null && Game.state == GameState.BallAppeared);
        return Game;
    }

    public static GameController LoadStage(int pack, int level, bool useResults1 = false)
    {
        // Stages are numbered nine per pack from 1. For pack 0, level 2 this gives 0*9+2+1 = 3, so
        // "Stage03"; for pack 1, level 2 it gives "Stage12".
        return Load("stageData", new StageData("Stage" + (pack * 9 + level + 1).ToString("00"), pack, level), useResults1);
    }

    public static void Until(Func<bool> condition, float seconds = 60f)
    {
        // A false result from RunUntil fails the test, and the message lists every exception
        // Runner has caught.
        Assert.True(Runner.RunUntil(condition, seconds), "timed out; " + string.Join("\n", Runner.Exceptions));
    }

    /// <summary>A press of the mouse (0), the space key (1) or a touch (2), released after a frame or the hold.</summary>
    public static void Tap(int kind = 0, float hold = 0f)
    {
        // With hold 0 the release follows one frame after the press. A longer hold keeps the input
        // down that many more seconds of run time.
        Press(kind, true);
        // One frame passes with the input down, so the press is seen before any hold starts.
        Runner.Tick();
        Runner.Run(hold);
        Press(kind, false);
        Runner.Tick();
    }

    static void Press(int kind, bool down)
    {
        // Kind 1 sends a key press or release. Any kind other than 0 or 1 acts as touch 0 at the
        // screen origin, beginning or ending.
        if (kind == 0)
        {
            Input.SetMouseButton(0, down);
        }
        else if (kind == 1 && down)
        {
            Input.PressKey(KeyCode.Space);
        }
        else if (kind == 1)
        {
            Input.ReleaseKey(KeyCode.Space);
        }
        else
        {
            Input.SetTouch(0, Vector2.zero, down ? TouchPhase.Began : TouchPhase.Ended);
        }
    }

    /// <summary>
    /// The column the ball stands on, which TapBefore and the tests compare against.
    /// </summary>
    public static int BallIndex => Game.ballController.ball.GetPosition().index;

    /// <summary>Taps during the beat before each of these columns.</summary>
    public static void TapBefore(params int[] columns)
    {
        foreach (int column in columns)
        {
            // The tap comes when the ball reaches the column before. For column 6 it fires at
            // index 5. If the ball is already past, the tap comes at once, so columns must be
            // given in rising order.
            Until(() => BallIndex >= column - 1);
            Tap();
        }
    }

    public static void PlayToTheEnd()
    {
        // Returns at once if play has not begun, because BallAppeared is not Playing.
        Until(() => Game.state != GameState.Playing);
    }

    /// <summary>Stage03's steps, each needing a jump.</summary>
    public static readonly int[] Stage03Steps = { 6, 12, 24, 30 };

    static void Build()
    {
        // The data objects and the save come first because the controllers added below read them.
        var databases = new GameObject("Databases");
        databases.AddComponent<ConfigDatabase>();
        databases.AddComponent<Database>();
        new GameObject("SaveManager").AddComponent<SaveManager>();
        var audio = new GameObject("Audio");
        // The object stays inactive while the fields are set, because Unity runs Awake on
        // components of an inactive object only once it is activated.
        audio.SetActive(false);
        var events = audio.AddComponent<AudioEvents>();
        events.player = audio.AddComponent<NativeSourceManager>();
        events.characterSoundsManager = audio.AddComponent<CharacterSoundsManager>();
        events.audioDatabasePrefab = Prefab<AudioDatabase>();
        audio.SetActive(true);

        // With a null parent the controller sits at the scene root.
        var game = Make<GameController>("Game", null);
        game.gameObject.AddComponent<BeatController>();
        // Wire creates the null controller references, such as levelController and ballController,
        // that the next lines fill with prefabs.
        Wire(game);
        game.levelController.levelPrefab = Prefab<Level>();
        game.levelController.levelPrefab.tilePrefab = Prefab<Tile>();
        game.ballController.ballPrefab = Prefab<Ball>();
        game.startMachineController.machinePrefab = Prefab<StartMachine>();
        // The drop animation takes one second before the ball appears.
        game.startMachineController.machinePrefab.dropAnimationTime = 1f;

        var canvas = new GameObject("Canvas").AddComponent<Canvas>();
        var ggc = Make<GameGuiController>("GameGui", canvas.transform);
        var menuSystem = Make<MenuSystem>("MenuSystem", null);
        // The menu system and the GUI controller share the same two panel managers, so a popup
        // opened through either shows in the same layer.
        menuSystem.guiLayer = ggc.gameGuiPanelManager = Make<PanelManager>("GuiLayer", canvas.transform);
        menuSystem.popupLayer = ggc.popupPanelManager = Make<PanelManager>("PopupLayer", canvas.transform);
        // Wire makes messagePopup a child and, one level down, gives its empty buttons array three
        // buttons; three positions match them.
        Wire(menuSystem).messagePopup.buttonsPositions = new float[3];
        var ingame = Make<IngameGui>("Ingame", canvas.transform);
        ingame.gameObject.AddComponent<Animator>();
        // The shield text gets a holder between it and the panel.
        Nest(ingame.shield);
        // The three shield packs give 1, 3 and 5 shields for 10, 20 and 30 coins. Pack 1 in the
        // tests gives 3 shields for 20 coins.
        for (int i = 0; i < 3; i++)
        {
            var pack = Wire(Make<ShieldToggleGraphics>("Shields" + i, ingame.transform));
            pack.shieldValue = 2 * i + 1;
            pack.coinValue = 10 * (i + 1);
            Nest(pack.coinsText);
            ingame.shieldList.Add(pack);
        }
        // Wired after the shield list is filled. Wire leaves List fields alone, so the three packs
        // stay as added.
        ggc.ingamePanel = Wire(ingame);
        var musicSelect = Make<MusicSelectGui>("MusicSelect", canvas.transform, false);
        // Each music type is paired by list position with a button named after it.
        foreach (MusicType music in new[] { MusicType.IngameBeat, MusicType.Ingame001, MusicType.Ingame011 })
        {
            musicSelect.musicList.Add(music);
            musicSelect.musicButtons.Add(Make<Button>("Music" + music, musicSelect.transform));
        }
        var slotmachine = Make<SlotmachineGui>("Slotmachine", canvas.transform, false);
        slotmachine.musicSelectGui = musicSelect;
        var results = Make<ResultsGui>("Results", canvas.transform, false);
        // Fields set before Wire are no longer null, so Wire keeps them. The results panel
        // therefore uses this slot machine and not a new child.
        results.slotmachineGui = Wire(slotmachine);
        Wire(results);
        // results.shield was created by Wire(results) just above, so it exists before this child
        // is placed under it.
        Make<Text>("Count", results.shield.transform);
        var checkpointButton = Wire(Make<CheckpointButtonReferences>("CheckpointButton", null));
        // Allows the checkpoint button on all platform types.
        checkpointButton.gameObject.AddComponent<ConditionalObject>().enabledPlatformTypes.Add(EnabledPlatformTypes.ALL);
        var continuePopup = Make<ContinuePopup>("Continue", canvas.transform, false);
        // continuePopup is wired only later, so these hand-set values stay, and the one-element
        // array is not replaced.
        continuePopup.resultsPanel = results;
        continuePopup.checkpointButtonReferences = new[] { checkpointButton };
        continuePopup.videoRewardButton.gameObject.AddComponent<ButtonController>();
        // With results1 set, the game GUI gets a separate ResultsGui1 panel. The ResultsGui built
        // above is still wired to the continue popup.
        ggc.resultsPanel = results1 ? Wire(Make<ResultsGui1>("Results1", canvas.transform, false)) : results;
        ggc.continuePopupGui = Wire(continuePopup);
        ggc.musicSelectGui = musicSelect;
        ggc.tutorialControllerPrefab = Prefab<TutorialController>();
        // Wired last, so only the fields still null after the lines above get new children.
        Wire(ggc);
        // flyUpImages is a private field of FlyUp and can only be read through reflection. An
        // Image is added to the GameObject it holds.
        var flyUp = Make<FlyUp>("FlyUp", canvas.transform);
        ((GameObject)typeof(FlyUp).GetField("flyUpImages", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(flyUp)).AddComponent<Image>();
        DebugPanel = Wire(Make<DebugIngameGui>("DebugIngame", canvas.transform));
        SectionText = Wire(Make<DebugSectionText>("DebugSection", canvas.transform));
        DebugOptions = Make<DebugOptionsGui>("DebugOptions", canvas.transform);
    }

    public static T Make<T>(string name, Transform parent, bool active = true) where T : Component
    {
        // The non-generic overload also serves Wire, which knows the component type only at run
        // time.
        return (T)Make(typeof(T), name, parent, active);
    }

    static Component Make(Type type, string name, Transform parent, bool active)
    {
        var go = new GameObject(name);
        // The object is made inactive before AddComponent, so an inactive panel's Awake waits
        // until it is first shown.
        go.SetActive(active);
        if (parent != null)
        {
            go.transform.SetParent(parent);
        }
        // Returns the new component rather than the GameObject.
        return go.AddComponent(type);
    }

    /// <summary>Texts the code hides through their parent get a holder.</summary>
    static void Nest(Component component)
    {
        // Afterwards the holder sits where the component was, and the component is its only child,
        // so hiding the holder hides only that component.
        var holder = new GameObject("Holder");
        holder.transform.SetParent(component.transform.parent);
        component.transform.SetParent(holder.transform);
    }

    static T Prefab<T>() where T : Component
    {
        // The prefab is named after the component type and returned as that component.
        return Runner.CreatePrefab(typeof(T).Name, typeof(T)).GetComponent<T>();
    }

    /// <summary>What the scene file sets: null game-script references become children (panels hidden), empty arrays of objects get three.</summary>
    public static T Wire<T>(T component, int depth = 0) where T : Component
    {
        // Only public instance fields are visited, and fields already set are never overwritten.
        foreach (var field in component.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance))
        {
            var type = field.FieldType;
            // Fields marked HideInInspector are left alone.
            if (field.IsDefined(typeof(HideInInspector)))
            {
                continue;
            }
            // Only empty arrays of Unity object types are filled. Arrays of other types, and
            // arrays that already hold items, are kept as they are.
            if (type.IsArray && field.GetValue(component) is Array array && array.Length == 0
                && typeof(UnityEngine.Object).IsAssignableFrom(type.GetElementType()))
            {
                var filled = Array.CreateInstance(type.GetElementType(), 3);
                for (int i = 0; i < 3; i++)
                {
                    var child = new GameObject(field.Name + i);
                    child.transform.SetParent(component.transform);
                    // GameObject arrays take the child itself; other element types get a new
                    // component on it. The children are named after the field, as in buttons0 to
                    // buttons2.
                    filled.SetValue(type.GetElementType() == typeof(GameObject) ? child : (object)child.AddComponent(type.GetElementType()), i);
                }
                field.SetValue(component, filled);
            }
            else if (type.Namespace == null && typeof(MonoBehaviour).IsAssignableFrom(type) && (UnityEngine.Object)field.GetValue(component) == null)
            {
                // Only types in the global namespace are filled, which leaves Unity's own
                // component types such as Text untouched. The child is active unless it is a
                // MenuPanel.
                var child = Make(type, field.Name, component.transform, !typeof(MenuPanel).IsAssignableFrom(type));
                // Children are wired down to depth 2, so recursion stops three levels below the
                // starting component even when types refer to each other.
                field.SetValue(component, depth < 2 ? Wire(child, depth + 1) : child);
            }
        }
        return component;
    }
}

/// <summary>
/// A stage run in the game scene, from the ball's drop to the end of the run.
/// </summary>
public class GameTests : TestBase
{
    [Fact]
    public void StageRunWonWithTapsSavesUnlocksAndOpensResults()
    {
        // Signing in first lets the achievements and the score be recorded on the game platform,
        // where the test checks them at the end.
        PluginManager.Instance.GamePlatform.Login(result => { });
        // The run starts with 25 coins, which coinsText shows.
        GameScene.Prepare(save => save.AddCoinsOutsideOfStage(25));
        var game = GameScene.LoadStage(0, 2);
        var ingame = GameScene.Ingame;
        Assert.Equal("Stage 3", ingame.stageInfo.stageNumberText.text);
        Assert.Equal(1f / 3f, ingame.progressBar.starSliders[0].value, 3);
        Assert.Equal("25", ingame.coinsText.text);
        Assert.Equal("Show", ingame.menuButton.animator.playedStates.Last());
        // Levels 0, 1, 3 and 4 of pack 0 get 30 points each in the save, so only level 2 is left
        // to this run.
        foreach (int level in new[] { 0, 1, 3, 4 })
        {
            SaveManager.Instance.GetLevelProgress(0, level).pointsCollected = 30;
        }
        // Pack 1 costs 20 coins for 3 shields, so 25 - 20 leaves the 5 shown.
        ingame.shieldList[1].toggle.isOn = true;
        Assert.Equal(3, game.PlayStats.shields);
        Assert.Equal("5", ingame.coinsText.text);
        ingame.ButtonPlayGame();
        Assert.Equal(GameState.Playing, game.state);
        Assert.Equal("Hide", ingame.menuButton.animator.playedStates.Last());
        // The shield's cost is already taken from the save when play starts.
        Assert.Equal(5, SaveManager.Instance.GetTotalCollectedCoins());

        // These cover the steps at columns 6, 12 and 24. For column 30 the tap is held 0.35
        // seconds, starting at index 29.
        GameScene.TapBefore(6, 12, 24);
        GameScene.Until(() => GameScene.BallIndex >= 29);
        GameScene.Tap(0, 0.35f);
        GameScene.PlayToTheEnd();

        Assert.Equal(GameState.FinishedSuccess, game.state);
        Assert.Equal(new Position(39, 5), game.ballController.ball.GetPosition());
        var progress = SaveManager.Instance.GetLevelProgress(0, 2);
        // 34 points finish the stage with all coins, and the total goes from 5 to 8.
        Assert.Equal(34, progress.pointsCollected);
        Assert.Equal(1, progress.tries);
        Assert.True(progress.finished && progress.allCoinsCollected);
        Assert.Equal(8, SaveManager.Instance.GetTotalCollectedCoins());
        Assert.Contains("EasyAsAPie", PluginManager.Instance.GamePlatform.Achievements);
        Assert.Contains("YouAreNotPrepared", PluginManager.Instance.GamePlatform.Achievements);
        Assert.IsType<PackUnlockedPopup>(GameScene.Gui.popupPanelManager.CurrentlyOpen);
        Assert.Equal(34, PluginManager.Instance.GamePlatform.Scores["Stage03"]);
        Assert.Same(GameScene.Results, GameScene.Gui.gameGuiPanelManager.CurrentlyOpen);
        Assert.True(Runner.Exceptions.Count == 0, string.Join("\n", Runner.Exceptions));
        // The trigger history of every StartMachine under the controller is gathered into one
        // sequence.
        Assert.Contains("comein_empty", game.startMachineController.GetComponentsInChildren<StartMachine>().SelectMany(m => m.animator.triggerHistory));
    }

    [Fact]
    public void GlassTilesCrackUnderTheBallAndBreakBehindIt()
    {
        PluginManager.Instance.GamePlatform.Login(result => { });
        // Pack 1, level 2 loads "Stage12".
        var game = GameScene.LoadStage(1, 2);
        int cracks = 0;
        var breakDelays = new System.Collections.Generic.List<float>();
        // The handlers are added before play, so every crack and break during the run is counted.
        game.levelController.onGlassTileCrackEvent += () => cracks++;
        game.ballController.onGlassTileBreakEvent += breakDelays.Add;
        GameScene.Ingame.ButtonPlayGame();
        // By index 4 two tiles have cracked, and each was given a 0.25-second delay before
        // breaking.
        GameScene.Until(() => GameScene.BallIndex >= 4);
        Assert.Equal(2, cracks);
        Assert.Equal(new[] { 0.25f, 0.25f }, breakDelays);
        Assert.True(game.levelController.level.GetTile(3, 1).hiddenByBeautify);
        Assert.Null(game.levelController.GetLandingTile(3, 1));
        // Tapping before columns 6, 12, 24 and 30 carries the run to its end.
        GameScene.TapBefore(GameScene.Stage03Steps);
        GameScene.PlayToTheEnd();
        Assert.Contains("ThePathOfGlass", PluginManager.Instance.GamePlatform.Achievements);
    }

    [Fact]
    public void TapIndicatorIsGreenWithinEpsilonOfTheBeatAndRedOffIt()
    {
        GameScene.LoadStage(0, 2);
        // Set on the save after loading, then applied by restarting the run.
        SaveManager.Instance.TapIndicator = true;
        GameScene.Game.RestartGame(false);
        // Waits for the controller made by the restart, not the one that loaded first.
        var game = GameScene.NextRun();
        Assert.True(game.IsRestarted);
        var circle = GameScene.Ingame.tapCircle;
        GameScene.Ingame.ButtonPlayGame();
        var timeline = BeatController.Instance.Timeline;

        // Space is pressed 0.05 seconds before beat 2, which is close enough for green and within
        // Epsilon of the beat.
        GameScene.Until(() => Time.time >= timeline.GetBeatTime(2) - 0.05f);
        GameScene.Tap(1);
        Assert.True(circle.gameObject.activeSelf);
        Assert.Equal(Color.green, circle.image.color);
        Assert.True(Mathf.Abs(game.ballController.BeatTime - game.ballController.JumpTime) < game.ballController.Epsilon);

        // A touch 0.25 seconds after beat 3 is off the beat and turns the circle red.
        GameScene.Until(() => Time.time >= timeline.GetBeatTime(3) + 0.25f);
        GameScene.Tap(2);
        Assert.Equal(Color.red, circle.image.color);
        // After 0.6 more seconds the circle is hidden again.
        Runner.Run(0.6f);
        Assert.False(circle.gameObject.activeSelf);
    }

    [Fact]
    public void ATapJustAfterABeatThatShowsOnTimeJumpsOnThatBeat()
    {
        // Registers a level resource under "Levels/LateTap", which the one-argument StageData then
        // loads.
        Resources.Register("Levels/LateTap", new TextAsset("{\"rows\": [\"..##E\", \"S#^..\"]}"));
        var game = GameScene.Load("stageData", new StageData("LateTap"));
        GameScene.Ingame.ButtonPlayGame();
        // Tapping 0.04 seconds after beat 2 still makes the jump on that beat and lands on (2, 1).
        GameScene.Until(() => Time.time >= BeatController.Instance.Timeline.GetBeatTime(2) + 0.04f);
        GameScene.Tap();
        Assert.Equal(new Position(2, 1), game.ballController.ball.GetPosition());
        Assert.True(Mathf.Abs(game.ballController.BeatTime - game.ballController.JumpTime) < game.ballController.Epsilon);
        GameScene.PlayToTheEnd();
        Assert.Equal(GameState.FinishedSuccess, game.state);
    }

    [Fact]
    public void CameraFollowsTheBallEasesToTheLaneAndActivatesOnlyNearTiles()
    {
        var game = GameScene.LoadStage(0, 2);
        var camera = game.cameraController;
        var level = game.levelController.level;
        // At the start only tiles near the ball are active; the last tile, at (39, 5), is not.
        Assert.True(level.GetTile(0, 1).gameObject.activeSelf);
        Assert.False(level.GetTile(39, 5).gameObject.activeSelf);
        GameScene.Ingame.ButtonPlayGame();
        GameScene.TapBefore(6, 12, 24);
        GameScene.Until(() => GameScene.BallIndex >= 26);
        // The extra 0.1 seconds let the camera ease toward the new lane.
        Runner.Run(0.1f);

        Assert.Equal(4, game.ballController.GetLane());
        // The precision arguments round before comparing: 0 decimal places for x, 1 for y.
        Assert.Equal(game.ballController.ball.lineX + camera.offset.x, camera.gameCamera.transform.position.x, 0);
        Assert.Equal(4f + camera.offset.y, camera.gameCamera.transform.position.y, 1);
        Assert.True(level.GetTile(34, 5).gameObject.activeSelf);
        Assert.False(level.GetTile(39, 5).gameObject.activeSelf);
        // Tiles far ahead and far behind, at index 39 and index 15, are both inactive.
        Assert.False(level.GetTile(15, 3).gameObject.activeSelf);
    }

    [Fact]
    public void ProgressCountsAgainstTheExitOfTheBallsLaneAndTheCheckpointCopyStaysApart()
    {
        var game = GameScene.LoadStage(0, 2);
        GameScene.Ingame.ButtonPlayGame();
        GameScene.TapBefore(6, 12);
        GameScene.Until(() => GameScene.BallIndex >= 23);
        // Progress is the ball's index over 39, so at index 23 it is 23/39.
        Assert.Equal(23f / 39f, game.PlayStats.progress, 4);
        var checkpoint = game.playStatsController.lastCheckpoint;
        Assert.Equal(new Position(20, 3), checkpoint.lastCheckpointPosition);
        Assert.Equal(1, checkpoint.lastCheckpointValue);
        // The checkpoint at (20, 3) holds a copy of the points, 17 at that moment.
        Assert.Equal(17, checkpoint.NumberOfPointsCollected);

        GameScene.TapBefore(24);
        GameScene.Until(() => GameScene.BallIndex >= 24);
        Assert.Equal(24f / 39f, game.PlayStats.progress, 4);
        // 24/39 is about 0.615, which the daily progress shows rounded to 62%.
        Assert.Equal("62%", GameScene.Ingame.dailyProgress.percentageText.text);
        Assert.Equal(21, game.PlayStats.NumberOfPointsCollected);
        // The run's count rose to 21, but the checkpoint copy stays at 17, so the two are not
        // shared.
        Assert.Equal(17, checkpoint.NumberOfPointsCollected);
    }

    [Fact]
    public void StageRunLostWithoutTapsAfterAShieldTookOneDeath()
    {
        GameScene.Prepare(save => save.AddCoinsOutsideOfStage(10));
        var game = GameScene.LoadStage(0, 2);
        int shieldsUsed = 0;
        game.onShieldUsed += () => shieldsUsed++;
        // Pack 2 costs 30 coins and only 10 are held, so the toggle is turned back off, the coins
        // stay and the not-enough-coins popup opens.
        GameScene.Ingame.shieldList[2].toggle.isOn = true;
        Assert.False(GameScene.Ingame.shieldList[2].toggle.isOn);
        Assert.Equal("10", GameScene.Ingame.coinsText.text);
        Assert.IsType<NotEnoughCoinsPopup>(GameScene.Gui.popupPanelManager.CurrentlyOpen);
        // While that popup is open, pressing play leaves the run waiting with the ball shown.
        GameScene.Ingame.ButtonPlayGame();
        Assert.Equal(GameState.BallAppeared, game.state);
        GameScene.Gui.popupPanelManager.CloseCurrent();
        // Pack 0 costs the 10 coins held and gives one shield.
        GameScene.Ingame.shieldList[0].toggle.isOn = true;
        GameScene.Ingame.ButtonPlayGame();
        GameScene.PlayToTheEnd();

        Assert.Equal(GameState.FinishedFailed, game.state);
        // Without taps the run ends at (7, 1) after the one shield has been used.
        Assert.Equal(new Position(7, 1), game.ballController.ball.GetPosition());
        Assert.Equal(0, game.PlayStats.shields);
        Assert.Equal(1, shieldsUsed);
        Assert.Equal("0", GameScene.Ingame.shield.text);
        // The save holds 1 coin, where 10 were held before the 10-coin shield.
        Assert.Equal(1, SaveManager.Instance.GetTotalCollectedCoins());
        var progress = SaveManager.Instance.GetLevelProgress(0, 2);
        Assert.True(progress.tries == 1 && !progress.finished && progress.pointsCollected == 0);
        Assert.Equal(new Position(7, 1), progress.recordsPerLane[0]);
        Assert.Same(GameScene.Results, GameScene.Gui.gameGuiPanelManager.CurrentlyOpen);
    }

    [Fact]
    public void StageRunLostOnTheEasyLaneShowsItsProgress()
    {
        var game = GameScene.LoadStage(0, 2);
        GameScene.Ingame.ButtonPlayGame();
        // With only the first step taken, the run ends at (27, 1).
        GameScene.TapBefore(6);
        GameScene.PlayToTheEnd();
        Assert.Equal(new Position(27, 1), game.ballController.ball.GetPosition());
        Assert.Equal("67%", GameScene.Results.percentProgress.percentageText.text);
    }

    [Fact]
    public void LanesFollowTheConfiguredBaseHeights()
    {
        new GameObject("Databases").AddComponent<ConfigDatabase>();
        var config = ConfigDatabase.Instance.levelConfig;
        // Heights 3 and 4 fall on either side of the easy/medium boundary in the level config, and
        // 11 and 12 on either side of the hard/bonus boundary.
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
            // Positions are added until the point count reaches 45 on the first pass and 46 on the
            // second.
            while (GameScene.Game.PlayStats.NumberOfPointsCollected < points)
            {
                GameScene.Game.PlayStats.pointsCollected.AddLast(new Position(0, 0));
            }
            GameScene.PlayToTheEnd();
            // Only 46, above the edge, unlocks AlmostHadIt.
            Assert.Equal(points > 45, achievements.Contains("AlmostHadIt"));
        }
        // Each pass reloads the stage; LoadStage waits for the new run's controller.
        foreach (int points in new[] { 10, 9 })
        {
            GameScene.LoadStage(0, 2);
            GameScene.Ingame.ButtonPlayGame();
            // The debug panel completes the stage with the given points. Only 9, under 10, unlocks
            // MissedSomething.
            GameScene.DebugPanel.ButtonCompleteWithPointsPressed(points);
            Assert.Equal(points < 10, achievements.Contains("MissedSomething"));
        }
    }
}
