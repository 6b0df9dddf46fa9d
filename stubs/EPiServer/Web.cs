// Stand-in for the CMS host's EPiServer.Web: the site definition, URL building and routing over the in-memory pages of Core.cs.
using System;
using System.Collections.Specialized;
using System.Linq;
using System.Text.RegularExpressions;
using System.Web;
using System.Web.Hosting;
using EPiServer.Core;
using EPiServer.ServiceLocation;
using EPiServer.Web;

namespace EPiServer
{
    /// <summary>A URL split into its path, its query collection and its fragment; null query values are left out.</summary>
    public class UrlBuilder
    {
        private readonly string _fragment;

        public UrlBuilder(string url)
        {
            var fragment = url.IndexOf('#');
            _fragment = fragment < 0 ? string.Empty : url.Substring(fragment);
            url = fragment < 0 ? url : url.Substring(0, fragment);
            var query = url.IndexOf('?');
            // An absolute URL stays whole in Path here, scheme and host included, whereas the
            // CMS's UrlBuilder splits off Scheme, Host and Port; this is why Route parses Path as
            // a Uri.
            Path = query < 0 ? url : url.Substring(0, query);
            QueryCollection = HttpUtility.ParseQueryString(query < 0 ? string.Empty : url.Substring(query + 1));
        }

        public string Path { get; private set; }

        public NameValueCollection QueryCollection { get; private set; }

        public string Query
        {
            get
            {
                var pairs = QueryCollection.AllKeys.Where(k => QueryCollection[k] != null)
                    .Select(k => (k == null ? string.Empty : HttpUtility.UrlEncode(k) + "=") + HttpUtility.UrlEncode(QueryCollection[k])).ToArray();
                return pairs.Length == 0 ? string.Empty : "?" + string.Join("&", pairs);
            }
        }

        public override string ToString()
        {
            return Path + Query + _fragment;
        }
    }
}

namespace EPiServer.Web
{
    public class SiteDefinition
    {
        public static SiteDefinition Current { get; set; } = new SiteDefinition();

        public Uri SiteUrl { get; set; }
    }

    public static class UriSupport
    {
        public static string Combine(string first, string second)
        {
            return first.TrimEnd('/') + "/" + second.TrimStart('/');
        }
    }

    public class PermanentLinkMap
    {
        public string PermanentLinkUrl { get; set; }
    }

    public interface IPermanentLinkMapper
    {
        PermanentLinkMap Find(ContentReference contentReference);
    }
}

namespace EPiServer.Web.Hosting
{
    public abstract class VirtualFileEx : VirtualFile
    {
        protected VirtualFileEx(string virtualPath) : base(virtualPath)
        {
        }

        public abstract string LocalPath { get; }
    }
}

namespace EPiServer.Web.Routing
{
    /// <summary>
    /// Routes the in-memory pages: a page's friendly URL is /&lt;URLSegment&gt;/, its permanent link
    /// /link/&lt;ContentGuid in 32 hex digits&gt;.aspx. Absolute URLs are routed by their path.
    /// </summary>
    public class UrlResolver : IPermanentLinkMapper
    {
        private static readonly Regex PermanentLink = new Regex("^/link/([0-9a-f]{32})\\.aspx$", RegexOptions.IgnoreCase);

        private static ContentRepository Pages
        {
            get { return (ContentRepository)ServiceLocator.Current.GetInstance<IContentRepository>(); }
        }

        public string GetUrl(ContentReference contentLink)
        {
            var page = Pages.Get<PageData>(contentLink);
            return "/" + page.URLSegment + "/";
        }

        public string GetUrl(ContentReference contentLink, string language)
        {
            // The language is ignored here, so every language gets the same URL, while the CMS's
            // resolver builds the URL for the language asked.
            return GetUrl(contentLink);
        }

        public PermanentLinkMap Find(ContentReference contentReference)
        {
            return new PermanentLinkMap { PermanentLinkUrl = "/link/" + Pages.Get<PageData>(contentReference).ContentGuid.ToString("N") + ".aspx" };
        }

        public bool TryToPermanent(string url, out string permanentUrl)
        {
            var builder = new UrlBuilder(url);
            var content = Route(builder);
            permanentUrl = content == null ? url : Find(content.ContentLink).PermanentLinkUrl + builder.Query;
            return content != null;
        }

        public IContent Route(UrlBuilder url)
        {
            Uri absolute;
            var path = Uri.TryCreate(url.Path, UriKind.Absolute, out absolute) ? absolute.AbsolutePath : url.Path;
            var link = PermanentLink.Match(path);
            return Pages.All.FirstOrDefault(p => link.Success
                ? p.ContentGuid.ToString("N").Equals(link.Groups[1].Value, StringComparison.OrdinalIgnoreCase)
                : path.Trim('/').Equals(p.URLSegment, StringComparison.OrdinalIgnoreCase));
        }
    }
}
