using System;
using System.Collections;
using System.Collections.Generic;
using GoogleMobileAds.Api;
using UnityEngine;

public class AdmobManager : MonoBehaviour, IAdManager
{
    private BannerView bannerView;
    private InterstitialAd interstitial;
    private RewardBasedVideoAd rewardBasedVideo;

    Action<bool> loadRewardVideoResult = (a) => {};
    Action<AdvertManager.VideoFinishedResult> showRewardVideoResult = (a) => {};

    [SerializeField]
    private string appIdAndorid = "YOUR_ADMOB_ANDROID_APP_ID";
    [SerializeField]
    private string appIdIOS = "YOUR_ADMOB_IOS_APP_ID";

    static private AdmobManager instance;

    bool closed = false;
    bool opened = false;

    AdvertManager.VideoFinishedResult results;
    bool available = false;
    bool init = false;

    public static AdmobManager Instance {
		get {
			if (!instance) {
				instance = FindObjectOfType<AdmobManager>();
			}
			if (!instance) {
				AdmobManager prefab = Resources.Load<AdmobManager>("Advert Manager");
				instance = Instantiate(prefab);
			}
			return instance;
		}
	}

	private void Awake()
	{
		if (!instance) {
			instance = this;
			DontDestroyOnLoad(gameObject);
            instance.Initialize();
		} else {
			DestroyImmediate(gameObject);
		}
	}

    private AdRequest CreateAdRequest()
    {
        return new AdRequest.Builder().Build();
    }

    private void RequestBanner()
    {
        string adUnitId = "ca-app-pub-3940256099942544/6300978111";

        // Clean up banner ad before creating a new one.
        if (this.bannerView != null)
        {
            this.bannerView.Destroy();
        }

        // Create a smart banner at the top of the screen.
        this.bannerView = new BannerView(adUnitId, AdSize.SmartBanner, AdPosition.Top);

        // Register for ad events.
        this.bannerView.OnAdLoaded += this.HandleAdLoaded;
        this.bannerView.OnAdFailedToLoad += this.HandleAdFailedToLoad;
        this.bannerView.OnAdOpening += this.HandleAdOpened;
        this.bannerView.OnAdClosed += this.HandleAdClosed;
        this.bannerView.OnAdLeavingApplication += this.HandleAdLeftApplication;

        // Load the banner with the request.
        AdRequest request = new AdRequest.Builder().Build();
        this.bannerView.LoadAd(request);
    }

    private void RequestInterstitial()
    {
        string adUnitId = "YOUR_INTERSTITIAL_AD_UNIT_ID";

        // Clean up interstitial ad before creating a new one.
        if (this.interstitial != null)
        {
            this.interstitial.Destroy();
        }

        // Create an interstitial.
        this.interstitial = new InterstitialAd(adUnitId);

        // Register for ad events.
        this.interstitial.OnAdLoaded += this.HandleInterstitialLoaded;
        this.interstitial.OnAdFailedToLoad += this.HandleInterstitialFailedToLoad;
        this.interstitial.OnAdOpening += this.HandleInterstitialOpened;
        this.interstitial.OnAdClosed += this.HandleInterstitialClosed;
        this.interstitial.OnAdLeavingApplication += this.HandleInterstitialLeftApplication;

        // Load the interstitial with the request.
        AdRequest request = new AdRequest.Builder().Build();
        this.interstitial.LoadAd(request);
    }

    private void RequestRewardBasedVideo()
    {
        UnityEngine.Debug.Log("admob: Reqest Video");
        string adUnitId = "YOUR_REWARDED_VIDEO_AD_UNIT_ID";

        AdRequest request = new AdRequest.Builder().Build();
        this.rewardBasedVideo.LoadAd(request, adUnitId);
    }

    public void ShowInterstitial()
    {
        if (interstitial.IsLoaded())
        {
            AnalyticsManager.LogEvent(AdsEvents.InterstitialShow.ToString());
            interstitial.Show();
        }
        else
        {
            MonoBehaviour.print("Interstitial is not ready yet");
        }
    }

    #region Banner callback handlers

    public void HandleAdLoaded(object sender, System.EventArgs args)
    {
        MonoBehaviour.print("HandleAdLoaded event received");
    }

    public void HandleAdFailedToLoad(object sender, AdFailedToLoadEventArgs args)
    {
        MonoBehaviour.print("HandleFailedToReceiveAd event received with message: " + args.Message);
    }

    public void HandleAdOpened(object sender, System.EventArgs args)
    {
        MonoBehaviour.print("HandleAdOpened event received");
    }

    public void HandleAdClosed(object sender, System.EventArgs args)
    {
        MonoBehaviour.print("HandleAdClosed event received");
    }

    public void HandleAdLeftApplication(object sender, System.EventArgs args)
    {
        MonoBehaviour.print("HandleAdLeftApplication event received");
    }

    #endregion

    #region Interstitial callback handlers

    public void HandleInterstitialLoaded(object sender, System.EventArgs args)
    {
    }

    public void HandleInterstitialFailedToLoad(object sender, AdFailedToLoadEventArgs args)
    {
        RequestInterstitial();
    }

    public void HandleInterstitialOpened(object sender, System.EventArgs args)
    {
        StartCoroutine(SoundOff());
    }

    public void HandleInterstitialClosed(object sender, System.EventArgs args)
    {
        StartCoroutine(SoundOn());
        AdvertManager.Instance.LastInterstitailTime = new System.TimeSpan(System.DateTime.Now.Ticks);
        AnalyticsManager.LogEvent(AdsEvents.InterstitialClosed.ToString());
        RequestInterstitial();
    }

