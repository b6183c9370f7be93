namespace GoogleMobileAds.Common.Mediation.UnityAds
{
    using GoogleMobileAds.Api;

    /// <summary>
    /// One consent setter for this mediation client. The consent is a bool, so there is no value
    /// for an undecided user.
    /// </summary>
    public interface IUnityAdsClient
    {
        /// <summary>
        /// Sets the GDPR consent metadata which is need to be passed to mediation adapters
        /// during the ad request.
        /// See <a href="Refer https://developers.google.com/admob/android/privacy/gdpr#passing_consent_to_mediation_ad_networks">
        /// for more information.</a>
        /// <param name="consent"> The consent from the user.</param>
        void SetGDPRConsentMetaData(bool consent);
    }
}
