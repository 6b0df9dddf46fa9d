using System;

namespace EPiServer.Social.Models
{
    /// <summary>
    /// Permissions on a social channel.
    /// </summary>
    [Flags]
    public enum PermissionEnum
    {
        Unspecified = 0,
        Read = 1,
        Publish = 2
    }
}
