using System.Collections.Generic;
using EPiServer.Data;

namespace EPiServer.Social.Models
{
    /// <summary>
    /// Defines a repository for social channels.
    /// </summary>
    public interface ISocialChannelRepository
    {
        /// <summary>
        /// Gets a social channel by its Id.
        /// </summary>
        /// <param name="id"> The social id. </param>
        /// <returns> The social channel. </returns>
        SocialChannel GetSocialChannelById(Identity id);

        /// <summary>
        /// Gets all social channels with the specified permission.
        /// </summary>
        /// <param name="permission"> The permission for which to get social channels for. </param>
        /// <returns> The social channels. </returns>
        IEnumerable<SocialChannel> GetAllSocialChannels(PermissionEnum permission);

        /// <summary>
        /// Saves a social channel in a store.
        /// </summary>
        /// <param name="socialChannel"> The social channel. </param>
        /// <returns> The new id of the social channel. </returns>
        Identity Save(SocialChannel socialChannel);

        /// <summary>
        /// Deletes the social channel of the specified Id from its store.
        /// </summary>
        /// <param name="id"> The id. </param>
        void Delete(Identity id);
    }
}
