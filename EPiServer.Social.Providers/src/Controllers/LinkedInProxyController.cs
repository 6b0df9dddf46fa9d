/*
 * Exposes an authorized GET action that builds a LinkedIn social channel from fixed provider data,
 * resolves a provider from that channel and sends one message through it.
 */
using System;
using System.Web.Mvc;
using EPiServer.Social.Helpers;
using EPiServer.Social.Models;

namespace EPiServer.Social.Providers.Controllers
{
    public class LinkedInProxyController : Controller
    {
        [Authorize]
        [HttpGet]
        public ContentResult Debug()
        {
            var channel = new SocialChannel
                          {
                              ProviderName = "LinkedIn",
                              ProviderData =
                              {
                                  { "UserName", "LinkedIn" },
                                  { "AccessToken", "YOUR_ACCESS_TOKEN" },
                                  { "AccessTokenSecret", "YOUR_ACCESS_TOKEN_SECRET" },
                                  { "PostTo", "YOUR_ACCESS_TOKEN" },
                              }
                          };

            var provider = channel.GetProvider();
            // The message starts with the current time as HHmmss, so at 14:05:09 it reads "140509
            // testing testing"; nothing returned by Send is checked.
            provider.Send(new SocialMessageDto {Message = DateTime.Now.ToString("HHmmss") + " testing testing", Title = "TestTitle", Url = "http://www.google.com"});
            // The body is empty after every send that returns, and any exception from Send
            // propagates to the caller.
            return Content("");
        }
    }
}
