using System;
using System.Collections.Generic;
using EPiServer.Data.Dynamic;

namespace EPiServer.Social.Models
{
    /// <summary>
    /// Represents a configured provider, which corresponds to a piece of Social Media. 
    /// For instance, a Facebook provider is a configured provider - really an instance of the Facebook provider.
    /// </summary>
    /// <remarks>
    /// This provider is stored in the database using DDS. We should not change the name of the base class
    /// or any public property without also updating the DDS name(s), due to serialization.
    /// </remarks>
    [Serializable]
    [EPiServerDataStore(AutomaticallyRemapStore = true, AutomaticallyCreateStore = true)]
    public abstract class SocialChannelProvider
    {
        /// <summary>
        /// Gets or sets the name.
        /// </summary>
        /// <value> The name. </value>
        public string Name { get; set; }

        /// <summary>
        /// Send the message using the selected content store.
        /// </summary>
        /// <param name="socialMessage"> The social message. </param>
        public abstract void Send(SocialMessageDto socialMessage);

        /// <summary>
        /// Initializes the provider.
        /// </summary>
        /// <param name="providerData"> The provider data. </param>
        /// <remarks>
        /// In this method all providers needs to post their configuration settings. 
        /// This data can end up anywhere, from web.config and cube to here as a parameter.
        /// </remarks>
        public abstract void Initialize(Dictionary<string, string> providerData);
    }
}
