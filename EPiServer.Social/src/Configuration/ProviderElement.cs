using System.Configuration;

namespace EPiServer.Social.Configuration
{
    /// <summary>
    /// A configured provider: its name, the type that implements it, what kind of provider it is
    /// and the consumer key and secret it signs in with.
    /// </summary>
    public class ProviderElement : ConfigurationElement
    {
        [ConfigurationProperty("name", IsRequired = true, IsKey = true)]
        public string Name
        {
            get { return (string)this["name"]; }
            set { this["name"] = value; }
        }

        [ConfigurationProperty("type", IsRequired = true)]
        public string Type
        {
            get { return (string)this["type"]; }
            set { this["type"] = value; }
        }

        [ConfigurationProperty("providerType", IsRequired = false, DefaultValue = ProviderTypeEnum.SocialChannel)]
        public ProviderTypeEnum ProviderType
        {
            get { return (ProviderTypeEnum)this["providerType"]; }
            set { this["providerType"] = value; }
        }

        [ConfigurationProperty("consumerKey", IsRequired = false)]
        public string ConsumerKey
        {
            get { return (string)this["consumerKey"]; }
            set { this["consumerKey"] = value; }
        }

        [ConfigurationProperty("consumerSecret", IsRequired = false)]
        public string ConsumerSecret
        {
            get { return (string)this["consumerSecret"]; }
            set { this["consumerSecret"] = value; }
        }
    }
}
