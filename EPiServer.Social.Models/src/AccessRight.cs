using System;

namespace EPiServer.Social.Models
{
    /// <summary>
    /// The permissions that a user or role, by Name, has on a channel.
    /// </summary>
    [Serializable]
    public class AccessRight
    {
        public string Name { get; set; }

        public PermissionEnum Access { get; set; }
    }
}
