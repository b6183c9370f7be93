using System.Collections.Generic;

/// <summary>
/// Builds the daily challenge level from DailyChallengeData: 10 sections per "tiles", each picked
/// by the seed with the easy, medium and hard shares, on the lane of the chosen difficulty, with
/// that difficulty's reward of coins (at most "coins") spread over its tiles.
/// </summary>
public class DailyChallengeBuilder
{
    /// <summary>
    /// Tile indices fromIndex up to toIndex (exclusive) hold the section called name.
    /// </summary>
    public class GeneratedSection
    {
        public int fromIndex;
        public int toIndex;
        public string name;
    }

    private const int SectionsPerTile = 10;

    /// <summary>
    /// Section shapes: the tile row the ball runs on and the row above it ('#' tile, '^' spike,
    /// '.' none). A tile only in the upper row has to be jumped on.
    /// </summary>
    private static readonly string[][] EasySections = { new[] { "Flat", "####", "...." } };
    private static readonly string[][] MediumSections = { new[] { "Bump", "#.##", ".#.." } };
    private static readonly string[][] HardSections = { new[] { "Spikes", "#^#^#", ".#.#." } };

    private static DailyChallengeBuilder instance;

    public static DailyChallengeBuilder Instance
    {
        get
        {
            if (instance == null)
            {
                instance = new DailyChallengeBuilder();
            }
            return instance;
        }
    }

    public List<GeneratedSection> generatedSections = new List<GeneratedSection>();

    public LevelData Build(DailyChallengeData dailyChallengeData)
    {
        var random = new System.Random(dailyChallengeData.seed);
        var lower = new List<char>();
        var upper = new List<char>();
        lower.Add('S');
        upper.Add('.');

        generatedSections.Clear();
        int sections = SectionsPerTile * System.Math.Max(1, dailyChallengeData.tiles);
        for (int i = 0; i < sections; i++)
        {
            double pick = random.NextDouble() * (dailyChallengeData.easy + dailyChallengeData.medium + dailyChallengeData.hard);
            string[][] pool = pick < dailyChallengeData.easy ? EasySections
                : pick < dailyChallengeData.easy + dailyChallengeData.medium ? MediumSections : HardSections;
            string[] shape = pool[random.Next(pool.Length)];

            var section = new GeneratedSection();
            section.fromIndex = lower.Count;
            section.name = shape[0];
            lower.AddRange(shape[1]);
            upper.AddRange(shape[2]);
            section.toIndex = lower.Count;
            generatedSections.Add(section);
        }
        lower.Add('E');
        upper.Add('.');

        int height = ConfigDatabase.Instance.levelConfig.laneHeights[LaneIndex(dailyChallengeData.difficulty)] + 1;
        var data = new LevelData(lower.Count, height + 2);
        for (int index = 0; index < lower.Count; index++)
        {
            data.SetTile(index, height, lower[index]);
            data.SetTile(index, height + 1, upper[index]);
        }
        PlaceCoins(data, random, System.Math.Min(dailyChallengeData.coins, CoinsForDifficulty(dailyChallengeData.difficulty)));
        return data;
    }

    private void PlaceCoins(LevelData data, System.Random random, int coins)
    {
        var candidates = new List<TileData>();
        foreach (var tile in data.tiles)
        {
            if (tile != null && tile.type == TileType.Basic)
            {
                candidates.Add(tile);
            }
        }
        for (int i = 0; i < coins && candidates.Count > 0; i++)
        {
            int pick = random.Next(candidates.Count);
            candidates[pick].pickupData = new PickupData(PickupType.Coin);
            candidates.RemoveAt(pick);
        }
    }

    /// <summary>
    /// Without a chosen difficulty the run is hard, as on the in-game panel.
    /// </summary>
    private static int LaneIndex(DailyChallengeDifficulty difficulty)
    {
        switch (difficulty)
        {
            case DailyChallengeDifficulty.Easy:
                return (int)LaneType.Easy;
            case DailyChallengeDifficulty.Medium:
                return (int)LaneType.Medium;
            default:
                return (int)LaneType.Hard;
        }
    }

    private static int CoinsForDifficulty(DailyChallengeDifficulty difficulty)
    {
        var config = ConfigDatabase.Instance.dailyCoinsConfig;
        switch (difficulty)
        {
            case DailyChallengeDifficulty.Easy:
                return config.easyCoins;
            case DailyChallengeDifficulty.Medium:
                return config.mediumCoins;
            default:
                return config.hardCoins;
        }
    }
}
