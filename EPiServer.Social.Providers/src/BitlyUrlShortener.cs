using System;
using System.IO;
using System.Net;
using EPiServer.Social.Configuration;
using EPiServer.Social.Models;

namespace EPiServer.Social.Providers
{
    /// <summary>
    /// Shortens links with bit.ly's v3 shorten call, signed in with the provider element's
    /// consumer key (the login) and consumer secret (the API key).
    /// </summary>
    public class BitlyUrlShortener : IUrlShortenerProvider
    {
        private const string ShortenUri = "https://api-ssl.bitly.com/v3/shorten?format=txt";

        private ProviderElement _providerElement;

        public void Initialize(ProviderElement providerElement)
        {
            _providerElement = providerElement;
        }

        /// <summary>
        /// An empty URL gives an empty one; a URL the service refuses throws NotSupportedException with its reason.
        /// </summary>
        public string ShortenUrl(string LongAndOrComplexUrlToBeShortened)
        {
            if (string.IsNullOrEmpty(LongAndOrComplexUrlToBeShortened))
            {
                return string.Empty;
            }

            var request = WebRequest.Create(ShortenUri + "&login=" + Uri.EscapeDataString(_providerElement.ConsumerKey)
                + "&apiKey=" + Uri.EscapeDataString(_providerElement.ConsumerSecret) + "&longUrl=" + Uri.EscapeDataString(LongAndOrComplexUrlToBeShortened));
            try
            {
                return ReadText(request.GetResponse());
            }
            catch (WebException ex)
            {
                if (ex.Response == null)
                {
                    throw;
                }

                throw new NotSupportedException(ReadText(ex.Response), ex);
            }
        }

        private static string ReadText(WebResponse response)
        {
            using (response)
            using (var reader = new StreamReader(response.GetResponseStream()))
            {
                return reader.ReadToEnd().Trim();
            }
        }
    }
}
