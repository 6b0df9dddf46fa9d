/*
 * Holds the Twitter OAuth 1.0 endpoint description and a set of static calls that use it through a
 * DotNetOpenAuth ConsumerBase. UpdateStatus, UpdateWithMedia, Show and Retweets each sign a
 * request with the given access token, send it through the consumer's channel and return the raw
 * response text unparsed. Any failure in those four becomes a SocialProviderException whose
 * message GetErrorMessageFromException builds with a "Twitter: " prefix. GetShareByUrl alone is
 * unsigned: it downloads a count from a public endpoint and falls back to "0" when the download
 * fails with a WebException.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using DotNetOpenAuth.Messaging;
using DotNetOpenAuth.OAuth;
using DotNetOpenAuth.OAuth.ChannelElements;
using EPiServer.Social.Models;
using EPiServer.Web;
using Newtonsoft.Json;

namespace EPiServer.Social.Providers.Twitter
{
    public class TwitterConsumer
    {
        /// <summary>
        /// Built once in the static constructor and shared by every reader. Request tokens are
        /// fetched by POST, the authorization and access token endpoints accept GET or an
        /// Authorization header, and messages are signed with HMAC-SHA1.
        /// </summary>
        public static readonly ServiceProviderDescription ServiceDescription;

        static TwitterConsumer()
        {
            ServiceDescription = new ServiceProviderDescription
            {
                RequestTokenEndpoint =
                    new MessageReceivingEndpoint("https://api.twitter.com/oauth/request_token",
                                                 HttpDeliveryMethods.PostRequest),
                UserAuthorizationEndpoint =
                    new MessageReceivingEndpoint("https://api.twitter.com/oauth/authorize",
                                                 HttpDeliveryMethods.GetRequest |
                                                 HttpDeliveryMethods.AuthorizationHeaderRequest),
                AccessTokenEndpoint =
                    new MessageReceivingEndpoint("https://api.twitter.com/oauth/access_token",
                                                 HttpDeliveryMethods.GetRequest |
                                                 HttpDeliveryMethods.AuthorizationHeaderRequest),
                TamperProtectionElements = new ITamperProtectionChannelBindingElement[] { new HmacSha1SigningBindingElement() },
            };
        }
    }

    public class TwitterClient
    {
        /// <summary>
        /// Shared by all calls. Only the media endpoint adds the Authorization-header flag, and
        /// Retweets builds its own endpoint for each status.
        /// </summary>
        private static readonly MessageReceivingEndpoint ShowEndpoint = new MessageReceivingEndpoint("https://api.twitter.com/1.1/statuses/show.json", HttpDeliveryMethods.GetRequest);
        private static readonly MessageReceivingEndpoint UpdateStatusEndpoint = new MessageReceivingEndpoint("https://api.twitter.com/1.1/statuses/update.json", HttpDeliveryMethods.PostRequest);
        private static readonly MessageReceivingEndpoint UpdateStatusWithMediaEndpoint = new MessageReceivingEndpoint("https://api.twitter.com/1.1/statuses/update_with_media.json", HttpDeliveryMethods.PostRequest | HttpDeliveryMethods.AuthorizationHeaderRequest);

        /// <summary>
        /// Sends the status text and the file as a multipart form, with the MIME type taken from
        /// the file name's extension. imageStream is not disposed here, so the caller keeps
        /// ownership of it.
        /// </summary>
        public static string UpdateWithMedia(ConsumerBase twitter, string accessToken, string message, Stream imageStream, string fileName)
        {
            var parts = new List<MultipartPostPart>();
            try
            {
                parts.Add(MultipartPostPart.CreateFormPart("status", message));
                parts.Add(MultipartPostPart.CreateFormFilePart("media[]", fileName, MimeMapping.GetMimeMapping(fileName), imageStream));

                // This request object is never sent; it only reaches the ServicePoint, which .NET
                // shares per host. Turning off Expect100Continue there applies to the later signed
                // request to the same host.
                var request = (HttpWebRequest)WebRequest.Create(UpdateStatusWithMediaEndpoint.Location);
                request.ServicePoint.Expect100Continue = false;

                // Signs the parts together with the access token, whose secret the consumer's
                // token manager supplies.
                var httpRequest = twitter.PrepareAuthorizedRequest(UpdateStatusWithMediaEndpoint, accessToken, parts);

                // The response and its reader are disposed before the text is returned, and the
                // JSON goes back as is for the caller to parse.
                using (var response = twitter.Channel.WebRequestHandler.GetResponse(httpRequest))
                {
                    using (var responseReader = response.GetResponseReader())
                    {
                        return responseReader.ReadToEnd();
                    }
                }
            }
            catch (Exception exception)
            {
                // Every exception from building, signing or sending is wrapped here, and only its
                // message text is carried over.
                throw new SocialProviderException(GetErrorMessageFromException(exception));
            }
        }

        /// <summary>
        /// Same flow as UpdateWithMedia, but the status is sent as a plain form field with no media
        /// part.
        /// </summary>
        public static string UpdateStatus(ConsumerBase twitter, string accessToken, string message)
        {
            var parts = new Dictionary<string, string>();
            parts.Add("status", message);

            try
            {
                var request = (HttpWebRequest)WebRequest.Create(UpdateStatusEndpoint.Location);
                request.ServicePoint.Expect100Continue = false;

                var httpRequest = twitter.PrepareAuthorizedRequest(UpdateStatusEndpoint, accessToken, parts);

                using (var response = twitter.Channel.WebRequestHandler.GetResponse(httpRequest))
                {
                    using (var responseReader = response.GetResponseReader())
                    {
                        return responseReader.ReadToEnd();
                    }
                }
            }
            catch (Exception exception)
            {
                throw new SocialProviderException(GetErrorMessageFromException(exception));
            }
        }

        public static string GetShareByUrl(string url)
        {
            string apiUri = "http://urls.api.twitter.com/1/urls/count.json?url=" + System.Web.HttpUtility.UrlEncode(url);

            WebClient client = new WebClient();
            string jsonResult = string.Empty;

            try
            {
                // Only WebException is swallowed, leaving jsonResult empty so the method returns
                // "0". Other exceptions, and JSON below that cannot be parsed, propagate.
                jsonResult = client.DownloadString(apiUri);
            }
            catch (WebException)
            {
                // Service does not provide this resource?
                // Do not throw
            }
            finally
            {
                client.Dispose();
            }

            if (!string.IsNullOrEmpty(jsonResult))
            {
                // Null JSON values are skipped rather than assigned, and the count comes back as
                // the string the response model holds.
                var twitterResponse = JsonConvert.DeserializeObject<TwitterShareCountResponse>(jsonResult, new JsonSerializerSettings
                {
                    NullValueHandling = NullValueHandling.Ignore
                });

                return twitterResponse.Count;
            }

            return "0";
        }

        /// <summary>
        /// Fetches one status by id with include_entities set and returns the raw status JSON.
        /// </summary>
        public static string Show(ConsumerBase twitter, string accessToken, string statusid)
        {
            var parts = new Dictionary<string, string>();
            parts.Add("id", statusid);
            parts.Add("include_entities", "true");           

            try
            {
                var request = (HttpWebRequest)WebRequest.Create(ShowEndpoint.Location);
                request.ServicePoint.Expect100Continue = false;

                var httpRequest = twitter.PrepareAuthorizedRequest(ShowEndpoint, accessToken, parts);

                using (var response = twitter.Channel.WebRequestHandler.GetResponse(httpRequest))
                {
                    using (var responseReader = response.GetResponseReader())
                    {
                        return responseReader.ReadToEnd();                        
                    }
                }
            }
            catch (Exception exception)
            {
                throw new SocialProviderException(GetErrorMessageFromException(exception));
            }
        }

        public static string Retweets(ConsumerBase twitter, string accessToken, string statusId)
        {
            var parts = new Dictionary<string, string>();
            parts.Add("include_entities", "false");
            parts.Add("count", "100");
            parts.Add("trim_user", "true");

            try
            {
                // Unlike the other calls, this uses the version 1 path with statusId placed in the
                // URL, asking for up to 100 retweets with trimmed user objects and no entities.
                var endpoint = new MessageReceivingEndpoint(string.Format("https://api.twitter.com/1/statuses/retweets/{0}.json", statusId), HttpDeliveryMethods.GetRequest);

                var request = (HttpWebRequest)WebRequest.Create(endpoint.Location);
                request.ServicePoint.Expect100Continue = false;

                var httpRequest = twitter.PrepareAuthorizedRequest(endpoint, accessToken, parts);

                using (var response = twitter.Channel.WebRequestHandler.GetResponse(httpRequest))
                {
                    using (var responseReader = response.GetResponseReader())
                    {
                        return responseReader.ReadToEnd();                        
                    }
                }
            }
            catch (Exception exception)
            {
                throw new SocialProviderException(GetErrorMessageFromException(exception));
            }
        }

        /// <summary>
        /// Turns an exception into text prefixed "Twitter: ". A ProtocolException wrapping a
        /// WebException gives the transport message when there is no response, and otherwise the
        /// response body. When that body cannot be read, a status-based text is used instead, so a
        /// 403 gives "Twitter: 403 Forbidden. Are you tweeting...". Any other exception gives its
        /// own Message. A ProtocolException without an inner WebException leaves the text empty, so
        /// the result is just "Twitter: ".
        /// </summary>
        protected static string GetErrorMessageFromException(Exception ex)
        {
            string message = string.Empty;

            if (ex is ProtocolException)
            {
                var webEx = ex.InnerException as WebException;
                if (webEx != null && webEx.Response == null)
                {
                    // A transport failure, such as a timeout, has no response to read.
                    message = webEx.Message;
                }
                else if (webEx != null)
                {
                    var response = (HttpWebResponse)webEx.Response;
                    try
                    {
                        // If user has approved application, then maybe the given status has approved already.
                        // Throws exception "Forbidden ................ tweets... This is a duplicate status update".
                        using (var reader = new StreamReader(response.GetResponseStream()))
                        {
                            message = reader.ReadToEnd();
                        }
                    }
                    catch
                    {
                        // Reached only when reading the body throws. 403 and 500 get fixed texts,
                        // and any other code reports its status and description.
                        switch (response.StatusCode)
                        {
                            case HttpStatusCode.Forbidden:
                                message = "403 Forbidden. Are you tweeting something thats already been tweeted?";
                                break;
                            case HttpStatusCode.InternalServerError:
                                message = "500 Internal Server Error. Twitter service may be temporarily unavailable. Check http://status.twitter.com/ for more detail.";
                                break;
                            default:
                                message = string.Format("StatusCode: {0}, StatusDescription: {1}. Check http://status.twitter.com/ for more detail.", response.StatusCode, response.StatusDescription);
                                break;
                        }
                    }
                }
            }
            else
            {
                message = ex.Message;
            }

            return string.Format("Twitter: {0}", message);
        }
    }
}
