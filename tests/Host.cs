using System;
using System.Configuration;
using System.IO;
using EPiServer.Social.Configuration;
using EPiServer.Web;

namespace EPiServer.Social.Tests
{
    /// <summary>
    /// Does the host's part for the tests: the site's URL and the module's settings file, which
    /// SocialSection.Instance only loads inside the site.
    /// </summary>
    public class Host : SocialSection
    {
        public const string SiteUrl = "http://site.test/";

        static Host()
        {
            SiteDefinition.Current.SiteUrl = new Uri(SiteUrl);
            var file = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "EPiServerSocial.config");
            var config = ConfigurationManager.OpenMappedExeConfiguration(new ExeConfigurationFileMap { ExeConfigFilename = file }, ConfigurationUserLevel.None);
            settings = (SocialSection)config.GetSection("social");
        }

        public static SocialSection Section
        {
            get { return Instance; }
        }
    }
}