    public void HandleInterstitialLeftApplication(object sender, System.EventArgs args)
    {
    }

    #endregion

    #region RewardBasedVideo callback handlers

    public void HandleRewardBasedVideoLoaded(object sender, System.EventArgs args)
    {
        available = true;
        loadRewardVideoResult(true);
        loadRewardVideoResult = (a) => { };
    }

    public void HandleRewardBasedVideoFailedToLoad(object sender, AdFailedToLoadEventArgs args)
    {
        available = false;
        loadRewardVideoResult( false );
        loadRewardVideoResult = (a) => { };
    }

    public void HandleRewardBasedVideoOpened(object sender, System.EventArgs args)
    {
    }

    public void HandleRewardBasedVideoStarted(object sender, System.EventArgs args)
    {
        available = false;
        results = AdvertManager.VideoFinishedResult.Dismissed;
        StartCoroutine(SoundOff());
    }

    public void HandleRewardBasedVideoClosed(object sender, System.EventArgs args)
    {
        UnityEngine.Debug.Log("MUSIC Closed");
        closed = true;
        StartCoroutine(SoundOn());
        StartCoroutine(WaitForReward());
    }

    IEnumerator WaitForReward()
    {
        yield return new WaitForSeconds(1.5f);

        showRewardVideoResult( results );
        if (results == AdvertManager.VideoFinishedResult.Dismissed)
            AnalyticsManager.LogEvent("VideoFailed");
        showRewardVideoResult = (a) => { };

        RequestRewardBasedVideo();
    }

    // Update is called once per frame

    void Update () {
    }

    public void HandleRewardBasedVideoRewarded(object sender, Reward args)
    {
        Debug.Log("MUSIC Rewarded");
        results = AdvertManager.VideoFinishedResult.Completed;
        showRewardVideoResult( AdvertManager.VideoFinishedResult.Completed );
        AnalyticsManager.LogEvent("VideoWatched");
        PluginManager.Instance.Analytics.LogEvent(GooglePlayEvents.RewardedVideoWatched.ToString());
        showRewardVideoResult = (a) => { };
    }

    public void HandleRewardBasedVideoLeftApplication(object sender, System.EventArgs args)
    {
    }

    #endregion

    private IEnumerator SoundOff()
    {
        yield return null;
        AdvertManager.onVideoAdOpened(true);
    }

    private IEnumerator SoundOn()
    {
        yield return null;
        AdvertManager.onVideoAdOpened(false);
    }

    public void Initialize()
    {
        if(!init)
        {
            init = true;
            string appId = appIdAndorid;
    #if UNITY_ANDROID
            appId = appIdAndorid;
    #elif UNITY_IPHONE
            appId = appIdIOS;
    #else
            appId = appIdAndorid;
    #endif

    #if UNITY_EDITOR
            appId = appIdAndorid;
        #endif

            MobileAds.SetiOSAppPauseOnBackground(true);

        // Initialize the Google Mobile Ads SDK.
            MobileAds.Initialize(appId);

        // Get singleton reward based video ad reference.
            this.rewardBasedVideo = RewardBasedVideoAd.Instance;

        // Registering the new RewardBasedVideoAd event handlers.
        // Called when an ad request has successfully loaded.
            this.rewardBasedVideo.OnAdLoaded += this.HandleRewardBasedVideoLoaded;
        // Called when an ad request failed to load.
            this.rewardBasedVideo.OnAdFailedToLoad += this.HandleRewardBasedVideoFailedToLoad;
        // Called when an ad is shown.
            this.rewardBasedVideo.OnAdOpening += this.HandleRewardBasedVideoOpened;
        // Called when the ad starts to play.
            this.rewardBasedVideo.OnAdStarted += this.HandleRewardBasedVideoStarted;
        // Called when the user should be rewarded for watching a video.
            this.rewardBasedVideo.OnAdRewarded += this.HandleRewardBasedVideoRewarded;
        // Called when the ad is closed.
            this.rewardBasedVideo.OnAdClosed += this.HandleRewardBasedVideoClosed;
        // Called when the ad click caused the user to leave the application.
            this.rewardBasedVideo.OnAdLeavingApplication += this.HandleRewardBasedVideoLeftApplication;
            RequestInterstitial();
        }

    }

    public void LoadRewardVideo(Action<bool> result = null)
    {
        RequestRewardBasedVideo();

        if (IsRewardVideoLoaded() && result != null)
        {
            result(true);
        }
        else
        {
            if (result != null)
            {
                loadRewardVideoResult = result;
            }
        }
    }
    public bool IsRewardVideoLoaded()
    {
        return available;
    }
    public void ShowRewardVideo(Action<AdvertManager.VideoFinishedResult> result = null)
    {         
        Logger.Log("#Admob# AdProvider ShowRewardVideo");

        if (result != null)
        {
            showRewardVideoResult = result;
        }
        
        if(IsRewardVideoLoaded())
        {
            rewardBasedVideo.Show();
        }
    }

    public bool IsLoadedInterstitial()
    {
        return interstitial.IsLoaded();
    }

    public void LoadInterstitial()
    {
        RequestInterstitial();
    }

    public bool LaunchInterstitial()
    {
        bool loaded = interstitial.IsLoaded();
        ShowInterstitial();
        return loaded;
    }

    public void LoadOfferWall(Action<bool> result = null)
    {
        
    }
    public bool IsOfferWallLoaded()
    {
        return false;
    }
    public bool LaunchOfferWall(string currencyName)
    {
        return false;
    }
    public void RefreshCoinRewards(Action<int> result = null)
    {
        
    }

}
