/*
 * Saves, sends and reloads social messages. SaveMessage validates the message, normalizes its
 * URLs, fills identity and authorship, shortens a URL per channel and stores the result.
 * SendMessage stores a message and starts the configured workflow, and SendScheduleMessage feeds
 * due scheduled messages through it. GetMessageById blanks local URLs that no longer route to
 * content. UpdateErrorChannelContent copies resubmitted text into failed channels. A Schedule of
 * DateTime.MinValue marks a message as send-now rather than scheduled.
 */
using System;
using System.Linq;
using System.Text.RegularExpressions;
using EPiServer.Core;
using EPiServer.Logging;
using EPiServer.ServiceLocation;
using EPiServer.Social.Configuration;
using EPiServer.Social.Implementations;
using EPiServer.Social.Models;
using EPiServer.Web;
using EPiServer.Web.Routing;

namespace EPiServer.Social.Helpers
{
    public class MessageBusiness
    {
        private readonly ISocialMessageRepository _socialMessageRepository;

        private readonly ILogger _logger = LogManager.GetLogger();

        /// <summary>
        /// Matches "/link/" only when it is followed by 32 letters or digits and ".aspx"; the
        /// lookahead keeps those out of the match itself.
        /// </summary>
        private readonly Regex permanentLinkRegex = new Regex("(\\/link\\/)(?=([0-9a-z]{32})(\\.aspx))", RegexOptions.IgnoreCase);

        private static int _MinIntervalResolution = -1;

        public static int MinIntervalResolution
        {
            get
            {
                // Cached after the first read, with -1 meaning not read yet. For example, a
                // setting of "10" gives 10, while a missing or non-numeric setting gives 5. A
                // parsed negative value stays below zero, so the setting is then re-read on every
                // access.
                if (_MinIntervalResolution < 0)
                {
                    var minIntervalResolution = SocialSection.Instance.Settings.ScheduledSendInterval;
                    if (!int.TryParse(minIntervalResolution, out _MinIntervalResolution))
                    {
                        _MinIntervalResolution = 5;
                    }
                }
                return _MinIntervalResolution;
            }
        }

        public MessageBusiness()
        {
            _socialMessageRepository = new SocialMessageRepository();
        }

        /// <summary>
        /// Returns true once the message is saved and the workflow started. On any exception it
        /// logs, gives the message Error status with a translated text, and returns false without
        /// rethrowing; no save follows the status change here.
        /// </summary>
        public bool SendMessage(SocialMessage socialMessage)
        {
            var isSuccess = false;
            try
            {
                //set to 0 for indicate send now is false
                if (socialMessage.Schedule > DateTime.MinValue)
                    socialMessage.Schedule = DateTime.MinValue;

                //Register with EPi Workflow
                _socialMessageRepository.Save(socialMessage);
                // Saving comes first, so the message is stored even if starting the workflow then
                // throws.
                WorkflowHelper.Start(socialMessage);
                isSuccess = true;
            }
            catch (Exception exception)
            {
                _logger.Error("Cannot send message", exception);
                socialMessage.SetStatus(SocialChannelMessageStatusEnum.Error, "/socialreach/error/workflowfail".Translate(exception.Message));
            }

            return isSuccess;
        }

        public bool SaveMessage(SocialMessage socialMessage, string currentUsername, bool isSendNow, out string errorMessage)
        {
            errorMessage = string.Empty;

            var isCreateMode = socialMessage.Id == Guid.Empty;

            if (!socialMessage.IsValid(out errorMessage))
                return false;
            
            // Disabled channels are dropped before ids and short URLs are assigned, so only
            // enabled channels are saved.
            socialMessage.ChannelMessages.RemoveNonEnabledChannels();

            //correct Url format
            if (!string.IsNullOrEmpty(socialMessage.ImageUrl))
                socialMessage.ImageUrl = new UrlBuilder(socialMessage.ImageUrl).ToString();

            //store Permanent Link Url
            socialMessage.PermanentLinkUrl = socialMessage.Url;

            //find ContentReference from Url
            if (!string.IsNullOrEmpty(socialMessage.Url) && (socialMessage.Url.StartsWith("/") || socialMessage.Url.StartsWith(SocialSection.Instance.Settings.SiteUrl) && permanentLinkRegex.IsMatch(socialMessage.Url)))
            {
                // Because && binds before ||, routing is tried for any URL starting with "/", or
                // for a site URL that matches the permanent-link pattern. When it routes,
                // ContentLink is set and Url becomes the external form, while PermanentLinkUrl
                // keeps the submitted value.
                var uriBuilder = new UrlBuilder(socialMessage.Url);

                var urlResolver = ServiceLocator.Current.GetInstance<UrlResolver>();
                var contentData = urlResolver.Route(uriBuilder);

                if (contentData != null)
                {
                    socialMessage.ContentLink = ContentReference.IsNullOrEmpty(contentData.ContentLink) ? null : contentData.ContentLink;
                    socialMessage.Url = socialMessage.Url.ConvertToExternalUrl();
                }
            }

            if (isCreateMode)
            {
                socialMessage.Id = Guid.NewGuid();
                socialMessage.Started = DateTime.UtcNow;
                socialMessage.Author = currentUsername;
            }
            else
            {
                //Update mode, fill in back some properties
                var loadedSocialMessage = _socialMessageRepository.Get(socialMessage.Id);
                // On update, Started and Author come from the stored copy, so client values for
                // them are ignored.
                socialMessage.Started = loadedSocialMessage.Started;
                socialMessage.Author = loadedSocialMessage.Author;
            }

            //set to 0 for indicate send now is false
            if (isSendNow)
                socialMessage.Schedule = DateTime.MinValue;

            var success = true;
            var shorterProvider = UrlUtil.GetUrlShortenerProvider();

            foreach (var channelMessage in socialMessage.ChannelMessages)
            {
                if (isCreateMode)
                {
                    //update id due to client pass empty guid
                    channelMessage.Id = Guid.NewGuid();
                }

                //Shorten url
                channelMessage.ShortUrl = socialMessage.Url;
                // ShortUrl defaults to the message Url, so a channel whose shortening fails keeps
                // the long URL. A NotSupportedException marks the message Error and makes the
                // result false, but the loop continues and the message is still saved.
                try
                {
                    channelMessage.ShortUrl = shorterProvider.ShortenUrl(UrlUtil.CreateChannelSpecificUrl(socialMessage, channelMessage));
                }
                catch (NotSupportedException e)
                {
                    errorMessage = "/socialreach/error/shortenfail".Translate(e.Message);
                    socialMessage.SetStatus(SocialChannelMessageStatusEnum.Error, errorMessage);
                    success = false;
                }
            }

            //Save immediately
            _socialMessageRepository.Save(socialMessage);
            return success;
        }

