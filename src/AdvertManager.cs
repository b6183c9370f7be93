using System;
using UnityEngine;

/// <summary>
/// Game-side entry to ads; hands each call on to the ad provider (AdmobManager) on the same
/// GameObject. Created on first use and kept across scenes.
/// </summary>
public class AdvertManager : MonoBehaviour
{
    public enum VideoFinishedResult
    {
        Completed,
        Dismissed
    }

    /// <summary>
    /// Raised with true when an ad opens and false when it closes; never null.
    /// </summary>
    public static Action<bool> onInterstitalOpened = (opened) => { };
    public static Action<bool> onVideoAdOpened = (opened) => { };

    static AdvertManager instance;

    public static AdvertManager Instance
    {
        get
        {
            if (!instance)
            {
                instance = FindObjectOfType<AdvertManager>();
            }
            if (!instance)
            {
                new GameObject("Advert Manager").AddComponent<AdvertManager>();
            }
            return instance;
        }
    }

    /// <summary>
    /// Shortest time between two interstitials when LaunchInterstitial is asked to check it.
    /// </summary>
    public float interstitialIntervalSeconds = 120f;

    public TimeSpan LastInterstitailTime { get; set; }

    IAdManager adManager;

    private void Awake()
    {
        if (instance && instance != this)
        {
            Destroy(gameObject);
            return;
        }
        instance = this;
        DontDestroyOnLoad(gameObject);

        AdmobManager admob = GetComponent<AdmobManager>();
        if (!admob)
        {
            admob = gameObject.AddComponent<AdmobManager>();
        }
        adManager = admob;
        adManager.Initialize();
    }

    public bool IsRewardVideoLoaded()
    {
        return adManager.IsRewardVideoLoaded();
    }

    public void LoadRewardVideo(Action<bool> result = null)
    {
        adManager.LoadRewardVideo(result);
    }

    public void ShowRewardVideo(Action<VideoFinishedResult> result = null)
    {
        adManager.ShowRewardVideo(result);
    }

    public void LoadInterstitial()
    {
        adManager.LoadInterstitial();
    }

    /// <summary>
    /// Shows an interstitial unless ads were removed (bought, given as a bonus, or off in the
    /// config). With checkInterval it also waits interstitialIntervalSeconds after the last one.
    /// Not loaded yet: starts a load instead.
    /// </summary>
    public void LaunchInterstitial(bool checkInterval)
    {
        if (SaveManager.Instance.IsRemoveAdsPurchased() || SaveManager.Instance.IsBonusRemoveAdsGiven() || ConfigDatabase.Instance.featureConfig.noAdsNoRateNoMoreGames)
        {
            return;
        }
        if (checkInterval && (new TimeSpan(DateTime.Now.Ticks) - LastInterstitailTime).TotalSeconds < interstitialIntervalSeconds)
        {
            return;
        }
        if (adManager.IsLoadedInterstitial())
        {
            adManager.LaunchInterstitial();
        }
        else
        {
            adManager.LoadInterstitial();
        }
    }
}
