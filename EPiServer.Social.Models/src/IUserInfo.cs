using System.Collections.Generic;

namespace EPiServer.Social.Models
{
    /// <summary>
    /// A user and the roles the user is in.
    /// </summary>
    public interface IUserInfo
    {
        string Name { get; set; }

        List<string> Roles { get; set; }
    }

    public class UserInfo : IUserInfo
    {
        public string Name { get; set; }

        public List<string> Roles { get; set; }
    }
}
