using System;

/// <summary>
/// Build switches that hide ads, rating and more-games, or all in-app purchases.
/// </summary>
[Serializable]
public class FeatureConfig
{
    public bool noAdsNoRateNoMoreGames;
    public bool noInAppPurchases;
}
