using System;
using System.Linq;
using EPiServer.Core;
using EPiServer.Data;

namespace EPiServer.Social.Models
{
    /// <summary>
    /// Defines a repository for social messages.
    /// </summary>
    public interface ISocialMessageRepository
    {
        /// <summary>
        /// Gets all social messages.
        /// </summary>
        /// <returns> The social messages. </returns>
        IQueryable<SocialMessage> GetAll();

        /// <summary>
        /// Gets the social messages for the specified content reference.
        /// </summary>
        /// <param name="contentReference"> The content reference. </param>
        IQueryable<SocialMessage> GetFromContentReference(ContentReference contentReference);

        /// <summary>
        /// Gets the messages that should be sent to their channel
        /// </summary>
        /// <returns>Messages that should be sent now</returns>
        IQueryable<SocialMessage> GetShouldBeSentScheduledMessage(int toleranceInMinute);

        /// <summary>
        /// Gets a social message by id.
        /// </summary>
        /// <param name="id"> The id. </param>
        /// <returns> The social message. </returns>
        SocialMessage Get(Guid id);

        /// <summary>
        /// Saves the specified social message.
        /// </summary>
        /// <param name="socialMessage"> The social message. </param>
        /// <returns> The new id of the saved message </returns>
        Identity Save(SocialMessage socialMessage);

        /// <summary>
        /// Deletes the specified social message.
        /// </summary>
        /// <param name="id">The social message id to delete.</param>
        void Delete(Guid id);
    }
}
