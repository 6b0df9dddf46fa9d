/*
 * Returns the partial view holding the account settings form for the named provider.
 */
using System.Web;
using System.Web.Mvc;

namespace EPiServer.Social.Providers.Controllers
{
    public class SettingsController : Controller
    {
        public ActionResult LoadProviderAuthentication(string providerName)
        {
            switch (providerName)
            {
                case "Twitter":
                    return PartialView("TwitterAccount");
                case "Facebook":
                    return PartialView("FacebookAccount");
                case "LinkedIn":
                    return PartialView("LinkedInAccount");
                // Names are matched case-sensitively, and any other name, null included, yields
                // null instead of a view.
                default:
                    return null;
            }
        }
    }
}
