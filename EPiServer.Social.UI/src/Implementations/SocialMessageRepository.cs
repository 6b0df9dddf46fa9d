/*
 * Reads and writes SocialMessage objects in their DDS store. The queries are built on Store.Items,
 * so they run only when enumerated. The schedule query treats DateTime.MinValue as having no
 * schedule.
 */
using System;
using System.Linq;
using EPiServer.Core;
using EPiServer.Data;
using EPiServer.Data.Dynamic;
using EPiServer.Social.Models;

namespace EPiServer.Social.Implementations
{
    /// <summary>
    /// Keeps social messages in DDS.
    /// </summary>
    public class SocialMessageRepository : ISocialMessageRepository
    {
        private static DynamicDataStore Store
        {
            get { return typeof(SocialMessage).GetStore(); }
        }

        public IQueryable<SocialMessage> GetAll()
        {
            return Store.Items<SocialMessage>();
        }

        public IQueryable<SocialMessage> GetFromContentReference(ContentReference contentReference)
        {
            return GetAll().Where(m => contentReference.Equals(m.ContentLink));
        }

        /// <summary>
        /// The scheduled messages whose time is due within the tolerance from now (UTC).
        /// </summary>
        public IQueryable<SocialMessage> GetShouldBeSentScheduledMessage(int toleranceInMinute)
        {
            // For a tolerance of 5 at 12:00 UTC, due is 12:05, so a message scheduled at 12:03 is
            // returned and one at exactly 12:05 is not. Past schedules also match, since there is
            // no lower bound.
            var due = DateTime.UtcNow.AddMinutes(toleranceInMinute);
            // Unscheduled messages hold DateTime.MinValue and are excluded here.
            return GetAll().Where(m => m.Schedule > DateTime.MinValue && m.Schedule < due);
        }

        public SocialMessage Get(Guid id)
        {
            return GetAll().FirstOrDefault(m => m.Id == id);
        }

        public Identity Save(SocialMessage socialMessage)
        {
            return Store.Save(socialMessage);
        }

        public void Delete(Guid id)
        {
            // The Guid is converted to an Identity for the store's Delete.
            Store.Delete((Identity)id);
        }
    }
}
