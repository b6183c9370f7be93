/*
 * Awards platform achievements by checking game and save state at three moments: when a stage
 * initializes, when the ball changes lane, and when a game ends. Initialize subscribes to events
 * on GameController and its ballController, so those must exist before it runs, and nothing is
 * checked until it has. Each check reads GameController, SaveManager or Database state. When its
 * condition holds, it logs a message, asks the platform plugin to unlock the achievement by its
 * enum name, and logs an analytics event. The class keeps no state of its own, so a condition that
 * still holds sends the same unlock request again on every later event.
 */
using UnityEngine;

public class AchievementController : MonoBehaviour
{
    #region Public methods

    /// <summary>
    /// Subscribes with +=, so calling this twice registers each handler twice and runs every check
    /// twice per event.
    /// </summary>
    public void Initialize()
    {
        GameController.Instance.onInitialized += OnGameInitialized;
        GameController.Instance.onGameEnded += OnGameEnded;
        GameController.Instance.ballController.onLaneChange += OnLaneChange;
    }

    #endregion

    #region Callbacks

    /// <summary>
    /// Runs during play on each lane change, not at game end.
    /// </summary>
    private void OnLaneChange(LaneType lane)
    {
        CheckForTheHiddenLevel(lane);
    }

    /// <summary>
    /// Trial And Error is checked as the stage starts, from the tries count already stored for the
    /// current level.
    /// </summary>
    private void OnGameInitialized()
    {
        CheckForTrialAndError();
    }

    #endregion

    #region Check methods

    private void CheckForTrialAndError()
    {
        if (GameController.Instance.IsNormalStage)
        {
            int levelPack = GameController.Instance.stageData.levelPackNumber;
            int level = GameController.Instance.stageData.levelNumber;
            SaveData.LevelProgressSave progress = SaveManager.Instance.GetLevelProgress(levelPack, level);
            // A level with no saved progress yields null and is skipped.
            if (progress != null)
            {
                // The threshold is inclusive: 99 stored tries do not unlock, 100 do.
                if (progress.tries >= 100)
                {
                    Logger.Log("Achievement Unlocked: Trial And Error");
                    PluginManager.Instance.GamePlatform.UnlockAchievent(Achievements.TrialAndError.ToString());
                    AnalyticsManager.CheckedLogEvent("Achievement_TrialAndError");
                }
            }
        }
    }

    /// <summary>
    /// Runs every end-of-game check in a fixed order. Checks that depend on the outcome read
    /// GameController.Instance.state instead of the success argument.
    /// </summary>
    private void OnGameEnded(bool success)
    {
        CheckForAllShiny();
        CheckForChallengeAccepted();
        CheckForEasyAsAPie();
        CheckForAdditionalStages();
        CheckForPathOfGlass();
        CheckForPileOfGold();
        CheckForEveryNookAndCranny();
        CheckForThreeTimesACharm();
        CheckForIDontGiveUp();
        CheckForAlmostHadIt();
        CheckForMissedSomething();
    }

    /// <summary>
    /// Only a successful normal stage with fewer than 10 points counts: 9 points unlock, 10 do not.
    /// </summary>
    private void CheckForMissedSomething()
    {
        if (GameController.Instance.IsNormalStage && GameController.Instance.state == GameState.FinishedSuccess)
        {
            if (GameController.Instance.PlayStats.NumberOfPointsCollected < 10)
            {
                Logger.Log("Achievement Unlocked: Missed Something");
                PluginManager.Instance.GamePlatform.UnlockAchievent(Achievements.MissedSomething.ToString());
                AnalyticsManager.CheckedLogEvent("Achievement_MissedSomething");
            }
        }
    }

    /// <summary>
    /// Any failed game counts, whatever the stage type, if it has strictly more than 45 points: 45
    /// does not unlock, 46 does.
    /// </summary>
    private void CheckForAlmostHadIt()
    {
        if (GameController.Instance.state == GameState.FinishedFailed)
        {
            if (GameController.Instance.PlayStats.NumberOfPointsCollected > 45)
            {
                Logger.Log("Achievement Unlocked: Almost Had It");
                PluginManager.Instance.GamePlatform.UnlockAchievent(Achievements.AlmostHadIt.ToString());
                AnalyticsManager.CheckedLogEvent("Achievement_AlmostHadIt");
            }
        }
    }

