/*
 * Checks how the game reaches its platform services: rewarded videos and interstitials through
 * AdvertManager, using the names of logged analytics events as the record of what happened, and
 * platform detection through PlatformChecker and EnabledPlatformType, driven by two environment
 * variables. Boot is only needed where the ad logic reads the save, as with the remove-ads flag.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GoogleMobileAds.Api;
using UnityEngine;
using Xunit;

/// <summary>
/// Platform services as the game reaches them: ads and platform checks.
/// </summary>
public class ServicesTests : TestBase
{
    static List<string> Events()
    {
        // Select keeps the order of the Events list, so assertions compare exact sequences of
        // names.
        return PluginManager.Instance.Analytics.Events.Select(e => e.name).ToList();
    }

    static void Boot()
    {
        var databases = new GameObject("Databases");
        databases.AddComponent<ConfigDatabase>();
        databases.AddComponent<Database>();
        new GameObject("SaveManager").AddComponent<SaveManager>().Init(new SaveDatabase(), ConfigDatabase.Instance);
    }

    [Fact]
    public void RewardVideoCompletesOrIsClosedEarlyAndIsReloadedEitherWay()
    {
        var opened = new List<bool>();
        Action<bool> listener = o => opened.Add(o);
        // onVideoAdOpened is static, so the listener is removed in finally to keep later tests
        // from adding to this list.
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
            // The opened flag goes true when the video starts and false when it closes, and a
            // video is loaded again after each show, completed or dismissed.
            Assert.Equal(new[] { true, false }, opened);
            Assert.True(AdvertManager.Instance.IsRewardVideoLoaded());

            // With userWatchesToEnd off the result is Dismissed and VideoFailed is logged, after
            // the VideoWatched and RewardedVideoWatched of the completed run.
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
        // The first launch shows and closes and stamps LastInterstitailTime; its Ticks are rebuilt
        // into a DateTime to check the stamp is recent.
        AdvertManager.Instance.LaunchInterstitial(true);
        Runner.Run(0.2f);
        Assert.Equal(new[] { "InterstitialShow", "InterstitialClosed" }, Events());
        Assert.True((DateTime.Now - new DateTime(AdvertManager.Instance.LastInterstitailTime.Ticks)).TotalSeconds < 5);

        // A second launch with true right away logs nothing, while one with false shows again;
        // once remove-ads is bought, even false shows nothing.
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
        // Passing null removes GAME_DEVICE, so a case without a device does not inherit the
        // previous case's value.
        Environment.SetEnvironmentVariable("GAME_PLATFORM", runtime);
        Environment.SetEnvironmentVariable("GAME_DEVICE", device);
        Assert.Equal(expected, PlatformChecker.PlatformType);
        // Groups are appended in a fixed order, Touch, Whitelist, PcStand, then the enabled types
        // as listed, so matches must follow it; an empty string, as for tvOS, means no group
        // accepted the platform.
        var found = new List<string>();
        if (PlatformChecker.ValidPlatform(PlatformTypes.TouchPlatforms)) found.Add("Touch");
        if (PlatformChecker.ValidPlatform(PlatformTypes.Whitelist)) found.Add("Whitelist");
        if (PlatformChecker.ValidPlatform(PlatformTypes.PcStand)) found.Add("PcStand");
        foreach (EnabledPlatformTypes type in new[] { EnabledPlatformTypes.EDITOR, EnabledPlatformTypes.IOS, EnabledPlatformTypes.ANDROID, EnabledPlatformTypes.ANDROID_TV })
        {
            if (EnabledPlatformType.ValidPlatform(type)) found.Add(type.ToString());
        }
        Assert.Equal(matches, string.Join(" ", found));
    }
}
