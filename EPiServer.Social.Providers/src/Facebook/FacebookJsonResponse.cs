namespace EPiServer.Social.Providers.Facebook
{
    /// <summary>
    /// Only the Id of a successful response is mapped.
    /// </summary>
    public class FacebookJsonResponse
    {
        public string Id { get; set; }
    }

    /// <summary>
    /// Error object from Facebook response (string version).
    /// </summary>
    public class Error
    {
        public string message { get; set; }
        public string type { get; set; }
        /// <summary>
        /// Code is kept as a string, matching the string version of this error object.
        /// </summary>
        public string code { get; set; }
    }

    /// <summary>
    /// Facebook response when an error occurs.
    /// </summary>
    public class FacebookErrorJsonResponse
    {
        public Error error { get; set; }
    }
}
