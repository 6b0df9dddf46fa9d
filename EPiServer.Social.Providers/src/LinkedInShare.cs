/*
 * Shares content on LinkedIn through requests prepared by LinkedInOAuthClient, and reads back the
 * user's name and a share's like and comment counts. An instance is built from an access token and
 * its secret; when only the token is given, the secret is looked up through TokenManager. Post
 * sends the share as XML and stores in PostId the JSON of a LinkedInPost holding the update key
 * taken from the Location header. GetShare later parses that JSON back to request the update's
 * statistics. Error bodies from LinkedIn are read as XML, and their status and message become the
 * exception text.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text;
using System.Text.RegularExpressions;
using System.Xml;
using System.Xml.Linq;
using EPiServer.Framework;
using EPiServer.Logging;
using EPiServer.Social.Configuration;
using EPiServer.Social.Helpers;
using EPiServer.Social.Providers.LinkedIn;
using EPiServer.Social.Providers.OAuth;

namespace EPiServer.Social.Providers
{
    public class LinkedInShare
    {
        private static readonly ILogger _logger = LogManager.GetLogger();

        private LinkedInOAuthClient _oAuthClient;

        public string Title { get; set; }

        public string Message { get; set; }

        public string PostId { get; set; }

        public string Url { get; set; }

        public string ImageUrl { get; set; }

        /// <summary>
        /// A token with no stored record gets an empty secret, which the other constructor then
        /// rejects through Validator.ThrowIfNullOrEmpty.
        /// </summary>
        public LinkedInShare(string accessToken) : this(accessToken, TokenManager.GetTokenSecret(accessToken)) { }

        public LinkedInShare(string accessToken, string accessTokenSecret)
        {
            Validator.ThrowIfNullOrEmpty("accessToken", accessToken);
            Validator.ThrowIfNullOrEmpty("accessTokenSecret", accessTokenSecret);

            _oAuthClient = new LinkedInOAuthClient(accessToken, accessTokenSecret);
        }

        public void Post()
        {
            HttpWebRequest request = _oAuthClient.PreparePostUpdateRequest();
            // A null request from the OAuth client ends Post quietly, and PostId keeps its
            // previous value.
            if (request == null) { return; }

            string updateKey = null;

            request.ContentType = "text/xml";
            request.Method = "POST";

            var body = Encoding.UTF8.GetBytes(BuildXmlPostData().ToString());
            request.ContentLength = body.Length;

            try
            {
                using (var stream = request.GetRequestStream())
                {
                    stream.Write(body, 0, body.Length);
                }

                using (HttpWebResponse response = (HttpWebResponse)request.GetResponse())
                {
                    string sharedLoc = response.Headers["Location"];
                    if (!string.IsNullOrEmpty(sharedLoc))
                    {
                        // The lookbehind captures everything after "updates/key=" but leaves out
                        // the prefix itself; for example, a Location ending in "updates/key=ABC-1"
                        // yields "ABC-1".
                        Regex regex = new Regex(@"(?<=updates/key=)(.+)", RegexOptions.Compiled | RegexOptions.IgnoreCase);
                        Match match = regex.Match(sharedLoc);
                        if (match != null)
                        {
                            // When nothing matches, match.Value is an empty string, so updateKey
                            // stays empty and the check after the try block throws.
                            updateKey = match.Value;
                        }
                    }
                }
            }
            catch (WebException ex)
            {
                _logger.Error("LinkedIn: Cannot post to wall", ex);
                // With no response, such as a connection failure, there is no error body to read.
                if (ex.Response == null) { throw new Exception(string.Format("LinkedIn: {0}", ex.Message)); }

                string resp = ReadResponseContent(ex.Response);
                // The error body is loaded as XML, and its error/status and error/message texts
                // are read from it; for example, status 401 with message "x" gives "LinkedIn:
                // (#401) x". A missing node adds an empty string to the text.
                throw new Exception(string.Format("LinkedIn: (#{0}) {1}", GetNode(resp, "error/status"), GetNode(resp, "error/message")));
            }

            // Also reached when the response had no Location header at all.
            if (string.IsNullOrEmpty(updateKey))
            {
                throw new Exception("LinkedIn: Cannot post to wall.");
            }

            var model = new LinkedInPost()
            {
                ShareId = string.Empty,
                UpdateKey = updateKey
            };

            // ShareId is left empty; PostId keeps the JSON so that GetShare can recover UpdateKey
            // from it later.
            this.PostId = model.ToJson();
        }

        public string GetUsername()
        {
            string userName = string.Empty;

            HttpWebRequest request = _oAuthClient.PrepareGetUsernameRequest();

            try
            {
                using (HttpWebResponse response = (HttpWebResponse)request.GetResponse())
                using (XmlTextReader xmlReader = new XmlTextReader(response.GetResponseStream()))
                {
                    // Setting XmlResolver to null on both the reader and the document stops
                    // external DTDs and entities from being resolved while the response is parsed.
                    xmlReader.XmlResolver = null;
                    XmlDocument xmlDoc = new XmlDocument();
                    xmlDoc.XmlResolver = null;
                    xmlDoc.Load(xmlReader);

                    XmlNode firstNameNode = xmlDoc.SelectSingleNode("/person/first-name");
                    XmlNode lastNameNode = xmlDoc.SelectSingleNode("/person/last-name");

                    // Trim removes the separating space when one name is empty; for example, "Ann"
                    // and "" give "Ann".
                    userName = string.Format("{0} {1}", firstNameNode.InnerText, lastNameNode.InnerText).Trim();
                }
            }
            catch (WebException ex)
            {
                // Only a WebException is caught here; after logging it, the method returns an
                // empty name.
                _logger.Error("LinkedIn: Cannot get username", ex);
            }

            return userName;
        }

        public LinkedInStatus GetShare(string jsonPost)
        {
            LinkedInPost post = jsonPost.JsonParse<LinkedInPost>();
            HttpWebRequest request = _oAuthClient.PrepareGetShareRequest(post.UpdateKey);

            try
            {
                using (WebResponse response = request.GetResponse())
                using (XmlTextReader xmlReader = new XmlTextReader(response.GetResponseStream()))
                {
                    xmlReader.XmlResolver = null;
                    XmlDocument xmlDoc = new XmlDocument();
                    xmlDoc.XmlResolver = null;
                    xmlDoc.Load(xmlReader);
                    XmlNode comments = xmlDoc.SelectSingleNode("/update/update-comments");
                    XmlNode likes = xmlDoc.SelectSingleNode("/update/num-likes");

                    // A missing node counts as zero. Likes come from the text of num-likes, and
                    // comments come from the total attribute of update-comments.
                    return new LinkedInStatus()
                    {
                        Likes = likes != null ? int.Parse(likes.InnerText) : 0,
                        Comments = comments != null ? int.Parse(comments.Attributes["total"].Value) : 0
                    };
                }
            }
            catch (WebException ex)
            {
                // ProtocolError means the server answered with an error status. This case is
                // treated as statistics that are not ready yet, so both counts come back as -1
                // instead of an exception.
                if(ex.Status == WebExceptionStatus.ProtocolError)
                {
                    _logger.Information("Too early to get share's statistics - jsonPost: {0}", jsonPost);
					return new LinkedInStatus()
                    {
                        Likes = -1,
                        Comments = -1
                    };
                }
				
				_logger.Error("LinkedIn: Cannot get share info", ex);

                // Any other failure throws, using the response body when there is one and the
                // exception message when there is not.
                throw new Exception(ex.Response != null ? ReadResponseContent(ex.Response) : ex.Message);
            }
        }

        private XElement BuildXmlPostData()
        {
            // Builds a share element holding comment, visibility with code "anyone", and a content
            // element; the content element is added only when Url or ImageUrl is set.
            List<XElement> parents = new List<XElement>();
            parents.Add(new XElement("comment", this.Message));
            parents.Add(new XElement("visibility", new XElement("code", "anyone")));

            List<XElement> children = new List<XElement>();
            bool hasUrl = false;

            if (!String.IsNullOrEmpty(this.Url))
            {
                children.Add(new XElement("title", this.Title));
                children.Add(new XElement("submitted-url", this.Url));

                hasUrl = true;
            }
            
            if (!String.IsNullOrEmpty(ImageUrl))
            {
                // An image without a Url still needs a title and a submitted-url, so the
                // configured SiteUrl is submitted as the link.
                if (!hasUrl)
                {
                    children.Add(new XElement("title", this.Title));
                    children.Add(new XElement("submitted-url", SocialSection.Instance.Settings.SiteUrl));
                }

                children.Add(new XElement("submitted-image-url", this.ImageUrl));
            }

            if (children.Count > 0)
            {
                parents.Add(new XElement("content", children.ToArray()));
            }

            return new XElement("share", parents.ToArray());
        }

        private string GetNode(string errorMessage, string nodePath)
        {
            XmlDocument xml = new XmlDocument();
            xml.XmlResolver = null;
            xml.LoadXml(errorMessage);

            // Only the first matching node's text is used; when nothing matches, an empty string
            // is returned.
            if (xml.SelectNodes(nodePath).Count > 0)
            {
                return xml.SelectNodes(nodePath)[0].InnerText;
            }

            return string.Empty;
        }

        private string ReadResponseContent(WebResponse webResponse)
        {
            using (var stream = webResponse.GetResponseStream())
            {
                using (var sr = new StreamReader(stream))
                {
                    return sr.ReadToEnd();
                }
            }
        }
    }
}
