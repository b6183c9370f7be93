// Stand-in for the Google Mobile Ads API's small types: requests, sizes, event arguments, the SDK entry.
using System;

namespace GoogleMobileAds.Api
{
    public class AdRequest
    {
        public class Builder
        {
            public AdRequest Build()
            {
                return new AdRequest();
            }
        }
    }

    public class AdSize
    {
        public static readonly AdSize SmartBanner = new AdSize();
    }

    public class AdFailedToLoadEventArgs : EventArgs
    {
        public string Message { get; set; }
    }

    public class CustomNativeEventArgs : EventArgs
    {
    }

    public class Reward : EventArgs
    {
    }

    public static class MobileAds
    {
        public static void Initialize(string appId)
        {
            Console.WriteLine("[Ads] initialized for " + appId);
        }

        /// <summary>
        /// Ignored here; the SDK uses it to pause the app while an iOS ad shows.
        /// </summary>
        public static void SetiOSAppPauseOnBackground(bool pause)
        {
        }
    }
}
