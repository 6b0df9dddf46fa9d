/*
 * Extension helpers for social messages: parsing them from client JSON, building a draft from a
 * CMS page, validating them, and trimming channel lists in place. IsValid relies on
 * HasEnabledChannel. The page-based builder pulls text, URL and schedule from CMS services located
 * at call time.
 */
using System.Collections.Generic;
using EPiServer.Core;
using EPiServer.Framework.Localization;
using EPiServer.Logging;
using EPiServer.ServiceLocation;
using EPiServer.Social.Models;
using EPiServer.Web;
using EPiServer.Web.Routing;

namespace EPiServer.Social.Helpers
{
    public static class ExtensionMethods
    {
        public static bool HasEnabledChannel(this List<SocialChannelMessage> channelMessages)
        {
            foreach (var channelMessage in channelMessages)
            {
                if (channelMessage.Enabled)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Parsed Schedule and Started are converted to UTC; ToUniversalTime treats a value whose
        /// Kind is Unspecified as local time.
        /// </summary>
        public static SocialMessage ToSocialMessage(this string jsonObject)
        {
            var socialMessage = jsonObject.JsonParse<SocialMessage>();
            socialMessage.Schedule = socialMessage.Schedule.ToUniversalTime();
            socialMessage.Started = socialMessage.Started.ToUniversalTime();
            return socialMessage;
        }

        /// <summary>
        /// Walks backwards so RemoveAt only shifts elements already visited; the list is changed in
        /// place and afterwards holds only Error channels.
        /// </summary>
        public static void RemoveNonErrorChannels(this List<SocialChannelMessage> channelMessages)
        {
            //Remove non-error channel
            for (int i = channelMessages.Count - 1; i >= 0; i--)
                if (channelMessages[i].Status != SocialChannelMessageStatusEnum.Error)
                    channelMessages.RemoveAt(i);
        }

        /// <summary>
        /// Same backward in-place removal, keeping only enabled channels.
        /// </summary>
        public static void RemoveNonEnabledChannels(this List<SocialChannelMessage> channelMessages)
        {
            //Remove non-enabled channel
            for (int i = channelMessages.Count - 1; i >= 0; i--)
                if (!channelMessages[i].Enabled)
                    channelMessages.RemoveAt(i);
        }

        public static SocialMessage ToSocialMessage(this ContentReference contentReference)
        {
            var message = new SocialMessage();
            var contentRepository = ServiceLocator.Current.GetInstance<IContentRepository>();
            var content = contentRepository.Get<IContent>(contentReference);
            // The intro text comes from the first of MetaDescription, MainBody and
            // Info_Description that exists on the content. A property that exists but is empty
            // still wins over the later ones, and if none exists the Message is left unset.
            message.Name = "/socialreach/outreach/createmessageforpage".Translate(content.Name);

            //Get intro text
            if (content.Property["MetaDescription"] != null)
                message.Message = content.Property["MetaDescription"].ToString();
            else if (content.Property["MainBody"] != null)
                message.Message = content.Property["MainBody"].ToString();
            else if (content.Property["Info_Description"] != null)
                message.Message = content.Property["Info_Description"].ToString();

            //Resolve Url
            var urlResolver = ServiceLocator.Current.GetInstance<UrlResolver>();
            var localizable = content as ILocalizable;
            // Language-specific routing is used only when the content carries a language, and the
            // same name is then set as epslanguage on the query string.
            var resolvedUrl = localizable?.Language != null ? urlResolver.GetUrl(content.ContentLink, localizable.Language.Name) : urlResolver.GetUrl(content.ContentLink);
            var localizedUrl = new UrlBuilder(resolvedUrl);
            localizedUrl.QueryCollection["epslanguage"] = localizable?.Language != null ? localizable.Language.Name : null;
            var permanentLinkUrl = string.Empty;
            // If the localized URL can't be made permanent, the mapper's permanent link for the
            // reference is used with the localized query appended, so the language parameter is
            // kept.
            if (!urlResolver.TryToPermanent(localizedUrl.ToString(), out permanentLinkUrl))
            {
                var permanentLinkMapper = ServiceLocator.Current.GetInstance<IPermanentLinkMapper>();
                permanentLinkUrl = permanentLinkMapper.Find(contentReference).PermanentLinkUrl + localizedUrl.Query;
            }
            message.Url = permanentLinkUrl.MakeAbsoluteUrl();

            //Get schedule
            var versionable = content as IVersionable;
            // Only a delayed-publish version with a start time sets a Schedule; otherwise Schedule
            // keeps its default.
            if (versionable?.Status == VersionStatus.DelayedPublish && versionable.StartPublish != null)
                message.Schedule = versionable.StartPublish.Value.ToUniversalTime();
            return message;
        }

        public static bool IsValid(this SocialMessage socialMessage, out string errorMessage)
        {
            errorMessage = string.Empty;

            // Checks run in order, so a null or empty message reports the empty-message text even
            // if it also lacks an enabled channel. errorMessage stays empty on success.
            if (socialMessage == null || socialMessage.IsEmpty)
            {
                errorMessage = LocalizationService.Current.GetString("/socialreach/outreach/emptymessage");
                return false;
            }

            if (socialMessage.ChannelMessages == null || !socialMessage.ChannelMessages.HasEnabledChannel())
            {
                errorMessage = LocalizationService.Current.GetString("/socialreach/client/channelmustbeselected");
                return false;
            }

            return true;
        }
    }
}
