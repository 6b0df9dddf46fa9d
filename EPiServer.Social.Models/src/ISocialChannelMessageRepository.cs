using EPiServer.Data;

namespace EPiServer.Social.Models
{
    /// <summary>
    /// Defines a repository for social social channel messages.
    /// </summary>
    public interface ISocialChannelMessageRepository
    {
        /// <summary>
        /// Add a click to the clicks collection.
        /// </summary>
        /// <param name="id"> The id corresponding to the SocialChannelMessage. </param>
        void AddClick(Identity id);

        /// <summary>
        /// Sets the status of the sending.
        /// </summary>
        /// <param name="id"> The id. </param>
        /// <param name="status"> The status. </param>
        /// <param name="statusMessage"> Status message. </param>
        /// <param name="postId">The post id.</param>
        void SetSendStatus(Identity id, SocialChannelMessageStatusEnum status, string statusMessage, string postId);
    }
}
