using System;
using EPiServer.Social.Configuration;

namespace EPiServer.Social.Providers
{
    /// <summary>
    /// This class represents the Facebook implicit flow login and redirect
    /// </summary>
    public class FacebookLogin : System.Web.UI.Page
    {
        public string ConsumerKey { get; set; }
        public string ConsumerSecret { get; set; }

        /// <summary>
        /// Reads the Facebook consumer key and secret from configuration unless already set, then
        /// redirects the browser to the Facebook OAuth dialog with response_type=token.
        /// </summary>
        protected override void OnInit(EventArgs e)
        {
            ProviderElement facebookElement = SocialSection.Instance.Providers.FindByProviderName("Facebook");

            // Without a configured Facebook provider the page does nothing and no redirect
            // happens.
            if (facebookElement == null)
            {
                return;
            }

            // Values already assigned to the properties take precedence over the configured ones.
            if (string.IsNullOrEmpty(ConsumerKey))
            {
                ConsumerKey = facebookElement.ConsumerKey;
            }

            if (string.IsNullOrEmpty(ConsumerSecret))
            {
                ConsumerSecret = facebookElement.ConsumerSecret;
            }

            // Use the cookie string value for retrieving the acccess token associated with the login result
            string cookieQueryString = Request.QueryString["cookie"];

            // Set the redirect URI to be the login page
            string url = string.Format("http://login.example/FacebookLogin.aspx?cookie={0}", Uri.EscapeDataString(cookieQueryString ?? string.Empty));

            // Create the URL which performs the actual authorization
            string uriString = "https://www.facebook.com/dialog/oauth?client_id=" + ConsumerKey + "&response_type=token&scope=offline_access,publish_stream,read_stream,manage_pages&redirect_uri=" + Uri.EscapeDataString(url);

            // Redirect to the Facebook authorization service
            Response.Redirect(uriString);
        }
    }
}
