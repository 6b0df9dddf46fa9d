namespace EPiServer.Social.Providers.Twitter
{
    /// <summary>
    /// Twitter's reply to a media upload; its media id is given to a status update.
    /// </summary>
    public class TwitterUploadMediaResponse
    {
        public string Media_Id { get; set; }
    }
}
