/*
 * Holds a LinkedIn post's share id and update key.
 */
namespace EPiServer.Social.Providers.LinkedIn
{
    public class LinkedInPost
    {
        public string ShareId { get; set; }

        public string UpdateKey { get; set; }
    }
}
