using System.Linq;
using EPiServer.Security;

namespace EPiServer.Social.Helpers
{
    /// <summary>
    /// What the current user may do, from the roles that the social flow's access list names.
    /// </summary>
    public static class AccessRightsHelper
    {
        private static readonly string[] SettingsRoles = { "Administrators", "WebAdmins" };

        private static readonly string[] OutreachRoles = { "Administrators", "WebAdmins", "WebEditors" };

        public static bool HasSettingsAccess
        {
            get { return IsInAnyRole(SettingsRoles); }
        }

        public static bool HasOutreachAccess
        {
            get { return IsInAnyRole(OutreachRoles); }
        }

        private static bool IsInAnyRole(string[] roles)
        {
            var principal = PrincipalInfo.Current.Principal;
            return roles.Any(principal.IsInRole);
        }
    }
}
