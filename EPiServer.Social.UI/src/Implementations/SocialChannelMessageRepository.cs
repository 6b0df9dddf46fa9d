/*
 * Channel messages are not stored on their own but inside the ChannelMessages list of a stored
 * SocialMessage. Each change therefore finds the holding message, applies the change to the
 * channel message and saves the whole social message back. AddClick and SetSendStatus differ only
 * in the change they pass to Update.
 */
using System;
using System.Linq;
using EPiServer.Data;
using EPiServer.Social.Models;

namespace EPiServer.Social.Implementations
{
    /// <summary>
    /// Changes a channel message inside the stored social message that holds it.
    /// </summary>
    public class SocialChannelMessageRepository : ISocialChannelMessageRepository
    {
        private readonly ISocialMessageRepository _socialMessageRepository = new SocialMessageRepository();

        public void AddClick(Identity id)
        {
            Update(id, channelMessage => channelMessage.Clicks++);
        }

        public void SetSendStatus(Identity id, SocialChannelMessageStatusEnum status, string statusMessage, string postId)
        {
            Update(id, channelMessage =>
            {
                channelMessage.Status = status;
                channelMessage.StatusMessage = statusMessage;
                channelMessage.PostId = postId;
            });
        }

        private void Update(Identity id, Action<SocialChannelMessage> change)
        {
            // ToList loads every social message, and the search runs in memory. An id that matches
            // no channel message changes nothing and raises no error.
            foreach (var socialMessage in _socialMessageRepository.GetAll().ToList())
            {
                // The channel message's Guid Id is compared with the Identity's ExternalId. Only
                // the first match is changed before the method returns.
                var channelMessage = socialMessage.ChannelMessages.FirstOrDefault(m => m.Id == id.ExternalId);
                if (channelMessage != null)
                {
                    change(channelMessage);
                    _socialMessageRepository.Save(socialMessage);
                    return;
                }
            }
        }
    }
}
