/*
 * Serves as the single access point for persistent player data, reading and writing through the
 * SaveDatabase and ConfigDatabase passed to Init, so Init must run before any other method. Most
 * setters change SaveData in memory and then call Save. Per-attempt hooks such as CoinCollected,
 * BallKilled and the try counters change memory only, and a later Save from GameEnded,
 * DailyChallengeEnded or a setter writes them. Star counts are derived on demand from stored
 * points and config thresholds, and level and pack unlocks are built on them. Coin spends and
 * volume changes notify listeners through Action fields.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class SaveManager : MonoBehaviour
{
    /// <summary>
    /// Cached scene instance; Awake sets it, and the Instance getter searches the scene only while
    /// it is still unset.
    /// </summary>
    static SaveManager instance = null;
    /// <summary>
    /// Static and initialised to an empty lambda, so ReduceCoins can invoke it without a null
    /// check; listeners attach with +=.
    /// </summary>
    public static System.Action onReduceCoinsEvent = () =>
    {
    };
    /// <summary>
    /// Raised by the volume setters with the channel that changed, after the value is stored and
    /// before it is saved.
    /// </summary>
    public System.Action<NativeAudioType> onChangeVolumeEvent = (audioType) =>
    {
    };

    SaveDatabase saveDatabase;
    ConfigDatabase configDatabase;
    /// <summary>
    /// True from the start of Syncronize until its SaveDatabase callback has finished.
    /// </summary>
    bool syncronizing;

    public static SaveManager Instance
    {
        get
        {
            // ReferenceEquals tests for a plain C# null and bypasses Unity's overloaded equality,
            // so a destroyed but still referenced component is returned rather than searched for
            // again.
            if (object.ReferenceEquals(instance, null) == true)
            {
                instance = (SaveManager)GameObject.FindObjectOfType(typeof(SaveManager));
            }

            return instance;
        }
    }

    public bool Syncronizing
    {
        get
        {
            return syncronizing;
        }
    }

    void Awake()
    {
        instance = this;
    }

    /// <summary>
    /// Stores both databases. When free checkpoints are already granted it also sets the bonus
    /// remove-ads flag, which writes the save.
    /// </summary>
    public void Init(SaveDatabase saveDatabase, ConfigDatabase configDatabase)
    {
        this.saveDatabase = saveDatabase;
        this.configDatabase = configDatabase;

        if(IsFreeCheckpointsGranted() == true)
        {
            SetBonusRemoveAdsGiven(true);
        }
    }

    /// <summary>
    /// Sets the flag and lets SaveDatabase sync. On success, old daily progress is cleared and the
    /// launch time is registered again before result is called. The flag is cleared only after
    /// result returns, so Syncronizing still reads true inside that callback. result may be null.
    /// </summary>
    public void Syncronize(Action<bool> result)
    {
        syncronizing = true;
        saveDatabase.Syncronize((bool success) =>
        {
            if (success == true)
            {
                //try clearing old daily progress
                DailyEventController.Instance.ClearOldDailyChallengeProgress();

                //corectly register launch time after a sync
                RegisterGameLaunch(DateTime.Now.ToBinary());
            }
            if (result != null)
            {
                result(success);
            }

            syncronizing = false;
        });
    }

    public SaveData.LevelProgressSave GetLevelProgress(int levelPack, int levelNumber)
    {
        return saveDatabase.SaveData.GetProgressForLevel(levelPack, levelNumber);
    }

    public SaveData.LevelProgressSave GetDailyChallengeProgress()
    {
        return saveDatabase.SaveData.DailyChallenge.progress;
    }

    public DailyChallengeDifficulty GetDailyChallengeDifficulty()
    {
        return saveDatabase.SaveData.DailyChallenge.difficulty;
    }

    public int GetDailyChallengeRecordForDifficutly(DailyChallengeDifficulty difficulty)
    {
        return saveDatabase.SaveData.GetDailyChallangeRecordForDifficulty(difficulty).totalScore;
    }

    public void SetDailyChallengeDifficulty(DailyChallengeDifficulty difficulty)
    {
        saveDatabase.SaveData.DailyChallenge.difficulty = difficulty;
        saveDatabase.Save();
    }

    public int GetDailyChallengePercentage()
    {
        return saveDatabase.SaveData.DailyChallenge.percent;
    }

    public int GetDailyChallengeWinStreak()
    {
        return saveDatabase.SaveData.DailyChallenge.winStreak;
    }

    /// <summary>
    /// Counts how many of the three config thresholds the stored best points reach, giving 0 to 3.
    /// With easy 10, medium 20, hard 30 and 25 points, the first two checks pass and 2 is returned.
    /// </summary>
    public int GetCollectedStarsForLevel(int levelPack, int levelNumber)
    {
        var pointsCollected = GetLevelProgress(levelPack, levelNumber).pointsCollected;
        int collectedStars = 0;

        if (pointsCollected >= configDatabase.pointsConfig.easyPoints)
        {
            collectedStars++;
        }

        if (pointsCollected >= configDatabase.pointsConfig.mediumPoints)
        {
            collectedStars++;
        }

        if (pointsCollected >= configDatabase.pointsConfig.hardPoints)
        {
            collectedStars++;
        }

        return collectedStars;
    }

    /// <summary>
    /// Sums stars over every level of every pack listed in Database, reading each level's progress,
    /// so the cost grows with the total level count; IsLevelPackUnlocked calls it on each check.
    /// </summary>
    public int GetTotalCollectedStars()
    {
        int totalStars = 0;
        for (int levelPack = 0; levelPack < Database.Instance.levelPacks.Length; levelPack++)
        {
            for (int levelNumber = 0; levelNumber < Database.Instance.levelPacks[levelPack].levelResources.Length; levelNumber++)
            {
                totalStars += GetCollectedStarsForLevel(levelPack, levelNumber);
            }
        }

        return totalStars;
    }

    public int GetTotalCollectedCoins()
    {
        return saveDatabase.SaveData.Player.coins;
    }

    public void AddCoinsOutsideOfStage(int amount)
    {
        saveDatabase.SaveData.Player.coins += amount;

        saveDatabase.Save();
    }

    /// <summary>
    /// Counts the spend, deducts amount and saves. It then logs the spend with the item name and
    /// logs a milestone event when the spend count is exactly 1, 3 or 10. Listeners of
    /// onReduceCoinsEvent are notified last.
    /// </summary>
    public void ReduceCoins(int amount, string itemName = "")
    {
        saveDatabase.SaveData.Player.coinPurchases++;
        saveDatabase.SaveData.Player.coins -= amount;

        saveDatabase.Save();

        AnalyticsManager.LogEvent("purchase-coin VALUE " + itemName, null);

        switch (saveDatabase.SaveData.player.coinPurchases)
        {
            case 1:
                AnalyticsManager.CheckedLogEvent("first-purchase-coin", "platform", PlatformChecker.PlatformType.ToString());
                break;
            case 3:
                AnalyticsManager.CheckedLogEvent("second-purchase-coin", "platform", PlatformChecker.PlatformType.ToString());
                break;
            case 10:
                AnalyticsManager.CheckedLogEvent("tenth-purchase-coin", "platform", PlatformChecker.PlatformType.ToString());
                break;
            default:
                break;
        }

        onReduceCoinsEvent();
    }

    /// <summary>
    /// Level 0 of pack 0 is always open. Any later level needs at least one star on the level
    /// before it in the same pack, and the first level of any other pack follows its pack's unlock.
    /// Example: level 4 of pack 1 opens once level 3 of pack 1 has a star.
    /// </summary>
    public bool IsLevelUnlcokked(int levelPack, int levelNumber)
    {
        //first level is always unlocked
        if (levelPack == 0 && levelNumber == 0)
        {
            return true;
        }

        //if the level is not the first for the current level pack, unlock based on requirement
        if (levelNumber > 0)
        {
            return GetCollectedStarsForLevel(levelPack, levelNumber - 1) > 0;
        }
        else
        {
            //this is the first level for this level pack, based unlock on level pack unlock
            return IsLevelPackUnlocked(levelPack);
        }

    }

    public bool IsLevelPackPurchased(int levelPack)
    {
        return saveDatabase.SaveData.PurchasedPacks.Contains(levelPack);
    }

    /// <summary>
    /// A purchased pack is unlocked whatever its index. Otherwise an index outside the requirement
    /// table is locked, and an in-range one needs the total star count to reach its requirement, so
    /// 15 stars against a requirement of 15 unlocks it.
    /// </summary>
    public bool IsLevelPackUnlocked(int levelPack)
    {
        //if level pack is purchased, return true automatically
        if (saveDatabase.SaveData.PurchasedPacks.Contains(levelPack))
        {
            return true;
        }

        if (!(0 <= levelPack && levelPack < ConfigDatabase.Instance.progressConfig.levelpackRequirements.Length))
        {
            return false;
        }

        return GetTotalCollectedStars() >= ConfigDatabase.Instance.progressConfig.levelpackRequirements[levelPack];
    }

    /// <summary>
    /// Adds the pack only once, so repeated purchases leave a single entry; the save is written
    /// either way.
    /// </summary>
    public void PurchaseLevelPack(int levelPack)
    {
        if (!saveDatabase.SaveData.PurchasedPacks.Contains(levelPack))
        {
            saveDatabase.SaveData.PurchasedPacks.Add(levelPack);
        }

        saveDatabase.Save();
    }

    /// <summary>
    /// Negative indices mark tutorial play and are ignored. The count changes only in memory until
    /// something calls Save.
    /// </summary>
    public void IncrementNumberOfTries(int levelPackNumber, int levelNumber)
    {
        //don't save tutorial tries.
        if (levelPackNumber < 0 || levelNumber < 0)
        {
            return;
        }

        var progress = saveDatabase.SaveData.GetProgressForLevel(levelPackNumber, levelNumber);
        progress.tries++;
    }

    /// <summary>
    /// Raises both the current attempt count and the lifetime total; neither is saved here.
    /// </summary>
    public void IncrementDailyTries()
    {
        saveDatabase.SaveData.DailyChallenge.progress.tries++;
        saveDatabase.SaveData.DailyChallenge.totalTries++;
    }

    /// <summary>
    /// Counts the in-app purchase, logs a milestone event at exactly 1, 3 and 10 purchases, then
    /// saves.
    /// </summary>
    public void IncrementIAP()
    {
        saveDatabase.SaveData.player.iapPurchases++;

        switch (saveDatabase.SaveData.player.iapPurchases)
        {
            case 1:
                AnalyticsManager.CheckedLogEvent("first-purchase-iap", "platform", PlatformChecker.PlatformType.ToString());
                break;
            case 3:
                AnalyticsManager.CheckedLogEvent("second-purchase-iap", "platform", PlatformChecker.PlatformType.ToString());
                break;
            case 10:
                AnalyticsManager.CheckedLogEvent("tenth-purchase-iap", "platform", PlatformChecker.PlatformType.ToString());
                break;
            default:
                break;
        }

        saveDatabase.Save();
    }

    public SaveData.TutorialProgressSave GetTutorialProgress(int tutorialSection)
    {
        return saveDatabase.SaveData.GetTutorialProgress(tutorialSection);
    }

    /// <summary>
    /// Changes the try count in memory only; a later Save, such as the one in TutorialEnded, writes
    /// it.
    /// </summary>
    public void IncrementTutorialTries(int tutorialSeciton)
    {
        saveDatabase.SaveData.GetTutorialProgress(tutorialSeciton).tries++;
    }

    /// <summary>
    /// Updates one level's record when a play ends, and skips negative (tutorial) indices. finished
    /// latches: once true, a later failure cannot clear it. The all-coins flag is recomputed on
    /// every call, and best points can only rise, and only on a successful run.
    /// </summary>
    public void GameEnded(int levelPackNumber, int levelNumber, PlayStats playStats, bool success)
    {
        //don't save tutorial progress.
        if (levelPackNumber < 0 || levelNumber < 0)
        {
            return;
        }

        var progress = saveDatabase.SaveData.GetProgressForLevel(levelPackNumber, levelNumber);
        if (progress.finished == false)
        {
            progress.finished = success;
        }

        //check coins
        var allCoins = GameController.Instance.levelController.level.data.ListPickups(0, GameController.Instance.levelController.level.data.tiles.GetLength(1), PickupType.Coin);
        var allCoinsCount = allCoins.Count;

        foreach (var coin in allCoins)
        {
            if (progress.pickedUpCoins.Contains(new SaveData.PositionForSave(coin.position)))
            {
                allCoinsCount--;
            }
        }

        if (allCoinsCount <= 0)
        {
            progress.allCoinsCollected = true;
        }
        else
        {
            progress.allCoinsCollected = false;
        }

        //update max points.
        if (success == true)
        {
            // Keeps the higher of the stored and new points, so a run scoring 12 after a best of
            // 18 leaves 18.
            if (progress.pointsCollected < playStats.NumberOfPointsCollected)
            {
                progress.pointsCollected = playStats.NumberOfPointsCollected;
            }
        }

        saveDatabase.Save();
    }

    /// <summary>
    /// Only a success at least one day after the last win, as DaysSincePreviousTime reports it,
    /// stamps the time and extends the streak. If it returns 0, a second win that day changes
    /// nothing. The save is written either way.
    /// </summary>
    public void DailyChallengeEnded(PlayStats playStats, bool success)
    {
        //since we are recording the current time anyway, lets use it as indicator to add to winstreak
        if (success == true && DailyEventController.DaysSincePreviousTime(saveDatabase.SaveData.DailyChallenge.lastWinTime) > 0)
        {
            saveDatabase.SaveData.DailyChallenge.lastWinTime = DateTime.Now.ToBinary();
            saveDatabase.SaveData.DailyChallenge.winStreak++;
        }

        saveDatabase.Save();
    }

    /// <summary>
    /// Marks the section finished on its first success, then saves, which also writes any tutorial
    /// tries counted in memory.
    /// </summary>
    public void TutorialEnded(int sectionNumber, PlayStats playStats, bool success)
    {
        var progress = saveDatabase.SaveData.GetTutorialProgress(sectionNumber);
        if (progress.finished == false)
        {
            progress.finished = success;
        }

        saveDatabase.Save();
    }

    /// <summary>
    /// Records the coin's position for the level and adds one coin to the balance, in memory only;
    /// the next Save, such as in GameEnded, writes both. Tutorial play with negative indices is
    /// ignored.
    /// </summary>
    public void CoinCollected(int levelPackNumber, int levelNumber, Position position)
    {
        //don't save tutorial progress.
        if (levelPackNumber < 0 || levelNumber < 0)
        {
            return;
        }

        var progress = saveDatabase.SaveData.GetProgressForLevel(levelPackNumber, levelNumber);
        progress.pickedUpCoins.Add(new SaveData.PositionForSave(position));

        saveDatabase.SaveData.Player.coins++;
    }

    public void CharacterVideoWatched()
    {
        saveDatabase.SaveData.Player.watchedCharacterVideos++;

        saveDatabase.Save();
    }

    /// <summary>
    /// Checks the same position set that CoinCollected fills, so a level can tell which coins were
    /// already picked up.
    /// </summary>
    public bool IsCoinCollected(int levelPackNumber, int levelNumber, Position position)
    {
        var progress = saveDatabase.SaveData.GetProgressForLevel(levelPackNumber, levelNumber);
        return progress.pickedUpCoins.Contains(new SaveData.PositionForSave(position));
    }

    /// <summary>
    /// Daily counterpart of CoinCollected, with no index guard; it is also unsaved until a later
    /// Save.
    /// </summary>
    public void DailyCoinCollected(Position position)
    {
        var progress = saveDatabase.SaveData.DailyChallenge.progress;
        progress.pickedUpCoins.Add(new SaveData.PositionForSave(position));

        saveDatabase.SaveData.Player.coins++;
    }

    public bool IsDailyCoinCollected(Position position)
    {
        var progress = saveDatabase.SaveData.DailyChallenge.progress;
        return progress.pickedUpCoins.Contains(new SaveData.PositionForSave(position));
    }

    /// <summary>
    /// Stores the launch time in the DateTime.ToBinary form that Syncronize passes, then saves.
    /// </summary>
    public void RegisterGameLaunch(long time)
    {
        saveDatabase.SaveData.DailyChallenge.lastLaunchTime = time;
        saveDatabase.Save();
    }

    public long GetLastGameLaunchTime()
    {
        return saveDatabase.SaveData.DailyChallenge.lastLaunchTime;
    }

    /// <summary>
    /// Resets the day's progress, percent and difficulty choice. The win streak is dropped when the
    /// last win is more than one day back: a difference of 2 resets it, while 1 keeps it.
    /// </summary>
    public void ClearDailyChallengeProgress()
    {
        saveDatabase.SaveData.DailyChallenge.progress = new SaveData.LevelProgressSave();
        saveDatabase.SaveData.DailyChallenge.percent = 0;
        saveDatabase.SaveData.DailyChallenge.difficulty = DailyChallengeDifficulty.Unselected;

        int difference = DailyEventController.DaysSincePreviousTime(saveDatabase.SaveData.DailyChallenge.lastWinTime);

        //reset winstreak challenge if challenge not finished for more than two days
        if (difference > 1)
        {
            saveDatabase.SaveData.DailyChallenge.winStreak = 0;
        }

        saveDatabase.Save();
    }

    /// <summary>
    /// Only a death further along (higher index) than the previous daily death counts. The score
    /// grows by the absolute change in percent, so a stored 30 and a new 45 add 15, and then
    /// percent and death position are updated. The lane, derived from height, gets a new record
    /// only if its key already exists and the position is further than that record.
    /// </summary>
    public void BallKilledOnDaily(DailyChallengeDifficulty difficulty, Position position, int percent)
    {
        if (saveDatabase.SaveData.DailyChallenge.progress.lastDeathPosition.index < position.index)
        {
            var totalScoreIncrement = Mathf.Abs(percent - saveDatabase.SaveData.DailyChallenge.percent);
            saveDatabase.SaveData.GetDailyChallangeRecordForDifficulty(difficulty).totalScore += totalScoreIncrement;
            saveDatabase.SaveData.DailyChallenge.percent = percent;
            saveDatabase.SaveData.DailyChallenge.progress.lastDeathPosition = new SaveData.PositionForSave(position);

            var currentLane = (int)LaneCalculator.GetDifficultyForHeight(position.height, ConfigDatabase.Instance.levelConfig);

            var recordsPerLane = GetDailyChallengeProgress().recordsPerLane;
            if (recordsPerLane != null && recordsPerLane.ContainsKey(currentLane))
            {
                if (recordsPerLane[currentLane].index < position.index)
                {
                    recordsPerLane[currentLane] = position;
                }
            }

            //don't save here, no need, but save is achievement becomes needed

            Logger.Log("Daily Challenge score increment: " + totalScoreIncrement + " total: " + saveDatabase.SaveData.GetDailyChallangeRecordForDifficulty(difficulty).totalScore);
        }
    }

    /// <summary>
    /// Unlike the daily version, this stores the death position on every call, even one behind the
    /// previous death. The per-lane record still moves only forward, and only for lanes already
    /// present.
    /// </summary>
    public void BallKilled(int levelPackNumber, int levelNumber, Position position)
    {
        var progress = saveDatabase.SaveData.GetProgressForLevel(levelPackNumber, levelNumber);
        progress.lastDeathPosition = new SaveData.PositionForSave(position);

        var currentLane = (int)LaneCalculator.GetDifficultyForHeight(position.height, ConfigDatabase.Instance.levelConfig);

        var recordsPerLane = GetLevelProgress(levelPackNumber, levelNumber).recordsPerLane;
        if (recordsPerLane != null && recordsPerLane.ContainsKey(currentLane))
        {
            if (recordsPerLane[currentLane].index < position.index)
            {
                recordsPerLane[currentLane] = position;
            }
        }

        //don't save here, no need, but save is achievement becomes needed
    }

    /// <summary>
    /// Replaces all progress by having SaveDatabase write an empty save to disk.
    /// </summary>
    public void ResetAllProgress()
    {
        saveDatabase.CreateEmptySaveOnDisk();
    }

    public void ChangeLanguage(string languageCode)
    {
        saveDatabase.SaveData.Settings.language = languageCode;
        saveDatabase.Save();
    }

    /// <summary>
    /// A stored empty string means no language was chosen, so defaultLanguage is returned.
    /// </summary>
    public string GetLanguageCode(string defaultLanguage = "en")
    {
        if (saveDatabase.SaveData.Settings.language == string.Empty)
        {
            return defaultLanguage;
        }
        else
        {
            return saveDatabase.SaveData.Settings.language;
        }
    }

    public bool IsTutorialCompleted()
    {
        return saveDatabase.SaveData.Player.tutorialCompleted;
    }

    public void RegisterTutorialCompleted()
    {
        saveDatabase.SaveData.Player.tutorialCompleted = true;
        saveDatabase.Save();
    }

    /// <summary>
    /// Walks up from firstSection and stops at the first unfinished section. If all are finished,
    /// the loop runs past the end and lastSection + 1 is returned. Example: sections 0 to 3 with 0
    /// and 1 finished gives 2.
    /// </summary>
    public int GetCurrentTutorialSection(int firstSection, int lastSection)
    {
        //we have to make it actually so we get firstSection if no progress, and increment if a section is completed
        int currentSection = firstSection;
        for (; currentSection <= lastSection; currentSection++)
        {
            if (saveDatabase.SaveData.GetTutorialProgress(currentSection).finished == false)
            {
                break;
            }
        }

        return currentSection;
    }

    public CharacterId GetUsedCharacter()
    {
        return saveDatabase.SaveData.Player.selectedCharacter;
    }

    public void SetUsedCharacter(CharacterId character)
    {
        saveDatabase.SaveData.Player.selectedCharacter = character;
        saveDatabase.Save();
    }

    /// <summary>
    /// Blob counts as owned without any stored entry; every other character needs a matching entry,
    /// found by a linear scan.
    /// </summary>
    public bool HasOwnedCharacter(CharacterId character)
    {
        if (character == CharacterId.Blob)
        {
            return true;
        }

        foreach (var ownedCharacter in saveDatabase.SaveData.OwnedCharacters)
        {
            if (ownedCharacter.character == character)
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Skips characters already owned, so no duplicate entry is stored, and Blob is never stored
    /// through this path.
    /// </summary>
    public void AddOwnedCharacter(CharacterId character)
    {
        if (HasOwnedCharacter(character) == false)
        {
            saveDatabase.SaveData.OwnedCharacters.Add(new SaveData.CharacterSave(character));
            saveDatabase.Save();
        }
    }

    /// <summary>
    /// Builds a new list from the stored entries only, so Blob appears only if an entry for it
    /// exists.
    /// </summary>
    public List<CharacterId> GetAllOwnedCharacters()
    {
        var returnList = new List<CharacterId>();
        foreach (var character in saveDatabase.SaveData.OwnedCharacters)
        {
            returnList.Add(character.character);
        }

        return returnList;
    }

    public List<MusicType> GetOwnedMusicList()
    {
        var returnList = new List<MusicType>();
        foreach (var music in saveDatabase.SaveData.OwnedMusicList)
        {
            returnList.Add(music.type);
        }

        return returnList;
    }

    /// <summary>
    /// Appends without checking HasMusic, so a type already owned gets another entry.
    /// </summary>
    public void AddOwnedMusic(MusicType type)
    {
        saveDatabase.SaveData.OwnedMusicList.Add(new SaveData.MusicSave(type));
        saveDatabase.Save();
    }

    public bool HasMusic(MusicType type)
    {
        foreach (var music in saveDatabase.SaveData.OwnedMusicList)
        {
            if (music.type == type)
            {
                return true;
            }
        }

        return false;
    }

    public void SetOwnedMusic(MusicType type)
    {
        saveDatabase.SaveData.OwnedMusicList.Add(new SaveData.MusicSave(type));
        saveDatabase.Save();
    }

    public bool IsRateItSuppressed()
    {
        return saveDatabase.SaveData.Player.rateItSuppressed;
    }

    public void SetRateItSuppressed(bool suppressed)
    {
        saveDatabase.SaveData.Player.rateItSuppressed = suppressed;
        saveDatabase.Save();
    }

    public bool IsRemoveAdsPurchased()
    {
        return saveDatabase.SaveData.Player.removeAdsPurchased;
    }

    public void SetRemoveAdsPurchased(bool purchased)
    {
        saveDatabase.SaveData.Player.removeAdsPurchased = purchased;
        saveDatabase.Save();
    }

    public bool IsBonusRemoveAdsGiven()
    {
        return saveDatabase.SaveData.Player.removeAdsGiven;
    }

    public void SetBonusRemoveAdsGiven(bool purchased)
    {
        saveDatabase.SaveData.Player.removeAdsGiven = purchased;
        saveDatabase.Save();
    }

    public bool IsFreeCheckpointsGranted()
    {
        return saveDatabase.SaveData.Player.freeCheckpointsPurchased;
    }

    public void SetFreeCheckpoints(bool granted)
    {
        saveDatabase.SaveData.Player.freeCheckpointsPurchased = granted;
        saveDatabase.Save();
    }

    public bool IsReceiptChecked()
    {
        return saveDatabase.SaveData.Player.receiptChecked;
    }

    public void SetReceiptChecked(bool check)
    {
        saveDatabase.SaveData.Player.receiptChecked = check;
        saveDatabase.Save();
    }

    /// <summary>
    /// The getter creates an empty list and assigns it when the stored one is null, without saving;
    /// the setter saves.
    /// </summary>
    public List<VoiceType> ExistsVoiceMakers { get => saveDatabase.SaveData.VoiceMakerSettingsSave.existsVoiceType != null ? saveDatabase.SaveData.VoiceMakerSettingsSave.existsVoiceType : (saveDatabase.SaveData.VoiceMakerSettingsSave.existsVoiceType = new List<VoiceType>()); set { saveDatabase.SaveData.VoiceMakerSettingsSave.existsVoiceType = value; saveDatabase.Save(); } }
    /// <summary>
    /// Each volume setter stores the value, raises onChangeVolumeEvent for its channel and then
    /// saves, so listeners read the new value through these getters.
    /// </summary>
    public float MasterVolume { get => saveDatabase.SaveData.Settings.masterVolume; set { saveDatabase.SaveData.Settings.masterVolume = value; onChangeVolumeEvent(NativeAudioType.Master); saveDatabase.Save(); } }
    public float MusicVolume { get => saveDatabase.SaveData.Settings.musicVolume; set { saveDatabase.SaveData.Settings.musicVolume = value; onChangeVolumeEvent(NativeAudioType.Music); saveDatabase.Save(); } }
    public float SoundVolume { get => saveDatabase.SaveData.Settings.soundVolume; set { saveDatabase.SaveData.Settings.soundVolume = value; onChangeVolumeEvent(NativeAudioType.Sound); saveDatabase.Save(); } }
    public bool TapIndicator { get => saveDatabase.SaveData.Settings.tapIndicator; set { saveDatabase.SaveData.Settings.tapIndicator = value; saveDatabase.Save(); } }
    public CloudSaveAutoSync AutoSync { get => saveDatabase.SaveData.Settings.autoSync; set { saveDatabase.SaveData.Settings.autoSync = value; saveDatabase.Save(); } }

    public QualitySettingsData GetQualitySettings()
    {
        return saveDatabase.SaveData.qualitySettings;
    }

    public void SetQualitySettings(QualitySettingsData settings)
    {
        saveDatabase.SaveData.qualitySettings = settings;
        saveDatabase.Save();
    }

    public MusicType GetSelectedMusic()
    {
        return saveDatabase.SaveData.SelectedMusic.music;
    }

    public void SetSelectedMusic(MusicType music)
    {
        saveDatabase.SaveData.selectedMusic.music = music;
        saveDatabase.Save();
    }

    public int WatchedCharacterVideoNum()
    {
        return saveDatabase.SaveData.Player.watchedCharacterVideos;
    }
}
