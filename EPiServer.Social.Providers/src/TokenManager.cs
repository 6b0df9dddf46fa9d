/*
 * Keeps OAuth token and secret pairs in the EPiServer Dynamic Data Store, looking each one up by
 * its AccessToken property. Request tokens and access tokens use the same Token type, so a request
 * token is also saved in AccessToken. ExpireRequestTokenAndStoreNewAccessToken swaps one for the
 * other: it first deletes the request token's record, if there is one, and then saves the new
 * access pair.
 */
using System.Linq;
using EPiServer.Data.Dynamic;
using EPiServer.Social.Models;

namespace EPiServer.Social.Providers
{
    public static class TokenManager
    {
        private static DynamicDataStore TokenStore
        {
            get
            {
                return typeof(Token).GetStore();
            }
        }

        public static string GetTokenSecret(string accessToken)
        {
            // Only the first match is used, and an unknown token yields an empty string instead of
            // null.
            var token = TokenStore.Find<Token>("AccessToken", accessToken).FirstOrDefault();
            if (token == null)
            {
                return string.Empty;
            }

            return token.AccessSecret;
        }

        public static void StoreNewRequestToken(string requestToken, string requestTokenSecret)
        {
            TokenStore.Save(
                new Token
                {
                    AccessToken = requestToken,
                    AccessSecret = requestTokenSecret
                });
        }

        public static void RemoveRequestToken(string requestToken)
        {
            var token = TokenStore.Find<Token>("AccessToken", requestToken).FirstOrDefault();
            if (token != null)
            {
                TokenStore.Delete(token);
            }
        }

        public static void ExpireRequestTokenAndStoreNewAccessToken(string requestToken, string accessToken, string accessTokenSecret)
        {
            var token = TokenStore.Find<Token>("AccessToken", requestToken).FirstOrDefault();
            if (token != null)
            {
                TokenStore.Delete(token);
            }

            TokenStore.Save(
               new Token
               {
                   AccessToken = accessToken,
                   AccessSecret = accessTokenSecret
               });
        }
    }
}
