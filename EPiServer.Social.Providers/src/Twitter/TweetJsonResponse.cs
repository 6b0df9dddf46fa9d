namespace EPiServer.Social.Providers.Twitter
{
    /// <summary>
    /// A status as Twitter's show call returns it; only the retweet count is read.
    /// </summary>
    public class TweetJsonResponse
    {        
        public int retweet_count { get; set; }        
    }
}
