using System;
using System.Collections.Generic;
using EPiServer.Core;
using EPiServer.Data.Dynamic;

namespace EPiServer.Social.Models
{
    /// <summary>
    /// A message to post, with one channel message for each channel it goes to.
    /// </summary>
    /// <remarks>
    /// Stored in the database using DDS. Schedule and Started hold DateTime.MinValue when not set;
    /// a message with no Schedule is sent at once.
    /// </remarks>
    [Serializable]
    [EPiServerDataStore(AutomaticallyRemapStore = true, AutomaticallyCreateStore = true)]
    public class SocialMessage
    {
        public Guid Id { get; set; }

        public string Name { get; set; }

        public string Message { get; set; }

        public string Url { get; set; }

        public string ImageUrl { get; set; }

        public string PermanentLinkUrl { get; set; }

        public ContentReference ContentLink { get; set; }

        public DateTime Schedule { get; set; }

        public DateTime Started { get; set; }

        public string Author { get; set; }

        public List<SocialChannelMessage> ChannelMessages { get; set; }

        /// <summary>
        /// True when there is neither text, link nor image to post.
        /// </summary>
        public bool IsEmpty
        {
            get { return string.IsNullOrEmpty(Message) && string.IsNullOrEmpty(Url) && string.IsNullOrEmpty(ImageUrl); }
        }

        /// <summary>
        /// Sets the status of every channel message.
        /// </summary>
        public void SetStatus(SocialChannelMessageStatusEnum status, string statusMessage)
        {
            foreach (var channelMessage in ChannelMessages)
            {
                channelMessage.Status = status;
                channelMessage.StatusMessage = statusMessage;
            }
        }
    }
}
