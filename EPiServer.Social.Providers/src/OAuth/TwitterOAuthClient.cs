/*
 * Extends the shared OAuth client with Twitter's token, login and API endpoints, and adds three
 * signed calls: posting a status with optional media, uploading an image as multipart form data,
 * and fetching a status by id. Each call builds a request through PrepareAuthorizedRequest, writes
 * any body, then reads the reply through GetWebResponseData. Parameters handed over for signing
 * must match what is actually sent in the body or query string, so each call states them twice.
 * The parameterless constructor leaves token and secret null.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text;

namespace EPiServer.Social.Providers.OAuth
{
    public class TwitterOAuthClient : OAuthClient
    {
        private const string API_URI = "https://api.twitter.com";

        public TwitterOAuthClient()
            : this(null, null)
        {
        }

        public TwitterOAuthClient(string oAuthToken, string oAuthTokenSecret)
            : base("Twitter", oAuthToken, oAuthTokenSecret)
        {
        }

        protected override Endpoint RequestTokenServiceEndpoint
        {
            get { return new Endpoint {BaseUri = API_URI, Resource = "/oauth/request_token"}; }
        }

        protected override Endpoint LoginServiceEndpoint
        {
            get { return new Endpoint {BaseUri = API_URI, Resource = "/oauth/authenticate"}; }
        }

        protected override string LoginPageRelativePath
        {
            get { return "Providers/Twitter/TwitterLogin.aspx"; }
        }

        protected override Endpoint AccessTokenServiceEndpoint
        {
            get { return new Endpoint {BaseUri = API_URI, Resource = "/oauth/access_token"}; }
        }

        private Endpoint UpdateStatusServiceEndpoint
        {
            get { return new Endpoint {BaseUri = API_URI, Resource = "/1.1/statuses/update.json"}; }
        }

        private Endpoint UploadMediaServiceEndpoint
        {
            // Uploads go to a separate upload host rather than API_URI.
            get { return new Endpoint {BaseUri = "https://upload.twitter.com", Resource = "/1.1/media/upload.json"}; }
        }

        private Endpoint ShowServiceEndpoint
        {
            get { return new Endpoint {BaseUri = API_URI, Resource = "/1.1/statuses/show.json"}; }
        }

        public string UpdateStatus(string message, string mediaId = null)
        {
            // The status is escaped here for the signature; the body written below applies the
            // same escaping so both agree.
            var parameters = new Dictionary<string, string>
                             {{"status", Uri.EscapeDataString(message) }};

            // media_ids is added only for a non-empty id, and the body follows the same rule.
            if (!string.IsNullOrEmpty(mediaId))
            {
                parameters.Add("media_ids", Uri.EscapeDataString(mediaId));
            }

            var request = PrepareAuthorizedRequest("POST", UpdateStatusServiceEndpoint.Uri,
                parameters // The 'status' and 'media_ids' post data parameters need to be included when signing
            );

            using (var requestStream = request.GetRequestStream())
            {
                var encoding = Encoding.GetEncoding("utf-8");

                // The form-encoded body must repeat the signed parameters exactly, since OAuth 1.0
                // signs form body parameters and a mismatch invalidates the signature.
                var requestBody = "status=" + Uri.EscapeDataString(message);
                if (!string.IsNullOrEmpty(mediaId))
                {
                    requestBody += "&media_ids=" + Uri.EscapeDataString(mediaId);
                }
                var requestBodyDataBytes = encoding.GetBytes(requestBody);
                requestStream.Write(requestBodyDataBytes, 0, requestBodyDataBytes.Length);
            }

            return GetWebResponseData(request);
        }

        public string UploadMedia(Stream imageStream, string shortFileName)
        {
            // Nothing is passed for signing because multipart body fields are not part of an OAuth
            // 1.0 signature.
            var request = PrepareAuthorizedRequest("POST", UploadMediaServiceEndpoint.Uri, null);

            // Substring(18) keeps the last four GUID groups; with hyphens removed that leaves 16
            // hex digits, wrapped in six equals signs on each side.
            var boundary = string.Format("======{0}======", Guid.NewGuid().ToString().Substring(18).Replace("-", ""));
            const string TwoHyphens = "--";

            var requestBody = new StringBuilder();
            requestBody.Append(TwoHyphens).AppendLine(boundary);
            // The blank line that follows separates the part headers from the raw image bytes
            // written next.
            requestBody.AppendLine("Content-Disposition: form-data; name=\"media\"; filename=\"image.jpg\"").AppendLine(); // Image data here

            request.ContentType = "multipart/form-data; boundary=" + boundary;
            request.PreAuthenticate = true;
            request.AllowWriteStreamBuffering = true;

            using (var requestStream = request.GetRequestStream())
            {
                var encoding = Encoding.GetEncoding("utf-8");
                var requestDataBytes = encoding.GetBytes(requestBody.ToString());
                requestStream.Write(requestDataBytes, 0, requestDataBytes.Length);

                var memStream = new MemoryStream();

                // Copy the incoming stream, which is an uninitialized stream from a HttpResponse, into a memory stream, which is initialized.
                // This allows us to copy the stream again. Weird Microsoft stream handling.
                imageStream.CopyTo(memStream);
                // The whole image is held in memory before being written to the request.
                requestDataBytes = memStream.ToArray();
                requestStream.Write(requestDataBytes, 0, requestDataBytes.Length);

                var requestTrailingBody = new StringBuilder();
                // A newline, then "--", the boundary and a final "--", closes the only part and
                // the multipart body.
                requestTrailingBody.AppendLine().Append(TwoHyphens).Append(boundary).AppendLine(TwoHyphens);

                requestDataBytes = encoding.GetBytes(requestTrailingBody.ToString());
                requestStream.Write(requestDataBytes, 0, requestDataBytes.Length);
            }

            return GetWebResponseData(request);
        }

        public string Show(string id)
        {
            // The id travels in the query string and, escaped, in the signing parameters.
            var url = string.Format("{0}?id={1}", ShowServiceEndpoint.Uri, id);
            // ID must be appended in URI when signing!
            var request = PrepareAuthorizedRequest("GET", url, new Dictionary<string, string> {{"id", Uri.EscapeDataString(id)}});
            return GetWebResponseData(request);
        }

        protected override WebRequest CreateGetRequestTokenWebRequest()
        {
            // Delegates to the base overload with "rw_nus" and null.
            return CreateGetRequestTokenWebRequest("rw_nus", null);
        }
    }
}
