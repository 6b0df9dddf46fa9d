namespace EPiServer.Social.Configuration
{
    /// <summary>
    /// Social provider type.
    /// </summary>
    public enum ProviderTypeEnum
    {
        /// <summary>
        /// The reference for social channel provider.
        /// </summary>
        SocialChannel = 0,

        /// <summary>
        /// The reference for URL shortener provider.
        /// </summary>
        UrlShortener = 1
    }
}
