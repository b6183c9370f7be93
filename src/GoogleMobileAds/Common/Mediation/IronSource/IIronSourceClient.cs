namespace GoogleMobileAds.Common.Mediation.IronSource
{
    /// <summary>
    /// A single consent setter that takes a plain bool, with no state for an unknown answer.
    /// </summary>
    public interface IIronSourceClient
    {
        /// <summary>
        /// Sets the ironSource consent value.
        /// See https://developers.google.com/admob/android/ironsource#passing_additional_parameters
        /// for more information.
        /// </summary>
        /// <param name="consent">Consent value.</param>
        void SetConsent(bool consent);
    }
}
