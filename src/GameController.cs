using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// Runs one stage, daily challenge or tutorial run in the game scene: reads the scene data, builds
/// the level and the ball, initializes the scene's controllers, drops the ball and ends, restarts
/// or leaves the run.
/// </summary>
public class GameController : MonoBehaviour
{
    /// <summary>
    /// The state before the run is set up; the camera and the debug texts wait while it lasts.
    /// </summary>
    public static class State
    {
        public const GameState NotStarted = GameState.Uninitialized;
    }

    public static GameController Instance { get; private set; }

    public BallController ballController;
    public LevelController levelController;
    public InputController inputController;
    public PlayStatsController playStatsController;
    public CameraController cameraController;
    public StartMachineController startMachineController;
    public AchievementController achievementController;
    [HideInInspector]
    public SaveManager saveManager;

    [HideInInspector]
    public GameState state = GameState.Uninitialized;
    [HideInInspector]
    public StageData stageData;
    [HideInInspector]
    public TutorialData tutorialData;
    [HideInInspector]
    public DailyChallengeData dailyChallengeData;

    public Action onInitialized = () => { };
    public Action onGameStarted = () => { };
    public Action<bool> onGameEnded = success => { };
    public Action<CharacterId> onBallAppeared = character => { };
    public Action<TileData> onPickup = tile => { };
    public Action<TileData> onCheckpoint = tile => { };
    public Action<ShieldToggleGraphics> onShieldPackSelection = shieldPack => { };
    public Action onRefreshShieldCounter = () => { };
    public Action onShieldUsed = () => { };
    public Action onBeginMusicSelect = () => { };
    public Action<MusicType> onMusicSelected = music => { };
    public Action onGameWillExit = () => { };
    public Action onBallFinished = () => { };

    /// <summary>
    /// Carried over a reload by RestartGame.
    /// </summary>
    private static bool restarting;
    private static PlayStats checkpointForRestart;

    private Hashtable sceneData;

    public bool IsNormalStage
    {
        get { return stageData != null; }
    }

    public bool IsDailyChallenge
    {
        get { return dailyChallengeData != null; }
    }

    public bool IsTutorial
    {
        get { return tutorialData != null; }
    }

    public bool IsRestarted { get; private set; }

    /// <summary>
    /// The checkpoint stats this run resumed from, null when it started from the beginning.
    /// </summary>
    public PlayStats SavedCheckpointAfterRestart { get; private set; }

    public PlayStats PlayStats
    {
        get { return playStatsController.playStats; }
    }

    void Awake()
    {
        Instance = this;
        saveManager = SaveManager.Instance;
        saveManager.Init(new SaveDatabase(), ConfigDatabase.Instance);

        sceneData = SceneLoader.Data;
        if (sceneData != null)
        {
            stageData = sceneData["stageData"] as StageData;
            dailyChallengeData = sceneData[SceneLoader.DailyChallengeData] as DailyChallengeData;
            tutorialData = sceneData["tutorialData"] as TutorialData;
        }

        IsRestarted = restarting;
        SavedCheckpointAfterRestart = checkpointForRestart;
        restarting = false;
        checkpointForRestart = null;
    }

    /// <summary>
    /// Sets up the run; onInitialized follows one frame later, when every Start has run.
    /// </summary>
    void Start()
    {
        LevelData levelData;
        if (IsDailyChallenge)
        {
            levelData = DailyChallengeBuilder.Instance.Build(dailyChallengeData);
        }
        else if (IsTutorial)
        {
            levelData = LevelData.Load(tutorialData.levelResource);
            tutorialData.bpm = levelData.bpm;
        }
        else
        {
            levelData = LevelData.Load(stageData.levelResource);
        }

        levelController.BuildLevel(levelData);
        ballController.SpawnBall(SavedCheckpointAfterRestart != null ? SavedCheckpointAfterRestart.lastCheckpointPosition : levelData.startPosition);
        BeatController.Instance.SetTimeline(new Timeline(levelData.bpm));
        BeatController.Instance.AddBeatListener(ballController);
        inputController.AddInputListener(ballController);

        playStatsController.Init(SavedCheckpointAfterRestart);
        achievementController.Initialize();
        var audioEvents = FindObjectOfType<AudioEvents>();
        if (audioEvents != null)
        {
            audioEvents.InitializeGameAudio(saveManager.GetSelectedMusic());
        }
        startMachineController.Initialize();
        cameraController.Initialize();
        state = GameState.Initialized;

        StartCoroutine(InitializedAfterStarts());
    }

