using System;
using EPiServer.Framework.Localization;
using EPiServer.ServiceLocation;
using EPiServer.Social.Configuration;
using EPiServer.Web;
using EPiServer.Web.Routing;
using Newtonsoft.Json;

namespace EPiServer.Social.Helpers
{
    public static class StringExtensions
    {
        public static T JsonParse<T>(this string json)
        {
            return JsonConvert.DeserializeObject<T>(json);
        }

        public static string ToJson(this object value)
        {
            return JsonConvert.SerializeObject(value);
        }

        /// <summary>
        /// The localized text of the key, formatted with the arguments.
        /// </summary>
        public static string Translate(this string resourceKey, params object[] args)
        {
            return string.Format(LocalizationService.Current.GetString(resourceKey), args);
        }

        /// <summary>
        /// A site-relative URL made absolute on the configured site URL; an absolute one is returned as it is.
        /// </summary>
        public static string MakeAbsoluteUrl(this string url)
        {
            if (string.IsNullOrEmpty(url) || Uri.IsWellFormedUriString(url, UriKind.Absolute))
            {
                return url;
            }

            return UriSupport.Combine(SocialSection.Instance.Settings.SiteUrl, url);
        }

        /// <summary>
        /// A permanent link URL turned into the absolute friendly URL of its page, keeping its query.
        /// A URL that leads to no page is returned as it is.
        /// </summary>
        public static string ConvertToExternalUrl(this string url)
        {
            var urlBuilder = new UrlBuilder(url);
            var urlResolver = ServiceLocator.Current.GetInstance<UrlResolver>();
            var content = urlResolver.Route(urlBuilder);
            if (content == null)
            {
                return url;
            }

            return (urlResolver.GetUrl(content.ContentLink) + urlBuilder.Query).MakeAbsoluteUrl();
        }

        /// <summary>
        /// Appends key=value, the value as given, after '?' for a URL without a query and after '&amp;'
        /// for a query or form data that already has a pair.
        /// </summary>
        public static string AddQueryString(this string url, string key, string value)
        {
            var separator = url.Length == 0 || url.EndsWith("?") || url.EndsWith("&") ? string.Empty
                : url.Contains("?") || url.Contains("=") ? "&" : "?";
            return url + separator + key + "=" + value;
        }
    }
}
