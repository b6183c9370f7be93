/// <summary>
/// Declares what an ad manager offers: initialise, load, check and show reward videos, offer walls
/// and interstitials, and refresh coin rewards; the result callbacks default to null.
/// </summary>
public interface IAdManager
{
    void Initialize();
    void LoadRewardVideo(System.Action<bool> result = null);
    bool IsRewardVideoLoaded();
    void ShowRewardVideo(System.Action<AdvertManager.VideoFinishedResult> result = null);
    void LoadOfferWall(System.Action<bool> result = null);
    bool IsOfferWallLoaded();
    bool LaunchOfferWall(string currencyName);
    void RefreshCoinRewards(System.Action<int> result = null);
    
    bool IsLoadedInterstitial();
    void LoadInterstitial();
    bool LaunchInterstitial();
}
