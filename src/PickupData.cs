using System;

/// <summary>
/// A pickup lying on a tile.
/// </summary>
[Serializable]
public class PickupData
{
    public PickupType type;

    public PickupData(PickupType type)
    {
        this.type = type;
    }
}
