/*
 * Drives SaveManager through its public calls to check what survives a relaunch, how points become
 * stars and unlocks, how coins are added, spent and picked up, how deaths set lane records, and
 * how syncing with the cloud copy behaves. A second Boot in one test reads back whatever the first
 * manager stored, which is how persistence and reset are observed. SetPoints writes points
 * straight onto level progress, so star and unlock rules are tested without playing a level.
 */
using System.IO;
using UnityEngine;
using Xunit;

/// <summary>
/// Saves, stars and unlocks, coins: run through SaveManager as a scene joins it.
/// </summary>
public class SaveTests : TestBase
{
    /// <summary>
    /// The config and level databases are created first so ConfigDatabase.Instance is already set
    /// when Init reads it. Every call builds a new manager over a new SaveDatabase, so a second
    /// call acts as a relaunch over the same stored save.
    /// </summary>
    static SaveManager Boot()
    {
        var databases = new GameObject("Databases");
        databases.AddComponent<ConfigDatabase>();
        databases.AddComponent<Database>();
        var saveManager = new GameObject("SaveManager").AddComponent<SaveManager>();
        saveManager.Init(new SaveDatabase(), ConfigDatabase.Instance);
        return saveManager;
    }

    /// <summary>
    /// The tests rely on GetLevelProgress handing back the live record, because stars and unlocks
    /// are read right after this write with no save step in between.
    /// </summary>
    static void SetPoints(SaveManager saveManager, int pack, int level, int points)
    {
        saveManager.GetLevelProgress(pack, level).pointsCollected = points;
    }

    [Fact]
    public void SaveIsReadBackByANewSaveDatabaseAndResetWipesIt()
    {
        var first = Boot();
        Assert.Equal("en", first.GetLanguageCode());
        first.AddCoinsOutsideOfStage(120);
        SetPoints(first, 0, 3, 25);
        first.CoinCollected(0, 3, new Position(7, 2));
        first.IncrementDailyTries();
        first.AddOwnedCharacter(CharacterId.Cat);
        first.SetUsedCharacter(CharacterId.Cat);
        first.SetSelectedMusic(MusicType.Ingame002);
        first.ChangeLanguage("de");
        first.PurchaseLevelPack(2);

        var second = Boot();
        // 120 coins added outside a stage plus the one coin picked up at (7, 2) gives 121.
        Assert.Equal(121, second.GetTotalCollectedCoins());
        Assert.Equal(2, second.GetCollectedStarsForLevel(0, 3));
        Assert.True(second.IsCoinCollected(0, 3, new Position(7, 2)));
        Assert.Equal(1, second.GetDailyChallengeProgress().tries);
        Assert.Equal(CharacterId.Cat, second.GetUsedCharacter());
        Assert.True(second.HasOwnedCharacter(CharacterId.Cat));
        Assert.Equal(MusicType.Ingame002, second.GetSelectedMusic());
        Assert.Equal("de", second.GetLanguageCode());
        Assert.True(second.IsLevelPackPurchased(2));

        // Reset must clear the running manager and the stored save alike: the third Boot sees no
        // coins, no purchase and the default Blob character, yet save.json is still on disk.
        second.ResetAllProgress();
        Assert.Equal(0, second.GetTotalCollectedCoins());
        var third = Boot();
        Assert.Equal(0, third.GetTotalCollectedCoins());
        Assert.False(third.IsLevelPackPurchased(2));
        Assert.Equal(CharacterId.Blob, third.GetUsedCharacter());
        Assert.True(File.Exists(Path.Combine(Application.persistentDataPath, "save.json")));
    }

