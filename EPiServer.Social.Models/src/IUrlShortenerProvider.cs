using EPiServer.Social.Configuration;

namespace EPiServer.Social.Models
{
    /// <summary>
    /// Url shortener provider interface
    /// </summary>
    public interface IUrlShortenerProvider
    {
        /// <summary>
        /// Initialize the provider
        /// </summary>
        /// <param name="providerElement"> The provider element from config</param>
        void Initialize(ProviderElement providerElement);

        /// <summary>
        /// Shortens a url
        /// </summary>
        /// <param name="LongAndOrComplexUrlToBeShortened"> The url to be shortened</param>
        /// <returns>The shortened url</returns>
        string ShortenUrl(string LongAndOrComplexUrlToBeShortened);
    }
}
