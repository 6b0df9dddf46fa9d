using System.IO;
using System.Net;
using System.Text;
using System.Web;
using EPiServer.Social.Helpers;
using EPiServer.Social.Providers.Facebook;
using Newtonsoft.Json;

namespace EPiServer.Social.Providers
{
    /// <summary>
    /// Posts a message to the feed of the user who owns the access token, or of the page given as
    /// FacebookProfileID, optionally with a link and a picture.
    /// </summary>
    public class PostToWall
    {
        public string Message = string.Empty; // Required parameter
        public string AccessToken = string.Empty; // Required parameter
        public string ArticleTitle = string.Empty;
        public string FacebookProfileID = string.Empty;
        public bool PostToPage = false;

        /// <summary>
        /// Set only when the request fails with a WebException; holds the Facebook error message, else
        /// the error body or, with no response, the exception's text.
        /// </summary>
        public string ErrorMessage { get; private set; }
        public string PostID { get; private set; }
        public string Link { get; set; }
        public string ImageUrl { get; set; }

        public void Post()
        {
            // An empty message sends nothing and leaves PostID and ErrorMessage unset.
            if(string.IsNullOrEmpty(Message))
            {
                return;
            }

            // Where we send the post data: for a page post, the feed of the page given as FacebookProfileID
            string feedUrl = ("https://graph.facebook.com/" + (PostToPage ? FacebookProfileID : "me") + "/feed").AddQueryString("access_token", AccessToken);

            // We want body to be in the POST data, the title and message URL-encoded
            string requestContentBody = string.Empty.AddQueryString("name", HttpUtility.UrlEncode(ArticleTitle)).                
                AddQueryString("message", HttpUtility.UrlEncode(Message));

            if(!string.IsNullOrEmpty(Link))
            {
                requestContentBody = requestContentBody.AddQueryString("link", Link);                
            }

            if(!string.IsNullOrEmpty(ImageUrl))
            {
                requestContentBody = requestContentBody.AddQueryString("picture", ImageUrl);                
            }

            // The privacy parameter is added only for non-page posts.
            if(!PostToPage)
            {
                requestContentBody = requestContentBody.AddQueryString("privacy", "{\"value\": \"EVERYONE\"}");                
            }

            // Create the request and set parameters
            HttpWebRequest request = (HttpWebRequest)WebRequest.Create(feedUrl);
            request.ContentType = "application/x-www-form-urlencoded";
            request.Method = "POST";
            // Prepare POST payload
            byte[] requestContent = Encoding.ASCII.GetBytes(requestContentBody);
            
            // ContentLength must be set before GetRequestStream is called.
            request.ContentLength = requestContent.Length;

            HttpWebResponse response = null;

            // Post facebook request and get the response
            try
            {
                Stream requestStream = request.GetRequestStream();

                // Write post data to request stream
                requestStream.Write(requestContent, 0, requestContent.Length);
                requestStream.Close();

                response = (HttpWebResponse)request.GetResponse();

                using (StreamReader sr = new StreamReader(response.GetResponseStream()))
                {
                    // Read response as JSON and decode post ID
                    FacebookPost responseData = JsonConvert.DeserializeObject<FacebookPost>(sr.ReadToEnd());
                    // PostID is set only on success.
                    PostID = responseData.Id; 
                }
            }
            catch(WebException responseEx)
            {
                // With no response, such as a connection failure, the exception text is kept; an
                // error body that is not Facebook error JSON is kept as it is.
                if (responseEx.Response == null)
                {
                    ErrorMessage = responseEx.Message;
                    return;
                }

                StreamReader sr = null;
                try
                {
                    sr = new StreamReader(responseEx.Response.GetResponseStream());
                    ErrorMessage = sr.ReadToEnd();                    
                    FacebookError fbError = JsonConvert.DeserializeObject<FacebookError>(ErrorMessage);
                    if (fbError != null && fbError.error != null)
                    {
                        ErrorMessage = fbError.error.message;
                    }
                }
                catch (JsonException)
                {
                }
                finally
                {
                    if (sr != null)
                    {
                        sr.Close();
                    }
                }
            }
            finally
            {
                if(response != null)
                {
                    response.Close();
                }
            }            
        }
    }
}