    [Fact]
    public void StarsFollowThePointThresholds()
    {
        var saveManager = Boot();
        var points = ConfigDatabase.Instance.pointsConfig;

        Assert.Equal(0, saveManager.GetCollectedStarsForLevel(0, 0));
        // Level 1 of pack 0 stays locked until level 0 earns its first star, which comes exactly
        // at easyPoints and not one point below.
        Assert.False(saveManager.IsLevelUnlcokked(0, 1));
        SetPoints(saveManager, 0, 0, points.easyPoints - 1);
        Assert.Equal(0, saveManager.GetCollectedStarsForLevel(0, 0));
        SetPoints(saveManager, 0, 0, points.easyPoints);
        Assert.Equal(1, saveManager.GetCollectedStarsForLevel(0, 0));
        Assert.True(saveManager.IsLevelUnlcokked(0, 1));
        SetPoints(saveManager, 0, 0, points.hardPoints);
        Assert.Equal(3, saveManager.GetCollectedStarsForLevel(0, 0));
        Assert.Equal(3, saveManager.GetTotalCollectedStars());
    }

    [Fact]
    public void PacksUnlockByStarsOrPurchaseAndNotBeyondTheRequirements()
    {
        var saveManager = Boot();
        var needed = ConfigDatabase.Instance.progressConfig.levelpackRequirements;
        int hard = ConfigDatabase.Instance.pointsConfig.hardPoints;

        // One star short of pack 1, then exactly its requirement.
        for (int level = 0; level < needed[1] / 3; level++)
        {
            SetPoints(saveManager, 0, level, hard);
        }
        // For example, if pack 1 needs 9 stars, levels 0 to 2 get three stars each, then level 0
        // drops to mediumPoints and two stars, giving 8; the check below only holds when needed[1]
        // is a multiple of 3.
        SetPoints(saveManager, 0, 0, ConfigDatabase.Instance.pointsConfig.mediumPoints);
        Assert.Equal(needed[1] - 1, saveManager.GetTotalCollectedStars());
        Assert.False(saveManager.IsLevelPackUnlocked(1));
        Assert.False(saveManager.IsLevelUnlcokked(1, 0));
        SetPoints(saveManager, 0, 0, hard);
        Assert.True(saveManager.IsLevelPackUnlocked(1));
        Assert.True(saveManager.IsLevelUnlcokked(1, 0));

        Assert.False(saveManager.IsLevelPackUnlocked(2));
        // Buying pack 2 twice must still leave it simply unlocked, even though its star
        // requirement was not met just above.
        saveManager.PurchaseLevelPack(2);
        saveManager.PurchaseLevelPack(2);
        Assert.True(saveManager.IsLevelPackUnlocked(2));
        Assert.True(saveManager.IsLevelUnlcokked(2, 0));

        // Every level of every pack at three stars still leaves a pack past the requirements locked.
        for (int pack = 0; pack < Database.Instance.levelPacks.Length; pack++)
        {
            for (int level = 0; level < Database.Instance.levelPacks[pack].levelResources.Length; level++)
            {
                SetPoints(saveManager, pack, level, hard);
            }
        }
        // 81 stars at three per level means 27 levels across all packs; index needed.Length is one
        // past the last pack with a star requirement, so stars alone never open it and only a
        // purchase does.
        Assert.Equal(81, saveManager.GetTotalCollectedStars());
        Assert.False(saveManager.IsLevelPackUnlocked(needed.Length));
        saveManager.PurchaseLevelPack(needed.Length);
        Assert.True(saveManager.IsLevelPackUnlocked(needed.Length));
    }

    [Fact]
    public void CoinsAreAddedReducedAndPickedUpByPosition()
    {
        var saveManager = Boot();
        int reduceEvents = 0;
        // The event is static, so the handler is removed in finally to keep it out of later tests.
        System.Action onReduce = () => reduceEvents++;
        SaveManager.onReduceCoinsEvent += onReduce;
        try
        {
            saveManager.AddCoinsOutsideOfStage(30);
            saveManager.ReduceCoins(12, "Checkpoint");
            Assert.Equal(18, saveManager.GetTotalCollectedCoins());
            Assert.Equal(1, reduceEvents);
        }
        finally
        {
            SaveManager.onReduceCoinsEvent -= onReduce;
        }

        // From 18, the expected 20 means exactly two of these three pickups add a coin; coins are
        // tracked by pack, level and position, so the neighbouring cell (9, 6) and the -1 pack and
        // level stay uncollected.
        saveManager.CoinCollected(1, 4, new Position(9, 5));
        saveManager.CoinCollected(-1, -1, new Position(9, 5));
        saveManager.DailyCoinCollected(new Position(3, 1));
        Assert.Equal(20, saveManager.GetTotalCollectedCoins());
        Assert.True(saveManager.IsCoinCollected(1, 4, new Position(9, 5)));
        Assert.False(saveManager.IsCoinCollected(1, 4, new Position(9, 6)));
        Assert.False(saveManager.IsCoinCollected(-1, -1, new Position(9, 5)));
        Assert.True(saveManager.IsDailyCoinCollected(new Position(3, 1)));
    }

