using System;
using System.Collections.Generic;
using System.Linq;
using GoogleMobileAds.Api;
using UnityEngine;
using Xunit;

/// <summary>
/// Platform services as the game reaches them: analytics, ads, purchases, platform checks.
/// </summary>
public class ServicesTests : TestBase
{
    static List<string> Events()
    {
        return PluginManager.Instance.Analytics.Events.Select(e => e.name).ToList();
    }

    static void Boot()
    {
        var databases = new GameObject("Databases");
        databases.AddComponent<ConfigDatabase>();
        databases.AddComponent<Database>();
        new GameObject("SaveManager").AddComponent<SaveManager>().Init(new SaveDatabase(), ConfigDatabase.Instance);
    }

    static T Child<T>(Component parent) where T : Component
    {
        var go = new GameObject(typeof(T).Name);
        go.transform.SetParent(parent.transform);
        return go.AddComponent<T>();
    }

    static T Panel<T>() where T : MenuPanel
    {
        var go = new GameObject(typeof(T).Name);
        go.SetActive(false);
        return go.AddComponent<T>();
    }

    /// <summary>The store panel opened in a menu layer, with one item per product.</summary>
    static (StoreGui, MenuSystem) OpenStore()
    {
        Boot();
        new GameObject("EventSystem").AddComponent<UnityEngine.EventSystems.EventSystem>();
        var ms = new GameObject("MenuSystem").AddComponent<MenuSystem>();
        ms.guiLayer = Child<PanelManager>(ms);
        ms.popupLayer = Child<PanelManager>(ms);
        var popup = ms.messagePopup = Panel<MessagePopup>();
        popup.buttons = new[] { Child<PopupButton>(popup), Child<PopupButton>(popup), Child<PopupButton>(popup) };
        popup.buttonsPositions = new float[3];
        var store = Panel<StoreGui>();
        store.packUnlockedPopup = Panel<PackUnlockedPopup>();
        store.storeItems = Enum.GetValues(typeof(Products)).Cast<Products>().Select(p =>
        {
            var item = Runner.CreatePrefab(p.ToString(), typeof(StoreItem)).GetComponent<StoreItem>();
            item.productToBuy = p;
            item.enabledPlatformTypes.Add(EnabledPlatformTypes.ALL);
            return item;
        }).ToArray();
        ms.guiLayer.OpenPanel(store);
        Runner.Run(0.2f);
        return (store, ms);
    }

    [Fact]
    public void LaunchLogsInstallOnceThenLaunchDayAndStartsASession()
    {
        new GameObject("App").AddComponent<ApplicationController>();
        Runner.Run(0.1f);
        Assert.Equal(new[] { "InstalledOn", "launch-on-day-0" }, Events());
        Assert.Equal("Android", PluginManager.Instance.Analytics.Events[0].parameters["platform"]);
        Assert.Equal(1, PluginManager.Instance.Analytics.Sessions);
        Assert.Equal((20, 1200, 0), (AnalyticsManager.RoundDown(27, 10), AnalyticsManager.RoundDown(1234, 100), AnalyticsManager.RoundDown(9, 10)));
        Assert.Empty(Runner.Exceptions);
    }

    [Fact]
    public void RewardVideoCompletesOrIsClosedEarlyAndIsReloadedEitherWay()
    {
        var opened = new List<bool>();
        Action<bool> listener = o => opened.Add(o);
        AdvertManager.onVideoAdOpened += listener;
        try
        {
            bool? loaded = null;
            AdvertManager.Instance.LoadRewardVideo(l => loaded = l);
            Runner.Tick();
            Assert.True(loaded);
            Assert.True(AdvertManager.Instance.IsRewardVideoLoaded());

            var results = new List<AdvertManager.VideoFinishedResult>();
            AdvertManager.Instance.ShowRewardVideo(results.Add);
            Runner.Run(2f);
            Assert.Equal(new[] { AdvertManager.VideoFinishedResult.Completed }, results);
            Assert.Equal(new[] { true, false }, opened);
            Assert.True(AdvertManager.Instance.IsRewardVideoLoaded());

            RewardBasedVideoAd.Instance.userWatchesToEnd = false;
            AdvertManager.Instance.ShowRewardVideo(results.Add);
            Runner.Run(2f);
            Assert.Equal(AdvertManager.VideoFinishedResult.Dismissed, results.Last());
            Assert.Equal(2, results.Count);
            Assert.True(AdvertManager.Instance.IsRewardVideoLoaded());
            Assert.Equal(new[] { "VideoWatched", "RewardedVideoWatched", "VideoFailed" }, Events());
            Assert.Empty(Runner.Exceptions);
        }
        finally
        {
            AdvertManager.onVideoAdOpened -= listener;
        }
    }

