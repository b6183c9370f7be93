using System;

/// <summary>
/// Size of a tile cell in world units and the lowest tile height of each lane, indexed by
/// (int)LaneType in ascending order; a height belongs to the last lane whose base it reaches.
/// </summary>
[Serializable]
public class LevelConfig
{
    public float tileWidth;
    public float tileHeight;
    public int[] laneHeights;
}
