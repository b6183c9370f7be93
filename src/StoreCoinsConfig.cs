using System;

/// <summary>
/// Coins granted by each coin pack of the store.
/// </summary>
[Serializable]
public class StoreCoinsConfig
{
    public int smallCoins;
    public int mediumCoins;
    public int largeCoins;
}
