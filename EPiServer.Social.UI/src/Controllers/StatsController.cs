/*
 * Serves the statistics screen and its JSON endpoints for social messages. Index renders the view
 * with the caller's settings and outreach access flags. Details, Query and Remove work against the
 * message repository. Query loads every message, then filters, counts, sorts and pages them before
 * returning one page. Both repositories are created per controller instance, and the channel
 * repository is bound to the current user at construction.
 */
using System;
using System.Linq;
using System.Linq.Expressions;
using System.Web.Mvc;
using EPiServer.Security;
using EPiServer.Social.Helpers;
using EPiServer.Social.Implementations;
using EPiServer.Social.Models;
using EPiServer.Social.ViewModels;

namespace EPiServer.Social.Controllers
{
    public class StatsController : Controller
    {
        private readonly ISocialMessageRepository _socialMessageRepository;

        private readonly ISocialChannelRepository _socialChannelRepository;

        public StatsController()
        {
            _socialMessageRepository = new SocialMessageRepository();
            _socialChannelRepository = new SocialChannelRepository(PrincipalInfo.Current.ToUserInfo());
        }

        public ActionResult Index()
        {
            var statModel = new StatModel
            {
                SettingsAccess = AccessRightsHelper.HasSettingsAccess,
                OutreachAccess = AccessRightsHelper.HasOutreachAccess
            };

            return View(statModel);
        }


        [AcceptVerbs(HttpVerbs.Get | HttpVerbs.Post), Authorize]
        public JsonResult Details(string messageId)
        {
            // new Guid throws on a null or malformed id before the repository is touched.
            var model = _socialMessageRepository.Get(new Guid(messageId));
            return Json(model, JsonRequestBehavior.AllowGet);
        }

        [AcceptVerbs(HttpVerbs.Get | HttpVerbs.Post), Authorize]
        public JsonResult Query(string json)
        {
            var query = json.JsonParse<StatQuery>();

            var messages = _socialMessageRepository.GetAll();

            // When filters are supplied, only the isSchedule key acts, and only with the value
            // "true", keeping scheduled messages; any other key or value leaves the list
            // unfiltered. When no filters are supplied, only unscheduled messages are kept,
            // meaning those whose Schedule is DateTime.MinValue.
            if (query.Filters != null)
            {
                foreach (var filter in query.Filters)
                {
                    string type = filter.Key , selectBy = filter.Value;
                    switch (type)
                    {
                        case "isSchedule":
                            if (selectBy == "true")
                                messages = messages.Where(m => m.Schedule > DateTime.MinValue);
                            break;
                        default:
                            break;
                    }
                }
            }
            else
            {
                messages = messages.Where(m => m.Schedule.Equals(DateTime.MinValue) || m.Schedule == DateTime.MinValue);
            }

            var ret = new StatQueryResult { PageIndex = query.PageIndex, PageSize = query.PageSize };
            // TotalCount is taken before paging and PageIndex is zero-based: 23 matches with
            // PageSize 10 and PageIndex 2 skip 20 and return the last 3.
            ret.TotalCount = messages.Count();
            messages = messages.OrderBy(s => s.Schedule).ThenByDescending(s => s.Started);
            ret.Messages = messages.Skip(query.PageIndex * query.PageSize).Take(query.PageSize).ToList();

            return Json(ret, JsonRequestBehavior.AllowGet);
        }

        [HttpPost, Authorize]
        public JsonResult Remove(string id)
        {
            _socialMessageRepository.Delete(new Guid(id));
            return Json(true);
        }

    }
}
