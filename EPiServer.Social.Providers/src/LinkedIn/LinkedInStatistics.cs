namespace EPiServer.Social.Providers.LinkedIn
{
    /// <summary>
    /// Statistics used when creating Statistics link on permalink page (aka. comments and likes).
    /// </summary>
    public class LinkedInStatistics
    {
        /// <summary>
        /// Both counts default to 0 when nothing sets them.
        /// </summary>
        public int Likes { get; set; }

        public int Comments { get; set; }
    }
}
