/*
 * Stores SocialChannel objects in the DDS store of their type. Listings are filtered by the
 * permissions of the user given to the constructor.
 */
using System.Collections.Generic;
using System.Linq;
using EPiServer.Data;
using EPiServer.Data.Dynamic;
using EPiServer.Social.Models;

namespace EPiServer.Social.Implementations
{
    /// <summary>
    /// Keeps social channels in DDS; lists only those on which the user has the asked permission.
    /// </summary>
    public class SocialChannelRepository : ISocialChannelRepository
    {
        private readonly IUserInfo _user;

        public SocialChannelRepository(IUserInfo user)
        {
            _user = user;
        }

        private static DynamicDataStore Store
        {
            get { return typeof(SocialChannel).GetStore(); }
        }

        public SocialChannel GetSocialChannelById(Identity id)
        {
            // Returns null when no channel has that id.
            return Store.Items<SocialChannel>().FirstOrDefault(c => id.Equals(c.Id));
        }

        public IEnumerable<SocialChannel> GetAllSocialChannels(PermissionEnum permission)
        {
            // ToList loads every channel, so HasPermission runs in memory once for each channel
            // rather than inside the store query. The result is an unmaterialized Where, so the
            // check runs again each time it is enumerated.
            return Store.Items<SocialChannel>().ToList().Where(c => _user.HasPermission(permission, c));
        }

        public Identity Save(SocialChannel socialChannel)
        {
            return Store.Save(socialChannel);
        }

        public void Delete(Identity id)
        {
            Store.Delete(id);
        }
    }
}
