/*
 * Sends a message to a Facebook Graph API feed as a form-encoded POST and records the result on
 * the same object. Callers set the public fields and the Link and ImageUrl properties, then call
 * Post. On success, PostID holds the id read from the JSON reply. When the request fails with a
 * WebException, ErrorMessage holds text from that failure, and the exception is logged but not
 * rethrown, so callers check these properties rather than catching.
 */
using System;
using System.IO;
using System.Net;
using System.Text;
using System.Web;
using EPiServer.Logging;
using EPiServer.Social.Helpers;
using Newtonsoft.Json;

namespace EPiServer.Social.Providers.Facebook
{
    public class PostToWall
    {
        private static readonly ILogger _logger = LogManager.GetLogger();

        public bool PostToPage = false;

        public string Message = string.Empty;

        public string AccessToken = string.Empty;

        public string ArticleTitle = string.Empty;

        public string FacebookProfileID = string.Empty;

        public string ErrorMessage { get; private set; }

        public string PostID { get; private set; }

        public string Link { get; set; }

        public string ImageUrl { get; set; }

        public void Post()
        {
            // A null or empty Message makes Post return without sending a request, which leaves
            // PostID and ErrorMessage as they were.
            if (String.IsNullOrEmpty(this.Message)) { return; }

            // A page post goes to the feed of the page given as FacebookProfileID.
            var url = ("https://graph.facebook.com/" + (PostToPage ? FacebookProfileID : "me") + "/feed").AddQueryString("access_token", AccessToken);

            // The title and message are URL-encoded here, while link and picture are passed to
            // AddQueryString as given.
            string postData = string.Empty.AddQueryString("name", HttpUtility.UrlEncode(ArticleTitle)).AddQueryString("message", HttpUtility.UrlEncode(Message));

            if (!String.IsNullOrEmpty(Link)) { postData = postData.AddQueryString("link", Link); }
            if (!String.IsNullOrEmpty(ImageUrl)) { postData = postData.AddQueryString("picture", ImageUrl); }
            // Only a post to the user's own feed ("me") carries a privacy setting, and that
            // setting is sent as a JSON value.
            if (!PostToPage) { postData = postData.AddQueryString("privacy", "{\"value\": \"EVERYONE\"}"); }

            try
            {
                var webRequest = WebRequest.Create(url);
                webRequest.ContentType = "application/x-www-form-urlencoded";
                webRequest.Method = "POST";

                var data = Encoding.UTF8.GetBytes(postData);
                // ContentLength must be the byte count of the UTF-8 body, which can exceed
                // postData.Length when Link or ImageUrl holds non-ASCII characters.
                webRequest.ContentLength = data.Length;

                using (var stream = webRequest.GetRequestStream())
                {
                    stream.Write(data, 0, data.Length);
                }

                using (WebResponse myResponse = webRequest.GetResponse())
                {
                    using (StreamReader streamReader = new StreamReader(myResponse.GetResponseStream()))
                    {
                        var response = streamReader.ReadToEnd().JsonParse<FacebookJsonResponse>();
                        this.PostID = response.Id;
                    }
                }
            }
            catch (WebException ex)
            {
                _logger.Error("Facebook: Cannot post to wall", ex);
                // With no response, for example when the connection fails, there is no body to
                // read, so the exception's own text is used.
                if (ex.Response == null)
                {
                    ErrorMessage = ex.Message;
                    return;
                }

                using (StreamReader streamReader = new StreamReader(ex.Response.GetResponseStream()))
                {
                    ErrorMessage = streamReader.ReadToEnd();
                    // ErrorMessage first holds the raw body, then only the error message when the
                    // body is Facebook's error JSON; any other body is kept as it is.
                    try
                    {
                        var response = ErrorMessage.JsonParse<FacebookErrorJsonResponse>();
                        if (response != null && response.error != null) { ErrorMessage = response.error.message; }
                    }
                    catch (JsonException)
                    {
                    }
                }
            }
        }
    }
}
