/*
 * Supplies the LinkedIn endpoints, login page path and request-token scope to the OAuthClient
 * base, which signs each request with the consumer key and secret of the provider configured as
 * "LinkedIn" and the token given here. The Prepare methods only build signed requests, and the
 * caller sends them and reads the replies.
 */
using System.Net;

namespace EPiServer.Social.Providers.OAuth
{
    /// <summary>
    /// Signed requests to LinkedIn's share, profile and network update resources.
    /// </summary>
    public class LinkedInOAuthClient : OAuthClient
    {
        private const string API_URI = "https://api.linkedin.com";

        /// <summary>
        /// "LinkedIn" must match the name of a configured provider element, because the base
        /// constructor reads its consumer key and secret from that element.
        /// </summary>
        public LinkedInOAuthClient(string oAuthToken, string oAuthTokenSecret)
            : base("LinkedIn", oAuthToken, oAuthTokenSecret)
        {
        }

        protected override Endpoint RequestTokenServiceEndpoint
        {
            get { return new Endpoint {BaseUri = API_URI, Resource = "/uas/oauth/requestToken"}; }
        }

        protected override Endpoint LoginServiceEndpoint
        {
            get { return new Endpoint {BaseUri = API_URI, Resource = "/uas/oauth/authorize"}; }
        }

        protected override string LoginPageRelativePath
        {
            get { return "Providers/LinkedIn/LinkedInLogin.aspx"; }
        }

        protected override Endpoint AccessTokenServiceEndpoint
        {
            get { return new Endpoint {BaseUri = API_URI, Resource = "/uas/oauth/accessToken"}; }
        }

        public HttpWebRequest PreparePostUpdateRequest()
        {
            // The parameters are null, so only the oauth_ values are signed, and the base sets a
            // form content type because the method is POST.
            return PrepareAuthorizedRequest("POST", API_URI + "/v1/people/~/shares", null);
        }

        public HttpWebRequest PrepareGetUsernameRequest()
        {
            return PrepareAuthorizedRequest("GET", API_URI + "/v1/people/~", null);
        }

        public HttpWebRequest PrepareGetShareRequest(string updateKey)
        {
            // updateKey is appended as given. The signature covers the URL up to any '?', so the
            // key is part of the signed path.
            return PrepareAuthorizedRequest("GET", API_URI + "/v1/people/~/network/updates/key=" + updateKey, null);
        }

        protected override WebRequest CreateGetRequestTokenWebRequest()
        {
            // With no callback, no oauth_callback is sent, and the scope is placed both in the
            // query and among the signed parameters.
            return CreateGetRequestTokenWebRequest("r_basicprofile rw_nus", null);
        }
    }
}
