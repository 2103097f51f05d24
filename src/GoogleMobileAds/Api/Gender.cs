namespace GoogleMobileAds.Api
{
    /// <summary>
    /// Defines the user's gender for ad targeting.
    /// </summary>
    public enum Gender
    {
        /// <summary>
        /// Indicates the user's gender as unknown.
        /// </summary>
        Unknown = 0,

        /// <summary>
        /// Indicates the user is male.
        /// </summary>
        Male = 1,

        /// <summary>
        /// Indicates the user is female.
        /// </summary>
        Female = 2
    }
}
