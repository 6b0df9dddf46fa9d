using System.Collections.Generic;
using EPiServer.Security;

namespace EPiServer.Social.Models
{
    /// <summary>
    /// Defines an extension method for <see cref="PrincipalInfo"/>.
    /// </summary>
    public static class PrincipalInfoExtension
    {
        /// <summary>
        /// Creates a <see cref="UserInfo"/> user object from the <see cref="PrincipalInfo"/> object.
        /// </summary>
        /// <param name="pi">The <see cref="PrincipalInfo"/> to create a user object from.</param>
        /// <returns>The resulting <see cref="UserInfo"/> object.</returns>
        public static IUserInfo ToUserInfo(this PrincipalInfo pi)
        {
            // Copied into a new list so the roles added below leave the principal's own list
            // unchanged.
            var userInfo = new UserInfo { Name = pi.Name, Roles = new List<string>(pi.RoleList) };
            foreach (var role in VirtualRoles.GetAllRoles())
            {
                // Each virtual role is tested against the principal. The Contains check stops a
                // listed role being added twice.
                if (!userInfo.Roles.Contains(role) && pi.Principal.IsInRole(role))
                {
                    userInfo.Roles.Add(role);
                }
            }

            return userInfo;
        }
    }
}
