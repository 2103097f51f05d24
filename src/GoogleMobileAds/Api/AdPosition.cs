namespace GoogleMobileAds.Api
{
    /// <summary>
    /// Defines the banner view vertical and horizontal positioning constants.
    /// </summary>
    public enum AdPosition
    {
        /// <summary>
        /// Represents a banner view positioned at the top.
        /// </summary>
        Top = 0,

        /// <summary>
        /// Represents a banner view positioned at the bottom.
        /// </summary>
        Bottom = 1,

        /// <summary>
        /// Represents a banner view positioned on the upper-left corner.
        /// </summary>
        TopLeft = 2,

        /// <summary>
        /// Represents a banner view positioned on the upper-right corner.
        /// </summary>
        TopRight = 3,

        /// <summary>
        /// Represents a banner view positioned on the bottom-left corner.
        /// </summary>
        BottomLeft = 4,

        /// <summary>
        /// Represents a banner view positioned on the bottom-right corner.
        /// </summary>
        BottomRight = 5,
    }
}
