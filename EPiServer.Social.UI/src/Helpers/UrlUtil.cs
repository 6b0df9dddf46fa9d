using System;
using EPiServer.Social.Configuration;
using EPiServer.Social.Models;

namespace EPiServer.Social.Helpers
{
    public static class UrlUtil
    {
        /// <summary>
        /// Creates the configured URL shortener, initialized with its provider element.
        /// </summary>
        public static IUrlShortenerProvider GetUrlShortenerProvider()
        {
            var providerElement = SocialSection.Instance.Providers.FindByProviderType(ProviderTypeEnum.UrlShortener);
            var provider = (IUrlShortenerProvider)Activator.CreateInstance(Type.GetType(providerElement.Type, true));
            provider.Initialize(providerElement);
            return provider;
        }

        /// <summary>
        /// The message's URL tagged with the channel's provider as utm_source; an empty URL stays empty.
        /// </summary>
        public static string CreateChannelSpecificUrl(SocialMessage message, SocialChannelMessage channelMessage)
        {
            if (string.IsNullOrEmpty(message.Url))
            {
                return message.Url;
            }

            var urlBuilder = new UrlBuilder(message.Url);
            urlBuilder.QueryCollection["utm_source"] = channelMessage.Channel.ProviderName;
            return urlBuilder.ToString();
        }
    }
}
