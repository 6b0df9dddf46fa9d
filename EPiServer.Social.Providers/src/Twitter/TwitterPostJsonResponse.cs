namespace EPiServer.Social.Providers.Twitter
{
    /// <summary>
    /// The status that Twitter's update call created; only its id is read.
    /// </summary>
    public class TwitterPostJsonResponse
    {
        public string id { get; set; }
    }
}
