/*
 * Holds the provider entries of the social configuration and lets callers add an entry, look one
 * up by name or by provider type, or list every social-channel provider. Each lookup returns null
 * when the collection is empty and otherwise scans the entries in configuration order.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Linq;
using EPiServer.Configuration;

namespace EPiServer.Social.Configuration
{
    [ConfigurationCollection(typeof(ProviderElement), AddItemName = "provider", ClearItemsName = "clear", CollectionType = ConfigurationElementCollectionType.AddRemoveClearMap)]
    public class ProviderCollection : GenericConfigurationElementCollection<ProviderElement>
    {
        protected override string ElementName
        {
            get { return ("provider"); }
        }

        public void Add(ProviderElement element)
        {
            this.BaseAdd(element);
        }

        public ProviderElement FindByProviderName(string providerName)
        {
            if (this.Count == 0)
            {
                return null;
            }

            // The invariant-culture comparison is case-sensitive, so "Twitter" does not match
            // "twitter". When several entries share a name, the first one wins.
            return this.Cast<ProviderElement>().FirstOrDefault(p => p.Name.Equals(providerName, StringComparison.InvariantCulture));
        }

        public ProviderElement FindByProviderType(ProviderTypeEnum providerType)
        {
            if (this.Count == 0)
            {
                return null;
            }
            // Only the first entry of the type is returned, so a second URL shortener entry is
            // never found here.
            return this.Cast<ProviderElement>().FirstOrDefault(p => p.ProviderType == providerType);
        }

        public IEnumerable<ProviderElement> SocialChannelProviders
        {
            get
            {
                if (this.Count == 0)
                {
                    // An empty collection gives null rather than an empty sequence, so callers
                    // must check for null before enumerating.
                    return null;
                }
                return this.Cast<ProviderElement>().Where(p => p.ProviderType == ProviderTypeEnum.SocialChannel);
            }
        }
    }
}
