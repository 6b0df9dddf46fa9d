using System;
using DotNetOpenAuth.OAuth.ChannelElements;
using DotNetOpenAuth.OAuth.Messages;

namespace EPiServer.Social.Providers
{
    /// <summary>
    /// Provides an implementation for the IConsumerTokenManager interface.
    /// </summary>
    public class StaticTokenManager : IConsumerTokenManager
    {
        #region Constructors

        /// <summary>
        /// Holds a single access-token secret for all tokens. This suits one stored credential, not
        /// several users.
        /// </summary>
        public StaticTokenManager(string consumerKey, string consumerSecret)
        {
            ConsumerKey = consumerKey;
            ConsumerSecret = consumerSecret;
        }

        public StaticTokenManager(string consumerKey, string consumerSecret, string accessTokenSecret)
            : this(consumerKey, consumerSecret)
        {
            AccessTokenSecret = accessTokenSecret;
        }

        #endregion

        #region Properties

        // Key string to identify an OAuth client.
        // For example, Consumer Key of Twitter consumer's application.
        public string ConsumerKey { get; private set; }

        // Security string of an OAuth client.
        public string ConsumerSecret { get; private set; }

        // Secret string that representing privileges to use the resource published by service.
        public string AccessTokenSecret { get; private set; }

        #endregion

        #region IConsumerTokenManager methods.

        /// <summary>
        /// The same secret is returned whatever token is passed.
        /// </summary>
        public string GetTokenSecret(string accessToken)
        {
            return AccessTokenSecret;
        }

        /// <summary>
        /// Each new request or access token overwrites the one stored secret.
        /// </summary>
        public void StoreNewRequestToken(UnauthorizedTokenRequest request, ITokenSecretContainingMessage response)
        {
            AccessTokenSecret = response.TokenSecret;
        }

        public void ExpireRequestTokenAndStoreNewAccessToken(string consumerKey, string requestToken, string accessToken, string accessTokenSecret)
        {
            AccessTokenSecret = accessTokenSecret;
        }

        /// <summary>
        /// Token types are not tracked.
        /// </summary>
        public TokenType GetTokenType(string token)
        {
            throw new NotSupportedException();
        }

        #endregion
    }
}
