using System;
using System.Globalization;

namespace EPiServer.Social.Models.Mapping
{
    /// <summary>
    /// Mapping helper for SocialMessage
    /// </summary>
    public static class SocialMessageMapping
    {
        /// <summary>
        /// Convert a <see cref="SocialMessage"/> to a <see cref="SocialMessageDto"/>
        /// </summary>
        /// <param name="socialMessage">The <see cref="SocialMessage"/></param>
        /// <returns>A <see cref="SocialMessageDto"/></returns>
        public static SocialMessageDto ConvertToSocialMessageDto(this SocialMessage socialMessage)
        {
            // The message's Name is sent as Title. The other three fields are copied under the
            // same names.
            return new SocialMessageDto
                       {
                           Message = socialMessage.Message, 
                           Title = socialMessage.Name, 
                           ImageUrl = socialMessage.ImageUrl, 
                           Url = socialMessage.Url
                       };
        }

        /// <summary>
        /// Specification of RFC2822 for use by Facebook API
        /// </summary>
        /// <param name="datetime">The date time.</param>
        /// <returns>The string format of the datetime to be posted to Facebook</returns>
        public static string ConvertToRFC2822DateTime(this DateTime datetime)
        {
            // InvariantCulture keeps '/' and ':' literal; otherwise they would take the current
            // culture's separators. The offset is fixed text and the value is not converted.
            return datetime.ToString("yyyy/MM/dd HH:mm:ss +0000", CultureInfo.InvariantCulture);
        }
    }
}