    /// <summary>
    /// Requires three stars on every level of every pack. The inner break stops at the first level
    /// under three stars, and the outer break then skips the remaining packs. With no packs at all
    /// the loops never run and allShiny stays true.
    /// </summary>
    private void CheckForIDontGiveUp()
    {
        bool allShiny = true;
        for (int i = 0; i < Database.Instance.levelPacks.Length; ++i)
        {
            for (int j = 0; j < Database.Instance.levelPacks[i].levelResources.Length; ++j)
            {
                int collectedStars = SaveManager.Instance.GetCollectedStarsForLevel(i, j);
                if (collectedStars < 3)
                {
                    allShiny = false;
                    break;
                }
            }
            if (!allShiny)
            {
                break;
            }
        }

        if (allShiny)
        {
            Logger.Log("Achievement Unlocked: I Don't Give Up");
            PluginManager.Instance.GamePlatform.UnlockAchievent(Achievements.IDontGiveUp.ToString());
            AnalyticsManager.CheckedLogEvent("Achievement_IDon'tGiveUp");
        }
    }

    /// <summary>
    /// Checks the stored win streak without checking whether this game succeeded, so any finished
    /// daily challenge unlocks while the streak is 3 or more.
    /// </summary>
    private void CheckForThreeTimesACharm()
    {
        if (GameController.Instance.IsDailyChallenge && SaveManager.Instance.GetDailyChallengeWinStreak() >= 3)
        {
            Logger.Log("Achievement Unlocked: Three Times The Charm");
            PluginManager.Instance.GamePlatform.UnlockAchievent(Achievements.ThreeTimesTheCharm.ToString());
            AnalyticsManager.CheckedLogEvent("Achievement_ThreeTimesTheCharm");
        }
    }

    /// <summary>
    /// Unlike All Shiny's pack loop, this one is not limited to normal stages. One pack with every
    /// level's coins collected is enough. allCoins is reset for each pack, and the outer break
    /// stops after the first qualifying pack, so one call unlocks at most once.
    /// </summary>
    private void CheckForEveryNookAndCranny()
    {
        for (int i = 0; i < Database.Instance.levelPacks.Length; ++i)
        {
            bool allCoins = true;
            for (int j = 0; j < Database.Instance.levelPacks[i].levelResources.Length; ++j)
            {
                SaveData.LevelProgressSave progress = SaveManager.Instance.GetLevelProgress(i, j);
                if (!progress.allCoinsCollected)
                {
                    allCoins = false;
                    break;
                }
            }
            if (allCoins)
            {
                Logger.Log("Achievement Unlocked: Every Nook And Cranny");
                PluginManager.Instance.GamePlatform.UnlockAchievent(Achievements.EveryNookAndCranny.ToString());
                AnalyticsManager.CheckedLogEvent("Achievement_EveryNookAndCranny");
                break;
            }
        }
    }

    /// <summary>
    /// Uses the saved total of coins across all play, checked after every game of any type; 500 or
    /// more unlocks.
    /// </summary>
    private void CheckForPileOfGold()
    {
        if (SaveManager.Instance.GetTotalCollectedCoins() >= 500)
        {
            Logger.Log("Achievement Unlocked: Pile of Gold");
            PluginManager.Instance.GamePlatform.UnlockAchievent(Achievements.PileOfGold.ToString());
            AnalyticsManager.CheckedLogEvent("Achievement_PileOfGold");
        }
    }

    /// <summary>
    /// Applies to one fixed level only, the one whose stageData has levelPackNumber 1 and
    /// levelNumber 2. It must be a successful normal run that reaches at least the configured
    /// hardPoints.
    /// </summary>
    private void CheckForPathOfGlass()
    {
        if (GameController.Instance.IsNormalStage &&
        GameController.Instance.state == GameState.FinishedSuccess &&
        GameController.Instance.stageData.levelNumber == 2 &&
        GameController.Instance.stageData.levelPackNumber == 1 &&
        GameController.Instance.PlayStats.NumberOfPointsCollected >= ConfigDatabase.Instance.pointsConfig.hardPoints)
        {
            Logger.Log("Achievement Unlocked: Path Of Glass");
            PluginManager.Instance.GamePlatform.UnlockAchievent(Achievements.ThePathOfGlass.ToString());
            AnalyticsManager.CheckedLogEvent("Achievement_PathOfGlass");
        }
    }

