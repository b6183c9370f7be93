/// <summary>
/// Maps tile heights to lanes. levelConfig.laneHeights holds the lowest height of each lane by
/// (int)LaneType; a height belongs to the last lane whose base it reaches, heights below the first
/// base to the first lane.
/// </summary>
public static class LaneCalculator
{
    public static LaneType GetDifficultyForHeight(int height, LevelConfig levelConfig)
    {
        return (LaneType)GetLaneIndex(height, levelConfig);
    }

    /// <summary>
    /// The base height of the lane that holds this height.
    /// </summary>
    public static int GetLaneHeightForTileHeight(int height, LevelConfig levelConfig)
    {
        return levelConfig.laneHeights[GetLaneIndex(height, levelConfig)];
    }

    public static ColorType GetColorForHeight(int height, LevelConfig levelConfig)
    {
        return GetColorForLaneType(GetDifficultyForHeight(height, levelConfig));
    }

    public static ColorType GetColorForLaneType(LaneType laneType)
    {
        switch (laneType)
        {
            case LaneType.Medium:
                return ColorType.TileMedium;
            case LaneType.Hard:
                return ColorType.TileHard;
            case LaneType.Bonus:
                return ColorType.TileBonus;
            default:
                return ColorType.TileEasy;
        }
    }

    private static int GetLaneIndex(int height, LevelConfig levelConfig)
    {
        int lane = 0;
        for (int i = 0; i < levelConfig.laneHeights.Length; i++)
        {
            if (levelConfig.laneHeights[i] <= height)
            {
                lane = i;
            }
        }
        return lane;
    }
}