        public int SendScheduleMessage()
        {
            var sent = 0;
            // The repository decides which messages are due using MinIntervalResolution. The count
            // covers successful starts only: 3 due messages with one failure give 2.
            var scheduleMessages = _socialMessageRepository.GetShouldBeSentScheduledMessage(MinIntervalResolution);
            if (scheduleMessages != null && scheduleMessages.Count() > 0)
            {
                foreach (var scheduledMessage in scheduleMessages)
                {
                    if (SendMessage(scheduledMessage))
                        sent++;
                }
            }
            return sent;
        }

        public SocialMessage GetMessageById(Guid Id)
        {
            return GetMessageById(Id, false);
        }

        public SocialMessage GetMessageById(Guid Id, bool convertToInternalUrl)
        {
            if (Id.Equals(Guid.Empty))
                return null;

            var socialMessage = _socialMessageRepository.Get(Id);
            // A local image URL that no longer routes to content is blanked; external URLs are
            // left as they are.
            if (!ValidatePermanentLinkUrl(socialMessage.ImageUrl))
                socialMessage.ImageUrl = string.Empty;

            if (convertToInternalUrl && !String.IsNullOrEmpty(socialMessage.Url))
            {
                // With convertToInternalUrl, the stored PermanentLinkUrl replaces the external Url
                // and is blanked if it no longer routes.
                socialMessage.Url = socialMessage.PermanentLinkUrl;
                if (!ValidatePermanentLinkUrl(socialMessage.Url))
                    socialMessage.Url = string.Empty;
            }
            return socialMessage;
        }

        private bool ValidatePermanentLinkUrl(string url)
        {
            // Only URLs starting with "/" or the site URL are checked; empty and external URLs
            // count as valid. A route result that isn't ContentData counts as invalid.
            if (!string.IsNullOrEmpty(url) && (url.StartsWith("/") || url.StartsWith(SocialSection.Instance.Settings.SiteUrl)))
            {
                var urlResolver = ServiceLocator.Current.GetInstance<UrlResolver>();
                var contentData = urlResolver.Route(new UrlBuilder(url)) as ContentData;
                return contentData != null;
            }
            return true;
        }

        /// <summary>
        /// Only stored channels in Error status are changed, and the stored message is saved even
        /// if no channel matched.
        /// </summary>
        public void UpdateErrorChannelContent(SocialMessage updatingSocialMessage, SocialMessage submittedSocialMessage)
        {
            //copy error channel message to update social message
            for (int i = updatingSocialMessage.ChannelMessages.Count - 1; i >= 0; i--)
                if (updatingSocialMessage.ChannelMessages[i].Status == SocialChannelMessageStatusEnum.Error)
                    UpdateChannelMessageContent(updatingSocialMessage.ChannelMessages[i], submittedSocialMessage);
            _socialMessageRepository.Save(updatingSocialMessage);
        }

        protected void UpdateChannelMessageContent(SocialChannelMessage updatingSocialChannelMessage, SocialMessage submittedSocialMessage)
        {
            for (int k = submittedSocialMessage.ChannelMessages.Count - 1; k >= 0; k--)
                if (submittedSocialMessage.ChannelMessages[k].Enabled)
                {
                    // Channels are matched by channel Id among enabled submitted channels. Since
                    // the loop runs from the end, when two match, the one at the lower index is
                    // applied last and wins.
                    if (submittedSocialMessage.ChannelMessages[k].Channel.Id.Equals(updatingSocialChannelMessage.Channel.Id))
                    {
                        updatingSocialChannelMessage.Status = SocialChannelMessageStatusEnum.ReadyToSend;
                        updatingSocialChannelMessage.Message = submittedSocialMessage.ChannelMessages[k].Message;
                    }
                }
        }
    }
}