    /// <summary>
    /// Fires after every game once level pack 1 is unlocked in save data, and unlocks the
    /// YouAreNotPrepared enum entry.
    /// </summary>
    private void CheckForAdditionalStages()
    {
        if (SaveManager.Instance.IsLevelPackUnlocked(1))
        {
            Logger.Log("Achievement Unlocked: Additional Stages");
            PluginManager.Instance.GamePlatform.UnlockAchievent(Achievements.YouAreNotPrepared.ToString());
            AnalyticsManager.CheckedLogEvent("Achievement_AdditionalStages");
        }
    }

    /// <summary>
    /// Needs a successful normal stage whose stored tries equal exactly 1; a level with no saved
    /// progress is skipped.
    /// </summary>
    private void CheckForEasyAsAPie()
    {
        if (GameController.Instance.IsNormalStage && GameController.Instance.state == GameState.FinishedSuccess)
        {
            int levelPack = GameController.Instance.stageData.levelPackNumber;
            int level = GameController.Instance.stageData.levelNumber;
            SaveData.LevelProgressSave progress = SaveManager.Instance.GetLevelProgress(levelPack, level);
            if (progress != null)
            {
                if (progress.tries == 1)
                {
                    Logger.Log("Achievement Unlocked: Easy As A Pie");
                    PluginManager.Instance.GamePlatform.UnlockAchievent(Achievements.EasyAsAPie.ToString());
                    AnalyticsManager.CheckedLogEvent("Achievement_EasyAsAPie");
                }
            }
        }
    }

    /// <summary>
    /// Fires only when the new lane is the Bonus lane during a normal stage.
    /// </summary>
    private void CheckForTheHiddenLevel(LaneType lane)
    {
        if (GameController.Instance.IsNormalStage && lane == LaneType.Bonus)
        {
            Logger.Log("Achievement Unlocked: The Hidden Level");
            PluginManager.Instance.GamePlatform.UnlockAchievent(Achievements.TheHiddenLevel.ToString());
            AnalyticsManager.CheckedLogEvent("Achievement_TheHiddenLevel");
        }
    }

    /// <summary>
    /// Any successful daily challenge unlocks this, regardless of score.
    /// </summary>
    private void CheckForChallengeAccepted()
    {
        if (GameController.Instance.IsDailyChallenge && GameController.Instance.state == GameState.FinishedSuccess)
        {
            Logger.Log("Achievement Unlocked: Challenge Accepted");
            PluginManager.Instance.GamePlatform.UnlockAchievent(Achievements.ChallengeAccepted.ToString());
            AnalyticsManager.CheckedLogEvent("Achievement_ChallengeAccepted");
        }
    }

    /// <summary>
    /// Unlike I Don't Give Up, one pack with three stars on every level is enough, and only normal
    /// stages run the check. allShiny is reset for each pack and the loop breaks after the first
    /// unlock. length is read once before the loop starts.
    /// </summary>
    private void CheckForAllShiny()
    {
        if (GameController.Instance.IsNormalStage)
        {
            for (int i = 0, length = Database.Instance.levelPacks.Length; i < length; ++i)
            {
                bool allShiny = true;
                for (int j = 0; j < Database.Instance.levelPacks[i].levelResources.Length; ++j)
                {
                    int collectedStars = SaveManager.Instance.GetCollectedStarsForLevel(i, j);
                    if (collectedStars < 3)
                    {
                        allShiny = false;
                        break;
                    }
                }
                if (allShiny)
                {
                    Logger.Log("Achievement Unlocked: All Shiny");
                    PluginManager.Instance.GamePlatform.UnlockAchievent(Achievements.AllShiny.ToString());
                    AnalyticsManager.CheckedLogEvent("Achievement_AllShiny");
                    break;
                }
            }
        }
    }

    #endregion
}
