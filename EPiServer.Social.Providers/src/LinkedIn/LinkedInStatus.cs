/*
 * Holds like and comment counts for a LinkedIn share; GetShare sets both to -1 when they are
 * unavailable.
 */
namespace EPiServer.Social.Providers.LinkedIn
{
    public class LinkedInStatus
    {
        public int Likes { get; set; }

        public int Comments { get; set; }
    }
}
