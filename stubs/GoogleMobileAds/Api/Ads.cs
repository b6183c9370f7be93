// Stand-in for the Google Mobile Ads banner, interstitial and rewarded video: they load, open, reward and close, raising events a frame later.
using System;
using GoogleMobileAds.Common;

namespace GoogleMobileAds.Api
{
    public class BannerView
    {
        public event EventHandler<EventArgs> OnAdLoaded;
        public event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;
        public event EventHandler<EventArgs> OnAdOpening;
        public event EventHandler<EventArgs> OnAdClosed;
        public event EventHandler<EventArgs> OnAdLeavingApplication;

        bool destroyed;

        public BannerView(string adUnitId, AdSize adSize, AdPosition position)
        {
        }

        public void LoadAd(AdRequest request)
        {
            MobileAdsEventExecutor.ExecuteInUpdate(() =>
            {
                if (!destroyed) OnAdLoaded?.Invoke(this, EventArgs.Empty);
            });
        }

        public void Destroy()
        {
            destroyed = true;
        }
    }

    /// <summary>
    /// Show opens the ad in the next frame; the user closes it the frame after.
    /// </summary>
    public class InterstitialAd
    {
        public event EventHandler<EventArgs> OnAdLoaded;
        public event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;
        public event EventHandler<EventArgs> OnAdOpening;
        public event EventHandler<EventArgs> OnAdClosed;
        public event EventHandler<EventArgs> OnAdLeavingApplication;

        public string AdUnitId { get; private set; }
        bool loaded;
        bool destroyed;

        public InterstitialAd(string adUnitId)
        {
            AdUnitId = adUnitId;
        }

        public void LoadAd(AdRequest request)
        {
            MobileAdsEventExecutor.ExecuteInUpdate(() =>
            {
                if (destroyed) return;
                loaded = true;
                OnAdLoaded?.Invoke(this, EventArgs.Empty);
            });
        }

        public bool IsLoaded()
        {
            return loaded;
        }

        public void Show()
        {
            if (!loaded || destroyed) return;
            loaded = false;
            MobileAdsEventExecutor.ExecuteInUpdate(() =>
            {
                Console.WriteLine("[Ads] interstitial " + AdUnitId + " opened");
                OnAdOpening?.Invoke(this, EventArgs.Empty);
                MobileAdsEventExecutor.ExecuteInUpdate(() =>
                {
                    Console.WriteLine("[Ads] interstitial " + AdUnitId + " closed");
                    OnAdClosed?.Invoke(this, EventArgs.Empty);
                });
            });
        }

        public void Destroy()
        {
            destroyed = true;
            loaded = false;
        }
    }

    /// <summary>
    /// One shared rewarded-video placement. Show opens and starts the video in the next frame; in
    /// the frame after, the user either watches to the end (OnAdRewarded, then OnAdClosed) or
    /// closes early (OnAdClosed only), as userWatchesToEnd says.
    /// </summary>
    public class RewardBasedVideoAd
    {
        static RewardBasedVideoAd instance;

        public static RewardBasedVideoAd Instance
        {
            get
            {
                // The placement lives as long as the plug-in's executor object.
                if (instance == null || instance.executor == null)
                {
                    instance = new RewardBasedVideoAd();
                }
                return instance;
            }
        }

        public event EventHandler<EventArgs> OnAdLoaded;
        public event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;
        public event EventHandler<EventArgs> OnAdOpening;
        public event EventHandler<EventArgs> OnAdStarted;
        public event EventHandler<Reward> OnAdRewarded;
        public event EventHandler<EventArgs> OnAdClosed;
        public event EventHandler<EventArgs> OnAdLeavingApplication;

        /// <summary>What the user does with the next video shown.</summary>
        public bool userWatchesToEnd = true;

        readonly MobileAdsEventExecutor executor = MobileAdsEventExecutor.Instance;
        bool loaded;

        public void LoadAd(AdRequest request, string adUnitId)
        {
            MobileAdsEventExecutor.ExecuteInUpdate(() =>
            {
                loaded = true;
                OnAdLoaded?.Invoke(this, EventArgs.Empty);
            });
        }

        public void Show()
        {
            if (!loaded) return;
            loaded = false;
            MobileAdsEventExecutor.ExecuteInUpdate(() =>
            {
                Console.WriteLine("[Ads] rewarded video opened");
                OnAdOpening?.Invoke(this, EventArgs.Empty);
                OnAdStarted?.Invoke(this, EventArgs.Empty);
                MobileAdsEventExecutor.ExecuteInUpdate(() =>
                {
                    if (userWatchesToEnd)
                    {
                        Console.WriteLine("[Ads] rewarded video watched to the end");
                        OnAdRewarded?.Invoke(this, new Reward());
                    }
                    Console.WriteLine("[Ads] rewarded video closed");
                    OnAdClosed?.Invoke(this, EventArgs.Empty);
                });
            });
        }
    }
}
