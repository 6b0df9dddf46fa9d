namespace EPiServer.Social.Models
{
    /// <summary>
    /// Sending status of a channel message; the workflow sends the Published ones.
    /// </summary>
    public enum SocialChannelMessageStatusEnum
    {
        ReadyToSend = 0,
        Published = 1,
        Done = 2,
        Failed = 3,
        Error = 4
    }
}
