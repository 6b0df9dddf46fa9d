/*
 * Three SocialChannelProvider subclasses post a SocialMessageDto to Twitter, Facebook and
 * LinkedIn. Each keeps the provider data passed to Initialize, which SocialChannel.GetProvider
 * calls before returning the provider, and reads its access token entries from that data in Send.
 * Send reports failure by throwing SocialProviderException and success by setting the DTO's PostID
 * to the id the network gave the post.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using EPiServer.Social.Helpers;
using EPiServer.Social.Models;
using EPiServer.Social.Providers.Facebook;
using EPiServer.Social.Providers.OAuth;
using EPiServer.Social.Providers.Twitter;

namespace EPiServer.Social.Providers
{
    /// <summary>
    /// Posts to a Twitter account: the text with its link, and the image uploaded as media.
    /// </summary>
    public class TwitterProvider : SocialChannelProvider
    {
        /// <summary>
        /// Holds the channel's ProviderData, so Send throws KeyNotFoundException if the AccessToken
        /// or AccessTokenSecret entry is missing.
        /// </summary>
        private Dictionary<string, string> _providerData;

        public override void Initialize(Dictionary<string, string> providerData)
        {
            _providerData = providerData;
        }

        public override void Send(SocialMessageDto socialMessage)
        {
            var client = new TwitterOAuthClient(_providerData["AccessToken"], _providerData["AccessTokenSecret"]);
            string mediaId = null;
            if (!string.IsNullOrEmpty(socialMessage.ImageUrl))
            {
                // The image is downloaded from its URL and uploaded from the response stream,
                // which the using block disposes only after the upload.
                using (var image = WebRequest.Create(socialMessage.ImageUrl).GetResponse())
                {
                    // The file name is taken from ResponseUri, the URI that actually answered, so
                    // a redirected image is named after its final path.
                    var media = client.UploadMedia(image.GetResponseStream(), Path.GetFileName(image.ResponseUri.AbsolutePath));
                    // A null upload reply leaves mediaId null, and the status is then updated
                    // without media instead of failing.
                    mediaId = media == null ? null : media.JsonParse<TwitterUploadMediaResponse>().Media_Id;
                }
            }

            // For message "Hi" and URL u, the status is "Hi u"; without a URL, only the message is
            // sent.
            var status = string.IsNullOrEmpty(socialMessage.Url) ? socialMessage.Message : socialMessage.Message + " " + socialMessage.Url;
            var response = client.UpdateStatus(status, mediaId);
            if (response == null)
            {
                throw new SocialProviderException("Twitter: the status could not be updated.");
            }

            socialMessage.PostID = response.JsonParse<TwitterPostJsonResponse>().id;
        }
    }

    /// <summary>
    /// Posts to a Facebook wall, or to the page given as PostTo with that page's access token.
    /// </summary>
    public class FacebookProvider : SocialChannelProvider
    {
        private Dictionary<string, string> _providerData;

        public override void Initialize(Dictionary<string, string> providerData)
        {
            _providerData = providerData;
        }

        public override void Send(SocialMessageDto socialMessage)
        {
            string postTo;
            // TryGetValue leaves postTo null when there is no PostTo entry, so PostToPage is false
            // and the post goes to the wall.
            _providerData.TryGetValue("PostTo", out postTo);
            var post = new Facebook.PostToWall
            {
                Message = socialMessage.Message,
                AccessToken = _providerData["AccessToken"],
                ArticleTitle = socialMessage.Title,
                Link = socialMessage.Url,
                ImageUrl = socialMessage.ImageUrl,
                PostToPage = !string.IsNullOrEmpty(postTo),
                FacebookProfileID = postTo
            };
            post.Post();
            // An empty PostID is taken as the failure signal, and the exception carries the post's
            // ErrorMessage.
            if (string.IsNullOrEmpty(post.PostID))
            {
                throw new SocialProviderException("Facebook: {0}", post.ErrorMessage);
            }

            socialMessage.PostID = post.PostID;
        }
    }

    /// <summary>
    /// Shares on LinkedIn: the text as comment, with the link, its title and the image as content.
    /// </summary>
    public class LinkedInProvider : SocialChannelProvider
    {
        private Dictionary<string, string> _providerData;

        public override void Initialize(Dictionary<string, string> providerData)
        {
            _providerData = providerData;
        }

        public override void Send(SocialMessageDto socialMessage)
        {
            var share = new LinkedInShare(_providerData["AccessToken"], _providerData["AccessTokenSecret"])
            {
                Message = socialMessage.Message,
                Title = socialMessage.Title,
                Url = socialMessage.Url,
                ImageUrl = socialMessage.ImageUrl
            };
            try
            {
                share.Post();
            }
            catch (Exception e)
            {
                // Any exception from the share becomes a SocialProviderException that keeps only
                // the original message, not its type or stack trace.
                throw new SocialProviderException("{0}", e.Message);
            }

            socialMessage.PostID = share.PostId;
        }
    }
}
