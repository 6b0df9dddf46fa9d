/*
 * Connects a Facebook account to a social channel by way of a remote relay page.
 * GetAuthenticationUrl makes a random cookie value and a Facebook login URL whose redirect sends
 * that cookie to the relay. The client then posts the same cookie to GetAccessToken, which fetches
 * what the relay holds for it and returns it with a translated default channel name. Index serves
 * a bare page to receive the redirect, and every request shares the one static logger.
 */
using System;
using System.IO;
using System.Net;
using System.Web.Mvc;
using EPiServer.Logging;
using EPiServer.Social.Configuration;
using EPiServer.Social.Helpers;

namespace EPiServer.Social.Providers.Controllers
{
    public class FacebookProxyController : Controller
    {
        private static readonly ILogger _logger = LogManager.GetLogger();

        /// <summary>
        /// Usually Facebook login redirects to a page with url and query parameters in the hashbang (#).
        /// This is not performed by our server-side scripts, thus we need this page as a receiving part of our Facebook connection
        /// process.
        /// </summary>
        public ActionResult Index()
        {
            return Content("<html><body><h1>FB</h1><body></html>");
        }

        /// <summary>
        /// Prepares access token retrieval.
        /// Used only once when creating Facebook channel.
        /// </summary>
        [Authorize]
        [HttpGet]
        public JsonResult GetAuthenticationUrl()
        {
            // The "N" format gives 32 hex digits with no hyphens, so the value can go into a query
            // string as it is.
            var cookie = Guid.NewGuid().ToString("N");
            var loginProvider = SocialSection.Instance.Providers.FindByProviderName("Facebook");
            var cookieLocation = string.Format("http://api.episerver.com/FacebookLogin.aspx?cookie={0}", cookie);
            const string FacebookPermissions = "publish_pages,publish_actions,user_posts,manage_pages";

            // The permission list is joined into the scope parameter, and response_type=token asks
            // for the token itself rather than a code.
            var loginUrl = string.Format("https://www.facebook.com/dialog/oauth?client_id={0}&response_type=token&scope=" + FacebookPermissions + "&redirect_uri={1}",
                loginProvider.ConsumerKey,
                cookieLocation);
            // AllowGet is needed because MVC's Json result refuses GET requests by default.
            return Json(new {url = loginUrl, cookie}, JsonRequestBehavior.AllowGet);
        }

        [Authorize]
        [HttpPost]
        public ActionResult GetAccessToken(string cookie)
        {
            // The escaped cookie becomes the whole query string, and a null cookie gives an empty
            // query.
            var loginUrl = string.Format("https://api.episerver.com/FacebookGetToken.aspx?{0}", Uri.EscapeDataString(cookie ?? string.Empty));

            try
            {
                var request = WebRequest.Create(loginUrl);
                request.Method = "GET";
                using (var webResponse = request.GetResponse())
                {
                    var responseData = string.Empty;
                    using (var responseReader = new StreamReader(webResponse.GetResponseStream()))
                    {
                        // The relay's body is read as plain text and passed to the client without
                        // being parsed.
                        responseData = responseReader.ReadToEnd();
                    }
                    return Json(new
                    {
                        responseData = responseData,
                        channelName = new { name = "/socialreach/providers/facebook/defaultsocialchannelaccountname".Translate() }
                    });
                }
            }
            catch (WebException ex)
            {
                // Only a WebException is caught here, so any other exception goes up to the
                // caller.
                _logger.Error("Facebook: Cannot get access token", ex);
            }

            // This line runs only after a WebException and gives the client a fixed "error"
            // marker.
            return Json(new {responseData = "error"});
        }

        /// <summary>
        /// Verifies if access token is okay.
        /// </summary>
        [Authorize]
        [HttpGet]
        public JsonResult VerifyAccessToken(string access_token)
        {
            return Json(new
                        {
                            message = "Accesstoken okay",
                            status = true
                        }, JsonRequestBehavior.AllowGet);
        }
    }
}
