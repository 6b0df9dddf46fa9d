namespace EPiServer.Social.Providers.Facebook
{
    /// <summary>
    /// Represents the JSON for a Facebook post
    /// </summary>
    public class FacebookPost
    {
        /// <summary>
        /// Only the id of the created post is read from the response.
        /// </summary>
        public string Id { get; set; }
    }

    /// <summary>
    /// Represents the JSON for a Facebook error
    /// </summary>
    public class FacebookError
    {
        /// <summary>
        /// Holds the nested error object that Facebook returns when a request fails.
        /// </summary>
        public Error error { get; set; }
    }
}
