/*
 * Checks the model helpers: how a user's permissions on a channel are combined from access rights
 * matched to the user's name and roles, how a principal becomes a UserInfo, how a message maps to
 * its DTO and a date to text, and how providers are found in the settings Host loads.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Claims;
using EPiServer.Security;
using EPiServer.Social.Configuration;
using EPiServer.Social.Models;
using EPiServer.Social.Models.Mapping;
using Xunit;

namespace EPiServer.Social.Tests
{
    public class ModelTests
    {
        [Fact]
        public void PermissionsOfUserAndRolesAreCombined()
        {
            var user = new UserInfo { Name = "anna", Roles = new List<string> { "WebEditors" } };
            // ANNA matches the user's name and webeditors its role with case ignored, while Others
            // matches neither, so Read and Publish are OR-ed into Read | Publish.
            var channel = new SocialChannel
            {
                AccessRights =
                {
                    new AccessRight { Name = "ANNA", Access = PermissionEnum.Read },
                    new AccessRight { Name = "webeditors", Access = PermissionEnum.Publish },
                    new AccessRight { Name = "Others", Access = PermissionEnum.Read }
                }
            };

            Assert.Equal(PermissionEnum.Read | PermissionEnum.Publish, channel.AccessRights.GetPermission(user));
            Assert.True(user.HasPermission(PermissionEnum.Read | PermissionEnum.Publish, channel));
            // Index 1 is the webeditors right, so only Read from ANNA is left: asking for both
            // flags now fails, since every asked flag is needed, while Read alone passes.
            channel.AccessRights.RemoveAt(1);
            Assert.False(user.HasPermission(PermissionEnum.Read | PermissionEnum.Publish, channel));
            Assert.True(user.HasPermission(PermissionEnum.Read, channel));
            // A null channel or a null user throws ArgumentException instead of giving false.
            Assert.Throws<ArgumentException>(() => user.HasPermission(PermissionEnum.Read, (SocialChannel)null));
            Assert.Throws<ArgumentException>(() => ((IUserInfo)null).HasPermission(PermissionEnum.Read, channel));
        }

        [Fact]
        public void UserInfoAddsTheVirtualRolesThePrincipalIsIn()
        {
            var identity = new ClaimsIdentity(new[] { new Claim(ClaimTypes.Name, "anna"), new Claim(ClaimTypes.Role, "WebEditors"), new Claim(ClaimTypes.Role, "Everyone") }, "test");
            var principal = new ClaimsPrincipal(identity);
            var info = new PrincipalInfo(principal);

            var user = info.ToUserInfo();

            Assert.Equal("anna", user.Name);
            // Role claims keep their order and Authenticated is added, because a ClaimsIdentity
            // given an authentication type counts as authenticated.
            Assert.Equal(new[] { "WebEditors", "Everyone", "Authenticated" }, user.Roles);
        }

        [Fact]
        public void MessageMapsToDtoAndDateToRfc2822()
        {
            var dto = new SocialMessage { Name = "Title", Message = "Text", ImageUrl = "/i.png", Url = "http://u/" }.ConvertToSocialMessageDto();

            Assert.Equal(new[] { "Text", "Title", "/i.png", "http://u/" }, new[] { dto.Message, dto.Title, dto.ImageUrl, dto.Url });
            // The expected text has slashes in the date and +0000 with the hour unchanged for a
            // DateTime of unspecified kind.
            Assert.Equal("2024/03/05 07:08:09 +0000", new DateTime(2024, 3, 5, 7, 8, 9).ConvertToRFC2822DateTime());
        }

        [Fact]
        public void ProvidersAreFoundInTheModuleSettings()
        {
            var providers = Host.Section.Providers;

            Assert.Equal("EPiServer.Social.Providers.TwitterProvider, EPiServer.Social.Providers", providers.FindByProviderName("Twitter").Type);
            // Provider names are matched with case, so twitter finds nothing.
            Assert.Null(providers.FindByProviderName("twitter"));
            Assert.Equal("Bitly", providers.FindByProviderType(ProviderTypeEnum.UrlShortener).Name);
            Assert.Equal(new[] { "Twitter", "Facebook", "LinkedIn" }, providers.SocialChannelProviders.Select(p => p.Name));
            Assert.Equal(Host.SiteUrl, Host.Section.Settings.SiteUrl);

            var empty = new ProviderCollection();
            Assert.Null(empty.FindByProviderName("Twitter"));
            Assert.Null(empty.SocialChannelProviders);
        }
    }
}
