/*
 * Exposes an authorized GET action that returns a tweet's retweet count as plain text. It looks up
 * the secret for the given access token, signs a show request with both, and parses the JSON reply
 * for the count.
 */
using System;
using System.Web.Mvc;
using EPiServer.Logging;
using EPiServer.Social.Helpers;
using EPiServer.Social.Implementations;
using EPiServer.Social.Providers.OAuth;
using EPiServer.Social.Providers.Twitter;

namespace EPiServer.Social.Providers.Controllers
{
    public class TwitterProxyController : Controller
    {
        private static readonly ILogger _logger = LogManager.GetLogger();

        [Authorize]
        [HttpGet]
        public ActionResult GetRetweetCount(string accessToken, string statusId)
        {
            try
            {
                var tokenSecret = TokenManager.GetTokenSecret(accessToken);
                var oAuthClient = new TwitterOAuthClient(accessToken, tokenSecret);
                var response = oAuthClient.Show(statusId);
                // A null reply yields 0 instead of a parse attempt.
                var count = response != null ? response.JsonParse<TweetJsonResponse>().retweet_count : 0;
                return Content(count.ToString());
            }
            catch (Exception ex)
            {
                // Errors are logged but not surfaced, so callers see "0" for both a failure and a
                // tweet with no retweets.
                _logger.Error("Twitter: Cannot get Retweet count", ex);
            }
            return Content("0");
        }
    }
}
