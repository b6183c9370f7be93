namespace GoogleMobileAds.Common
{
    /// <summary>
    /// Represents the functionality of the MobileAds singleton class exposed to the user.
    /// </summary>
    public interface IMobileAdsClient
    {
        /// <summary>
        /// Initialize takes the app identifier. The volume, mute and pause settings apply to the
        /// whole application.
        /// </summary>
        void Initialize(string appId);

        void SetApplicationVolume(float volume);

        void SetApplicationMuted(bool muted);

        void SetiOSAppPauseOnBackground(bool pause);
    }
}
