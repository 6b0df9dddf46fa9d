// Stand-in for the CMS host's EPiServer.Shell: module resource paths. A type's module is its assembly's name,
// and a module's files lie under /modules/<module>/ of the site.
using System;

namespace EPiServer.Shell
{
    public static class Paths
    {
        public static string ToResource(Type moduleType, string moduleRelativeResourcePath)
        {
            return "/modules/" + moduleType.Assembly.GetName().Name + "/" + moduleRelativeResourcePath;
        }

        public static string ToClientResource(Type moduleType, string moduleRelativeResourcePath)
        {
            return ToResource(moduleType, moduleRelativeResourcePath);
        }
    }
}
