using System;

namespace EPiServer.Social.Models
{
    /// <summary>
    /// A message's post to one channel: its own text (when set), its short link and how its
    /// sending went.
    /// </summary>
    [Serializable]
    public class SocialChannelMessage
    {
        public Guid Id { get; set; }

        public SocialChannel Channel { get; set; }

        public bool Enabled { get; set; }

        public string Message { get; set; }

        public string ShortUrl { get; set; }

        public SocialChannelMessageStatusEnum Status { get; set; }

        public string StatusMessage { get; set; }

        public string PostId { get; set; }

        public int Clicks { get; set; }
    }
}
