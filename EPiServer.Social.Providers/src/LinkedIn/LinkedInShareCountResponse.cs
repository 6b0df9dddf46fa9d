/*
 * Holds a LinkedIn share count and its URL, both kept as strings.
 */
namespace EPiServer.Social.Providers.LinkedIn
{
    public class LinkedInShareCountResponse
    {
        public string Count { get; set; }

        public string Url { get; set; }
    }
}
