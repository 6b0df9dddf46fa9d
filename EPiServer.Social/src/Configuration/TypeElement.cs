using System.Configuration;

namespace EPiServer.Social.Configuration
{
    /// <summary>
    /// One entry of the restricted types list.
    /// </summary>
    public class TypeElement : ConfigurationElement
    {
        [ConfigurationProperty("type", IsRequired = true, IsKey = true)]
        public string Type
        {
            get { return (string)this["type"]; }
            set { this["type"] = value; }
        }
    }
}
