/*
 * Exposes the optional "settings" element of the social configuration, with a site URL that falls
 * back to the current site and a scheduled send interval kept as text.
 */
using System.Configuration;
using EPiServer.Configuration;
using EPiServer.Web;

namespace EPiServer.Social.Configuration
{
    public class SettingsElement : ConfigurationElementBase
    {
        public SettingsElement()
            : base("settings")
        {

        }

        [ConfigurationProperty("siteUrl", IsRequired = false)]
        public string SiteUrl
        {
            get
            {
                string url = (string)this["siteUrl"];
                // A missing or empty siteUrl attribute falls back to the current site's URL. The
                // fallback is not stored, so it is looked up again on each read.
                if (string.IsNullOrEmpty(url))
                {
                    return SiteDefinition.Current.SiteUrl.ToString();
                }

                return url;
            }
            set { this["siteUrl"] = value; }
        }

        [ConfigurationProperty("scheduledSendInterval", IsRequired = false)]
        public string ScheduledSendInterval
        {
            // The interval is returned as raw attribute text, and nothing here parses it.
            get { return (string)this["scheduledSendInterval"]; }
            set { this["scheduledSendInterval"] = value; }
        }
    }
}
