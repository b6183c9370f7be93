using GoogleMobileAds.Common;

namespace GoogleMobileAds.Api
{
    /// <summary>
    /// The possible values for specifying a user's gender.
    /// See <see cref="GoogleMobileAds.Api.AdRequest.Builder.SetGender(Gender)"/>.
    /// </summary>
    public enum Gender
    {
        /// <summary>
        /// The user's gender is unknown. This is the default value.
        /// </summary>
        Unknown = 0,

        /// <summary>
        /// The user's gender is male.
        /// </summary>
        Male = 1,

        /// <summary>
        /// The user's gender is female.
        /// </summary>
        Female = 2
    }
}
