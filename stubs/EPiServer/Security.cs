// Stand-in for the CMS host's EPiServer.Security: the current principal, its roles and the virtual roles
// (Everyone, Authenticated, Anonymous) that a principal is in by rule, and access control lists.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Claims;
using System.Security.Principal;
using System.Threading;
using System.Web;

namespace EPiServer.Security
{
    public class PrincipalInfo
    {
        private readonly IPrincipal _principal;

        public PrincipalInfo(IPrincipal principal)
        {
            _principal = principal;
        }

        /// <summary>The request's principal inside the site, else the thread's.</summary>
        public static PrincipalInfo Current
        {
            get { return new PrincipalInfo(HttpContext.Current != null ? HttpContext.Current.User : Thread.CurrentPrincipal); }
        }

        public string Name
        {
            get { return _principal.Identity.Name; }
        }

        /// <summary>The roles the principal was given, without the virtual ones.</summary>
        public IEnumerable<string> RoleList
        {
            get
            {
                var claims = _principal as ClaimsPrincipal;
                return claims == null ? Enumerable.Empty<string>() : claims.Identities.SelectMany(i => i.FindAll(i.RoleClaimType)).Select(c => c.Value);
            }
        }

        /// <summary>The principal, also in the virtual roles whose rule it meets.</summary>
        public IPrincipal Principal
        {
            get { return new VirtualRolePrincipal(_principal); }
        }

        private class VirtualRolePrincipal : IPrincipal
        {
            private readonly IPrincipal _inner;

            public VirtualRolePrincipal(IPrincipal inner)
            {
                _inner = inner;
            }

            public IIdentity Identity
            {
                get { return _inner.Identity; }
            }

            public bool IsInRole(string role)
            {
                return _inner.IsInRole(role) || VirtualRoles.IsInVirtualRole(_inner, role);
            }
        }
    }

    public static class VirtualRoles
    {
        private static readonly Dictionary<string, Func<IPrincipal, bool>> Roles = new Dictionary<string, Func<IPrincipal, bool>>(StringComparer.OrdinalIgnoreCase)
        {
            { "Everyone", p => true },
            { "Authenticated", p => p.Identity.IsAuthenticated },
            { "Anonymous", p => !p.Identity.IsAuthenticated }
        };

        public static IEnumerable<string> GetAllRoles()
        {
            return Roles.Keys;
        }

        internal static bool IsInVirtualRole(IPrincipal principal, string role)
        {
            Func<IPrincipal, bool> rule;
            return Roles.TryGetValue(role, out rule) && rule(principal);
        }
    }

    [Flags]
    public enum AccessLevel
    {
        NoAccess = 0,
        Read = 1,
        Create = 2,
        FullAccess = 63
    }

    public class AccessControlEntry
    {
        public AccessControlEntry(string name, AccessLevel access)
        {
        }
    }

    public class AccessControlList : List<AccessControlEntry>
    {
    }
}
