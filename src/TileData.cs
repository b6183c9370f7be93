using System;

/// <summary>
/// One cell of a level: where it is, what kind of tile it is and the pickup on it, if any.
/// </summary>
[Serializable]
public class TileData
{
    public Position position;
    public TileType type;
    public PickupData pickupData;

    public TileData()
    {
    }

    public TileData(Position position, TileType type, PickupData pickupData)
    {
        this.position = position;
        this.type = type;
        this.pickupData = pickupData;
    }
}
