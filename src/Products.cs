/// <summary>
/// Lists purchasable products, including pack unlocks, coin packs and ad removal, numbered 0 to 7.
/// </summary>
public enum Products
{
    UnlockPack2,
    SmallCoinPack,
    MediumCoinPack,
    LargeCoinPack,
    RemoveAds,
    FreeCheckpoints,
	UnlockPack3,
	PremiumPack,
}
