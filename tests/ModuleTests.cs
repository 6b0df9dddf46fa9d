/*
 * Exercises the message business layer, the stats controller and the message, channel-message and
 * channel repositories against one shared store. xUnit builds a new ModuleTests for each test, so
 * the constructor's Host.Reset empties the stored messages before every test, and Host's assembly
 * attribute keeps tests from running in parallel on that store. Tests store messages through
 * Store, where a Schedule of DateTime.MinValue marks a message with no schedule, and read the
 * results back through _repository.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Security.Claims;
using System.Threading;
using System.Web.Mvc;
using EPiServer.Core;
using EPiServer.Data;
using EPiServer.Social.Controllers;
using EPiServer.Social.Helpers;
using EPiServer.Social.Implementations;
using EPiServer.Social.Models;
using EPiServer.Social.ViewModels;
using Xunit;

namespace EPiServer.Social.Tests
{
    public class ModuleTests
    {
        private readonly SocialMessageRepository _repository = new SocialMessageRepository();

        public ModuleTests()
        {
            Host.Reset();
        }

        /// <summary>
        /// Builds an enabled channel message with fresh ids for itself and its channel, ready to
        /// send unless another status is given.
        /// </summary>
        private static SocialChannelMessage ChannelMessage(string provider, SocialChannelMessageStatusEnum status = SocialChannelMessageStatusEnum.ReadyToSend)
        {
            return new SocialChannelMessage { Id = Guid.NewGuid(), Enabled = true, Status = status, Channel = new SocialChannel { Id = Identity.NewIdentity(), ProviderName = provider } };
        }

        private SocialMessage Store(string name, DateTime schedule, DateTime started)
        {
            // The text equals the name, and each stored message gets one Twitter channel message.
            var message = new SocialMessage { Id = Guid.NewGuid(), Name = name, Message = name, Schedule = schedule, Started = started, ChannelMessages = new List<SocialChannelMessage> { ChannelMessage("Twitter") } };
            _repository.Save(message);
            return message;
        }

        [Fact]
        public void StatsQueryFiltersPagesAndOrders()
        {
            var now = DateTime.UtcNow;
            Store("old", DateTime.MinValue, now.AddHours(-2));
            var recent = Store("recent", DateTime.MinValue, now.AddHours(-1));
            Store("scheduled", now.AddDays(1), now);
            var controller = new StatsController();

            // Without filters only unscheduled messages are counted, newest Started first, so of
            // the three stored the total is 2 and page 1 of size 1 holds the second, old.
            var sent = (StatQueryResult)controller.Query("{PageIndex: 1, PageSize: 1}").Data;
            Assert.Equal(2, sent.TotalCount);
            Assert.Equal("old", sent.Messages.Single().Name);
            var first = (StatQueryResult)controller.Query("{PageIndex: 0, PageSize: 5}").Data;
            Assert.Equal(new[] { "recent", "old" }, first.Messages.Select(m => m.Name));
            // The isSchedule filter, given as the string true, turns the list to messages with a
            // schedule.
            var scheduled = (StatQueryResult)controller.Query("{PageIndex: 0, PageSize: 5, Filters: {isSchedule: 'true'}}").Data;
            Assert.Equal("scheduled", scheduled.Messages.Single().Name);

            Assert.Equal("recent", ((SocialMessage)controller.Details(recent.Id.ToString()).Data).Name);
            // Remove answers true and deletes the message, leaving two of the three.
            Assert.True((bool)controller.Remove(recent.Id.ToString()).Data);
            Assert.Null(_repository.Get(recent.Id));
            Assert.Equal(2, _repository.GetAll().Count());
        }

        [Fact]
        public void SaveMessageRefusesAnEmptyMessageOrNoEnabledChannel()
        {
            var business = new MessageBusiness();
            string error;

            // A message with no text, link or image is refused even with an enabled channel.
            Assert.False(business.SaveMessage(new SocialMessage { ChannelMessages = new List<SocialChannelMessage> { ChannelMessage("Twitter") } }, "anna", true, out error));
            Assert.Equal("The message is empty: write a text or give a link or an image.", error);

            var disabled = ChannelMessage("Twitter");
            disabled.Enabled = false;
            // With text but only a disabled channel it is refused too, and neither refusal stores
            // anything, as the empty repository shows.
            Assert.False(business.SaveMessage(new SocialMessage { Message = "Hi", ChannelMessages = new List<SocialChannelMessage> { disabled } }, "anna", true, out error));
            Assert.Equal("Select at least one channel.", error);
            Assert.Empty(_repository.GetAll());
        }

        [Fact]
        public void MessageFromClientJsonHasUniversalTimes()
        {
            // Offsets are applied when turning to UTC: 10:00 at +02:00 is 08:00 and 00:30 at
            // -01:00 is 01:30.
            var message = "{Message: 'Hi', Schedule: '2030-01-02T10:00:00+02:00', Started: '2030-01-01T00:30:00-01:00'}".ToSocialMessage();

            Assert.Equal(new DateTime(2030, 1, 2, 8, 0, 0, DateTimeKind.Utc), message.Schedule);
            Assert.Equal(new DateTime(2030, 1, 1, 1, 30, 0, DateTimeKind.Utc), message.Started);
            Assert.Equal(new[] { DateTimeKind.Utc, DateTimeKind.Utc }, new[] { message.Schedule.Kind, message.Started.Kind });
        }

        [Fact]
        public void SendScheduleMessageSendsOnlyDueMessages()
        {
            var now = DateTime.UtcNow;
            var due = Store("due", now.AddMinutes(2), now);
            Store("later", now.AddHours(1), now);
            Store("unscheduled", DateTime.MinValue, now);

            // The message two minutes ahead is sent and counted while the one an hour ahead is
            // not, and the unscheduled one is not counted either.
            Assert.Equal(1, new MessageBusiness().SendScheduleMessage());

            // After sending, the schedule of the sent message is cleared back to
            // DateTime.MinValue.
            Assert.Equal(DateTime.MinValue, _repository.Get(due.Id).Schedule);
        }

        [Fact]
        public void GetMessageByIdGivesInternalUrlsThatLeadToPages()
        {
            var page = Host.AddPage(new PageData { Name = "About", URLSegment = "about" });
            var permanentLink = "/link/" + page.ContentGuid.ToString("N") + ".aspx";
            var message = Store("m", DateTime.MinValue, DateTime.UtcNow);
            message.Url = Host.SiteUrl + "about/";
            message.PermanentLinkUrl = permanentLink;
            message.ImageUrl = "/no-such-page/";
            _repository.Save(message);
            var business = new MessageBusiness();

            // With true, a permanent link that leads to a page replaces Url, and an internal
            // ImageUrl that leads to no page becomes empty.
            var loaded = business.GetMessageById(message.Id, true);
            Assert.Equal(permanentLink, loaded.Url);
            Assert.Equal(string.Empty, loaded.ImageUrl);
            // Without the flag Url is left as stored, and an unknown id gives null.
            Assert.Equal(Host.SiteUrl + "about/", business.GetMessageById(message.Id).Url);
            Assert.Null(business.GetMessageById(Guid.Empty));

            message.PermanentLinkUrl = "/link/" + Guid.NewGuid().ToString("N") + ".aspx";
            _repository.Save(message);
            // A permanent link to a page that does not exist gives an empty Url rather than the
            // stored one.
            Assert.Equal(string.Empty, business.GetMessageById(message.Id, true).Url);
        }

        [Fact]
        public void UpdateErrorChannelContentResetsOnlyFailedChannels()
        {
            var failed = ChannelMessage("Twitter", SocialChannelMessageStatusEnum.Error);
            var done = ChannelMessage("Facebook", SocialChannelMessageStatusEnum.Done);
            var updating = new SocialMessage { Id = Guid.NewGuid(), ChannelMessages = new List<SocialChannelMessage> { failed, done } };
            // Submitted channel messages point at the same Channel objects as the stored ones;
            // updating is not saved before the call, so the read below also shows that the method
            // stores it.
            var submitted = new SocialMessage
            {
                ChannelMessages = new List<SocialChannelMessage>
                {
                    new SocialChannelMessage { Enabled = true, Channel = failed.Channel, Message = "again" },
                    new SocialChannelMessage { Enabled = true, Channel = done.Channel, Message = "not this" }
                }
            };

            new MessageBusiness().UpdateErrorChannelContent(updating, submitted);

            var stored = _repository.Get(updating.Id).ChannelMessages;
            // Only the failed channel is set back to ReadyToSend with the submitted text; the Done
            // one keeps its status and no text.
            Assert.Equal(SocialChannelMessageStatusEnum.ReadyToSend, stored[0].Status);
            Assert.Equal("again", stored[0].Message);
            Assert.Equal(SocialChannelMessageStatusEnum.Done, stored[1].Status);
            Assert.Null(stored[1].Message);
        }

        [Fact]
        public void MessageForPageTakesItsTextPermanentUrlAndPublishTime()
        {
            var start = new DateTime(2031, 5, 6, 7, 8, 9, DateTimeKind.Local);
            // DelayedPublish with a StartPublish makes the page's publish time, in UTC, the
            // message's schedule.
            var page = Host.AddPage(new PageData { Name = "News", URLSegment = "news", Language = new CultureInfo("en"), Status = VersionStatus.DelayedPublish, StartPublish = start });
            page.Property["MainBody"] = new PropertyData { Value = "Body" };
            page.Property["Info_Description"] = new PropertyData { Value = "Info" };

            var message = page.ContentLink.ToSocialMessage();
            Assert.Equal("Message for News", message.Name);
            // With MainBody and Info_Description both set, MainBody gives the text.
            Assert.Equal("Body", message.Message);
            // Url is the site URL plus the page's permanent link and its language.
            Assert.Equal(Host.SiteUrl + "link/" + page.ContentGuid.ToString("N") + ".aspx?epslanguage=en", message.Url);
            Assert.Equal(start.ToUniversalTime(), message.Schedule);
            Assert.Equal(DateTimeKind.Utc, message.Schedule.Kind);

            page.Property["MetaDescription"] = new PropertyData { Value = "Meta" };
            // Once MetaDescription is set it wins over MainBody.
            Assert.Equal("Meta", page.ContentLink.ToSocialMessage().Message);
            var other = Host.AddPage(new PageData { Name = "Info", URLSegment = "info" });
            other.Property["Info_Description"] = new PropertyData { Value = "Info" };
            var published = other.ContentLink.ToSocialMessage();
            Assert.Equal("Info", published.Message);
            // A page without delayed publishing gives no schedule, DateTime.MinValue.
            Assert.Equal(DateTime.MinValue, published.Schedule);
        }

        [Fact]
        public void AddClickCountsOnTheStoredChannelMessageAlone()
        {
            var message = Store("m", DateTime.MinValue, DateTime.UtcNow);
            message.ChannelMessages.Add(ChannelMessage("Facebook"));
            _repository.Save(message);
            var channelMessages = new SocialChannelMessageRepository();

            // Clicks are counted by the channel message's id, so the second channel message goes
            // to 2 while the first stays at 0.
            channelMessages.AddClick((Identity)message.ChannelMessages[1].Id);
            channelMessages.AddClick((Identity)message.ChannelMessages[1].Id);

            Assert.Equal(new[] { 0, 2 }, _repository.Get(message.Id).ChannelMessages.Select(m => m.Clicks));
        }

        [Fact]
        public void StatsIndexGivesAccessByTheUsersRoles()
        {
            var principal = Thread.CurrentPrincipal;
            try
            {
                // Each tuple is a role, whether it gives outreach access and whether it gives
                // settings access: WebEditors only outreach, WebAdmins and Administrators both,
                // Guests neither.
                foreach (var access in new[] { Tuple.Create("WebEditors", true, false), Tuple.Create("WebAdmins", true, true), Tuple.Create("Administrators", true, true), Tuple.Create("Guests", false, false) })
                {
                    Thread.CurrentPrincipal = new ClaimsPrincipal(new ClaimsIdentity(new[] { new Claim(ClaimTypes.Name, "anna"), new Claim(ClaimTypes.Role, access.Item1) }, "test"));
                    var model = (StatModel)((ViewResult)new StatsController().Index()).Model;
                    Assert.Equal(new[] { access.Item2, access.Item3 }, new[] { model.OutreachAccess, model.SettingsAccess });
                }
            }
            finally
            {
                // The principal is put back even on failure so later tests run as before.
                Thread.CurrentPrincipal = principal;
            }
        }

        [Fact]
        public void ChannelsAreListedWhereTheUserHasEveryAskedPermission()
        {
            const PermissionEnum readAndPublish = PermissionEnum.Read | PermissionEnum.Publish;
            var channels = new SocialChannelRepository(new UserInfo { Name = "anna", Roles = new List<string> { "WebEditors" } });
            // Four channels with one right each: the user anna in WebEditors matches ANNA and
            // webeditors with case ignored, both with Read and Publish, while anna has only Read
            // and bob is another user.
            foreach (var right in new[] { new AccessRight { Name = "ANNA", Access = readAndPublish }, new AccessRight { Name = "webeditors", Access = readAndPublish },
                new AccessRight { Name = "anna", Access = PermissionEnum.Read }, new AccessRight { Name = "bob", Access = readAndPublish } })
            {
                channels.Save(new SocialChannel { Name = right.Name, AccessRights = { right } });
            }

            // Only channels where every asked flag is granted are listed, so the Read-only one
            // drops out.
            Assert.Equal(new[] { "ANNA", "webeditors" }, channels.GetAllSocialChannels(readAndPublish).Select(c => c.Name).OrderBy(n => n));
        }
    }
}
