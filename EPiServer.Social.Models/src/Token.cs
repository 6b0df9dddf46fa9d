using System;
using EPiServer.Data.Dynamic;

namespace EPiServer.Social.Models
{
    /// <summary>
    /// An OAuth token and its secret, kept in DDS by TokenManager.
    /// </summary>
    [Serializable]
    [EPiServerDataStore(AutomaticallyRemapStore = true, AutomaticallyCreateStore = true)]
    public class Token
    {
        public string AccessToken { get; set; }

        public string AccessSecret { get; set; }
    }
}
