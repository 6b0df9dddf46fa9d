/*
 * Checks how messages are saved and sent to Twitter, Facebook and LinkedIn, and how the provider
 * clients and proxy controllers behave, all against the Host test server. Each test builds a
 * SocialMessage or a provider client, runs it, then checks both what came back and what
 * Host.Server recorded: tweets, wall posts, shares and short links. The static constructor sends
 * two Facebook Graph prefixes elsewhere, once for the whole process. The instance constructor
 * clears Host before every test, so no test depends on what another left behind.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Web.Mvc;
using EPiServer.Core;
using EPiServer.Data;
using EPiServer.Social.Helpers;
using EPiServer.Social.Implementations;
using EPiServer.Social.Models;
using EPiServer.Social.Providers;
using EPiServer.Social.Providers.Controllers;
using EPiServer.Social.Providers.LinkedIn;
using EPiServer.Social.Providers.OAuth;
using EPiServer.Social.Providers.Twitter;
using Newtonsoft.Json.Linq;
using Xunit;

namespace EPiServer.Social.Tests
{
    public class ProviderTests
    {
        /// <summary>
        /// Reads back by id what MessageBusiness stored, so the tests check the saved state rather
        /// than only the objects they passed in.
        /// </summary>
        private readonly SocialMessageRepository _repository = new SocialMessageRepository();

        static ProviderTests()
        {
            // RegisterPrefix is process-wide and the longest matching prefix wins, so only these
            // two Graph paths are sent elsewhere. Port 1 on loopback is expected to refuse the
            // connection, which gives a failure with no reply at all.
            WebRequest.RegisterPrefix("https://graph.facebook.com/unreachable/", new SendTo("http://127.0.0.1:1/"));
            // Posts to this page reach the Host server's /gateway address, which answers in plain
            // text rather than Graph JSON.
            WebRequest.RegisterPrefix("https://graph.facebook.com/gateway/", new SendTo(Host.Server.Address + "/gateway"));
        }

        public ProviderTests()
        {
            // xUnit creates a new instance for each test, so this reset runs before every test.
            Host.Reset();
        }

        /// <summary>Sends the posts to a page to another address: a closed port, or one that answers in plain text.</summary>
        private class SendTo : IWebRequestCreate
        {
            private readonly string _url;

            public SendTo(string url)
            {
                _url = url;
            }

            public WebRequest Create(Uri uri)
            {
                return WebRequest.CreateHttp(_url);
            }
        }

        /// <summary>
        /// Each call gives the channel a new identity. Every channel shares the secret "secret", so
        /// only the provider, the token and the enabled flag differ between channels.
        /// </summary>
        private static SocialChannelMessage ChannelMessage(string provider, string accessToken, bool enabled = true)
        {
            return new SocialChannelMessage
            {
                Enabled = enabled,
                Status = SocialChannelMessageStatusEnum.Published,
                Channel = new SocialChannel { Id = Identity.NewIdentity(), ProviderName = provider, ProviderData = { { "AccessToken", accessToken }, { "AccessTokenSecret", "secret" } } }
            };
        }

        [Fact]
        public void SaveMessageGivesEachChannelItsShortLinkToThePage()
        {
            // The message links to this page through its ContentGuid in "N" form (32 hex digits,
            // no dashes). Saving must resolve that link to the page and its friendly URL.
            var page = Host.AddPage(new PageData { Name = "About", URLSegment = "about-us" });
            var message = new SocialMessage
            {
                Message = "Read this",
                Url = "/link/" + page.ContentGuid.ToString("N") + ".aspx",
                ChannelMessages = new List<SocialChannelMessage> { ChannelMessage("Twitter", "t"), ChannelMessage("LinkedIn", "l", false), ChannelMessage("Facebook", "f") }
            };
            var business = new MessageBusiness();
            string error;

            Assert.True(business.SaveMessage(message, "anna", false, out error));

            var stored = _repository.Get(message.Id);
            // The disabled LinkedIn channel is not stored, and the other two keep their order.
            // That is why index 1 below is Facebook.
            Assert.Equal(new[] { "Twitter", "Facebook" }, stored.ChannelMessages.Select(m => m.Channel.ProviderName));
            Assert.Equal(page.ContentLink, stored.ContentLink);
            Assert.Equal(Host.SiteUrl + "about-us/", stored.Url);
            // Each channel's short link is made from the page URL tagged with utm_source set to
            // its provider. This gives Twitter and Facebook different short links.
            Assert.Equal(Host.Server.ShortLinks[Host.SiteUrl + "about-us/?utm_source=Facebook"], stored.ChannelMessages[1].ShortUrl);
            Assert.NotEqual(stored.ChannelMessages[0].ShortUrl, stored.ChannelMessages[1].ShortUrl);
            Assert.Equal("anna", stored.Author);

            // The update carries no author or start time. SaveMessage fills both from the stored
            // message, so the first author "anna" survives an edit by "bob".
            var update = new SocialMessage { Id = message.Id, Message = "Edited", ChannelMessages = stored.ChannelMessages };
            Assert.True(business.SaveMessage(update, "bob", false, out error));
            Assert.Equal(new object[] { "Edited", "anna", stored.Started }, new object[] { _repository.Get(message.Id).Message, update.Author, update.Started });

            var refused = new SocialMessage { Message = "Bad link", Url = "no link", ChannelMessages = new List<SocialChannelMessage> { ChannelMessage("Twitter", "t") } };
            // "no link" is rejected by the shortener. The save returns false, but the message is
            // still stored and its channel is marked Error.
            Assert.False(business.SaveMessage(refused, "anna", true, out error));
            Assert.Equal("The link could not be shortened: INVALID_URI", error);
            Assert.Equal(SocialChannelMessageStatusEnum.Error, _repository.Get(refused.Id).ChannelMessages[0].Status);
        }

        [Fact]
        public void SendMessagePostsToEachNetworkThroughTheWorkflow()
        {
            // The six channels are: Twitter; Facebook with its own text; LinkedIn; Facebook with
            // an empty token; Facebook posting to "page"; and Facebook posting through the
            // "gateway" prefix.
            var message = new SocialMessage
            {
                Id = Guid.NewGuid(),
                Name = "News & views",
                Message = "Hello",
                ChannelMessages = new List<SocialChannelMessage> { ChannelMessage("Twitter", "t"), ChannelMessage("Facebook", "f"), ChannelMessage("LinkedIn", "l"), ChannelMessage("Facebook", ""), ChannelMessage("Facebook", "f"), ChannelMessage("Facebook", "f") }
            };
            message.ChannelMessages[4].Channel.ProviderData["PostTo"] = "page";
            message.ChannelMessages[5].Channel.ProviderData["PostTo"] = "gateway";
            // Every channel gets an id and the same short URL, which the posts below carry as text
            // or as the link field.
            message.ChannelMessages.ForEach(m => { m.Id = Guid.NewGuid(); m.ShortUrl = "http://bit.ly/x"; });
            message.ChannelMessages[1].Message = "Hello Facebook";

            // SendMessage returns true here even though channels 3 and 5 fail. Failures show up
            // only in each channel's Status and StatusMessage.
            Assert.True(new MessageBusiness().SendMessage(message));

            var stored = _repository.Get(message.Id).ChannelMessages;
            Assert.Equal(new[] { SocialChannelMessageStatusEnum.Done, SocialChannelMessageStatusEnum.Done, SocialChannelMessageStatusEnum.Done, SocialChannelMessageStatusEnum.Failed, SocialChannelMessageStatusEnum.Done, SocialChannelMessageStatusEnum.Failed }, stored.Select(m => m.Status).ToArray());
            // A tweet is the message, a space, then the short URL.
            Assert.Equal("Hello http://bit.ly/x", Host.Server.Tweets[stored[0].PostId].Text);
            Assert.Equal("http://bit.ly/x", Host.Server.WallPosts[stored[1].PostId].Fields["link"]);
            Assert.Equal("Hello Facebook", Host.Server.WallPosts[stored[1].PostId].Text);
            // A LinkedIn PostId is JSON. Its UpdateKey is the key of the share on the server.
            Assert.Equal("Hello", Host.Server.Shares[stored[2].PostId.JsonParse<LinkedInPost>().UpdateKey].Text);
            // Errors are stored as the provider name, a colon, then the network's message. A
            // failed channel keeps a null PostId.
            Assert.Equal("Facebook: An active access token must be used to query information about the current user.", stored[3].StatusMessage);
            Assert.Null(stored[3].PostId);
            Assert.StartsWith("page_", stored[4].PostId);
            // The message Name is sent as the post's "name" field. Its "&" is checked to arrive
            // unchanged.
            Assert.Equal("News & views", Host.Server.WallPosts[stored[4].PostId].Fields["name"]);
            Assert.Equal("Facebook: Not found", stored[5].StatusMessage);
        }

        [Fact]
        public void OlderPostToWallPostsToAPageAndKeepsTheError()
        {
            var post = new PostToWall { Message = "Fish & chips", AccessToken = "f", ArticleTitle = "News & views", PostToPage = true, FacebookProfileID = "page" };
            // Post does not throw. Success sets PostID; failure leaves PostID null and sets
            // ErrorMessage.
            post.Post();
            Assert.StartsWith("page_", post.PostID);
            Assert.Equal(new[] { "Fish & chips", "News & views" }, new[] { Host.Server.WallPosts[post.PostID].Text, Host.Server.WallPosts[post.PostID].Fields["name"] });

            var unreachable = new PostToWall { Message = "Hi", AccessToken = "f", PostToPage = true, FacebookProfileID = "unreachable" };
            unreachable.Post();
            Assert.Null(unreachable.PostID);
            Assert.NotEmpty(unreachable.ErrorMessage);

            var gateway = new PostToWall { Message = "Hi", AccessToken = "f", PostToPage = true, FacebookProfileID = "gateway" };
            gateway.Post();
            // The plain-text reply from the gateway becomes ErrorMessage exactly as received.
            Assert.Equal("Not found", gateway.ErrorMessage);
        }

        [Fact]
        public void TwitterClientPostsMediaAndProxyCountsRetweets()
        {
            TokenManager.StoreNewRequestToken("request", "request-secret");
            TokenManager.ExpireRequestTokenAndStoreNewAccessToken("request", "access", "access-secret");
            // Once a request token is exchanged, its secret lookup gives an empty string. The new
            // access token's secret is stored.
            Assert.Equal(new[] { "", "access-secret" }, new[] { TokenManager.GetTokenSecret("request"), TokenManager.GetTokenSecret("access") });
            var client = new TwitterOAuthClient("access", "access-secret");

            // The upload reply's Media_Id is passed to UpdateStatus, which sends it as the tweet's
            // media_ids field.
            var mediaId = client.UploadMedia(new MemoryStream(new byte[] { 1, 2, 3 }), "a.jpg").JsonParse<TwitterUploadMediaResponse>().Media_Id;
            var id = client.UpdateStatus("Look & see", mediaId).JsonParse<TwitterPostJsonResponse>().id;
            Assert.Equal(new[] { "Look & see", mediaId }, new[] { Host.Server.Tweets[id].Text, Host.Server.Tweets[id].Fields["media_ids"] });
            // A client made without a token returns null instead of posting. Show returns null for
            // an id the server does not have.
            Assert.Null(new TwitterOAuthClient().UpdateStatus("No token"));
            Assert.Null(client.Show("1"));

            var proxy = new TwitterProxyController();
            // The proxy returns the retweet count as text: "0", then "1" after one retweet call to
            // the network.
            Assert.Equal("0", ((ContentResult)proxy.GetRetweetCount("access", id)).Content);
            Host.CallNetwork("POST", "https://api.twitter.com/1.1/statuses/retweet/" + id + ".json");
            Assert.Equal("1", ((ContentResult)proxy.GetRetweetCount("access", id)).Content);
        }

        [Fact]
        public void LinkedInShareCountsLikesOfAPost()
        {
            // The request token "none" was never stored. Storing the access token does not need it
            // to exist.
            TokenManager.ExpireRequestTokenAndStoreNewAccessToken("none", "linkedin", "linkedin-secret");
            var share = new LinkedInShare("linkedin", "linkedin-secret") { Message = "Shared", Title = "T", ImageUrl = "http://site.test/i.png" };
            share.Post();
            Assert.StartsWith("Member ", share.GetUsername());

            var reader = new LinkedInShare("linkedin");
            Assert.Equal(0, reader.GetShare(share.PostId).Likes);
            Host.CallNetwork("PUT", "https://api.linkedin.com/v1/people/~/network/updates/key=" + share.PostId.JsonParse<LinkedInPost>().UpdateKey + "/is-liked");
            Assert.Equal(1, reader.GetShare(share.PostId).Likes);
            // An update key the server does not know gives -1 likes rather than an exception.
            Assert.Equal(-1, reader.GetShare("{UpdateKey: 'UPDATE-0-0'}").Likes);

            var empty = new LinkedInShare("linkedin", "linkedin-secret") { Message = "" };
            // An empty share fails with an Exception whose message is "LinkedIn: " followed by the
            // network's error.
            Assert.Equal("LinkedIn: (#400) Share must have a comment or content.", Assert.Throws<Exception>(() => empty.Post()).Message);
        }

        [Fact]
        public void FacebookProxyBuildsTheLoginUrlAndHandsOnTheTokenProxysReply()
        {
            var proxy = new FacebookProxyController();
            Assert.Contains("<h1>FB</h1>", ((ContentResult)proxy.Index()).Content);
            Assert.True((bool)JObject.FromObject(proxy.VerifyAccessToken("token").Data)["status"]);
            var login = JObject.FromObject(proxy.GetAuthenticationUrl().Data);
            Assert.Contains("client_id=FACEBOOK_APP_ID", (string)login["url"]);
            // The login URL ends with a redirect URI carrying the same cookie value that
            // GetAuthenticationUrl returns beside it. That cookie is later used to fetch the
            // token.
            Assert.EndsWith("&redirect_uri=http://api.episerver.com/FacebookLogin.aspx?cookie=" + login["cookie"], (string)login["url"]);

            var token = JObject.FromObject(((JsonResult)proxy.GetAccessToken((string)login["cookie"])).Data);
            using (var reply = new StreamReader(WebRequest.Create("https://api.episerver.com/FacebookGetToken.aspx?" + login["cookie"]).GetResponse().GetResponseStream()))
            {
                // GetAccessToken hands on, unchanged, the body that the token page returns for
                // that cookie.
                Assert.Equal(reply.ReadToEnd(), (string)token["responseData"]);
            }
            Assert.Equal("Facebook", (string)token["channelName"]["name"]);
            // With no cookie, responseData is the string "error".
            Assert.Equal("error", (string)JObject.FromObject(((JsonResult)proxy.GetAccessToken(null)).Data)["responseData"]);
        }

        [Fact]
        public void LinkedInProxyDebugSharesATestMessage()
        {
            new LinkedInProxyController().Debug();

            // Debug has no return value to check, so the test looks for its share on the server
            // instead.
            Assert.Contains(Host.Server.Shares.Values, s => s.Text.EndsWith(" testing testing"));
        }

        [Fact]
        public void SettingsLoadsTheAccountPartialOfAProvider()
        {
            var settings = new SettingsController();

            Assert.Equal("LinkedInAccount", ((PartialViewResult)settings.LoadProviderAuthentication("LinkedIn")).ViewName);
            // The view name is the provider name plus "Account". The name match is case sensitive,
            // so "linkedin" gives null.
            Assert.Null(settings.LoadProviderAuthentication("linkedin"));
        }
    }
}
