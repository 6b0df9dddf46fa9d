// The host's part of the CMS that loads the add-on, which is not here: the site's URL, pages, language file,
// routes and view engines for the module, a sign-in stand-in, the networks' hosts sent to their stand-in server,
// and the scheduler that sends scheduled messages.
using System;
using System.Globalization;
using System.Linq;
using System.Security.Claims;
using System.Threading;
using System.Web;
using System.Web.Configuration;
using System.Web.Mvc;
using System.Web.Routing;
using System.Xml.Linq;
using EPiServer;
using EPiServer.Core;
using EPiServer.Framework.Localization;
using EPiServer.ServiceLocation;
using EPiServer.Social;
using EPiServer.Social.Helpers;
using EPiServer.Social.Providers;
using EPiServer.Web;
using SocialServices;

namespace Example
{
    public class Global : HttpApplication
    {
        /// <summary>
        /// The timer is held in a static field so it stays referenced for the application's life,
        /// since a System.Threading.Timer that nothing references can be collected and stop firing.
        /// </summary>
        private static Timer _scheduler;

        protected void Application_Start()
        {
            var settings = WebConfigurationManager.AppSettings;
            // siteUrl must be an absolute URI: a missing setting makes new Uri throw
            // ArgumentNullException and a relative one UriFormatException, so the application
            // fails to start.
            SiteDefinition.Current.SiteUrl = new Uri(settings["siteUrl"]);
            // This has to run before any call to the networks, because WebRequest.Create picks its
            // creator by URL prefix at the time of the call.
            StandInWebRequestCreate.Register(settings["socialServices"]);
            TokenManager.ExpireRequestTokenAndStoreNewAccessToken(string.Empty, settings["accessToken"], settings["accessTokenSecret"]);
            // Texts are looked up in the first language element of this file only, and a key
            // missing there reads back as a bracketed "Missing text" marker instead of failing.
            LocalizationService.Current = new LocalizationService(Server.MapPath("~/modules/EPiServer.Social/lang/Social_EN.xml"));

            // The cast holds only for the in-memory repository that ServiceLocator gives, and it
            // is needed because Add is not part of IContentRepository.
            var pages = (ContentRepository)ServiceLocator.Current.GetInstance<IContentRepository>();
            // Pages are added in file order and Add numbers them by count, so the first page
            // element gets content id 1, the second id 2, and so on.
            foreach (var element in XDocument.Load(Server.MapPath("~/App_Data/pages.xml")).Root.Elements("page"))
            {
                // An absent attribute casts to a null string; new CultureInfo(null) throws
                // ArgumentNullException, so each page needs a language attribute.
                var page = new PageData { Name = (string)element.Attribute("name"), URLSegment = (string)element.Attribute("urlSegment"), Language = new CultureInfo((string)element.Attribute("language")) };
                // Without startPublish the page keeps Status's default value, Published, which is
                // the enum's zero member.
                if (element.Attribute("startPublish") != null)
                {
                    page.Status = VersionStatus.DelayedPublish;
                    // The explicit cast parses the text as an XML date-time and throws
                    // FormatException if it is not one.
                    page.StartPublish = (DateTime)element.Attribute("startPublish");
                }
                // Each attribute not handled above becomes a property of the same name holding its
                // text, for example description="x" gives Property["description"].Value of "x".
                foreach (var property in element.Attributes().Where(a => !new[] { "name", "urlSegment", "language", "startPublish" }.Contains(a.Name.LocalName)))
                {
                    page.Property[property.Name.LocalName] = new PropertyData { Value = property.Value };
                }
                pages.Add(page);
            }

            // A URL such as /modules/EPiServer.Social/X with no action part routes to controller
            // X's Index action.
            RouteTable.Routes.MapRoute("Social", "modules/EPiServer.Social/{controller}/{action}", new { action = "Index" });
            // Clearing the engines leaves only these two, and engines are tried in order, so
            // SocialProvidersViewEngine is asked only when the module's Views folder ({1}
            // controller, {0} view) has no match.
            ViewEngines.Engines.Clear();
            ViewEngines.Engines.Add(new WebFormViewEngine
            {
                ViewLocationFormats = new[] { "~/modules/EPiServer.Social/Views/{1}/{0}.aspx" },
                PartialViewLocationFormats = new[] { "~/modules/EPiServer.Social/Views/{1}/{0}.ascx" }
            });
            ViewEngines.Engines.Add(new SocialProvidersViewEngine());

            // The first tick and every later one come MinIntervalResolution minutes apart.
            var interval = TimeSpan.FromMinutes(MessageBusiness.MinIntervalResolution);
            _scheduler = new Timer(SendScheduledMessages, null, interval, interval);
        }

        private static void SendScheduledMessages(object state)
        {
            // Exceptions are caught here because an unhandled exception in a timer callback ends
            // the process; logging it keeps the schedule running for the next tick.
            try
            {
                new MessageBusiness().SendScheduleMessage();
            }
            catch (Exception e)
            {
                Console.Error.WriteLine("Scheduled sending failed: " + e);
            }
        }

        /// <summary>The sign-in stand-in: each request is made by the user with the roles that appSettings name.</summary>
        protected void Application_PostAuthenticateRequest()
        {
            var settings = WebConfigurationManager.AppSettings;
            // A non-empty authentication type makes IsAuthenticated true, so the user falls in the
            // Authenticated virtual role and not Anonymous.
            var identity = new ClaimsIdentity("StandIn");
            // A missing userName setting makes Claim throw ArgumentNullException on its null
            // value.
            identity.AddClaim(new Claim(ClaimTypes.Name, settings["userName"]));
            // A missing userRoles setting throws NullReferenceException here, while an empty one
            // gives no roles; entries are trimmed and empty ones dropped, so "Editors, ,Admins"
            // gives Editors and Admins.
            foreach (var role in settings["userRoles"].Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries))
            {
                identity.AddClaim(new Claim(ClaimTypes.Role, role.Trim()));
            }
            Context.User = new ClaimsPrincipal(identity);
        }
    }
}
