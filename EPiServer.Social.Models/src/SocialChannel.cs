using System;
using System.Collections.Generic;
using EPiServer.Data;
using EPiServer.Data.Dynamic;
using EPiServer.Social.Configuration;

namespace EPiServer.Social.Models
{
    /// <summary>
    /// An account on a social network that messages are posted to, with the data its provider
    /// needs and who may use it.
    /// </summary>
    [Serializable]
    [EPiServerDataStore(AutomaticallyRemapStore = true, AutomaticallyCreateStore = true)]
    public class SocialChannel
    {
        public Identity Id { get; set; }

        public string Name { get; set; }

        /// <summary>
        /// The name of the configured provider element that posts to this channel.
        /// </summary>
        public string ProviderName { get; set; }

        public Dictionary<string, string> ProviderData { get; set; } = new Dictionary<string, string>();

        public List<AccessRight> AccessRights { get; set; } = new List<AccessRight>();

        /// <summary>
        /// Creates the configured provider of this channel, initialized with its provider data.
        /// </summary>
        public SocialChannelProvider GetProvider()
        {
            var providerElement = SocialSection.Instance.Providers.FindByProviderName(ProviderName);
            if (providerElement == null)
            {
                throw new SocialProviderException("No provider named '{0}' is configured", ProviderName);
            }

            var provider = (SocialChannelProvider)Activator.CreateInstance(Type.GetType(providerElement.Type, true));
            provider.Name = ProviderName;
            provider.Initialize(ProviderData);
            return provider;
        }
    }
}
