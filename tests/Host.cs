using System;
using System.Configuration;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using EPiServer.Core;
using EPiServer.Framework.Localization;
using EPiServer.ServiceLocation;
using EPiServer.Social.Configuration;
using EPiServer.Social.Implementations;
using EPiServer.Web;
using SocialServices;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace EPiServer.Social.Tests
{
    /// <summary>
    /// Does the host's part for the tests: the site's URL, the module's settings and language
    /// files (SocialSection.Instance only loads its file inside the site) and the site's pages.
    /// </summary>
    public class Host : SocialSection
    {
        public const string SiteUrl = "http://site.test/";

        static Host()
        {
            SiteDefinition.Current.SiteUrl = new Uri(SiteUrl);
            var folder = AppDomain.CurrentDomain.BaseDirectory;
            var config = ConfigurationManager.OpenMappedExeConfiguration(new ExeConfigurationFileMap { ExeConfigFilename = Path.Combine(folder, "EPiServerSocial.config") }, ConfigurationUserLevel.None);
            settings = (SocialSection)config.GetSection("social");
            LocalizationService.Current = new LocalizationService(Path.Combine(folder, "lang", "Social_EN.xml"));
        }

        /// <summary>The networks' stand-in server, which the networks' hosts are sent to.</summary>
        public static readonly SocialServer Server = StartServer();

        private static SocialServer StartServer()
        {
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            var port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            var server = new SocialServer(port);
            StandInWebRequestCreate.Register(server.Address);
            return server;
        }

        /// <summary>A network's own call, as a user's action on the network makes it.</summary>
        public static void CallNetwork(string method, string url)
        {
            var request = WebRequest.Create(url);
            request.Method = method;
            request.Headers[HttpRequestHeader.Authorization] = "OAuth oauth_consumer_key=\"key\", oauth_token=\"member\"";
            request.ContentLength = 0;
            request.GetResponse().Close();
        }

        public static SocialSection Section
        {
            get { return Instance; }
        }

        /// <summary>Starts each test with no stored messages.</summary>
        public static void Reset()
        {
            var repository = new SocialMessageRepository();
            foreach (var message in repository.GetAll().ToList())
            {
                repository.Delete(message.Id);
            }
        }

        public static PageData AddPage(PageData page)
        {
            ((ContentRepository)ServiceLocator.Current.GetInstance<IContentRepository>()).Add(page);
            return page;
        }
    }
}
