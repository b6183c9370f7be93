using System;
using System.Collections.Generic;

/// <summary>
/// Everything the player has earned or chosen; SaveDatabase writes it to disk as JSON. Members are
/// mutated in place through the getters, and Player/player and SelectedMusic/selectedMusic name
/// the same objects.
/// </summary>
[Serializable]
public class SaveData
{
    public PlayerSave player = new PlayerSave();
    public SettingsSave Settings = new SettingsSave();
    public DailyChallengeSave DailyChallenge = new DailyChallengeSave();
    public List<int> PurchasedPacks = new List<int>();
    public List<CharacterSave> OwnedCharacters = new List<CharacterSave>();
    /// <summary>
    /// A new save owns the song it starts with (SelectedMusicSave's IngameBeat).
    /// </summary>
    public List<MusicSave> OwnedMusicList = new List<MusicSave> { new MusicSave(MusicType.IngameBeat) };
    public SelectedMusicSave selectedMusic = new SelectedMusicSave();
    public VoiceMakerSettings VoiceMakerSettingsSave = new VoiceMakerSettings();
    public QualitySettingsData qualitySettings = new QualitySettingsData();
    /// <summary>
    /// Keyed by "pack:level"; entries are created on first request.
    /// </summary>
    public Dictionary<string, LevelProgressSave> levelProgress = new Dictionary<string, LevelProgressSave>();
    public Dictionary<int, TutorialProgressSave> tutorialProgress = new Dictionary<int, TutorialProgressSave>();
    public Dictionary<DailyChallengeDifficulty, DailyChallengeRecord> dailyChallengeRecords = new Dictionary<DailyChallengeDifficulty, DailyChallengeRecord>();

    public PlayerSave Player
    {
        get
        {
            return player;
        }
    }

    public SelectedMusicSave SelectedMusic
    {
        get
        {
            return selectedMusic;
        }
    }

    public LevelProgressSave GetProgressForLevel(int levelPack, int levelNumber)
    {
        var key = levelPack + ":" + levelNumber;
        LevelProgressSave progress;
        if (!levelProgress.TryGetValue(key, out progress))
        {
            progress = new LevelProgressSave();
            levelProgress.Add(key, progress);
        }

        return progress;
    }

    public TutorialProgressSave GetTutorialProgress(int tutorialSection)
    {
        TutorialProgressSave progress;
        if (!tutorialProgress.TryGetValue(tutorialSection, out progress))
        {
            progress = new TutorialProgressSave();
            tutorialProgress.Add(tutorialSection, progress);
        }

        return progress;
    }

    /// <summary>
    /// Records live outside DailyChallenge.progress, so clearing the day's progress keeps them.
    /// </summary>
    public DailyChallengeRecord GetDailyChallangeRecordForDifficulty(DailyChallengeDifficulty difficulty)
    {
        DailyChallengeRecord record;
        if (!dailyChallengeRecords.TryGetValue(difficulty, out record))
        {
            record = new DailyChallengeRecord();
            dailyChallengeRecords.Add(difficulty, record);
        }

        return record;
    }

    [Serializable]
    public class PlayerSave
    {
        public int coins;
        public int coinPurchases;
        public int iapPurchases;
        public int watchedCharacterVideos;
        public bool tutorialCompleted;
        public bool rateItSuppressed;
        public bool removeAdsPurchased;
        public bool removeAdsGiven;
        public bool freeCheckpointsPurchased;
        public bool receiptChecked;
        public CharacterId selectedCharacter = CharacterId.Blob;
    }

    /// <summary>
    /// An empty language means none was chosen, so the device default applies.
    /// </summary>
    [Serializable]
    public class SettingsSave
    {
        public string language = string.Empty;
        public float masterVolume = 1f;
        public float musicVolume = 1f;
        public float soundVolume = 1f;
        public bool tapIndicator;
        public CloudSaveAutoSync autoSync = CloudSaveAutoSync.Undecided;
    }

    /// <summary>
    /// Times are DateTime.ToBinary values; 0 means never.
    /// </summary>
    [Serializable]
    public class DailyChallengeSave
    {
        public LevelProgressSave progress = new LevelProgressSave();
        public DailyChallengeDifficulty difficulty = DailyChallengeDifficulty.Unselected;
        public int percent;
        public int winStreak;
        public int totalTries;
        public long lastLaunchTime;
        public long lastWinTime;
    }

    [Serializable]
    public class DailyChallengeRecord
    {
        public int totalScore;
    }

    /// <summary>
    /// A new progress has no death yet and no record on any lane: both use index -1, below any
    /// real tile, and recordsPerLane holds one entry per LaneType.
    /// </summary>
    [Serializable]
    public class LevelProgressSave
    {
        public int pointsCollected;
        public int tries;
        public bool finished;
        public bool allCoinsCollected;
        public List<PositionForSave> pickedUpCoins = new List<PositionForSave>();
        public PositionForSave lastDeathPosition = new PositionForSave(new Position(-1, 0));
        public Dictionary<int, Position> recordsPerLane = new Dictionary<int, Position>
        {
            { (int)LaneType.Easy, new Position(-1, 0) },
            { (int)LaneType.Medium, new Position(-1, 0) },
            { (int)LaneType.Hard, new Position(-1, 0) },
            { (int)LaneType.Bonus, new Position(-1, 0) },
        };
    }

    [Serializable]
    public class TutorialProgressSave
    {
        public int tries;
        public bool finished;
    }

    /// <summary>
    /// A stored copy of a Position; equal when index and height are equal.
    /// </summary>
    [Serializable]
    public struct PositionForSave
    {
        public int index;
        public int height;

        public PositionForSave(Position position)
        {
            index = position.index;
            height = position.height;
        }

        public override bool Equals(object obj)
        {
            return obj is PositionForSave && ((PositionForSave)obj).index == index && ((PositionForSave)obj).height == height;
        }

        public override int GetHashCode()
        {
            return index * 397 ^ height;
        }
    }

    [Serializable]
    public class CharacterSave
    {
        public CharacterId character;

        public CharacterSave()
        {
        }

        public CharacterSave(CharacterId character)
        {
            this.character = character;
        }
    }

    [Serializable]
    public class MusicSave
    {
        public MusicType type;

        public MusicSave()
        {
        }

        public MusicSave(MusicType type)
        {
            this.type = type;
        }
    }

    [Serializable]
    public class SelectedMusicSave
    {
        public MusicType music = MusicType.IngameBeat;
    }

    [Serializable]
    public class VoiceMakerSettings
    {
        public List<VoiceType> existsVoiceType;
    }
}
