/*
 * Holds a Twitter share count and its URL, both kept as strings.
 */
namespace EPiServer.Social.Providers.Twitter
{
    public class TwitterShareCountResponse
    {
        public string Count { get; set; }

        public string Url { get; set; }
    }
}