    private IEnumerator InitializedAfterStarts()
    {
        yield return null;
        onInitialized();

        startMachineController.DropDownBall(IsRestarted);
        yield return new WaitForSeconds(startMachineController.DropAnimationTime);
        state = GameState.BallAppeared;
        onBallAppeared(saveManager.GetUsedCharacter());
    }

    public void StartGame()
    {
        if (state != GameState.BallAppeared)
        {
            return;
        }
        state = GameState.Playing;
        onGameStarted();
        BeatController.Instance.Play();
    }

    /// <summary>
    /// Freezes game time; the return to the menu waits in unscaled time.
    /// </summary>
    public void PauseGame()
    {
        Time.timeScale = 0f;
        state = GameState.Paused;
    }

    /// <summary>
    /// Music can be chosen only before the run starts.
    /// </summary>
    public bool BeginMusicSelect()
    {
        if (state != GameState.Initialized && state != GameState.BallAppeared)
        {
            return false;
        }
        onBeginMusicSelect();
        return true;
    }

    public void FinishGame()
    {
        EndGame(true);
    }

    /// <summary>
    /// Points and coins of the tile, then its checkpoint. A coin already saved as collected is not
    /// counted again.
    /// </summary>
    public void BallLanded(Tile tile)
    {
        var data = tile.data;
        if (data.pickupData != null && !IsCoinAlreadyCollected(data))
        {
            onPickup(data);
        }
        if (data.type == TileType.Checkpoint)
        {
            playStatsController.SaveCheckpoint(data.position);
            onCheckpoint(data);
        }
    }

    private bool IsCoinAlreadyCollected(TileData data)
    {
        if (data.pickupData.type != PickupType.Coin)
        {
            return false;
        }
        if (IsNormalStage)
        {
            return saveManager.IsCoinCollected(stageData.levelPackNumber, stageData.levelNumber, data.position);
        }
        if (IsDailyChallenge)
        {
            return saveManager.IsDailyCoinCollected(data.position);
        }
        return false;
    }

    /// <summary>
    /// The ball stands on an end tile.
    /// </summary>
    public void BallFinished()
    {
        onBallFinished();
        EndGame(true);
    }

    public void BallDied()
    {
        EndGame(false);
    }

    /// <summary>
    /// The state is set before onGameEnded, so its handlers read the result from it.
    /// </summary>
    private void EndGame(bool success)
    {
        if (state == GameState.FinishedSuccess || state == GameState.FinishedFailed)
        {
            return;
        }
        state = success ? GameState.FinishedSuccess : GameState.FinishedFailed;
        BeatController.Instance.Stop();
        onGameEnded(success);
    }

    /// <summary>
    /// Reloads the run; from a checkpoint it resumes with a copy of the last checkpoint's stats.
    /// </summary>
    public void RestartGame(bool fromCheckpoint)
    {
        restarting = true;
        checkpointForRestart = fromCheckpoint ? new PlayStats(playStatsController.lastCheckpoint) : null;
        LoadGameScene(sceneData);
    }

    /// <summary>
    /// The next stage (the first one of the next pack after a pack's last), the next tutorial
    /// section (the main menu after the last one), or a new daily run.
    /// </summary>
    public void NextLevel()
    {
        var data = new Hashtable();
        if (IsNormalStage)
        {
            int pack = stageData.levelPackNumber;
            int level = stageData.levelNumber + 1;
            if (level >= Database.Instance.levelPacks[pack].levelResources.Length)
            {
                pack++;
                level = 0;
            }
            data.Add("stageData", new StageData(Database.Instance.levelPacks[pack].levelResources[level], pack, level));
        }
        else if (IsTutorial)
        {
            int section = tutorialData.sectionNumber + 1;
            if (section > ConfigDatabase.Instance.tutorialConfig.lastTutorial)
            {
                ReturnToMainMenu();
                return;
            }
            var nextTutorial = new TutorialData();
            nextTutorial.levelResource = "tutorial" + section;
            nextTutorial.sectionNumber = section;
            data.Add("tutorialData", nextTutorial);
        }
        else
        {
            data.Add(SceneLoader.DailyChallengeData, dailyChallengeData);
        }
        LoadGameScene(data);
    }

    public void ReturnToMainMenu()
    {
        onGameWillExit();
        Time.timeScale = 1f;
        SceneLoader.LoadLevel(Scene.Main);
    }

    private void LoadGameScene(Hashtable data)
    {
        onGameWillExit();
        Time.timeScale = 1f;
        SceneLoader.LoadLevel(Scene.Game, data);
    }
}
