using GoogleMobileAds.Common;

namespace GoogleMobileAds.Api
{
    /// <summary>
    /// The possible positions for an ad when it is attached to a parent view.
    /// </summary>
    public enum AdPosition
    {
        /// <summary>
        /// The ad is horizontally centered and vertically at the top of its parent view.
        /// </summary>
        Top = 0,

        /// <summary>
        /// The ad is horizontally centered and vertically at the bottom of its parent
        /// view.
        /// </summary>
        Bottom = 1,

        /// <summary>
        /// The ad is horizontally at the left and vertically at the top of its parent
        /// view.
        /// </summary>
        TopLeft = 2,

        /// <summary>
        /// The ad is horizontally at the right and vertically at the top of its parent
        /// view.
        /// </summary>
        TopRight = 3,

        /// <summary>
        /// The ad is horizontally at the left and vertically at the bottom of its
        /// parent view.
        /// </summary>
        BottomLeft = 4,

        /// <summary>
        /// The ad is horizontally at the right and vertically at the bottom of its
        /// parent view.
        /// </summary>
        BottomRight = 5,

        /// <summary>
        /// The ad is horizontally and vertically centered in its parent view.
        /// </summary>
        Center = 6
    }
}
