using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Security.Cryptography;
using System.Text;
using EPiServer.Logging;
using EPiServer.Social.Configuration;

namespace EPiServer.Social.Providers.OAuth
{
    /// <summary>
    /// A service endpoint: the service's base URI and the resource's path on it.
    /// </summary>
    public class Endpoint
    {
        public string BaseUri { get; set; }

        public string Resource { get; set; }

        public string Uri
        {
            get { return BaseUri + Resource; }
        }
    }

    /// <summary>
    /// Signs requests with OAuth 1.0 (HMAC-SHA1) for a user's token, with the consumer key and
    /// secret of the configured provider of the given name.
    /// </summary>
    public abstract class OAuthClient
    {
        private static readonly ILogger _logger = LogManager.GetLogger();

        private readonly string _consumerKey;

        private readonly string _consumerSecret;

        private readonly string _token;

        private readonly string _tokenSecret;

        protected OAuthClient(string providerName, string token, string tokenSecret)
        {
            var providerElement = SocialSection.Instance.Providers.FindByProviderName(providerName);
            _consumerKey = providerElement.ConsumerKey;
            _consumerSecret = providerElement.ConsumerSecret;
            _token = token;
            _tokenSecret = tokenSecret;
        }

        protected abstract Endpoint RequestTokenServiceEndpoint { get; }

        protected abstract Endpoint LoginServiceEndpoint { get; }

        protected abstract Endpoint AccessTokenServiceEndpoint { get; }

        protected abstract string LoginPageRelativePath { get; }

        protected abstract WebRequest CreateGetRequestTokenWebRequest();

        /// <summary>
        /// A signed request for a request token of the given scope, the callback sent as an OAuth parameter.
        /// </summary>
        protected WebRequest CreateGetRequestTokenWebRequest(string scope, string callbackUrl)
        {
            var parameters = new Dictionary<string, string> { { "scope", Uri.EscapeDataString(scope) } };
            if (!string.IsNullOrEmpty(callbackUrl))
            {
                parameters.Add("oauth_callback", Uri.EscapeDataString(callbackUrl));
            }

            return PrepareAuthorizedRequest("POST", RequestTokenServiceEndpoint.Uri + "?scope=" + Uri.EscapeDataString(scope), parameters);
        }

        /// <summary>
        /// A request with the OAuth Authorization header. The parameters, already percent-encoded,
        /// are those of the query and the form body, which the signature covers; their oauth_ ones
        /// also go into the header.
        /// </summary>
        protected HttpWebRequest PrepareAuthorizedRequest(string method, string url, Dictionary<string, string> parameters)
        {
            var oauthParameters = new SortedDictionary<string, string>(StringComparer.Ordinal)
            {
                { "oauth_consumer_key", Uri.EscapeDataString(_consumerKey) },
                { "oauth_nonce", Guid.NewGuid().ToString("N") },
                { "oauth_signature_method", "HMAC-SHA1" },
                { "oauth_timestamp", ((long)(DateTime.UtcNow - new DateTime(1970, 1, 1)).TotalSeconds).ToString(CultureInfo.InvariantCulture) },
                { "oauth_version", "1.0" }
            };
            if (!string.IsNullOrEmpty(_token))
            {
                oauthParameters.Add("oauth_token", Uri.EscapeDataString(_token));
            }

            var signedParameters = new SortedDictionary<string, string>(oauthParameters, StringComparer.Ordinal);
            foreach (var parameter in parameters ?? new Dictionary<string, string>())
            {
                signedParameters[parameter.Key] = parameter.Value;
                if (parameter.Key.StartsWith("oauth_"))
                {
                    oauthParameters[parameter.Key] = parameter.Value;
                }
            }

            var signatureBase = method + "&" + Uri.EscapeDataString(url.Split('?')[0]) + "&"
                + Uri.EscapeDataString(string.Join("&", signedParameters.Select(p => p.Key + "=" + p.Value)));
            var signingKey = Uri.EscapeDataString(_consumerSecret) + "&" + Uri.EscapeDataString(_tokenSecret ?? string.Empty);
            using (var hmac = new HMACSHA1(Encoding.ASCII.GetBytes(signingKey)))
            {
                oauthParameters.Add("oauth_signature", Uri.EscapeDataString(Convert.ToBase64String(hmac.ComputeHash(Encoding.ASCII.GetBytes(signatureBase)))));
            }

            var request = (HttpWebRequest)WebRequest.Create(url);
            request.Method = method;
            if (method == "POST")
            {
                request.ContentType = "application/x-www-form-urlencoded";
            }
            request.Headers[HttpRequestHeader.Authorization] = "OAuth " + string.Join(", ", oauthParameters.Select(p => p.Key + "=\"" + p.Value + "\""));
            return request;
        }

        /// <summary>
        /// The response's body, or null when the request fails.
        /// </summary>
        protected string GetWebResponseData(WebRequest request)
        {
            try
            {
                using (var response = request.GetResponse())
                using (var reader = new StreamReader(response.GetResponseStream()))
                {
                    return reader.ReadToEnd();
                }
            }
            catch (WebException ex)
            {
                _logger.Error("OAuth: request to " + request.RequestUri + " failed", ex);
                return null;
            }
        }
    }
}
