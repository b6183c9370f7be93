using System;

/// <summary>
/// Coins shown as the reward of each daily challenge difficulty.
/// </summary>
[Serializable]
public class DailyCoinsConfig
{
    public int easyCoins;
    public int mediumCoins;
    public int hardCoins;
}
