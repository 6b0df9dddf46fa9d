using System;
using EPiServer.Shell;
using EPiServer.Web;

namespace EPiServer.Social
{
    public static class ModuleHelper
    {
        /// <summary>
        /// Returns the full (browser accessible) URL for the module
        /// </summary>
        public static string MyModulePath
        {
            // An empty relative path yields the module's root resource URL.
            get { return Paths.ToResource(typeof(ModuleHelper), ""); }
        }

        /// <summary>
        /// Will return an absolute path to for a resource relative to the modules client resources(takes HTTP/HTTPS into account)
        /// </summary>
        /// <param name="virtualPath">The module resource path to map</param>
        public static string ToClientResource(string virtualPath)
        {
            return Paths.ToClientResource(typeof(ModuleHelper), virtualPath);
        }

        /// <summary>
        /// Maps a module resource path to an absolute path
        /// </summary>
        public static string ToResource(string virtualPath)
        {
            return Paths.ToResource(typeof(ModuleHelper), virtualPath);
        }

        /// <summary>
        /// Resolves a callback URL: relative to the module folder to a HTTP absolute URL
        /// </summary>
        public static string ResolveUrlFromModulePath(string relativeCallbackUrl)
        {
            // The client resource URL may already include the site's application path; it is
            // removed so that combining with SiteUrl does not repeat it.
            string returnUrl = ModuleHelper.ToClientResource(relativeCallbackUrl);
            var siteAppPath = SiteDefinition.Current.SiteUrl.AbsolutePath;
            // A root site has "/" as its path, which trims to empty; then nothing is removed,
            // since replacing "/" would strip every slash.
            if (!String.IsNullOrEmpty(siteAppPath.TrimStart('/')))
            {
                returnUrl = returnUrl.Replace(siteAppPath, string.Empty);
            }

            return UriSupport.Combine(SiteDefinition.Current.SiteUrl.ToString(), returnUrl);
        }
    }
}
