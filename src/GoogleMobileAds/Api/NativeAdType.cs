using GoogleMobileAds.Common;

namespace GoogleMobileAds.Api
{
    /// <summary>
    /// The ways in which a native ad can be displayed based on
    /// requested ad type.
    /// </summary>
    public enum NativeAdType
    {
        /// <summary>
        /// Publisher has specified support for Custom Native ads.
        /// </summary>
        CustomTemplate
    }
}