    [Fact]
    public void InterstitialShowsThenWaitsItsIntervalAndNeverAfterAdsAreRemoved()
    {
        Boot();
        AdvertManager.Instance.LoadInterstitial();
        Runner.Tick();
        AdvertManager.Instance.LaunchInterstitial(true);
        Runner.Run(0.2f);
        Assert.Equal(new[] { "InterstitialShow", "InterstitialClosed" }, Events());
        Assert.True((DateTime.Now - new DateTime(AdvertManager.Instance.LastInterstitailTime.Ticks)).TotalSeconds < 5);

        AdvertManager.Instance.LaunchInterstitial(true);
        Runner.Run(0.2f);
        Assert.Equal(2, Events().Count);
        AdvertManager.Instance.LaunchInterstitial(false);
        Runner.Run(0.2f);
        Assert.Equal(4, Events().Count);

        SaveManager.Instance.SetRemoveAdsPurchased(true);
        AdvertManager.Instance.LaunchInterstitial(false);
        Runner.Run(0.2f);
        Assert.Equal(4, Events().Count);
    }

    [Fact]
    public void PaidPurchasesGrantCoinsAgainButAnOwnedItemOnlyOnce()
    {
        var (store, ms) = OpenStore();
        PluginManager.Instance.Microtransactions.paymentAccepted = true;
        int coins = SaveManager.Instance.GetTotalCollectedCoins();
        int small = ConfigDatabase.Instance.storeCoinsConfig.smallCoins;

        store.PurchaseItem(Products.SmallCoinPack);
        store.PurchaseItem(Products.SmallCoinPack);
        store.PurchaseItem(Products.UnlockPack2);
        store.PurchaseItem(Products.UnlockPack2);
        Runner.Tick();
        Assert.Equal(coins + 2 * small, SaveManager.Instance.GetTotalCollectedCoins());
        Assert.True(SaveManager.Instance.IsLevelPackPurchased(1));
        Assert.Equal(2, PluginManager.Instance.Analytics.Events.Count(e => e.name == "CoinsPurchased" && e.increment == small));
        Assert.Equal(new[] { "InAppSucceeded_SmallCoinPack", "InAppSucceeded_SmallCoinPack", "InAppSucceeded_UnlockPack2", "InAppFailed_UnlockPack2" },
            Events().Where(n => n.StartsWith("InApp")));
        Assert.Empty(Runner.Exceptions);
    }

    [Theory]
    [InlineData("Android", null, PlatformTypes.Android, "Touch Whitelist ANDROID")]
    [InlineData("Android", "AndroidTV", PlatformTypes.TV, "Whitelist ANDROID ANDROID_TV")]
    [InlineData("Android", "Amazon", PlatformTypes.Amazon, "Touch ANDROID")]
    [InlineData("IPhonePlayer", null, PlatformTypes.iOS, "Touch IOS")]
    [InlineData("tvOS", null, PlatformTypes.AppleTv, "")]
    [InlineData("WindowsPlayer", "PcStand", PlatformTypes.PcStand, "PcStand")]
    [InlineData("WindowsEditor", null, PlatformTypes.WindowsEditor, "EDITOR")]
    public void PlatformComesFromTheSettingAndGroupsMatchIt(string runtime, string device, PlatformTypes expected, string matches)
    {
        Environment.SetEnvironmentVariable("GAME_PLATFORM", runtime);
        Environment.SetEnvironmentVariable("GAME_DEVICE", device);
        Assert.Equal(expected, PlatformChecker.PlatformType);
        var found = new List<string>();
        if (PlatformChecker.ValidPlatform(PlatformTypes.TouchPlatforms)) found.Add("Touch");
        if (PlatformChecker.ValidPlatform(PlatformTypes.Whitelist)) found.Add("Whitelist");
        if (PlatformChecker.ValidPlatform(PlatformTypes.PcStand)) found.Add("PcStand");
        foreach (EnabledPlatformTypes type in new[] { EnabledPlatformTypes.EDITOR, EnabledPlatformTypes.IOS, EnabledPlatformTypes.ANDROID, EnabledPlatformTypes.ANDROID_TV })
        {
            if (EnabledPlatformType.ValidPlatform(type)) found.Add(type.ToString());
        }
        Assert.Equal(matches, string.Join(" ", found));
        Assert.True(EnabledPlatformType.ValidPlatform(EnabledPlatformTypes.ALL));
    }
}
