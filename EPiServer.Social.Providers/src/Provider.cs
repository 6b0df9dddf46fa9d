/*
 * Provides what a LinkedIn OAuth 1.0 consumer needs: the service endpoint description and a token
 * manager that keeps token secrets in an EPiServer Dynamic Data Store. DotNetOpenAuth calls the
 * manager to store the request token and its secret, then reads that secret back by token while
 * signing. On the access-token exchange, the manager swaps the request token entry for the access
 * token entry. Both kinds of token are kept as Token objects in one store and are looked up by
 * their AccessToken field.
 */
using System;
using System.Configuration.Provider;
using System.Linq;
using System.Web;
using DotNetOpenAuth.Messaging;
using DotNetOpenAuth.OAuth;
using DotNetOpenAuth.OAuth.ChannelElements;
using DotNetOpenAuth.OAuth.Messages;
using EPiServer.Data.Dynamic;
using EPiServer.PlugIn;
using EPiServer.Social.Configuration;
using EPiServer.Social.Models;
using EPiServer.Validation;
using EPiServer.Web;
using Newtonsoft.Json;

namespace EPiServer.Social.Providers
{
    public static class LinkedInConsumer
    {
        /// <summary>
        /// Each read builds a fresh description. All three endpoints take POST, and messages are
        /// signed with HMAC-SHA1.
        /// </summary>
        public static ServiceProviderDescription ServiceDescription
        {
            get
            {
                return new ServiceProviderDescription
                {
                    AccessTokenEndpoint = new MessageReceivingEndpoint("https://api.linkedin.com/uas/oauth/accessToken", HttpDeliveryMethods.PostRequest),
                    RequestTokenEndpoint = new MessageReceivingEndpoint("https://api.linkedin.com/uas/oauth/requestToken", HttpDeliveryMethods.PostRequest),
                    UserAuthorizationEndpoint = new MessageReceivingEndpoint("https://api.linkedin.com/uas/oauth/authorize", HttpDeliveryMethods.PostRequest),
                    TamperProtectionElements = new ITamperProtectionChannelBindingElement[] { new HmacSha1SigningBindingElement() },
                    ProtocolVersion = ProtocolVersion.V10
                };
            }
        }
    }

    /// <summary>
    /// Token manager using DDS collection to store Token object 
    /// </summary>
    public class DdsTokenManager : IConsumerTokenManager
    {
        #region Property

        private static DynamicDataStore TokenStore
        {
            get
            {
                return typeof(Token).GetStore();
            }
        }

        #endregion

        /// <summary>
        /// An empty consumer key also throws ArgumentNullException, while the secret is stored
        /// unchecked and may be null.
        /// </summary>
        public DdsTokenManager(string consumerKey, string consumerSecret)
        {
            if (string.IsNullOrEmpty(consumerKey))
            {
                throw new ArgumentNullException("consumerKey");
            }            

            ConsumerKey = consumerKey;
            ConsumerSecret = consumerSecret;
        }

        #region IConsumerTokenManager Members

        public string ConsumerKey
        {
            get;
            private set;
        }

        public string ConsumerSecret
        {
            get;
            private set;
        }

        /// <summary>
        /// Returns the secret of the first stored entry whose AccessToken matches, so one lookup
        /// serves both request and access tokens. An unknown token gives an empty string rather
        /// than null.
        /// </summary>
        public string GetTokenSecret(string accessToken)
        {
            Token token = TokenStore.Find<Token>("AccessToken", accessToken).FirstOrDefault();

            if (token == null)
            {
                return string.Empty;
            }           

            return token.AccessSecret;
        }

        /// <summary>
        /// The request token goes into the AccessToken field so that GetTokenSecret and the later
        /// exchange can both find it by that key.
        /// </summary>
        public void StoreNewRequestToken(UnauthorizedTokenRequest request, ITokenSecretContainingMessage response)
        {
            Token token = new Token();
            token.AccessToken = response.Token;
            token.AccessSecret = response.TokenSecret;

            TokenStore.Save(token);
        }

        /// <summary>
        /// The consumerKey argument is not used. A missing request token is not an error, and the
        /// access token is saved either way.
        /// </summary>
        public void ExpireRequestTokenAndStoreNewAccessToken(string consumerKey, string requestToken, string accessToken, string accessTokenSecret)
        {
            Token token = TokenStore.Find<Token>("AccessToken", requestToken).FirstOrDefault();

            if (token != null)
            {
                TokenStore.Delete(token);
            }

            // Save the new Access instance (DDS will add)
            token = new Token();
            token.AccessToken = accessToken;
            token.AccessSecret = accessTokenSecret;
            TokenStore.Save(token);
        }

        public TokenType GetTokenType(string token)
        {
            throw new NotSupportedException();
        }

        #endregion
    }
}