    [Fact]
    public void DeathsMoveTheLaneRecordsForward()
    {
        var saveManager = Boot();
        var progress = saveManager.GetLevelProgress(0, 0);

        // Only the further death at index 10 stays as the Medium lane record, while
        // lastDeathPosition follows the latest death at 6; the Easy lane, never reached, keeps
        // index -1.
        saveManager.BallKilled(0, 0, new Position(10, 5));
        saveManager.BallKilled(0, 0, new Position(6, 5));
        Assert.Equal(new Position(10, 5), progress.recordsPerLane[(int)LaneType.Medium]);
        Assert.Equal(-1, progress.recordsPerLane[(int)LaneType.Easy].index);
        Assert.Equal(6, progress.lastDeathPosition.index);

        // Daily: only a death further along scores, by the change in percent.
        saveManager.BallKilledOnDaily(DailyChallengeDifficulty.Easy, new Position(20, 1), 25);
        // The death at 15 with 20 percent must not lower the stored 25; the one at 30 raises the
        // record to 40 and sets the Hard lane record to index 30.
        saveManager.BallKilledOnDaily(DailyChallengeDifficulty.Easy, new Position(15, 1), 20);
        saveManager.BallKilledOnDaily(DailyChallengeDifficulty.Easy, new Position(30, 9), 40);
        Assert.Equal(40, saveManager.GetDailyChallengeRecordForDifficutly(DailyChallengeDifficulty.Easy));
        Assert.Equal(30, saveManager.GetDailyChallengeProgress().recordsPerLane[(int)LaneType.Hard].index);
    }

    [Fact]
    public void SyncGoesThroughTheCloudSaveAndReloadsANewerCloudCopy()
    {
        var saveManager = Boot();
        saveManager.AddCoinsOutsideOfStage(40);
        bool? result = null;
        saveManager.Syncronize(success => result = success);
        Assert.False(result);
        Assert.Equal(0, saveManager.GetLastGameLaunchTime());

        // After login the callback runs while Syncronizing is still true, the flag is cleared only
        // after it returns, and a successful sync records a launch time.
        PluginManager.Instance.GamePlatform.Login(login => { });
        bool syncingInCallback = false;
        saveManager.Syncronize(success => { result = success; syncingInCallback = saveManager.Syncronizing; });
        Assert.True(result);
        Assert.True(syncingInCallback);
        Assert.False(saveManager.Syncronizing);
        Assert.NotEqual(0, saveManager.GetLastGameLaunchTime());

        // Another device wrote a newer cloud copy: the next sync brings its coins in.
        var cloudFile = Path.Combine(CloudSave.CloudFolder, "save.json");
        // The edit depends on the save JSON writing coins exactly as "coins": 40; if that format
        // changes, Replace finds nothing and the 700 check fails. The later write time makes the
        // cloud copy the newer one, and a null callback is accepted.
        File.WriteAllText(cloudFile, File.ReadAllText(cloudFile).Replace("\"coins\": 40", "\"coins\": 700"));
        File.SetLastWriteTimeUtc(cloudFile, System.DateTime.UtcNow.AddMinutes(5));
        saveManager.Syncronize(null);
        Assert.Equal(700, saveManager.GetTotalCollectedCoins());
    }
}
