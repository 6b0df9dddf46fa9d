using EPiServer.Social.Configuration;

// This file contains the interface for facilitating the "shortening" of urls, which due to
// the low quality nature of the underlaying technology, are oftentimes long and/or ugly.
namespace EPiServer.Social.Models
{
    /// <summary>
    /// This interface defines the contract by which classes that implement this interface
    /// provide the all too necessary capacity for a code module to turn a far-too-long and
    /// inartfully written url into a nice small URL. This will become crucial should you
    /// ever send a message over social media
    /// </summary>
    public interface IUrlShortener
    {
        /// <summary>
        /// Implementations are set up once with their configured provider settings before
        /// ShortenUrl is called. The interface itself does not enforce that order, so each
        /// implementation decides what happens when shortening runs before initialization.
        /// </summary>
        void Initialize(ProviderElement providerElement);
        /// <summary>
        /// This "shortens" a url.
        /// </summary>
        /// <param name="LongAndOrComplexUrlToBeShortened">A url that's too long, or one that has too many jerry-built parts, that needs to be shortened.</param>
        /// <returns>The shortened URL.</returns>
        string ShortenUrl(string LongAndOrComplexUrlToBeShortened);
    }
}
