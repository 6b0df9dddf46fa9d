namespace EPiServer.Social.Models
{
    /// <summary>
    /// What a provider posts; its Send sets PostID to the id the network gave the post.
    /// </summary>
    public class SocialMessageDto
    {
        public string Message { get; set; }

        public string Title { get; set; }

        public string ImageUrl { get; set; }

        public string Url { get; set; }

        public string PostID { get; set; }
    }
}
