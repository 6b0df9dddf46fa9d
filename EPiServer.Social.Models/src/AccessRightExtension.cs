using System;
using System.Collections.Generic;
using System.Linq;

namespace EPiServer.Social.Models
{
    /// <summary>
    /// Defines extensions for the <see cref="AccessRight"/> class.
    /// </summary>
    public static class AccessRightExtension
    {
        /// <summary>
        /// Gets the permission enum for the collection of <see cref="AccessRight"/>s that are 
        /// applicable to the user.
        /// </summary>
        /// <param name="accessRights"> The collection of <see cref="AccessRight"/> objects to get permissions from. </param>
        /// <param name="user"> The user. </param>
        /// <returns> The combined permissions from the access rights. </returns>
        public static PermissionEnum GetPermission(this List<AccessRight> accessRights, IUserInfo user)
        {
            // Starts empty. If neither the user name nor any role matches an entry, Unspecified is
            // returned.
            var access = PermissionEnum.Unspecified;

            // Users are added with specified permissions -- add these up.
            foreach (var accessRight in accessRights.Where(accessRight => accessRight.Name.Equals(user.Name, StringComparison.OrdinalIgnoreCase)))
            {
                // Entries are OR-combined, so grants only accumulate and no entry can take a
                // permission away. Names match ignoring case.
                access |= accessRight.Access;
            }

            // Same thing for roles -- add all role based <see cref="PermissionEnum"/>s
            foreach (var userRole in user.Roles)
            {
                // A role entry adds its flags even when the user entry already gave them. OR-ing
                // twice changes nothing, so duplicates are harmless.
                foreach (var accessRight in accessRights.Where(accessRight =>
                                                               accessRight.Name.Equals(userRole, StringComparison.OrdinalIgnoreCase)))
                {
                    access |= accessRight.Access;
                }
            }

            // The user should now have all permissions given to that user/role combined
            return access;
        }

        /// <summary>
        /// Checks if the user has the specified permissions.
        /// </summary>
        /// <param name="user"> The user to check. </param>
        /// <param name="access"> The permissions. </param>
        /// <param name="accessRights"> The access rights. </param>
        /// <returns> True if the user has all the specified permissions, else false. </returns>
        public static bool HasPermission(this IUserInfo user, PermissionEnum access, List<AccessRight> accessRights)
        {
            // True only when every requested flag is present. Asking for two flags when only one
            // is granted returns false.
            return access == (access & accessRights.GetPermission(user));
        }

        /// <summary>
        /// Checks if the user has the specified permissions.
        /// </summary>
        /// <param name="user"> The user to check. </param>
        /// <param name="access"> The permission. </param>
        /// <param name="channel"> The channel. </param>
        /// <returns> True if the user has all the specified permissions, else false. </returns>
        /// <exception cref="System.ArgumentException"> If user or channel are null </exception>
        public static bool HasPermission(this IUserInfo user, PermissionEnum access, SocialChannel channel)
        {
            // Checked here because both are dereferenced when the access rights are read.
            if (channel == null || user == null)
                throw new ArgumentException("user or channel cannot be null");
            return user.HasPermission(access, channel.AccessRights);
        }
    }
}
